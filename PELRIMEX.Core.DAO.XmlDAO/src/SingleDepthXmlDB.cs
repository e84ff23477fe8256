/*
 * Keeps a flat XML store: one root element whose direct children are item elements, each keyed by
 * an identifier built from one or more of its attributes. SaveNode and RemoveNode only stage
 * changes in two case-insensitive maps, and GetNode and GetNodeReader check those maps before the
 * file. Commit streams the existing file into a temp file, writing staged replacements in place
 * and dropping staged removals. It then appends the new items and copies the temp file over the
 * store. Bulk reads, counts and ExecuteOnAllNodes read only the file, so they do not see
 * uncommitted changes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Text.RegularExpressions;
using System.IO;

namespace PELRIMEX.Core.DAO.XmlDAO
{
    public class SingleDepthXmlDB : AXmlDB
    {
        /// <summary>
        /// Identifiers staged for deletion, where the key and value are the same string. SaveNode
        /// and RemoveNode each take an identifier out of the other map, so an identifier is never
        /// pending in both at once.
        /// </summary>
        private Dictionary<String, String> _mapItemsToRemove;
        /// <summary>
        /// Staged new or replacement items keyed by identifier; saving the same identifier again,
        /// in any letter case, overwrites the earlier entry.
        /// </summary>
        private Dictionary<String, XmlNode> _mapItemsToSave;

        /// <summary>
        /// Target file path; CheckPath may rewrite it to strip characters that are invalid in a
        /// file name.
        /// </summary>
        private String _sXmlPath;

        private String _sRootTag;
        /// <summary>
        /// Item tag name plus identifier attribute names, used for every scan and identifier
        /// lookup.
        /// </summary>
        private XmlTagType _objItemTagType;

        /// <summary>
        /// Per-instance lock held while the existing file is read during Commit and while DoCommit
        /// replaces it; it does not coordinate separate instances pointing at the same file.
        /// </summary>
        private readonly Object _objCommitLocker = new Object();

        /// <summary>
        /// Builds identifiers from several attributes; both constructors start with empty maps and
        /// a sanitised path.
        /// </summary>
        public SingleDepthXmlDB(String sXmlPath, String sRootTag, String sItemTag, String[] arrIdentifierAttributeTag)
        {
            _sXmlPath = sXmlPath;
            _sRootTag = sRootTag;

            _objItemTagType = new XmlTagType(sItemTag, arrIdentifierAttributeTag);

            _mapItemsToRemove = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
            _mapItemsToSave = new Dictionary<string, XmlNode>(StringComparer.InvariantCultureIgnoreCase);
            CheckPath();
        }

        public SingleDepthXmlDB(String sXmlPath, String sRootTag, String sItemTag, String sIdentifierAttributeTag)
        {
            _sXmlPath = sXmlPath;
            _sRootTag = sRootTag;

            _objItemTagType = new XmlTagType(sItemTag, sIdentifierAttributeTag);

            _mapItemsToRemove = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
            _mapItemsToSave = new Dictionary<string, XmlNode>(StringComparer.InvariantCultureIgnoreCase);
            CheckPath();
        }

        /// <summary>
        /// Only the file-name part is cleaned and the directory part is kept; for example, where
        /// '?' is invalid, as on Windows, "data\a?b.xml" becomes "data\ab.xml".
        /// </summary>
        private void CheckPath()
        {
            char[] invalidFileNameChars = Path.GetInvalidFileNameChars();
            string path = Path.GetFileName(_sXmlPath);
            // A name without invalid characters leaves the path untouched, so it is not rebuilt
            // needlessly.
            if (path.IndexOfAny(invalidFileNameChars) > -1)
            {
                foreach (char sSymbol in invalidFileNameChars)
                {
                    path = path.Replace(sSymbol.ToString(), string.Empty);
                }
                string directoryName = Path.GetDirectoryName(_sXmlPath);
                _sXmlPath = Path.Combine(directoryName, path);
            }
        }

        //-------------------------------------------------------------------------------------------
        //PUBLIC
        //-------------------------------------------------------------------------------------------
        public override void Reset()
        {
            if (File.Exists(_sXmlPath))
            {
                File.Delete(_sXmlPath);
            }
            ClearCache(_sXmlPath);
        }

        /// <summary>
        /// Discards staged changes without touching the file.
        /// </summary>
        public override void Abort()
        {
            _mapItemsToRemove.Clear();
            _mapItemsToSave.Clear();
        }

        public override void Commit(Boolean bBackupFirst)
        {
            // With nothing staged, the method returns early: no backup is made, no temp file is
            // created and the store is not rewritten.
            if (_mapItemsToRemove.Count == 0 && _mapItemsToSave.Count == 0)
            {
                return;
            }
            // WriteToExistent takes entries out of both maps as it matches them, so these copies
            // are needed to restore the full pending set if replacing the file fails.
            Dictionary<String, String> mapRemoveSnapshot = new Dictionary<String, String>(_mapItemsToRemove, StringComparer.InvariantCultureIgnoreCase);
            Dictionary<String, XmlNode> mapSaveSnapshot = new Dictionary<String, XmlNode>(_mapItemsToSave, StringComparer.InvariantCultureIgnoreCase);
            String sTempFile = Path.GetTempFileName();
            XmlTextWriter objWriter = new XmlTextWriter(sTempFile, Encoding.Default);
            try
            {
                objWriter.Formatting = Formatting.Indented;
                objWriter.WriteStartDocument();
                objWriter.WriteStartElement(_sRootTag);

                // Without an existing file, the output holds only the root element and the staged
                // saves, and staged removals have nothing to act on.
                if (File.Exists(_sXmlPath))
                {
                    if (bBackupFirst)
                    {
                        TryBackup(_sXmlPath);
                    }
                    lock (_objCommitLocker)
                    {
                        WriteToExistent(objWriter);
                    }
                }

                // At this point the save map holds only identifiers that were not found in the
                // file. For file items A,B,C with saves B' and D and removal C, the output is A,
                // B' in B's place, and then D.
                WriteNewNodes(objWriter);
                objWriter.WriteEndElement();
            }
            finally
            {
                objWriter.Close();
            }
            // The maps are cleared only after the file is replaced; if DoCommit throws, the pending
            // changes are restored so a later commit writes them again.
            try
            {
                // An ArgumentException from the file calls is retried once after re-sanitising the
                // path.
                try
                {
                    DoCommit(sTempFile);
                }
                catch (ArgumentException)
                {
                    CheckPath();
                    DoCommit(sTempFile);
                }
            }
            catch
            {
                // Restores the pre-commit pending state, including entries WriteToExistent already
                // consumed, before rethrowing so a later Commit can retry.
                _mapItemsToRemove = mapRemoveSnapshot;
                _mapItemsToSave = mapSaveSnapshot;
                throw;
            }
            // Only reached once the file has been replaced.
            _mapItemsToRemove.Clear();
            _mapItemsToSave.Clear();
        }

        /// <summary>
        /// The directory is created only when neither the file nor its directory exists; the
        /// overwrite copy replaces the contents, then the temp file is deleted and the path's cache
        /// is cleared.
        /// </summary>
        private void DoCommit(string sTempFile)
        {
            lock (_objCommitLocker)
            {
                if (!File.Exists(_sXmlPath) && !Directory.Exists(Path.GetDirectoryName(_sXmlPath)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(_sXmlPath));
                }
                File.Copy(sTempFile, _sXmlPath, true);
                File.Delete(sTempFile);
                ClearCache(_sXmlPath);
            }
        }

        /// <summary>
        /// Streams the existing items into the writer while consuming matching entries from both
        /// staged maps. The reader is positioned differently per branch, and that is why each
        /// branch advances in its own way.
        /// </summary>
        private void WriteToExistent(XmlTextWriter objWriter)
        {
            XmlReader objDocumentReader = GetDocumentReader(_sXmlPath);
            try
            {
                // A root without any item element copies nothing here; the caller still appends
                // the new nodes.
                if (objDocumentReader.ReadToFollowing(_sRootTag) && objDocumentReader.ReadToDescendant(_objItemTagType.TagName))
                {
                    int iFlusher = 0;
                    Boolean bFlag = true;
                    while (bFlag)
                    {
                        // The reader sits on an item's start tag, so its attributes give the
                        // identifier.
                        String sIdentif = GetIdentifier(objDocumentReader);
                        // A replacement is written at the original item's position, keeping the
                        // file order stable.
                        if (_mapItemsToSave.ContainsKey(sIdentif))
                        {
                            //replace by new
                            _mapItemsToSave[sIdentif].WriteTo(objWriter);
                            _mapItemsToSave.Remove(sIdentif);
                            Flush(objWriter, ref iFlusher);

                            // Once every staged entry is consumed, the rest of the file is copied
                            // without identifier lookups.
                            if (_mapItemsToRemove.Count == 0 && _mapItemsToSave.Count == 0)
                            {
                                WriteAllRemaining(objWriter, objDocumentReader);
                                break;
                            }
                            // The reader is still on the replaced item's start tag, so it skips
                            // forward to the next item-tag element.
                            bFlag = objDocumentReader.ReadToFollowing(_objItemTagType.TagName);
                            continue;
                        }
                        // A removed item is simply not written.
                        if (_mapItemsToRemove.ContainsKey(sIdentif))
                        {
                            //remove
                            _mapItemsToRemove.Remove(sIdentif);
                            if (_mapItemsToRemove.Count == 0 && _mapItemsToSave.Count == 0)
                            {
                                WriteAllRemaining(objWriter, objDocumentReader);
                                break;
                            }
                            bFlag = objDocumentReader.ReadToFollowing(_objItemTagType.TagName);
                            continue;
                        }
                        else
                        {
                            // WriteNode copies the item with its subtree and leaves the reader on
                            // the following node. The loop continues only if that node is another
                            // item element, and any other node ends the scan.
                            objWriter.WriteNode(objDocumentReader, true);
                            Flush(objWriter, ref iFlusher);
                            bFlag = _objItemTagType.TagName.Equals(
                                objDocumentReader.Name, StringComparison.InvariantCultureIgnoreCase);
                        }
                    }
                    objWriter.Flush();
                }
            }
            finally
            {
                objDocumentReader.Close();
            }
        }

        /// <summary>
        /// Each caller keeps its own counter from zero, so the writer is flushed on that caller's
        /// 1000th, 2000th and later calls.
        /// </summary>
        private void Flush(XmlTextWriter objWriter, ref int iCount)
        {
            iCount++;
            if (iCount % 1000 == 0)
            {
                objWriter.Flush();
            }
        }

        /// <summary>
        /// Writes every remaining staged save in the dictionary's enumeration order.
        /// </summary>
        private void WriteNewNodes(XmlTextWriter objWriter)
        {
            ICollection<XmlNode> collToSave = _mapItemsToSave.Values;
            int iFlusher = 0;
            foreach (XmlNode objCurr in collToSave)
            {
                objCurr.WriteTo(objWriter);
                Flush(objWriter, ref iFlusher);
            }
            objWriter.Flush();
        }

        /// <summary>
        /// The first ReadToFollowing moves past the current item, which was already written as a
        /// replacement or dropped, and copying stops at the first node after an item that is not an
        /// item element.
        /// </summary>
        private void WriteAllRemaining(XmlTextWriter objWriter, XmlReader objDocumentReader)
        {
            Boolean bFlag = objDocumentReader.ReadToFollowing(_objItemTagType.TagName);
            int iFlusher = 0;
            while (bFlag)
            {
                objWriter.WriteNode(objDocumentReader, true);
                Flush(objWriter, ref iFlusher);
                bFlag = _objItemTagType.TagName.Equals(
                    objDocumentReader.Name, StringComparison.InvariantCultureIgnoreCase);
            }
            objWriter.Flush();
        }

        /// <summary>
        /// The node object itself is stored, so changes made to it before Commit are what gets
        /// written; a pending removal of the same identifier is cancelled.
        /// </summary>
        public override void SaveNode(XmlNode objNode)
        {
            String sIdentif = GetIdentifier(objNode);
            if (_mapItemsToRemove.ContainsKey(sIdentif))
            {
                _mapItemsToRemove.Remove(sIdentif);
            }
            _mapItemsToSave[sIdentif] = objNode;
        }

        /// <summary>
        /// Joins the parts into one identifier through the base class, the same form used as the
        /// map keys.
        /// </summary>
        public override void RemoveNode(String[] arrIdentifiers)
        {
            String sIdentifier = GetIdentifier(arrIdentifiers);
            RemoveNode(sIdentifier);
        }

        public override void RemoveNode(String sIdentifier)
        {
            RemoveNode(_objItemTagType, sIdentifier);
        }

        public override void RemoveNode(XmlNode objNode)
        {
            RemoveNode(_objItemTagType, GetIdentifier(objNode));
        }

        /// <summary>
        /// Cancels any staged save and records the removal once, ignoring duplicates. An identifier
        /// absent from the file is harmless: Commit just clears it, though it makes the scan run to
        /// the end.
        /// </summary>
        public override void RemoveNode(XmlTagType objTagType, String sIdentifier)
        {
            if (_mapItemsToSave.ContainsKey(sIdentifier))
            {
                _mapItemsToSave.Remove(sIdentifier);
            }

            if (!_mapItemsToRemove.ContainsKey(sIdentifier))
            {
                _mapItemsToRemove.Add(sIdentifier, sIdentifier);
            }
        }

        public override void RemoveNode(XmlTagType objTagType, String[] arrIdentifiers)
        {
            RemoveNode(objTagType, GetIdentifier(arrIdentifiers));
        }

        /// <summary>
        /// Reads the file only, returning an empty list when no file exists; the attribute names
        /// and patterns are passed through to the base-class filter.
        /// </summary>
        public override List<XmlNode> GetAllNodes(String[] arrAttributes, Regex[] arrSearchValues)
        {
            List<XmlNode> lstResNodes = new List<XmlNode>();
            if (!IsDatabaseCreated())
            {
                return lstResNodes;
            }
            XmlReader objDocumentReader = GetDocumentReader(_sXmlPath);
            try
            {
                if (objDocumentReader.ReadToFollowing(_sRootTag))
                {
                    FillFromSubtree(lstResNodes, objDocumentReader.ReadSubtree(), _objItemTagType.TagName, arrAttributes, arrSearchValues);
                }
            }
            finally
            {
                objDocumentReader.Close();
            }
            return lstResNodes;
        }

        public override List<XmlNode> GetAllNodes()
        {
            return GetAllNodes(true);
        }

        /// <summary>
        /// bUseCache is forwarded to the base class's reader; the parameterless overload passes
        /// true.
        /// </summary>
        public override List<XmlNode> GetAllNodes(Boolean bUseCache)
        {
            List<XmlNode> lstResNodes = new List<XmlNode>();
            if (!IsDatabaseCreated())
            {
                return lstResNodes;
            }
            XmlReader objDocumentReader = GetDocumentReader(_sXmlPath, bUseCache);
            try
            {
                if (objDocumentReader.ReadToFollowing(_sRootTag))
                {
                    FillFromSubtree(lstResNodes, objDocumentReader.ReadSubtree(), _objItemTagType.TagName);
                }
            }
            finally
            {
                objDocumentReader.Close();
            }
            return lstResNodes;
        }


        /// <summary>
        /// Paging bounds and the running count are forwarded to the base class, which updates
        /// iTotalAlreadyRead through the reference.
        /// </summary>
        public override List<XmlNode> GetAllNodes(int iStartPosition, int iEndPosition, ref int iTotalAlreadyRead)
        {
            List<XmlNode> lstResNodes = new List<XmlNode>();
            if (!IsDatabaseCreated())
            {
                return lstResNodes;
            }
            XmlReader objDocumentReader = GetDocumentReader(_sXmlPath);
            try
            {
                if (objDocumentReader.ReadToFollowing(_sRootTag))
                {
                    FillFromSubtree(lstResNodes, objDocumentReader.ReadSubtree(), _objItemTagType.TagName, 
                                                                iStartPosition, iEndPosition, ref iTotalAlreadyRead);
                }
            }
            finally
            {
                objDocumentReader.Close();
            }
            return lstResNodes;
        }

        public override XmlNode GetNode(String sIdentifier)
        {
            return GetNode(_objItemTagType, sIdentifier);
        }

        public override XmlNode GetNode(String[] arrIdentifiers)
        {
            return GetNode(_objItemTagType, arrIdentifiers);
        }

        public override XmlNode GetNode(XmlTagType objTagType, string sIdentifier)
        {
            return GetNode(objTagType, sIdentifier, true);
        }

        /// <summary>
        /// Precedence goes from staged save to staged removal to file. After SaveNode(X),
        /// GetNode(X) returns the staged node before any Commit; after RemoveNode(X) it returns
        /// null even while the file still holds X.
        /// </summary>
        public override XmlNode GetNode(XmlTagType objTagType, string sIdentifier, bool bUseCache)
        {
            if (_mapItemsToSave.ContainsKey(sIdentifier))
            {
                return _mapItemsToSave[sIdentifier];
            }

            if (!IsDatabaseCreated() || _mapItemsToRemove.ContainsKey(sIdentifier))
            {
                return null;
            }

            XmlReader objDocumentReader = GetDocumentReader(_sXmlPath, bUseCache);
            XmlNode objRes = null;
            try
            {
                if (objDocumentReader.ReadToFollowing(_sRootTag))
                {
                    objRes = GetFromSubtree(objDocumentReader.ReadSubtree(), sIdentifier, objTagType.TagName, objTagType.IdentifierAttributeTagArray);
                }
            }
            finally
            {
                objDocumentReader.Close();
            }

            return objRes;
        }

        /// <summary>
        /// The parts are joined the same way as for staged keys, so a composite identifier matches
        /// entries in both maps.
        /// </summary>
        public override XmlNode GetNode(XmlTagType objTagType, string[] arrIdentifiers)
        {
            String sFullIdentifier = GetIdentifier(arrIdentifiers);
            return GetNode(objTagType, sFullIdentifier);
        }

        public override XmlReader GetNodeReader(String sIdentifier)
        {
            return GetNodeReader(_objItemTagType, sIdentifier);
        }

        public override XmlReader GetNodeReader(String[] arrIdentifiers)
        {
            return GetNodeReader(_objItemTagType, arrIdentifiers);
        }

        /// <summary>
        /// Same precedence as GetNode: a staged node is served through a reader built over it, and
        /// a staged removal or a missing file gives null.
        /// </summary>
        public override XmlReader GetNodeReader(XmlTagType objTagType, string sIdentifier)
        {
            if (_mapItemsToSave.ContainsKey(sIdentifier))
            {
                return GetReaderFromNode(_mapItemsToSave[sIdentifier]);
            }

            if (!IsDatabaseCreated() || _mapItemsToRemove.ContainsKey(sIdentifier))
            {
                return null;
            }

            XmlReader objDocumentReader = GetDocumentReader(_sXmlPath);
            try
            {
                if (objDocumentReader.ReadToFollowing(_sRootTag))
                {
                    return GetItemReaderFromSubtree(objDocumentReader.ReadSubtree(), sIdentifier, objTagType.TagName, objTagType.IdentifierAttributeTagArray);
                }
            }
            finally
            {
                objDocumentReader.Close();
            }
            return null;
        }

        public override XmlReader GetNodeReader(XmlTagType objTagType, String[] arrIdentifiers)
        {
            String sFullIdentifier = GetIdentifier(arrIdentifiers);
            return GetNodeReader(objTagType, sFullIdentifier);
        }
        /// <summary>
        /// Reads the file's own timestamp, so it changes with any write to the file, not only with
        /// Commit.
        /// </summary>
        public override DateTime GetDatabaseLastModificationDate()
        {
            return File.GetLastWriteTime(_sXmlPath);
        }

        public override Boolean IsDatabaseCreated()
        {
            return File.Exists(_sXmlPath);
        }

        /// <summary>
        /// Counts staged saves only; pending removals are not included.
        /// </summary>
        public override int GetTotalChangesCount()
        {
            return _mapItemsToSave.Count;
        }

        /// <summary>
        /// Runs the handler over item elements in the file only; staged changes are not visited.
        /// </summary>
        public override void ExecuteOnAllNodes(XmlNodeExecutionHandler evToExecute)
        {
            if (!IsDatabaseCreated())
            {
                return;
            }
            XmlReader objDocumentReader = GetDocumentReader(_sXmlPath);
            try
            {
                if (objDocumentReader.ReadToFollowing(_sRootTag))
                {
                    ExecuteOnSubtree(objDocumentReader.ReadSubtree(), _objItemTagType.TagName, evToExecute);
                }
            }
            finally
            {
                objDocumentReader.Close();
            }
        }

        public override void ExecuteOnAllNodes(XmlReaderExecutionHandler evToExecute)
        {
            if (!IsDatabaseCreated())
            {
                return;
            }
            XmlReader objDocumentReader = GetDocumentReader(_sXmlPath);
            try
            {
                if (objDocumentReader.ReadToFollowing(_sRootTag))
                {
                    ExecuteOnSubtree(objDocumentReader.ReadSubtree(), _objItemTagType.TagName, evToExecute);
                }
            }
            finally
            {
                objDocumentReader.Close();
            }
        }

        public override void ExecuteOnAllNodes(String[] arrAttributes, Regex[] arrSearchValues, XmlNodeExecutionHandler evToExecute)
        {
            if (!IsDatabaseCreated())
            {
                return;
            }
            XmlReader objDocumentReader = GetDocumentReader(_sXmlPath);
            try
            {
                if (objDocumentReader.ReadToFollowing(_sRootTag))
                {
                    ExecuteOnSubtree(objDocumentReader.ReadSubtree(), _objItemTagType.TagName, arrAttributes, arrSearchValues, evToExecute);
                }
            }
            finally
            {
                objDocumentReader.Close();
            }
        }

        public override void ExecuteOnAllNodes(String[] arrAttributes, Regex[] arrSearchValues, XmlReaderExecutionHandler evToExecute)
        {
            if (!IsDatabaseCreated())
            {
                return;
            }
            XmlReader objDocumentReader = GetDocumentReader(_sXmlPath);
            try
            {
                if (objDocumentReader.ReadToFollowing(_sRootTag))
                {
                    ExecuteOnSubtree(objDocumentReader.ReadSubtree(), _objItemTagType.TagName, arrAttributes, arrSearchValues, evToExecute);
                }
            }
            finally
            {
                objDocumentReader.Close();
            }
        }

        /// <summary>
        /// ReadToNextSibling skips sibling elements with other names, so only item elements at the
        /// first item's level are counted, and staged changes are ignored.
        /// </summary>
        public override int GetFirstLevelChildrenCount()
        {
            if (!IsDatabaseCreated())
            {
                return 0;
            }
            int iRes = 0;
            XmlReader objDocumentReader = GetDocumentReader(_sXmlPath);
            try
            {
                if (objDocumentReader.ReadToFollowing(_sRootTag))
                {
                    Boolean bFlag = objDocumentReader.ReadToDescendant(_objItemTagType.TagName);
                    while (bFlag)
                    {
                        iRes++;
                        bFlag = objDocumentReader.ReadToNextSibling(_objItemTagType.TagName);
                    }
                }
            }
            finally
            {
                objDocumentReader.Close();
            }
            return iRes;
        }

        public override XmlNode GetNodeRoot()
        {
            // Always reads with the cache enabled.
            XmlReader objDocumentReader = GetDocumentReader(_sXmlPath, true);
            XmlNode objRes = null;
            try
            {
                if (objDocumentReader.ReadToFollowing(_sRootTag))
                {
                    objRes = GetXMLRoot(objDocumentReader.ReadSubtree());
                }
            }
            finally
            {
                objDocumentReader.Close();
            }

            return objRes;
        }

        public override string GetXmlPath()
        {
            return _sXmlPath;
        }

        /// <summary>
        /// Both private overloads pin the identifier attributes to the item tag type, so
        /// identifiers read from the file and from nodes are built from the same attributes.
        /// </summary>
        private String GetIdentifier(XmlReader objReader)
        {
            return AXmlDB.GetIdentifier(objReader, _objItemTagType.IdentifierAttributeTagArray);
        }

        private String GetIdentifier(XmlNode objNode)
        {
            return AXmlDB.GetIdentifier(objNode, _objItemTagType.IdentifierAttributeTagArray);
        }
    }
}
