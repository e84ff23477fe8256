/*
 * Reports which XML items, identified by an attribute, were added, changed or removed between a
 * new and a current set of files. Files are first paired by name with FileComparer. Every item in
 * a new-only file counts as new, every item in a current-only file counts as removed, and paired
 * files are compared item by item on their serialized XML. Elements with the item tag are taken
 * from any depth, and those without a non-empty identifier are ignored. Results accumulate in the
 * three lists across calls to Compare and ReadAllItems and are never cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace PELRIMEX.Core.DAO.XmlDAO
{
    internal class XMLComparer
    {
        private string _sItemTag;
        private string _sIdentifierAtt;

        private List<string> _lstNewItems;
        private List<string> _lstChangedItems;
        private List<string> _lstRemovedItems;

        public XMLComparer(string sItemTag, string sIdentifierAtt)
        {
            _lstNewItems = new List<string>();
            _lstChangedItems = new List<string>();
            _lstRemovedItems = new List<string>();

            _sItemTag = sItemTag;
            _sIdentifierAtt = sIdentifierAtt;
        }

        public void Compare(string[] arrNewFiles, string[] arrCurrentFiles)
        {
            FileComparer objComparer = new FileComparer();
            objComparer.Compare(arrNewFiles, arrCurrentFiles);

            //Add all files from new values as New
            foreach (string sNewFile in objComparer.NewFiles.Values)
            {
                AddAllItems(_lstNewItems, sNewFile);
            }

            //Add all files from current values as Removed
            foreach (string sCurrentFile in objComparer.RemovedFiles.Values)
            {
                AddAllItems(_lstRemovedItems, sCurrentFile);
            }

            XmlDocument objNewDoc, objCurrentDoc;
            Dictionary<string, XmlNode> mapNewValues, mapCurrentValues;

            string sKey;
            XmlNode objCurrentVersion, objNewVersion;
            foreach (ExistentFile objExistentFile in objComparer.ExistentFiles)
            {
                objNewDoc = new XmlDocument();
                // A null resolver keeps Load from fetching external DTDs or entities referenced by
                // the files.
                objNewDoc.XmlResolver = null;
                objNewDoc.Load(objExistentFile.NewFile);

                objCurrentDoc = new XmlDocument();
                objCurrentDoc.XmlResolver = null;
                objCurrentDoc.Load(objExistentFile.CurrentFile);

                //Convert to Accesible objects...
                mapNewValues = ConvertToMap(objNewDoc.SelectNodes("//" + _sItemTag));
                mapCurrentValues = ConvertToMap(objCurrentDoc.SelectNodes("//" + _sItemTag));

                //Go Iterating through all keys in NewValues...
                foreach (KeyValuePair<string, XmlNode> objPair in mapNewValues)
                {
                    sKey = objPair.Key;
                    // objCurrentVersion holds the node from the new file, and objNewVersion below
                    // holds the matching node from the current file.
                    objCurrentVersion = objPair.Value;

                    //Skip items without Identifier!!!
                    if (sKey == null)
                        continue;

                    if(mapCurrentValues.ContainsKey(sKey))
                        objNewVersion = mapCurrentValues[sKey];
                    else
                        objNewVersion = null;

                    if (objNewVersion != null)
                    {
                        //Check for changes...
                        if (!objNewVersion.OuterXml.Equals(objCurrentVersion.OuterXml))
                        {
                            _lstChangedItems.Add(sKey);
                        }

                        // Matched items are removed, so whatever remains in mapCurrentValues after
                        // the loop is the set of items deleted from this file.
                        mapCurrentValues.Remove(sKey);
                    }
                    else
                    {
                        _lstNewItems.Add(sKey);
                    }
                }

                //Add Rest as Removed...
                foreach (KeyValuePair<string, XmlNode> objCurrentPair in mapCurrentValues)
                {
                    // Each file pair is handled on its own, so an item moved from one paired file
                    // to another is listed both as new and as removed.
                    sKey = objCurrentPair.Key;
                    _lstRemovedItems.Add(sKey);
                }
            }
        }
        
        private Dictionary<string,XmlNode> ConvertToMap(XmlNodeList lstNodes)
        {
            // Identifiers are matched case-insensitively. If two items share an id, the later one
            // replaces the earlier.
            Dictionary<string, XmlNode> mapItems = new Dictionary<string, XmlNode>(StringComparer.InvariantCultureIgnoreCase);

            if (lstNodes != null)
            {
                string sItemId;
                foreach (XmlNode objNode in lstNodes)
                {
                    sItemId = GetIdentifier(objNode);
                    if (sItemId != null)
                        mapItems[sItemId] = objNode;
                }
            }

            return mapItems;
        }

        /// <summary>
        /// Treats every item of the given files as new, without any comparison, and appends to
        /// NewItems.
        /// </summary>
        internal void ReadAllItems(string[] arrNewFiles)
        {
            foreach (string sNewFile in arrNewFiles)
            {
                AddAllItems(_lstNewItems, sNewFile);
            }
        }

        private string GetIdentifier(XmlNode objNode)
        {
            XmlAttribute objIdAttribute = objNode.Attributes[_sIdentifierAtt];
            if (objIdAttribute != null && !string.IsNullOrEmpty(objIdAttribute.Value))
            {
                return objIdAttribute.Value;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Unlike ConvertToMap, this keeps duplicates, so an id appearing twice in a file is listed
        /// twice.
        /// </summary>
        private void AddAllItems(List<string> lstItems, string sFilePath)
        {
            XmlDocument objDoc = new XmlDocument();
            objDoc.XmlResolver = null;
            objDoc.Load(sFilePath);

            XmlNodeList lstItemNodes = objDoc.SelectNodes("//" + _sItemTag);
            string sItemId;
            foreach (XmlNode objNode in lstItemNodes)
            {
                sItemId = GetIdentifier(objNode);
                if(sItemId != null)
                    lstItems.Add(sItemId);
            }
        }

        public ICollection<string> NewItems
        {
            get { return _lstNewItems; }
        }

        public ICollection<string> ChangedItems
        {
            get { return _lstChangedItems; }
        }

        public ICollection<string> RemovedItems
        {
            get { return _lstRemovedItems; }
        }

    }
}
