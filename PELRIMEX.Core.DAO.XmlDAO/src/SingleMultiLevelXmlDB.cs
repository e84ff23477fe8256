/*
 * Treats one XML file of nested items as a store, where saves and removals are queued in memory
 * and written only on Commit. Each item is keyed by its tag name and identifier, and every queued
 * item also links its chain of ancestors, so Commit can find the branches that hold changes.
 * Commit streams the current file through a reader and writes to a temporary file, which then
 * replaces the original. Along the way it copies untouched elements as they are, replaces saved
 * items, drops removed ones and appends queued items the file does not hold yet. Bulk reads and
 * counts see only the committed file, while single-node lookups first return a pending saved
 * version.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;

namespace PELRIMEX.Core.DAO.XmlDAO
{
    public class SingleMultiLevelXmlDB : AXmlDB
    {
        /// <summary>
        /// Instance lock held only while the temporary file replaces the XML file. Building the
        /// temporary file and changing the pending maps happen outside it, and separate instances
        /// on the same path do not share it.
        /// </summary>
        private readonly object _objCommitLocker = new object();
        /// <summary>
        /// Builds map keys: tag "Item" with identifier "42" gives "Item*_*42", so equal identifiers
        /// under different tags stay distinct.
        /// </summary>
        private const string CONST_S_TAGGED_ITEM_IDENTIFIER_FORMAT = "{0}*_*{1}";
        /// <summary>
        /// Key in _mapChangedChildrenListByParent that lists the first-level items, those directly
        /// below the root element. A null parent identifier is mapped to it.
        /// </summary>
        private const string CONST_S_ROOT_ITEM_PARENT_IDENTIFIER = "*_*PARENT*_*";

        /// <summary>
        /// arrItemTag must hold at least one tag type, because index 0 is read before the loop. A
        /// repeated tag name keeps the last entry given, and names are matched ignoring case.
        /// </summary>
        public SingleMultiLevelXmlDB(string sXmlPath, string sRootTag, params XmlTagType[] arrItemTag)
        {
            _mapItemTagByName = new Dictionary<string, XmlTagType>(StringComparer.InvariantCultureIgnoreCase);
            _sXmlPath = sXmlPath;
            _sRootTag = sRootTag;
            _objFirstChildTag = arrItemTag[0];
            for (int iTypeIterator = 0; iTypeIterator < arrItemTag.Length; iTypeIterator++)
            {
                _mapItemTagByName[arrItemTag[iTypeIterator].TagName] = arrItemTag[iTypeIterator];
            }

            // All pending maps ignore case in their keys, so "Item*_*A" and "item*_*a" name the
            // same entry.
            _mapItemsToRemove = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
            _mapItemsToSave = new Dictionary<string, XmlNode>(StringComparer.InvariantCultureIgnoreCase);
            _mapChangedChildrenListByParent = new Dictionary<string, List<string>>(StringComparer.InvariantCultureIgnoreCase);
            _mapItemsToSaveParents = new Dictionary<string, XmlNode>(StringComparer.InvariantCultureIgnoreCase);
        }


        /// <summary>
        /// Deletes the file and clears its cache entry but leaves pending changes queued. A later
        /// Commit then builds a new file from the queued items alone.
        /// </summary>
        public override void Reset()
        {
            if (File.Exists(_sXmlPath))
            {
                File.Delete(_sXmlPath);
            }
            ClearCache(_sXmlPath);
        }

        /// <summary>
        /// Discards every pending save, removal and ancestor link without touching the file.
        /// Nothing written by an earlier Commit is undone.
        /// </summary>
        public override void Abort()
        {
            _mapChangedChildrenListByParent.Clear();
            _mapItemsToRemove.Clear();
            _mapItemsToSave.Clear();
            _mapItemsToSaveParents.Clear();
        }

        public override void Commit(bool bBackupFirst)
        {
            // Ancestor links alone never cause a write, since they are only added together with a
            // save or a removal.
            if (_mapItemsToRemove.Count == 0 && _mapItemsToSave.Count == 0)
            {
                return;
            }

            // The merge takes written items out of the maps and lists, so they are copied first; if
            // the file cannot be replaced, the copies are put back for a later commit.
            Dictionary<string, string> mapRemoveSnapshot = new Dictionary<string, string>(_mapItemsToRemove, StringComparer.InvariantCultureIgnoreCase);
            Dictionary<string, XmlNode> mapSaveSnapshot = new Dictionary<string, XmlNode>(_mapItemsToSave, StringComparer.InvariantCultureIgnoreCase);
            Dictionary<string, XmlNode> mapSaveParentsSnapshot = new Dictionary<string, XmlNode>(_mapItemsToSaveParents, StringComparer.InvariantCultureIgnoreCase);
            // Each list is copied on its own, because the merge removes entries from the stored
            // lists themselves, not from copies.
            Dictionary<string, List<string>> mapChangedChildrenSnapshot = new Dictionary<string, List<string>>(StringComparer.InvariantCultureIgnoreCase);
            foreach (KeyValuePair<string, List<string>> objPair in _mapChangedChildrenListByParent)
            {
                mapChangedChildrenSnapshot[objPair.Key] = new List<string>(objPair.Value);
            }

            // GetTempFileName creates an empty file in the system temp folder, which the writer
            // then overwrites using the system default encoding.
            string sTempFile = Path.GetTempFileName();
            XmlTextWriter objWriter = new XmlTextWriter(sTempFile, System.Text.Encoding.Default);
            try
            {
                objWriter.Formatting = Formatting.Indented;
                objWriter.WriteStartDocument();
                // The root element is opened here and closed by the WriteEndElement after the
                // if/else, around both the merged and the new items.
                objWriter.WriteStartElement(_sRootTag);
                if (File.Exists(_sXmlPath))
                {
                    if (bBackupFirst)
                    {
                        // The backup is taken while the file still holds its content from before
                        // this commit, since the file is replaced only in DoCommit.
                        TryBackup(_sXmlPath);
                    }
                    WriteChanged(objWriter);
                }
                else
                {
                    // Without a file there is nothing to merge. Only queued items reachable from
                    // the root key's list are written, and queued removals have nothing to act on.
                    int iCount = 0;
                    WriteNewChildren(null, GetRootChangedChildrenNodes(), objWriter, ref iCount);
                }
                objWriter.WriteEndElement();
                objWriter.Flush();
            }
            finally
            {
                objWriter.Close();
            }

            try
            {
                DoCommit(sTempFile, bBackupFirst);
            }
            catch
            {
                // The restored maps hold the state from before the merge, including the removals
                // and list entries the merge had already consumed.
                _mapItemsToRemove = mapRemoveSnapshot;
                _mapItemsToSave = mapSaveSnapshot;
                _mapItemsToSaveParents = mapSaveParentsSnapshot;
                _mapChangedChildrenListByParent = mapChangedChildrenSnapshot;
                throw;
            }

            // The save and remove maps are cleared only after the file is swapped in; if the copy
            // fails, the pending changes are restored above. _mapChangedChildrenListByParent is
            // not cleared here.
            _mapItemsToRemove.Clear();
            _mapItemsToSave.Clear();
        }

        /// <summary>
        /// Copies the finished temporary file over the XML file, overwriting it, and creates the
        /// directory only when neither the file nor its directory exists. If Copy or Delete throws,
        /// the finally block still releases the lock and the exception reaches Commit, which
        /// restores the pending maps. ClearCache runs only after a successful copy.
        /// </summary>
        private void DoCommit(string sTempFile, bool bBackupFirst)
        {
            bool bLocked = false;
            Monitor.Enter(_objCommitLocker, ref bLocked);
            try
            {
                if (!File.Exists(_sXmlPath) && !Directory.Exists(Path.GetDirectoryName(_sXmlPath)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(_sXmlPath));
                }
                File.Copy(sTempFile, _sXmlPath, true);
                File.Delete(sTempFile);
                ClearCache(_sXmlPath);
            }
            finally
            {
                Monitor.Exit(_objCommitLocker);
            }
        }
        /// <summary>
        /// Positions a reader on the first root-tag element of the current file and hands it to
        /// WriteChildren. WriteChildren writes that element's content, while its start tag was
        /// already written by Commit. If no such element exists, the root element stays empty.
        /// </summary>
        private void WriteChanged(XmlTextWriter objWriter)
        {
            XmlReader objReader = GetDocumentReader(_sXmlPath);
            int iCount = 0;
            try
            {
                if (objReader.ReadToFollowing(_sRootTag))
                {
                    WriteChildren(objReader, objWriter, ref iCount);
                    objWriter.Flush();
                }
            }
            finally
            {
                objReader.Close();
            }
        }

        /// <summary>
        /// Writes items the file does not hold, depth first. Each gets its start tag and
        /// attributes, then either its own queued children, written recursively, or, if it has
        /// none, its full content from the XmlNode. A node that has queued children gets only those
        /// children, not the rest of its content. Written identifiers leave the parent's stored
        /// list and the ancestor map, which is why Commit snapshots them first.
        /// </summary>
        private void WriteNewChildren(string sParentMapIdentifier, IList<XmlNode> lstNodes, XmlTextWriter objWriter, ref int iTotalCreated)
        {
            // This is the stored list itself, so the Remove below empties the map entry as items
            // are written. A parent without a list gets a throwaway empty list.
            IList<string> lstIdentifiers = GetChangedChildrenIdentifiers(sParentMapIdentifier);
            for (int iNodeIterator = 0; iNodeIterator < lstNodes.Count; iNodeIterator++)
            {
                XmlNode objCurNode = lstNodes[iNodeIterator];
                iTotalCreated++;
                String sCurIdentifier = GetMapIdentifier(objCurNode);
                WriteStartElement(objCurNode, objWriter);
                IList<XmlNode> lstCurChangedChildren = GetChangedChildrenNodes(sCurIdentifier);
                if (lstCurChangedChildren.Count > 0)
                {
                    WriteNewChildren(sCurIdentifier, GetChangedChildrenNodes(sCurIdentifier), objWriter, ref iTotalCreated);
                }
                else
                {
                    WriteLeafChildren(objCurNode, objWriter);
                }
                WriteEndElement(objWriter);
                // Flush advances the same counter again, so it moves by two for each item written
                // here.
                Flush(objWriter, ref iTotalCreated);
                lstIdentifiers.Remove(sCurIdentifier);
                if (_mapItemsToSaveParents.ContainsKey(sCurIdentifier))
                {
                    _mapItemsToSaveParents.Remove(sCurIdentifier);
                }
            }
        }

        /// <summary>
        /// Merges one element of the file with the pending changes, writing its content but not its
        /// own tags. Its direct children are walked one at a time. Each child is copied as it is,
        /// replaced by its saved version, dropped if removed, or rebuilt around recursively merged
        /// children when it has queued descendants. Queued children not met in the file are
        /// appended after the existing ones.
        /// </summary>
        private void WriteChildren(XmlReader objIncomeReader, XmlTextWriter objWriter, ref int iTotalCreated)
        {
            // ReadSubtree confines reading to this element. The first Read lands on the element
            // itself, so LocalName and Depth below describe it, not a child.
            XmlReader objChildReader = objIncomeReader.ReadSubtree();
            objChildReader.Read();
            string sCurItemIdentifier = null;
            IList<string> lstChangedChildren;
            // A registered item tag gets its own list of queued children, and the root element
            // uses the root key's list. Any other element gets an empty list, so nothing new is
            // appended inside it.
            if (_mapItemTagByName.ContainsKey(objChildReader.LocalName))
            {
                sCurItemIdentifier = GetMapIdentifier(objChildReader, _mapItemTagByName[objChildReader.LocalName]);
                lstChangedChildren = GetChangedChildrenIdentifiers(sCurItemIdentifier);
            }
            else if (_sRootTag.Equals(objChildReader.LocalName, StringComparison.InvariantCultureIgnoreCase))
            {
                lstChangedChildren = GetChangedChildrenIdentifiers(null);
            }
            else
            {
                lstChangedChildren = new List<String>(); //Ignore when adding keyword new objects
            }

            int iCurrentLevel = objChildReader.Depth;
            //Open scope into first child, if it exists
            bool bReadNext = (objChildReader.Read() && objChildReader.IsStartElement() && objChildReader.Depth == (iCurrentLevel + 1));
            // Children whose tag is not a registered item type are copied as they are, and the
            // loop goes on to their siblings.
            while (bReadNext && (_mapItemTagByName.ContainsKey(objChildReader.LocalName) || objChildReader.IsStartElement()))
            {
                if (!_mapItemTagByName.ContainsKey(objChildReader.LocalName))
                {
                    // WriteNode copies the whole child, end tag included, and leaves the reader on
                    // the node after it, so no further read is needed. EOF means the subtree
                    // reader has run out.
                    objWriter.WriteNode(objChildReader, true);
                    bReadNext = (!objChildReader.EOF);
                    continue;
                }
                // Counted here and again in Flush, so the 1000-step flush interval is reached
                // after about 500 items.
                iTotalCreated++;
                String sCurIdentifier = GetMapIdentifier(objChildReader, _mapItemTagByName[objChildReader.LocalName]);
                // A saved item takes its start tag and attributes from the pending node. If it
                // also has queued descendants, its content is merged from the file recursively, so
                // unchanged children survive. Otherwise its whole content comes from the pending
                // node and the file's copy is skipped.
                if (HasChanged(sCurIdentifier))
                {
                    XmlNode objChangedNode = GetChangedNode(sCurIdentifier);
                    WriteStartElement(objChangedNode, objWriter);
                    if (GetChangedChildrenIdentifiers(sCurIdentifier).Count > 0)
                    {
                        WriteChildren(objChildReader, objWriter, ref iTotalCreated);
                    }
                    else
                    {
                        WriteLeafChildren(objChangedNode, objWriter);
                    }
                    WriteEndElement(objWriter);
                    // Once written, the key leaves the save map, so a later element with the same
                    // key is no longer replaced by the pending node.
                    if (_mapItemsToSave.ContainsKey(sCurIdentifier))
                    {
                        _mapItemsToSave.Remove(sCurIdentifier);
                    }
                    if (_mapItemsToSaveParents.ContainsKey(sCurIdentifier))
                    {
                        _mapItemsToSaveParents.Remove(sCurIdentifier);
                    }
                    bReadNext = ReadNextSibling(objChildReader);
                }
                else if (HasRemoved(sCurIdentifier))
                {
                    if (_mapItemsToRemove.ContainsKey(sCurIdentifier))
                    {
                        _mapItemsToRemove.Remove(sCurIdentifier);
                    }
                    bReadNext = ReadNextSibling(objChildReader);
                }
                else if (HasChangedChildren(sCurIdentifier))
                {
                    WriteStartElement(objChildReader, objWriter);
                    WriteChildren(objChildReader, objWriter, ref iTotalCreated);
                    WriteEndElement(objWriter);
                    if (_mapItemsToSaveParents.ContainsKey(sCurIdentifier))
                    {
                        _mapItemsToSaveParents.Remove(sCurIdentifier);
                    }
                    bReadNext = ReadNextSibling(objChildReader);
                }
                else if (objChildReader.IsStartElement())
                {
                    objWriter.WriteNode(objChildReader, true);
                    bReadNext = (!objChildReader.EOF);
                }
                else
                {
                    // Reached when the reader is on something other than a start element, such as
                    // a closing tag. The walk goes on only if a next sibling is found and the
                    // subtree is not exhausted.
                    bReadNext = (ReadNextSibling(objChildReader) && !objChildReader.EOF);
                }
                // Keys met in the file come off the stored list. What remains after the loop are
                // queued children the file does not hold yet.
                lstChangedChildren.Remove(sCurIdentifier);
                Flush(objWriter, ref iTotalCreated);
            }
            // Closing the subtree reader leaves the parent reader on this element's end tag. The
            // remaining queued children are then written before the caller writes that end tag.
            // DoGetChangedChildrenNodes skips keys that are only queued for removal.
            objChildReader.Close();
            WriteNewChildren(sCurItemIdentifier, DoGetChangedChildrenNodes(lstChangedChildren), objWriter, ref iTotalCreated);
        }


        /// <summary>
        /// Writes the full content of a pending node below its start tag, for items whose content
        /// comes from memory rather than the file. Elements go through WriteStartElement, so they
        /// are written by local name like the item itself.
        /// </summary>
        private void WriteLeafChildren(XmlNode objChangedNode, XmlTextWriter objWriter)
        {
            // Attributes and elements are copied recursively; text, CDATA and comment nodes are
            // written as they are.
            foreach (XmlNode objLeafChild in objChangedNode.ChildNodes)
            {
                if (objLeafChild.NodeType != XmlNodeType.Element)
                {
                    objLeafChild.WriteTo(objWriter);
                    continue;
                }
                WriteStartElement(objLeafChild, objWriter);
                WriteLeafChildren(objLeafChild, objWriter);
                WriteEndElement(objWriter);
            }
        }

        /// <summary>
        /// Writes the start tag and each attribute by local name without prefixes. WriteString
        /// escapes the attribute values.
        /// </summary>
        private void WriteStartElement(XmlNode objNode, XmlTextWriter objWriter)
        {
            objWriter.WriteStartElement(objNode.LocalName);
            foreach (XmlAttribute objCurAttribute in objNode.Attributes)
            {
                objWriter.WriteStartAttribute(objCurAttribute.LocalName);
                objWriter.WriteString(objCurAttribute.Value);
                objWriter.WriteEndAttribute();
            }
        }
        /// <summary>
        /// Copies the start tag under the reader with its attributes. Passing true also writes
        /// attributes supplied as DTD defaults.
        /// </summary>
        private void WriteStartElement(XmlReader objReader, XmlTextWriter objWriter)
        {
            objWriter.WriteStartElement(objReader.LocalName);
            objWriter.WriteAttributes(objReader, true);
        }

        /// <summary>
        /// Looks in the save map first and the ancestor map second, and a key in neither throws
        /// KeyNotFoundException. WriteChildren calls it only after HasChanged, so there the save
        /// map always answers.
        /// </summary>
        private XmlNode GetChangedNode(String sIdentifier)
        {
            if (_mapItemsToSave.ContainsKey(sIdentifier))
            {
                return _mapItemsToSave[sIdentifier];
            }
            return _mapItemsToSaveParents[sIdentifier];
        }

        /// <summary>
        /// Null stands for the root in GetChangedChildrenIdentifiers, so this yields the queued
        /// first-level items.
        /// </summary>
        private IList<XmlNode> GetRootChangedChildrenNodes()
        {
            return GetChangedChildrenNodes(null);
        }

        private IList<XmlNode> GetChangedChildrenNodes(string sParentMapIdentifier)
        {
            IList<string> lstChangedChildren = GetChangedChildrenIdentifiers(sParentMapIdentifier);

            return DoGetChangedChildrenNodes(lstChangedChildren);
        }

        /// <summary>
        /// Resolves keys to pending nodes in list order, keeping only keys still in the save or
        /// ancestor map. Keys queued only for removal, or already written and dropped from those
        /// maps, are skipped.
        /// </summary>
        private IList<XmlNode> DoGetChangedChildrenNodes(IList<string> lstChangedChildren)
        {
            List<XmlNode> lstParsedChildNodes = new List<XmlNode>();
            foreach (string sCurChild in lstChangedChildren)
            {
                if (_mapItemsToSave.ContainsKey(sCurChild))
                {
                    lstParsedChildNodes.Add(_mapItemsToSave[sCurChild]);
                }
                else if (_mapItemsToSaveParents.ContainsKey(sCurChild))
                {
                    lstParsedChildNodes.Add(_mapItemsToSaveParents[sCurChild]);
                }
            }
            return lstParsedChildNodes;
        }

        /// <summary>
        /// Returns the stored list itself for the given parent key, with null meaning the root key,
        /// so callers that remove entries change the pending state. A parent with no list gets a
        /// fresh empty list that is not stored.
        /// </summary>
        private IList<string> GetChangedChildrenIdentifiers(string sParentMapIdentifier)
        {
            IList<string> lstChangedChildren = new List<string>();
            if (sParentMapIdentifier != null)
            {
                if (_mapChangedChildrenListByParent.ContainsKey(sParentMapIdentifier))
                {
                    lstChangedChildren = (_mapChangedChildrenListByParent[sParentMapIdentifier]);
                }
            }
            else
            {
                if (_mapChangedChildrenListByParent.ContainsKey(CONST_S_ROOT_ITEM_PARENT_IDENTIFIER))
                {
                    lstChangedChildren = (_mapChangedChildrenListByParent[CONST_S_ROOT_ITEM_PARENT_IDENTIFIER]);
                }
            }
            return lstChangedChildren;
        }

        /// <summary>
        /// Links an item up to the root so Commit can find the branch that holds it. A node whose
        /// parent is the root element, or that has no parent, is listed directly under the root
        /// key. Deeper nodes register their whole ancestor chain.
        /// </summary>
        private void AddParentToChangedList(XmlNode objNode)
        {
            XmlNode objParent = objNode.ParentNode;
            if (objParent != null && !objParent.LocalName.Equals(_sRootTag, StringComparison.InvariantCultureIgnoreCase))
            {
                DoAddParentLinkTreeToChangedList(objNode);
            }
            else //Its a first level child
            {
                DoAddParentLinkToChangedList(CONST_S_ROOT_ITEM_PARENT_IDENTIFIER, GetMapIdentifier(objNode));
            }
        }

        /// <summary>
        /// Walks from the node's parent up to, but not including, the root element, adding each
        /// child key to its parent's list. For root &gt; A (id 1) &gt; B (id 2) &gt; C (id 3),
        /// saving C adds "C*_*3" under "B*_*2", then "B*_*2" under "A*_*1", then "A*_*1" under the
        /// root key. Every ancestor below the root needs a registered tag, or GetMapIdentifier
        /// throws.
        /// </summary>
        private void DoAddParentLinkTreeToChangedList(XmlNode objNode)
        {
            string sCurIdentifier = GetMapIdentifier(objNode);
            string sParentMapIdentifier = null;
            XmlNode objCurNode = objNode.ParentNode;
            do
            {
                sParentMapIdentifier = GetMapIdentifier(objCurNode);
                if (!DoAddParentLinkToChangedList(sParentMapIdentifier, sCurIdentifier))
                {
                    //This and all parents already exists
                    return;
                }
                // The parent node is stored so that, when the file lacks it, WriteNewChildren can
                // write it as a container for its queued children.
                _mapItemsToSaveParents[sParentMapIdentifier] = objCurNode;
                objCurNode = objCurNode.ParentNode;
                sCurIdentifier = sParentMapIdentifier;
            } while (objCurNode != null && !_sRootTag.Equals(objCurNode.LocalName, StringComparison.InvariantCultureIgnoreCase));
            // The topmost ancestor reached, the one directly under the root element or without a
            // parent, is listed under the root key.
            DoAddParentLinkToChangedList(CONST_S_ROOT_ITEM_PARENT_IDENTIFIER, sParentMapIdentifier);
        }

        /// <summary>
        /// Creates the parent's list on first use. Returns false when the child is already listed,
        /// so each child appears at most once per parent.
        /// </summary>
        private bool DoAddParentLinkToChangedList(string sParentIdentifier, string sChildIdentifier)
        {
            if (!_mapChangedChildrenListByParent.ContainsKey(sParentIdentifier))
            {
                _mapChangedChildrenListByParent[sParentIdentifier] = new List<string>();
            }
            if (_mapChangedChildrenListByParent[sParentIdentifier].Contains(sChildIdentifier))
            {
                return false;
            }
            _mapChangedChildrenListByParent[sParentIdentifier].Add(sChildIdentifier);
            return true;
        }

        private void WriteEndElement(XmlTextWriter objWriter)
        {
            objWriter.WriteEndElement();
        }

        private bool HasChanged(string sCurIdentifier)
        {
            return _mapItemsToSave.ContainsKey(sCurIdentifier);
        }

        private bool HasRemoved(string sCurIdentifier)
        {
            return _mapItemsToRemove.ContainsKey(sCurIdentifier);
        }

        /// <summary>
        /// An empty list counts as no change. Lists are emptied as Commit writes their items, but
        /// they stay in the map afterwards.
        /// </summary>
        private bool HasChangedChildren(string sCurIdentifier)
        {
            if (!_mapChangedChildrenListByParent.ContainsKey(sCurIdentifier))
            {
                return false;
            }
            return _mapChangedChildrenListByParent[sCurIdentifier].Count > 0;
        }

        /// <summary>
        /// Increments the shared counter and flushes the writer at every multiple of 1000, so
        /// buffered output reaches the temporary file periodically during large merges.
        /// </summary>
        private void Flush(XmlTextWriter objWriter, ref int iCount)
        {
            iCount++;
            if (iCount % 1000 == 0)
            {
                objWriter.Flush();
            }
        }

        #region IXmlDB Members

        /// <summary>
        /// Removes an item of the default tag type, whose identifier is built from several parts by
        /// GetIdentifier.
        /// </summary>
        public override void RemoveNode(String[] arrIdentifiers)
        {
            string sIdentifier = GetIdentifier(arrIdentifiers);
            RemoveNode(_objFirstChildTag, sIdentifier);
        }

        public override void RemoveNode(String sIdentifier)
        {
            RemoveNode(_objFirstChildTag, sIdentifier);
        }

        /// <summary>
        /// Queues the node as the item's new content and cancels any pending removal of the same
        /// key. Saving again replaces the earlier queued node. The node's tag must be registered,
        /// and its ancestors are linked so Commit can reach it.
        /// </summary>
        public override void SaveNode(XmlNode objNode)
        {
            string sCurIdentifier = GetMapIdentifier(objNode);
            if (_mapItemsToRemove.ContainsKey(sCurIdentifier))
            {
                _mapItemsToRemove.Remove(sCurIdentifier);
            }
            _mapItemsToSave[sCurIdentifier] = objNode;
            AddParentToChangedList(objNode);
        }

        /// <summary>
        /// Cancels a pending save of the same key and queues the removal only once. Ancestors are
        /// linked as for a save, because Commit finds the item in the file only by walking those
        /// links.
        /// </summary>
        public override void RemoveNode(XmlNode objNode)
        {
            string sCurIdentifier = GetMapIdentifier(objNode);
            if (_mapItemsToSave.ContainsKey(sCurIdentifier))
            {
                _mapItemsToSave.Remove(sCurIdentifier);
            }
            if (!_mapItemsToRemove.ContainsKey(sCurIdentifier))
            {
                _mapItemsToRemove.Add(sCurIdentifier, sCurIdentifier);
            }
            AddParentToChangedList(objNode);
        }

        /// <summary>
        /// Works like the node overload, but builds the key from the tag type and identifier.
        /// </summary>
        public override void RemoveNode(XmlTagType objTagType, string sIdentifier)
        {
            string sCurIdentifier = GetMapIdentifier(objTagType, sIdentifier);
            if (_mapItemsToSave.ContainsKey(sCurIdentifier))
            {
                _mapItemsToSave.Remove(sCurIdentifier);
            }
            if (!_mapItemsToRemove.ContainsKey(sCurIdentifier))
            {
                _mapItemsToRemove.Add(sCurIdentifier, sCurIdentifier);
            }
            // Loads the node to register its ancestors. Since the save map was just cleared for
            // this key, the node comes from the file; a key that does not exist there has no
            // ancestors to register.
            XmlNode objNode = GetNode(objTagType, sIdentifier);
            if (objNode != null)
            {
                AddParentToChangedList(objNode);
            }
        }

        public override void RemoveNode(XmlTagType objTagType, String[] arrIdentifiers)
        {
            RemoveNode(objTagType, GetIdentifier(arrIdentifiers));
        }

        /// <summary>
        /// Reads only the committed file, so pending saves and removals are not reflected. Returns
        /// an empty list when the file does not exist, and otherwise scans items of the default tag
        /// type from the first root-tag element.
        /// </summary>
        public override List<XmlNode> GetAllNodes(string[] arrAttributes, Regex[] arrSearchValues)
        {
            List<XmlNode> lstFilteredNodes = new List<XmlNode>();
            if (!IsDatabaseCreated())
            {
                return lstFilteredNodes;
            }
            XmlReader objReader = GetDocumentReader(_sXmlPath);
            try
            {
                if (objReader.ReadToFollowing(_sRootTag))
                {
                    FillFromSubtree(lstFilteredNodes, objReader.ReadSubtree(), _objFirstChildTag.TagName, arrAttributes, arrSearchValues);
                }
            }
            finally
            {
                objReader.Close();
            }
            return lstFilteredNodes;
        }

        public override List<XmlNode> GetAllNodes()
        {
            return GetAllNodes(true);
        }

        public override List<XmlNode> GetAllNodes(bool bUseCache)
        {
            List<XmlNode> lstFilteredNodes = new List<XmlNode>();
            if (!IsDatabaseCreated())
            {
                return lstFilteredNodes;
            }
            XmlReader objReader = GetDocumentReader(_sXmlPath, bUseCache);
            try
            {
                if (objReader.ReadToFollowing(_sRootTag))
                {
                    FillFromSubtree(lstFilteredNodes, objReader.ReadSubtree(), _objFirstChildTag.TagName);
                }
            }
            finally
            {
                objReader.Close();
            }
            return lstFilteredNodes;
        }

        /// <summary>
        /// The paging bounds and running count go to FillFromSubtree. iTotalAlreadyRead stays
        /// unchanged when the file does not exist.
        /// </summary>
        public override List<XmlNode> GetAllNodes(int iStartPosition, int iEndPosition, ref int iTotalAlreadyRead)
        {
            List<XmlNode> lstFilteredNodes = new List<XmlNode>();
            if (!IsDatabaseCreated())
            {
                return lstFilteredNodes;
            }
            XmlReader objReader = GetDocumentReader(_sXmlPath);
            try
            {
                if (objReader.ReadToFollowing(_sRootTag))
                {
                    FillFromSubtree(lstFilteredNodes, objReader.ReadSubtree(), _objFirstChildTag.TagName, iStartPosition, iEndPosition, ref iTotalAlreadyRead);
                }
            }
            finally
            {
                objReader.Close();
            }
            return lstFilteredNodes;
        }

        public override XmlNode GetNode(string sIdentifier)
        {
            return GetNode(_objFirstChildTag, sIdentifier);
        }

        public override XmlNode GetNode(string[] arrIdentifiers)
        {
            return GetNode(_objFirstChildTag, arrIdentifiers);
        }

        public override XmlNode GetNode(XmlTagType objTagType, string sIdentifier)
        {
            return GetNode(objTagType, sIdentifier, true);
        }

        /// <summary>
        /// A pending saved version is returned before the file is read, so callers see uncommitted
        /// saves. Pending removals are not consulted, so an item queued for removal is still read
        /// from the file until Commit, which RemoveNode uses to find its ancestors. The file search
        /// takes the raw identifier, not the map key.
        /// </summary>
        public override XmlNode GetNode(XmlTagType objTagType, string sIdentifier, bool bUseCache)
        {
            string sCurIdentifier = GetMapIdentifier(objTagType, sIdentifier);
            if (_mapItemsToSave.ContainsKey(sCurIdentifier))
            {
                return _mapItemsToSave[sCurIdentifier];
            }
            if (!IsDatabaseCreated())
            {
                return null;
            }
            XmlReader objReader = GetDocumentReader(_sXmlPath, bUseCache);
            XmlNode objNode = null;
            try
            {
                if (objReader.ReadToFollowing(_sRootTag))
                {
                    objNode = GetFromSubtreeWithParent(objReader.ReadSubtree(), sIdentifier, objTagType.TagName,
                                                       objTagType.IdentifierAttributeTagArray);
                }
            }
            finally
            {
                objReader.Close();
            }
            return objNode;
        }

        public override XmlNode GetNode(XmlTagType objTagType, String[] arrIdentifiers)
        {
            string sIdentifier = GetIdentifier(arrIdentifiers);
            return GetNode(objTagType, sIdentifier);
        }

        public override XmlReader GetNodeReader(string sIdentifier)
        {
            return GetNodeReader(_objFirstChildTag, sIdentifier);
        }

        public override XmlReader GetNodeReader(string[] arrIdentifiers)
        {
            return GetNodeReader(_objFirstChildTag, arrIdentifiers);
        }

        /// <summary>
        /// Like GetNode, a pending saved node is served through GetReaderFromNode. Returns null
        /// when the file is missing or has no root-tag element.
        /// </summary>
        public override XmlReader GetNodeReader(XmlTagType objTagType, string sIdentifier)
        {
            string sCurIdentifier = GetMapIdentifier(objTagType, sIdentifier);
            if (_mapItemsToSave.ContainsKey(sCurIdentifier))
            {
                return GetReaderFromNode(_mapItemsToSave[sCurIdentifier]);
            }
            if (!IsDatabaseCreated())
            {
                return null;
            }
            XmlReader objReader = GetDocumentReader(_sXmlPath);
            try
            {
                if (objReader.ReadToFollowing(_sRootTag))
                {
                    return GetItemReaderFromSubtree(objReader.ReadSubtree(), sIdentifier, objTagType.TagName,
                                                       objTagType.IdentifierAttributeTagArray);
                }
            }
            finally
            {
                objReader.Close();
            }
            return null;
        }


        public override XmlReader GetNodeReader(XmlTagType objTagType, String[] arrIdentifiers)
        {
            string sIdentifier = GetIdentifier(arrIdentifiers);
            return GetNodeReader(objTagType, sIdentifier);
        }

        public override DateTime GetDatabaseLastModificationDate()
        {
            return File.GetLastWriteTime(_sXmlPath);
        }

        public override bool IsDatabaseCreated()
        {
            return File.Exists(_sXmlPath);
        }

        /// <summary>
        /// Counts pending saves only. When only removals are queued, this reports zero even though
        /// Commit will still write.
        /// </summary>
        public override int GetTotalChangesCount()
        {
            return _mapItemsToSave.Count;
        }

        /// <summary>
        /// Runs the handler over items of the default tag type in the committed file, and does
        /// nothing when the file is missing. Pending changes are not visible here or in the other
        /// overloads.
        /// </summary>
        public override void ExecuteOnAllNodes(XmlNodeExecutionHandler evToExecute)
        {
            if (!IsDatabaseCreated())
            {
                return;
            }
            XmlReader objReader = GetDocumentReader(_sXmlPath);
            try
            {
                if (objReader.ReadToFollowing(_sRootTag))
                {
                    ExecuteOnSubtree(objReader.ReadSubtree(), _objFirstChildTag.TagName, evToExecute);
                }
            }
            finally
            {
                objReader.Close();
            }
        }

        public override void ExecuteOnAllNodes(XmlReaderExecutionHandler evToExecute)
        {
            if (!IsDatabaseCreated())
            {
                return;
            }
            XmlReader objReader = GetDocumentReader(_sXmlPath);
            try
            {
                if (objReader.ReadToFollowing(_sRootTag))
                {
                    ExecuteOnSubtree(objReader.ReadSubtree(), _objFirstChildTag.TagName, evToExecute);
                }
            }
            finally
            {
                objReader.Close();
            }
        }

        /// <summary>
        /// This overload also passes the attribute names and patterns on to ExecuteOnSubtree for
        /// filtering.
        /// </summary>
        public override void ExecuteOnAllNodes(string[] arrAttributes, Regex[] arrSearchValues, XmlNodeExecutionHandler evToExecute)
        {
            if (!IsDatabaseCreated())
            {
                return;
            }
            XmlReader objReader = GetDocumentReader(_sXmlPath);
            try
            {
                if (objReader.ReadToFollowing(_sRootTag))
                {
                    ExecuteOnSubtree(objReader.ReadSubtree(), _objFirstChildTag.TagName, arrAttributes, arrSearchValues, evToExecute);
                }
            }
            finally
            {
                objReader.Close();
            }
        }

        public override void ExecuteOnAllNodes(string[] arrAttributes, Regex[] arrSearchValues, XmlReaderExecutionHandler evToExecute)
        {
            if (!IsDatabaseCreated())
            {
                return;
            }
            XmlReader objReader = GetDocumentReader(_sXmlPath);
            try
            {
                if (objReader.ReadToFollowing(_sRootTag))
                {
                    ExecuteOnSubtree(objReader.ReadSubtree(), _objFirstChildTag.TagName, arrAttributes, arrSearchValues, evToExecute);
                }
            }
            finally
            {
                objReader.Close();
            }
        }


        /// <summary>
        /// ReadToDescendant finds the first default-tag element anywhere below the root, and
        /// ReadToNextSibling then counts its same-named siblings. Returns 0 when the file is
        /// missing, and pending changes are not counted.
        /// </summary>
        public override int GetFirstLevelChildrenCount()
        {
            if (!IsDatabaseCreated())
            {
                return 0;
            }
            int iChildrenCounter = 0;
            XmlReader objReader = GetDocumentReader(_sXmlPath);
            try
            {
                if (objReader.ReadToFollowing(_sRootTag))
                {
                    bool bReadNextTag = objReader.ReadToDescendant(_objFirstChildTag.TagName);
                    while (bReadNextTag)
                    {
                        iChildrenCounter++;
                        bReadNextTag = objReader.ReadToNextSibling(_objFirstChildTag.TagName);
                    }
                }
            }
            finally
            {
                objReader.Close();
            }
            return iChildrenCounter;
        }

        /// <summary>
        /// Reads the root element through the cached reader. Returns null when no root-tag element
        /// is found.
        /// </summary>
        public override XmlNode GetNodeRoot()
        {
            XmlReader objReader = GetDocumentReader(_sXmlPath, true);
            XmlNode objNode = null;
            try
            {
                if (objReader.ReadToFollowing(_sRootTag))
                {
                    objNode = GetXMLRoot(objReader.ReadSubtree());
                }
            }
            finally
            {
                objReader.Close();
            }
            return objNode;
        }

        public override string GetXmlPath()
        {
            return _sXmlPath;
        }


        #endregion

        /// <summary>
        /// Every overload produces the same key format, so a key built from a reader, a node or a
        /// tag type with identifier matches when tag and identifier agree.
        /// </summary>
        private string GetMapIdentifier(XmlReader objDocumentReader, XmlTagType objTagType)
        {
            return string.Format(CONST_S_TAGGED_ITEM_IDENTIFIER_FORMAT, objTagType.TagName, GetIdentifier(objDocumentReader, objTagType.IdentifierAttributeTagArray));
        }

        /// <summary>
        /// The node's local name must be a registered tag, or the lookup throws
        /// KeyNotFoundException. The key uses the registered spelling of the tag name, so case
        /// differences in the document do not change it.
        /// </summary>
        private string GetMapIdentifier(XmlNode objNode)
        {
            XmlTagType objTagType = _mapItemTagByName[objNode.LocalName];
            return string.Format(CONST_S_TAGGED_ITEM_IDENTIFIER_FORMAT, objTagType.TagName, GetIdentifier(objNode, objTagType.IdentifierAttributeTagArray));
        }

        private string GetMapIdentifier(XmlTagType objTagType, string[] arrIdentifiers)
        {
            return string.Format(CONST_S_TAGGED_ITEM_IDENTIFIER_FORMAT, objTagType.TagName, GetIdentifier(arrIdentifiers));
        }

        private string GetMapIdentifier(XmlTagType objTagType, string sIdentifier)
        {
            return string.Format(CONST_S_TAGGED_ITEM_IDENTIFIER_FORMAT, objTagType.TagName, sIdentifier);
        }

        private string _sXmlPath;
        private string _sRootTag;
        /// <summary>
        /// Default tag type for the overloads that take none, namely the first type passed to the
        /// constructor.
        /// </summary>
        private XmlTagType _objFirstChildTag;
        private Dictionary<string, XmlTagType> _mapItemTagByName;
        /// <summary>
        /// Maps a parent key, or the root key, to the child keys that are queued or lead to queued
        /// items. Entries are consumed as Commit writes them.
        /// </summary>
        private Dictionary<string, List<string>> _mapChangedChildrenListByParent;
        /// <summary>
        /// Maps each key to itself, since only the keys are used.
        /// </summary>
        private Dictionary<string, string> _mapItemsToRemove;
        private Dictionary<string, XmlNode> _mapItemsToSave;
        /// <summary>
        /// Ancestor nodes of queued items, used to rebuild containers the file lacks. Entries are
        /// removed as they are written.
        /// </summary>
        private Dictionary<string, XmlNode> _mapItemsToSaveParents;


    }
}
