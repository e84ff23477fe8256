/*
 * Keeps a tree of XML items in one file and holds changes in memory until they are written. Saves
 * and removals are keyed by item tag plus identifier, and each changed item's ancestors are linked
 * by parent key so the merge knows where to descend. Commit streams the stored file through an
 * XmlReader into a temp file: staged nodes replace stored ones, removed items are skipped,
 * unchanged subtrees are copied as they are, and staged items the file lacked are appended. The
 * temp file then replaces the file under a lock. Reads of single items check staged saves first;
 * whole-file queries see only the stored file.
 */
namespace PELRIMEX.Core.DAO.XmlDAO
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Xml;

    /// <summary>
    /// Every staged change lives in the four maps below, so each instance has its own. SaveNode and
    /// RemoveNode fill the maps, Commit and WriteRootAttributes take written entries out of them,
    /// and Abort empties them. The lock only surrounds replacing the file; the maps are read and
    /// changed outside it.
    /// </summary>
    public class SingleTreeLevelXmlDB : AXmlDB
    {
        #region Constants

        /// <summary>
        /// Format of every map key: the tag name, then the identifier, joined by "*_*". For
        /// example, tag "Item" and identifier "7" give "Item*_*7". All four GetMapIdentifier
        /// overloads use it, so a key built from a node, from a reader or from a plain identifier
        /// matches when the tag and the identifier text match.
        /// </summary>
        private const string CONST_S_TAGGED_ITEM_IDENTIFIER_FORMAT = "{0}*_*{1}";
        /// <summary>
        /// Key under which top-level items are listed in _mapChangedChildrenListByParent;
        /// GetChangedChildrenIdentifiers(null) reads the list stored here.
        /// </summary>
        private const string CONST_S_ROOT_ITEM_PARENT_IDENTIFIER = "*_*PARENT*_*";

        #endregion

        #region Fields

        /// <summary>
        /// Maps a parent's key to the keys of children that are staged, removed, or lie on the path
        /// to such an item. DoAddParentLinkToChangedList fills it, and the merge removes
        /// identifiers from these same lists as it writes them.
        /// </summary>
        private Dictionary<string, List<string>> _mapChangedChildrenListByParent;
        /// <summary>
        /// Staged removals; key and value are both the map key. SaveNode takes a key out of here
        /// and the RemoveNode overloads take it out of _mapItemsToSave, so a key moves between the
        /// two maps instead of staying in both.
        /// </summary>
        private Dictionary<string, string> _mapItemsToRemove;
        /// <summary>
        /// Staged saves: map key to a node whose attributes and content replace the stored item on
        /// commit. GetNode and GetNodeReader also answer from here before they read the file.
        /// </summary>
        private Dictionary<string, XmlNode> _mapItemsToSave;
        /// <summary>
        /// Ancestors of staged items. Each is stored as its node object and must be written again
        /// even though it is unchanged. In the merge, their children that have a different tag are
        /// taken from these nodes.
        /// </summary>
        private Dictionary<string, XmlNode> _mapItemsToSaveParents;
        private string _sXmlPath;
        private string _sRootTag;
        private XmlTagType _objTreeItemTagType;
        /// <summary>
        /// Serializes the copy over the target file and ClearCache in WriteRootAttributes and
        /// DoCommit; writing the temp file happens before the lock is taken.
        /// </summary>
        private readonly object _objCommitLocker = new object();

        #endregion

        #region CTOR

        /// <summary>
        /// Only stores settings and creates the maps; the file is not touched. Every map compares
        /// keys ignoring case, so "Item*_*a" and "ITEM*_*A" are the same staged item.
        /// </summary>
        public SingleTreeLevelXmlDB(string sXmlPath, string sRootTag, XmlTagType objTreeItemTag)
            : base()
        {
            _sXmlPath = sXmlPath;
            _sRootTag = sRootTag;
            _objTreeItemTagType = objTreeItemTag;
            _mapItemsToRemove = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
            _mapItemsToSave = new Dictionary<string, XmlNode>(StringComparer.InvariantCultureIgnoreCase);
            _mapChangedChildrenListByParent = new Dictionary<string, List<string>>(StringComparer.InvariantCultureIgnoreCase);
            _mapItemsToSaveParents = new Dictionary<string, XmlNode>(StringComparer.InvariantCultureIgnoreCase);

        }

        #endregion

        #region Tags

        /// <summary>
        /// Builds a detached element named after the root tag that carries the stored root
        /// attributes. It returns null whenever GetRootAttributes does, for example when the file
        /// does not exist.
        /// </summary>
        public XmlNode GetRootNodeInfo()
        {
            Dictionary<string, string> mapRootContent = GetRootAttributes();

            if (mapRootContent == null)
            {
                return null;
            }

            XmlNode objRoot = CreateNewEmptyElement(_sRootTag);

            foreach (KeyValuePair<string, string> setKeyValue in mapRootContent)
            {
                AppendStringAttribute(objRoot, setKeyValue.Key, setKeyValue.Value);
            }

            return objRoot;
        }

        /// <summary>
        /// A FileNotFoundException or NullReferenceException while reading becomes null, so callers
        /// treat both as "no root attributes". Any other exception propagates to the caller.
        /// </summary>
        public Dictionary<string, string> GetRootAttributes()
        {
            try
            {
                XmlReader objReader = GetDocumentReader(_sXmlPath);

                if (objReader == null)
                {
                    return null;
                }

                return ReadRootAttributes(objReader, _sRootTag);
            }
            catch(FileNotFoundException)
            {
                return null;
            }
            catch(NullReferenceException)
            {
                return null;
            }
        }

        // rewrite everything but the childs (BULK TIME)
        public void WriteRootAttributes(Dictionary<string, string> mapAttributes)
        {
            // The whole new file is built in a temp file first. The target is overwritten only
            // after the writer has closed, so an exception while writing leaves the stored file
            // unchanged.
            string sTempFile = Path.GetTempFileName();
            using (XmlTextWriter objWriter = new XmlTextWriter(sTempFile, Encoding.Default))
            {
                try
                {
                    objWriter.Formatting = Formatting.Indented;

                    objWriter.WriteStartDocument();

                    objWriter.WriteStartElement(_sRootTag);

                    // With a stored file, the four-argument overload gets the new attributes and a
                    // reader over the old file. WriteChanged then copies the stored children with
                    // staged changes merged in. That merge takes the items it writes out of the
                    // staged maps, so a later Commit does not write them again.
                    if (File.Exists(_sXmlPath))
                    {
                        WriteRootAttributes(objWriter, GetDocumentReader(_sXmlPath), mapAttributes, this._sRootTag);
                        WriteChanged(objWriter);
                    }
                    else
                    {

                        // write attributes
                        WriteAttributes(objWriter, mapAttributes);

                        // write all changed children (new file only!!!)
                        int iTotalCreated = 0;
                        // With no file yet, only staged items reachable from the root list are
                        // written, recursively through their changed children. Staged removals
                        // have nothing to act on and remain in their map.
                        WriteNewChildren(null, GetRootChangedChildrenNodes(), objWriter, ref iTotalCreated);
                    }

                    objWriter.WriteEndElement();

                    objWriter.Flush();

                }
                finally
                {
                    objWriter.Close();
                }
            }

            // The directory is created when missing, the temp file is copied over the target and
            // deleted, and ClearCache runs last. All of this happens inside the same lock that
            // DoCommit uses.
            lock (_objCommitLocker)
            {
                if (!Directory.Exists(Path.GetDirectoryName(_sXmlPath)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(_sXmlPath));
                }

                File.Copy(sTempFile, _sXmlPath, true);

                File.Delete(sTempFile);

                ClearCache(_sXmlPath);
            }
        }

        /// <summary>
        /// Only the file and its cache are affected; staged maps survive. A Commit afterwards finds
        /// no file and writes a new one holding just the staged items under the root list.
        /// </summary>
        public override void Reset()
        {
            if (File.Exists(_sXmlPath))
            {
                File.Delete(_sXmlPath);
            }

            ClearCache(_sXmlPath);
        }

        #endregion

        #region Debug

        /// <summary>
        /// Discards every staged save, removal, ancestor and parent link; the stored file is not
        /// touched.
        /// </summary>
        public override void Abort()
        {
            // rollback mode
            _mapChangedChildrenListByParent.Clear();
            _mapItemsToRemove.Clear();
            _mapItemsToSave.Clear();
            _mapItemsToSaveParents.Clear();
        }

        public override void Commit(bool bBackupFirst)
        {
            // With no staged saves or removals nothing is written, even if parent links or
            // ancestor entries remain.
            if ((_mapItemsToRemove.Count == 0) && (_mapItemsToSave.Count == 0))
            {
                return;
            }

            // The merge takes written items out of the maps and lists, so they are copied first; if
            // the file cannot be replaced, the copies are put back for a later commit.
            Dictionary<string, string> mapRemoveSnapshot = new Dictionary<string, string>(_mapItemsToRemove, StringComparer.InvariantCultureIgnoreCase);
            Dictionary<string, XmlNode> mapSaveSnapshot = new Dictionary<string, XmlNode>(_mapItemsToSave, StringComparer.InvariantCultureIgnoreCase);
            Dictionary<string, XmlNode> mapSaveParentsSnapshot = new Dictionary<string, XmlNode>(_mapItemsToSaveParents, StringComparer.InvariantCultureIgnoreCase);
            Dictionary<string, List<string>> mapChangedChildrenSnapshot = new Dictionary<string, List<string>>(StringComparer.InvariantCultureIgnoreCase);
            foreach (KeyValuePair<string, List<string>> objPair in _mapChangedChildrenListByParent)
            {
                mapChangedChildrenSnapshot[objPair.Key] = new List<string>(objPair.Value);
            }

            string sTempFile = Path.GetTempFileName();
            using (XmlTextWriter objWriter = new XmlTextWriter(sTempFile, Encoding.Default))
            {
                try
                {
                    objWriter.Formatting = Formatting.Indented;

                    objWriter.WriteStartDocument();

                    objWriter.WriteStartElement(_sRootTag);

                    // Root attributes are read again from the current file and written first,
                    // because XmlTextWriter accepts attributes only before any child content. When
                    // the read gives null, for example with no file, the root element gets no
                    // attributes.
                    Dictionary<string, string> mapRootContent = GetRootAttributes();

                    if (mapRootContent != null)
                    {
                        WriteAttributes(objWriter, mapRootContent);
                    }

                    if (File.Exists(_sXmlPath))
                    {
                        if (bBackupFirst)
                        {
                            // The backup is attempted before the stored file is read for the
                            // merge, and only when the file exists.
                            TryBackup(_sXmlPath);
                        }

                        WriteChanged(objWriter);
                    }
                    else
                    {
                        int iTotalCreated = 0;
                        WriteNewChildren(null, GetRootChangedChildrenNodes(), objWriter, ref iTotalCreated);
                    }

                    objWriter.WriteEndElement();

                    objWriter.Flush();

                }
                finally
                {
                    objWriter.Close();
                }
            }

            // when execution reachs here... successfull write!

            try
            {
                // If the copy fails, the maps are swapped for the copies taken before the merge
                // and the exception is rethrown. A retried Commit then sees the same staged set,
                // including entries the merge had already taken out.
                DoCommit(sTempFile);
            }
            catch
            {
                _mapItemsToRemove = mapRemoveSnapshot;
                _mapItemsToSave = mapSaveSnapshot;
                _mapItemsToSaveParents = mapSaveParentsSnapshot;
                _mapChangedChildrenListByParent = mapChangedChildrenSnapshot;
                throw;
            }

            // The merge has already taken out entries it met. These clears also drop what it never
            // met, such as a removal for an identifier absent from the file. Ancestor entries and
            // parent lists keep whatever the merge left in them.
            _mapItemsToRemove.Clear();
            _mapItemsToSave.Clear();
        }

        /// <summary>
        /// The directory is created only when neither the file nor its directory exists. The copy
        /// overwrites the target, the temp file is deleted, and the cache is cleared, all under the
        /// lock, so two commits cannot interleave their copies.
        /// </summary>
        private void DoCommit(string sTempFile)
        {
            lock (_objCommitLocker)
            {
                if ((!File.Exists(_sXmlPath)) && (!Directory.Exists(Path.GetDirectoryName(_sXmlPath))))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(_sXmlPath));
                }

                File.Copy(sTempFile, _sXmlPath, true);
                File.Delete(sTempFile);

                ClearCache(_sXmlPath);
            }
        }

        /// <summary>
        /// Moves a fresh reader to the first element with the root tag and hands it to
        /// WriteChildren. The counter starts at zero for each call. If no root element is found,
        /// nothing is written inside the root start tag the caller has already written.
        /// </summary>
        private void WriteChanged(XmlTextWriter objWriter)
        {
            XmlReader objReader = GetDocumentReader(_sXmlPath);

            int iTotalCreated = 0;

            try
            {
                if (objReader.ReadToFollowing(_sRootTag))
                {
                    WriteChildren(objReader, objWriter, ref iTotalCreated);

                    objWriter.Flush();
                }
            }
            finally
            {
                objReader.Close();
            }
        }

        /// <summary>
        /// Writes staged nodes that have no stored counterpart, or every staged item when the file
        /// is new. lstNodes is a separate list built by DoGetChangedChildrenNodes, so taking
        /// identifiers out of the stored parent list inside the loop does not disturb the
        /// iteration.
        /// </summary>
        private void WriteNewChildren(string sParentMapIdentifier, IList<XmlNode> lstNodes, XmlTextWriter objWriter, ref int iTotalCreated)
        {
            IList<string> lstParentChildrensToWrite = GetChangedChildrenIdentifiers(sParentMapIdentifier);

            for (int i = 0; i < lstNodes.Count; i++)
            {
                XmlNode objCurrentNode = lstNodes[i];

                // Each item raises the counter here and again in Flush, so one item adds two. A
                // flush falls on every 500th item when nothing else moves the counter.
                iTotalCreated = iTotalCreated + 1;

                string sCurMapIdentifier = GetMapIdentifier(objCurrentNode, _objTreeItemTagType);

                WriteStartElement(objCurrentNode, objWriter);

                IList<XmlNode> lstCurrentsChildrens = GetChangedChildrenNodes(sCurMapIdentifier);

                // When the node has changed children, only those children are written below it,
                // through recursion. Otherwise its whole subtree is copied from the node itself.
                if (lstCurrentsChildrens.Count > 0)
                {
                    // write new children (parent recursion)

                    WriteNewChildren(sCurMapIdentifier, GetChangedChildrenNodes(sCurMapIdentifier), objWriter, ref iTotalCreated);
                }
                else
                {
                    // write every leaf tagged children (no recursion needed)
                    // any children that does not have the "itemTag" should be written
                    //      even those that belongs to a deeper level

                    WriteLeafChildren(objCurrentNode, objWriter);
                }

                WriteEndElement(objWriter);

                Flush(objWriter, ref iTotalCreated);

                // lstParentChildrensToWrite is the stored list itself, so this takes the link out
                // of staged state. The ancestor entry is dropped too, so the same node is not
                // written again.
                lstParentChildrensToWrite.Remove(sCurMapIdentifier);

                if(_mapItemsToSaveParents.ContainsKey(sCurMapIdentifier))
                {
                    _mapItemsToSaveParents.Remove(sCurMapIdentifier);
                }
            }
        }

        /// <summary>
        /// Merges one stored element's direct children with staged changes. The reader arrives
        /// positioned on that element. Its key picks the list of staged children to act on: an item
        /// uses its own key, the root uses the root list, and any other tag gets an empty list that
        /// nothing else refers to. Stored item children are replaced, skipped, descended into or
        /// copied. Whatever is left in the list afterwards was not found in the file and is
        /// appended.
        /// </summary>
        private void WriteChildren(XmlReader objIncomeReader, XmlTextWriter objWriter, ref int iTotalCreated)
        {
            // ReadSubtree limits reading to this element. Closing it afterwards leaves the outer
            // reader on the element's end tag, so the caller's ReadNextSibling can continue from
            // there.
            XmlReader objChildrenReader = objIncomeReader.ReadSubtree();
            objChildrenReader.Read();

            // parent details
            string sParentMapIdentifier = null;
            IList<string> lstParentChildrensToWrite = null;

            // parent details
            if (_objTreeItemTagType.TagName.Equals(objChildrenReader.LocalName, StringComparison.InvariantCultureIgnoreCase))
            {
                sParentMapIdentifier = GetMapIdentifier(objChildrenReader, _objTreeItemTagType);
                lstParentChildrensToWrite = GetChangedChildrenIdentifiers(sParentMapIdentifier);
            }
            else if (_sRootTag.Equals(objChildrenReader.LocalName, StringComparison.InvariantCultureIgnoreCase))
            {
                lstParentChildrensToWrite = GetChangedChildrenIdentifiers(null);
            }
            else
            {
                lstParentChildrensToWrite = new List<string>();
            }

            // Depth of the parent element in the subtree reader. IsStartElement calls
            // MoveToContent, which skips whitespace, comments and processing instructions, so
            // indentation does not end the walk. An empty parent, or one whose first content is
            // text, gives false, and only staged new children get written.
            int iDeeper = objChildrenReader.Depth;

            bool bReadRead = ((objChildrenReader.Read()) &&
                                 (objChildrenReader.IsStartElement()) &&
                                 (objChildrenReader.Depth == iDeeper + 1));

            // Children of another tag do not end the loop. At the root level they are copied as
            // they are, and below an item they are written from its node after the merge.
            while ((bReadRead) &&
                        ((_objTreeItemTagType.TagName.Equals(objChildrenReader.LocalName, StringComparison.InvariantCultureIgnoreCase)) ||
                         (objChildrenReader.IsStartElement())))
            {
                if (!(_objTreeItemTagType.TagName.Equals(objChildrenReader.LocalName, StringComparison.InvariantCultureIgnoreCase)))
                {
                    if (sParentMapIdentifier == null)
                    {
                        // WriteNode copies the whole element and leaves the reader on the node
                        // after it, so no ReadNextSibling is needed. EOF means the subtree is used
                        // up and ends the loop.
                        objWriter.WriteNode(objChildrenReader, true);
                        bReadRead = !objChildrenReader.EOF;
                    }
                    else
                    {
                        bReadRead = ReadNextSibling(objChildrenReader);
                    }

                    continue;
                }

                // Counted only for elements with the item tag; other tags take the continue above
                // and never reach Flush.
                iTotalCreated = iTotalCreated + 1;

                string sCurMapIdentifier = GetMapIdentifier(objChildrenReader, _objTreeItemTagType);

                // HasChanged checks only _mapItemsToSave, so GetChangedNode returns the staged
                // node here. The stored subtree is read only when the item also has changed
                // children. Otherwise every descendant comes from the staged node and the stored
                // descendants are skipped by ReadNextSibling.
                if (HasChanged(sCurMapIdentifier) == true)
                {
                    // write wrapper node

                    XmlNode objWriterNode = GetChangedNode(sCurMapIdentifier);

                    WriteStartElement(objWriterNode, objWriter);

                    // current has changed subchildrens

                    if (GetChangedChildrenIdentifiers(sCurMapIdentifier).Count > 0)
                    {
                        // write new children (parent recursion)

                        WriteChildren(objChildrenReader,
                                        objWriter,
                                        ref iTotalCreated);

                        // write every leaf tagged children (no recursion needed)
                        // any children that does not have the "itemTag" should be written
                        //      even those that belongs to a deeper level

                        WriteDifferentTagLeafChildren(objWriterNode, objWriter);
                    }
                    else
                    {
                        // write every leaf tagged children (no recursion needed)
                        // any children that does not have the "itemTag" should be written
                        //      even those that belongs to a deeper level

                        WriteLeafChildren(objWriterNode, objWriter);
                    }

                    WriteEndElement(objWriter);

                    // already writen...
                    if (_mapItemsToSave.ContainsKey(sCurMapIdentifier))
                    {
                        // Taking the written item out of both maps keeps it from being looked up
                        // and appended again as a new child.
                        _mapItemsToSave.Remove(sCurMapIdentifier);
                    }

                    if (_mapItemsToSaveParents.ContainsKey(sCurMapIdentifier))
                    {
                        _mapItemsToSaveParents.Remove(sCurMapIdentifier);
                    }

                    // move to next item
                    bReadRead = ReadNextSibling(objChildrenReader);
                }
                else if (HasRemoved(sCurMapIdentifier) == true)
                {
                    if (_mapItemsToRemove.ContainsKey(sCurMapIdentifier))
                    {
                        _mapItemsToRemove.Remove(sCurMapIdentifier);
                    }

                    // move to next item
                    bReadRead = ReadNextSibling(objChildrenReader);
                }
                else if (HasChangedChildren(sCurMapIdentifier) == true)
                {
                    // current has subchildrens with changes

                    // write current tag
                    XmlNode objParentNode = _mapItemsToSaveParents.ContainsKey(sCurMapIdentifier) ? _mapItemsToSaveParents[sCurMapIdentifier] : null;

                    WriteStartElement(objChildrenReader, objWriter);

                    // write new children (parent recursion)
                    WriteChildren(objChildrenReader,
                                    objWriter,
                                    ref iTotalCreated);

                    // write every leaf tagged children (no recursion needed)
                    // any children that does not have the "itemTag" should be written
                    //      even those that belongs to a deeper level

                    if (objParentNode != null)
                    {
                        WriteDifferentTagLeafChildren(objParentNode, objWriter);
                    }

                    WriteEndElement(objWriter);

                    // already writen...
                    if (_mapItemsToSaveParents.ContainsKey(sCurMapIdentifier))
                    {
                        _mapItemsToSaveParents.Remove(sCurMapIdentifier);
                    }

                    // move to next item
                    bReadRead = ReadNextSibling(objChildrenReader);
                }
                else if (objChildrenReader.IsStartElement())
                {
                    // current has no change
                    // it is the start tag (need of WriteEndElement)
                    objWriter.WriteNode(objChildrenReader, true);

                    bReadRead = !objChildrenReader.EOF;
                }
                else
                {
                    // current has no change

                    // it isnt the start tag (no need of WriteEndElement)
                    bReadRead = (ReadNextSibling(objChildrenReader)) && (!objChildrenReader.EOF);
                }

                // all done for this item
                lstParentChildrensToWrite.Remove(sCurMapIdentifier);

                Flush(objWriter, ref iTotalCreated);
            }

            objChildrenReader.Close();

            // write new children (parent recursion)
            WriteNewChildren(sParentMapIdentifier, DoGetChangedChildrenNodes(lstParentChildrensToWrite), objWriter, ref iTotalCreated);
        }

        /// <summary>
        /// Copies a detached node's descendants to any depth: elements with their names and
        /// attributes, and other nodes as they are.
        /// </summary>
        private void WriteLeafChildren(XmlNode objChangedNode, XmlTextWriter objWriter)
        {
            foreach (XmlNode objChildrenNode in objChangedNode.ChildNodes)
            {
                // Text, CDATA, comments and other non-element nodes are written with WriteTo.
                // Elements are rebuilt from their local name and attributes through
                // WriteStartElement.
                if (objChildrenNode.NodeType != XmlNodeType.Element)
                {
                    objChildrenNode.WriteTo(objWriter);
                    continue;
                }

                WriteStartElement(objChildrenNode, objWriter);

                WriteLeafChildren(objChildrenNode, objWriter);

                WriteEndElement(objWriter);
            }
        }

        /// <summary>
        /// Writes the node's direct children, except elements whose name equals the node's own name
        /// (ignoring case). Their descendants are written in full with WriteLeafChildren. For an
        /// item node, this leaves out the item-tag children that the merge writes from the stored
        /// file.
        /// </summary>
        private void WriteDifferentTagLeafChildren(XmlNode objChangedNode, XmlTextWriter objWriter)
        {
            foreach (XmlNode objChildrenNode in objChangedNode.ChildNodes)
            {
                if (objChildrenNode.NodeType != XmlNodeType.Element)
                {
                    objChildrenNode.WriteTo(objWriter);
                    continue;
                }

                if (!(objChildrenNode.Name.Equals(objChangedNode.Name, StringComparison.InvariantCultureIgnoreCase)))
                {
                    WriteStartElement(objChildrenNode, objWriter);

                    WriteLeafChildren(objChildrenNode, objWriter);

                    WriteEndElement(objWriter);
                }
            }
        }

        /// <summary>
        /// Leaves the element open, so the caller must pair it with WriteEndElement. Names are
        /// written by local name only. Values pass through WriteString, which escapes markup
        /// characters.
        /// </summary>
        private void WriteStartElement(XmlNode objNode, XmlTextWriter objWriter)
        {
            objWriter.WriteStartElement(objNode.LocalName);

            // copy atributes

            foreach (XmlAttribute objAttribute in objNode.Attributes)
            {
                objWriter.WriteStartAttribute(objAttribute.LocalName);

                objWriter.WriteString(objAttribute.Value);

                objWriter.WriteEndAttribute();
            }
        }

        /// <summary>
        /// Copies the reader's current element name and all its attributes. The reader is then
        /// given to WriteChildren, which starts a subtree from that element.
        /// </summary>
        private void WriteStartElement(XmlReader objReader, XmlTextWriter objWriter)
        {
            objWriter.WriteStartElement(objReader.LocalName);

            objWriter.WriteAttributes(objReader, true);
        }

        // get a changed node for a specific map
        private XmlNode GetChangedNode(string sIdentifier)
        {
            if (_mapItemsToSave.ContainsKey(sIdentifier))
            {
                return _mapItemsToSave[sIdentifier];
            }

            return _mapItemsToSaveParents[sIdentifier];
        }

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
        /// Keys found in neither map add nothing to the result. Removed items are linked into
        /// parent lists by RemoveNode, and this is what keeps them from being written as new.
        /// </summary>
        private IList<XmlNode> DoGetChangedChildrenNodes(IList<string> lstChangedChildren)
        {
            List<XmlNode> lstResult = new List<XmlNode>();

            // get the changed nodes
            foreach (string sChangedChild in lstChangedChildren)
            {
                if (_mapItemsToSave.ContainsKey(sChangedChild))
                {
                    lstResult.Add(_mapItemsToSave[sChangedChild]);
                }
                else if (_mapItemsToSaveParents.ContainsKey(sChangedChild))
                {
                    lstResult.Add(_mapItemsToSaveParents[sChangedChild]);
                }
            }

            return lstResult;
        }

        /// <summary>
        /// When a list exists, the stored list itself is returned, so a caller that removes from it
        /// changes staged state. Otherwise a fresh empty list is returned that is not stored
        /// anywhere, and removing from it changes nothing. A null parent means the root list.
        /// </summary>
        private IList<string> GetChangedChildrenIdentifiers(string sParentMapIdentifier)
        {
            IList<string> lstChangedChildren = new List<string>();

            if (sParentMapIdentifier != null)
            {
                if (_mapChangedChildrenListByParent.ContainsKey(sParentMapIdentifier))
                {
                    lstChangedChildren = _mapChangedChildrenListByParent[sParentMapIdentifier];
                }
            }
            else
            {
                if (_mapChangedChildrenListByParent.ContainsKey(CONST_S_ROOT_ITEM_PARENT_IDENTIFIER))
                {
                    lstChangedChildren = _mapChangedChildrenListByParent[CONST_S_ROOT_ITEM_PARENT_IDENTIFIER];
                }
            }

            return lstChangedChildren;
        }

        /// <summary>
        /// A node with no parent, or whose parent has the root tag, is linked directly under the
        /// root key. Any deeper node has its whole ancestor chain linked.
        /// </summary>
        private void AddParentToChangedList(XmlNode objNode)
        {
            XmlNode objParentNode = objNode.ParentNode;

            if ((objParentNode != null) && (!(objParentNode.LocalName.Equals(this._sRootTag, StringComparison.InvariantCultureIgnoreCase))))
            {
                DoAddParentLinkTreeToChangedList(objNode);
            }
            else
            {
                DoAddParentLinkToChangedList(CONST_S_ROOT_ITEM_PARENT_IDENTIFIER, GetMapIdentifier(objNode, _objTreeItemTagType));
            }
        }

        /// <summary>
        /// Walks upward: each step lists the child under its parent and records the parent as an
        /// ancestor to write again. Saving C in root/A/B/C links B to C, then A to B, and finally
        /// the root list to A. Every ancestor is keyed with the item tag type whatever its element
        /// name. A link that already exists stops the walk, because an earlier call linked the rest
        /// of the chain.
        /// </summary>
        private void DoAddParentLinkTreeToChangedList(XmlNode objNode)
        {
            string sChildIdentifier = GetMapIdentifier(objNode, _objTreeItemTagType);
            string sParentIdentifier = null;
            XmlNode objParentNode = objNode.ParentNode;

            do
            {
                sParentIdentifier = GetMapIdentifier(objParentNode, _objTreeItemTagType);

                // map the relationship
                if (!DoAddParentLinkToChangedList(sParentIdentifier, sChildIdentifier))
                {
                    return;
                }

                // the node to be saved, but that has no change (just need to be writen again)
                _mapItemsToSaveParents[sParentIdentifier] = objParentNode;

                objParentNode = objParentNode.ParentNode;
                sChildIdentifier = sParentIdentifier;

            } while ((objParentNode != null) && (!(_sRootTag.Equals(objParentNode.LocalName, StringComparison.InvariantCultureIgnoreCase))));

            // last parent = outside = "root"
            DoAddParentLinkToChangedList(CONST_S_ROOT_ITEM_PARENT_IDENTIFIER, sParentIdentifier);
        }

        /// <summary>
        /// Creates the parent's list on first use. It returns false when the child is already
        /// listed, so duplicates are never added, and true after adding.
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

        private bool HasChangedChildren(string sCurIdentifier)
        {
            if (!_mapChangedChildrenListByParent.ContainsKey(sCurIdentifier))
            {
                return false;
            }

            return _mapChangedChildrenListByParent[sCurIdentifier].Count > 0;
        }

        /// <summary>
        /// Raises the shared counter; the writer is flushed whenever the counter reaches a multiple
        /// of 1000.
        /// </summary>
        private void Flush(XmlTextWriter objWriter, ref int iCount)
        {
            iCount = iCount + 1;

            // every 1K it flush, to save memory
            if (iCount % 1000 == 0)
            {
                objWriter.Flush();
            }
        }

        #endregion

        #region Nodes (Structure Methods)

        public override string GetXmlPath()
        {
            return _sXmlPath;
        }

        public override void RemoveNode(string[] arrIdentifiers)
        {
            // get identified
            string sIdentifier = GetIdentifier(arrIdentifiers);

            RemoveNode(_objTreeItemTagType, sIdentifier);
        }

        public override void RemoveNode(string sIdentifier)
        {
            RemoveNode(_objTreeItemTagType, sIdentifier);
        }

        /// <summary>
        /// Cancels any staged removal and replaces any earlier staged save of the same key, so the
        /// last save wins. The node's ParentNode decides where it is placed: a node without a
        /// parent, or directly under the root tag, goes in the root list.
        /// </summary>
        public override void SaveNode(XmlNode objNode)
        {
            string sMapIdentifier = GetMapIdentifier(objNode, _objTreeItemTagType);

            if (_mapItemsToRemove.ContainsKey(sMapIdentifier))
            {
                _mapItemsToRemove.Remove(sMapIdentifier);
            }

            _mapItemsToSave[sMapIdentifier] = objNode;

            // adding to parent children changed list
            AddParentToChangedList(objNode);
        }

        /// <summary>
        /// Cancels a staged save of the same key and stages the removal once. Linking its ancestors
        /// makes the merge reach it wherever it sits in the stored tree.
        /// </summary>
        public override void RemoveNode(XmlNode objNode)
        {
            string sMapIdentifier = GetMapIdentifier(objNode, _objTreeItemTagType);

            if (_mapItemsToSave.ContainsKey(sMapIdentifier))
            {
                _mapItemsToSave.Remove(sMapIdentifier);
            }

            if (!_mapItemsToRemove.ContainsKey(sMapIdentifier))
            {
                _mapItemsToRemove.Add(sMapIdentifier, sMapIdentifier);
            }

            // adding to parent children changed list
            AddParentToChangedList(objNode);
        }

        public override void RemoveNode(XmlTagType objTagType, string sIdentifier)
        {
            string sMapIdentifier = GetMapIdentifier(objTagType, sIdentifier);

            if (_mapItemsToSave.ContainsKey(sMapIdentifier))
            {
                _mapItemsToSave.Remove(sMapIdentifier);
            }

            if (!_mapItemsToRemove.ContainsKey(sMapIdentifier))
            {
                _mapItemsToRemove.Add(sMapIdentifier, sMapIdentifier);
            }

            // adding to parent children changed list
            XmlNode objNode = GetNode(objTagType, sIdentifier);

            if (objNode != null)
            {
                AddParentToChangedList(objNode);
            }
        }

        public override void RemoveNode(XmlTagType objTagType, string[] arrIdentifiers)
        {
            RemoveNode(objTagType, GetIdentifier(arrIdentifiers));
        }

        /// <summary>
        /// Reads only the stored file, so staged saves and removals do not appear until Commit.
        /// With no file, the result is an empty list.
        /// </summary>
        public override List<XmlNode> GetAllNodes(string[] arrAttributes, Regex[] arrSearchValues)
        {
            List<XmlNode> lstAllNodes = new List<XmlNode>();

            if (!IsDatabaseCreated())
            {
                return lstAllNodes;
            }

            XmlReader objDocumentReader = GetDocumentReader(_sXmlPath);

            try
            { 
                if (objDocumentReader.ReadToFollowing(_sRootTag))
                {
                    FillFromSubtree(lstAllNodes,
                                    objDocumentReader.ReadSubtree(),
                                    _objTreeItemTagType.TagName,
                                    arrAttributes,
                                    arrSearchValues);
                }
            }
            finally
            {
                objDocumentReader.Close();
            }

            return lstAllNodes;
        }

        public override List<XmlNode> GetAllNodes()
        {
            return GetAllNodes(true);
        }

        /// <summary>
        /// bUseCache is passed straight to GetDocumentReader; the other overloads use its default.
        /// </summary>
        public override List<XmlNode> GetAllNodes(bool bUseCache)
        {
            List<XmlNode> lstAllNodes = new List<XmlNode>();

            if (!IsDatabaseCreated())
            {
                return lstAllNodes;
            }
            
            XmlReader objDocumentReader = GetDocumentReader(_sXmlPath, bUseCache);

            try
            { 
                if (objDocumentReader.ReadToFollowing(_sRootTag))
                {
                    FillFromSubtree(lstAllNodes,
                                    objDocumentReader.ReadSubtree(),
                                    _objTreeItemTagType.TagName);
                }
            }
            finally
            {
                objDocumentReader.Close();
            }

            return lstAllNodes;
        }

        /// <summary>
        /// Both positions and the running count go unchanged to FillFromSubtree, which updates
        /// iTotalAlreadyRead through the ref.
        /// </summary>
        public override List<XmlNode> GetAllNodes(int iStartPosition, int iEndPosition, ref int iTotalAlreadyRead)
        {
            List<XmlNode> lstAllNodes = new List<XmlNode>();

            if (!IsDatabaseCreated())
            {
                return lstAllNodes;
            }

            XmlReader objDocumentReader = GetDocumentReader(_sXmlPath);

            try
            { 
                if (objDocumentReader.ReadToFollowing(_sRootTag))
                {
                    FillFromSubtree(lstAllNodes,
                                    objDocumentReader.ReadSubtree(),
                                    _objTreeItemTagType.TagName,
                                    iStartPosition,
                                    iEndPosition,
                                    ref iTotalAlreadyRead);
                }
            }
            finally
            {
                objDocumentReader.Close();
            }

            return lstAllNodes;
        }

        public override XmlReader GetNodeReader(string sIdentifier)
        {
            return GetNodeReader(_objTreeItemTagType, sIdentifier);
        }

        public override XmlReader GetNodeReader(string[] arrIdentifiers)
        {
            return GetNodeReader(_objTreeItemTagType, arrIdentifiers);
        }

        /// <summary>
        /// A staged save is returned even before the file exists. Staged removals are not checked,
        /// so an item removed but not yet committed is still found in the file. The document reader
        /// is closed here only when the root tag is missing; otherwise it stays open under the
        /// returned reader.
        /// </summary>
        public override XmlReader GetNodeReader(XmlTagType objTagType, string sIdentifier)
        {
            string sMapIdentifier = GetMapIdentifier(objTagType, sIdentifier);

            // check saved nodes first
            if (_mapItemsToSave.ContainsKey(sMapIdentifier))
            {
                return GetReaderFromNode(_mapItemsToSave[sMapIdentifier]);
            }

            if (!IsDatabaseCreated())
            {
                return null;
            }

            XmlReader objDocumentReader = GetDocumentReader(_sXmlPath);

            if (objDocumentReader.ReadToFollowing(_sRootTag))
            {
                return GetItemReaderFromSubtree(objDocumentReader.ReadSubtree(), sIdentifier, objTagType.TagName, objTagType.IdentifierAttributeTagArray);
            }
            
            objDocumentReader.Close();

            return null;
        }

        public override XmlReader GetNodeReader(XmlTagType objTagType, string[] arrIdentifiers)
        {
            string sIdentifier = GetIdentifier(arrIdentifiers);

            return GetNodeReader(objTagType, sIdentifier);
        }

        public override XmlNode GetNode(string sIdentifier)
        {
            return GetNode(_objTreeItemTagType, sIdentifier);
        }

        public override XmlNode GetNode(string[] arrIdentifiers)
        {
            return GetNode(_objTreeItemTagType, arrIdentifiers);
        }

        public override XmlNode GetNode(XmlTagType objTagType, string sIdentifier)
        {
            return GetNode(objTagType, sIdentifier, true);
        }

        /// <summary>
        /// A staged save is returned as the same object held in the map, so editing it changes what
        /// Commit will write. As with GetNodeReader, staged removals do not hide stored items.
        /// </summary>
        public override XmlNode GetNode(XmlTagType objTagType, string sIdentifier, bool bUseCache)
        {
            string sMapIdentifier = GetMapIdentifier(objTagType, sIdentifier);

            // check saved nodes first
            if (_mapItemsToSave.ContainsKey(sMapIdentifier))
            {
                return _mapItemsToSave[sMapIdentifier];
            }

            if (!IsDatabaseCreated())
            {
                return null;
            }

            XmlReader objDocumentReader = GetDocumentReader(_sXmlPath, bUseCache);

            XmlNode objResult = null;
            
            try
            { 
                if (objDocumentReader.ReadToFollowing(_sRootTag))
                {
                    objResult = GetFromSubtreeWithParent(objDocumentReader.ReadSubtree(), 
                                                                sIdentifier,
                                                                objTagType.TagName,
                                                                objTagType.IdentifierAttributeTagArray);
                }
            }
            finally
            {
                objDocumentReader.Close();
            }

            return objResult;
        }

        public override XmlNode GetNode(XmlTagType objTagType, string[] arrIdentifiers)
        {
            string sIdentifier = GetIdentifier(arrIdentifiers);

            return GetNode(objTagType, sIdentifier);
        }

        /// <summary>
        /// Always asks for the cached reader and never checks that the file exists. Staged changes
        /// are not applied.
        /// </summary>
        public override XmlNode GetNodeRoot()
        {
            XmlReader objDocumentReader = GetDocumentReader(_sXmlPath, true);

            XmlNode objResult = null;
            
            try
            { 
                if (objDocumentReader.ReadToFollowing(_sRootTag))
                {
                    objResult = GetXMLRoot(objDocumentReader.ReadSubtree());
                }
            }
            finally
            {
                objDocumentReader.Close();
            }
            
            return objResult;
        }

        /// <summary>
        /// For a missing file, File.GetLastWriteTime returns a fixed default time instead of
        /// throwing.
        /// </summary>
        public override DateTime GetDatabaseLastModificationDate()
        {
            return File.GetLastWriteTime(_sXmlPath);
        }

        public override bool IsDatabaseCreated()
        {
            return File.Exists(_sXmlPath);
        }

        /// <summary>
        /// Counts staged saves only; removals and ancestor entries are not included.
        /// </summary>
        public override int GetTotalChangesCount()
        {
            return _mapItemsToSave.Count;
        }

        /// <summary>
        /// Each ExecuteOnAllNodes overload walks the stored file from the root element and calls
        /// the handler through ExecuteOnSubtree. Staged changes are not visible to any of them.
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
                    ExecuteOnSubtree(objDocumentReader.ReadSubtree(),
                                        _objTreeItemTagType.TagName,
                                        evToExecute);
                }
            }
            finally
            {
                objDocumentReader.Close();
            }
        }

        /// <summary>
        /// Same walk as the override above; bIncludeSubtree is passed through to ExecuteOnSubtree.
        /// </summary>
        public void ExecuteOnAllNodes(XmlNodeExecutionHandler evToExecute, bool bIncludeSubtree)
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
                    ExecuteOnSubtree(objDocumentReader.ReadSubtree(),
                                        _objTreeItemTagType.TagName,
                                        evToExecute,
                                        bIncludeSubtree);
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
                    ExecuteOnSubtree(objDocumentReader.ReadSubtree(),
                                        _objTreeItemTagType.TagName,
                                        evToExecute);
                }
            }
            finally
            {
                objDocumentReader.Close();
            }
        }

        public void ExecuteOnAllNodes(XmlReaderExecutionHandler evToExecute, bool bIncludeSubtree)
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
                    ExecuteOnSubtree(objDocumentReader.ReadSubtree(),
                                        _objTreeItemTagType.TagName,
                                        evToExecute,
                                        bIncludeSubtree);
                }
            }
            finally
            {
                objDocumentReader.Close();
            }
        }

        /// <summary>
        /// The attribute names and regular expressions go to ExecuteOnSubtree along with the
        /// handler; the matching itself happens there.
        /// </summary>
        public override void ExecuteOnAllNodes(string[] arrAttributes, Regex[] arrSearchValues, XmlNodeExecutionHandler evToExecute)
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
                    ExecuteOnSubtree(objDocumentReader.ReadSubtree(),
                                        _objTreeItemTagType.TagName,
                                        arrAttributes,
                                        arrSearchValues,
                                        evToExecute);
                }
            }
            finally
            {
                objDocumentReader.Close();
            }
        }

        public void ExecuteOnAllNodes(string[] arrAttributes, Regex[] arrSearchValues, XmlNodeExecutionHandler evToExecute, bool bIncludeSubtree)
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
                    ExecuteOnSubtree(objDocumentReader.ReadSubtree(),
                                        _objTreeItemTagType.TagName,
                                        arrAttributes,
                                        arrSearchValues,
                                        evToExecute,
                                        bIncludeSubtree);
                }
            }
            finally
            {
                objDocumentReader.Close();
            }
        }

        public override void ExecuteOnAllNodes(string[] arrAttributes, Regex[] arrSearchValues, XmlReaderExecutionHandler evToExecute)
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
                    ExecuteOnSubtree(objDocumentReader.ReadSubtree(),
                                        _objTreeItemTagType.TagName,
                                        arrAttributes,
                                        arrSearchValues,
                                        evToExecute);
                }
            }
            finally
            {
                objDocumentReader.Close();
            }
        }

        public void ExecuteOnAllNodes(string[] arrAttributes, Regex[] arrSearchValues, XmlReaderExecutionHandler evToExecute, bool bIncludeSubtree)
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
                    ExecuteOnSubtree(objDocumentReader.ReadSubtree(),
                                        _objTreeItemTagType.TagName,
                                        arrAttributes,
                                        arrSearchValues,
                                        evToExecute,
                                        bIncludeSubtree);
                }
            }
            finally
            {
                objDocumentReader.Close();
            }
        }


        /// <summary>
        /// ReadToDescendant finds the first element with the item tag at any depth, and
        /// ReadToNextSibling then counts that element's siblings with the same tag. Root children
        /// &lt;Item/&gt;&lt;Other/&gt;&lt;Item/&gt; give 2. With no item-tag child of the root but
        /// &lt;Group&gt;&lt;Item/&gt;&lt;Item/&gt;&lt;/Group&gt;, counting starts at the nested
        /// pair and also gives 2.
        /// </summary>
        public override int GetFirstLevelChildrenCount()
        {
            if (!IsDatabaseCreated())
            {
                return 0;
            }

            int iCount = 0;

            XmlReader objReader = GetDocumentReader(_sXmlPath);

            try
            {
                if (objReader.ReadToFollowing(_sRootTag))
                {
                    bool bRead = objReader.ReadToDescendant(_objTreeItemTagType.TagName);

                    while (bRead == true)
                    {
                        iCount = iCount + 1;
                        bRead = objReader.ReadToNextSibling(_objTreeItemTagType.TagName);
                    }
                }
            }
            finally
            {
                objReader.Close();
            }

            return (iCount);
        }

        #endregion

        #region Identifiers

        /// <summary>
        /// Builds the key from the reader's current element. This lets merge keys built from the
        /// stored file match keys built from staged nodes in SaveNode and RemoveNode.
        /// </summary>
        private string GetMapIdentifier(XmlReader objDocumentReader, XmlTagType objTagType)
        {
            return (String.Format(CONST_S_TAGGED_ITEM_IDENTIFIER_FORMAT, objTagType.TagName, GetIdentifier(objDocumentReader, objTagType.IdentifierAttributeTagArray)));
        }

        private string GetMapIdentifier(XmlNode objNode, XmlTagType objTagType)
        {
            return (String.Format(CONST_S_TAGGED_ITEM_IDENTIFIER_FORMAT, objTagType.TagName, GetIdentifier(objNode, objTagType.IdentifierAttributeTagArray)));
        }

        private string GetMapIdentifier(XmlTagType objTagType, string[] arrIdentifiers)
        {
            return (String.Format(CONST_S_TAGGED_ITEM_IDENTIFIER_FORMAT, objTagType.TagName, GetIdentifier(arrIdentifiers)));
        }

        /// <summary>
        /// Uses the identifier text exactly as given. Tag "Item" with "7" gives "Item*_*7", and the
        /// maps then ignore case when looking it up.
        /// </summary>
        private string GetMapIdentifier(XmlTagType objTagType, string sIdentifier)
        {
            return (String.Format(CONST_S_TAGGED_ITEM_IDENTIFIER_FORMAT, objTagType.TagName, sIdentifier));
        }
        #endregion
        
    }
}
