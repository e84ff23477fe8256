using System;
using System.Collections.Generic;
using PELRIMEX.Core.Entities;
using System.Xml;
using System.IO;
using PELRIMEX.Core.Utils.IOLongPaths;
using System.Xml.Serialization;
using PELRIMEX.Core.Services;
using PELRIMEX.Core.Utils;
using PELRIMEX.Requirements;

namespace PELRIMEX.Core.DAO.XmlDAO
{
    /// <summary>
    /// Represents the Data access object for all typical types
    /// </summary>
    public class XmlDAOLocalTypical : ILocalTypicalDAO, R0002, R0003, R0027, R0001, R0005, R0006, R0010, R0011, R0013
    {
        #region constants
        /// <summary>
        /// The format of filename of the data that is related to one typical
        /// The first parameter is always the typical number
        /// </summary>
        private const string CONST_S_TYPICALS_PROJECT_FILENAME_FORMAT = "{0}.typ.pelrimex";

        /// <summary>
        /// The format of filename of the preview image the is related to one typical.
        /// The first parameter is always the typical number
        /// </summary>
        private const string CONST_S_TYPICALS_PREVIEW_FILENAME_FORMAT = "{0}.typ.img";

        /// <summary>
        /// The name of the xml document that contains the index of typical groups and typicals
        /// </summary>
        private const string CONST_S_TYPICAL_INDEX_DOCUMENT = "index.typ.xml";

        /// <summary>
        /// The xml tag of the typical xml node
        /// </summary>
        private const string CONST_S_TYPICAL_TAG = "typical";
        
        /// <summary>
        /// The xml tag of the typical group xml node
        /// </summary>
        private const string CONST_S_TYPICAL_GROUP_TAG = "group";

        /// <summary>
        /// The xml tag of the typical group xml node
        /// </summary>
        private const string CONST_S_TYPICALS_GROUPS_TAG = "typicals";

        /// <summary>
        /// the xml tag for a typical package
        /// </summary>
        private const string CONST_S_TYPICAL_PACKAGE_TAG = "typicalpack";

        /// <summary>
        /// The xml attribute of the number of the xml node
        /// </summary>
        private const string CONST_S_ATTRIBUTE_NUMBER = "number";

        /// <summary>
        /// The xml attribute of the name of the xml node
        /// </summary>
        private const string CONST_S_ATTRIBUTE_NAME = "name";

        /// <summary>
        /// the xml attribute of the computer
        /// </summary>
        private const string CONST_S_ATTRIBUTE_COMPUTER = "computer";

        /// <summary>
        /// the xml attribute of the author
        /// </summary>
        private const string CONST_S_ATTRIBUTE_AUTHOR = "author";

        /// <summary>
        /// the xml attribute of the version
        /// </summary>
        private const string CONST_S_ATTRIBUTE_VERSION = "version";

        /// <summary>
        /// the xml attribute value for version first version is 1.0
        /// </summary>
        private const string CONST_S_ATTRIBUTE_VERSION_VALUE_V1 = "1.0";

        /// <summary>
        /// The name of the document that contains all package info
        /// </summary>
        private const string CONST_S_PACKAGE_INFO_DOCUMENT = "package.typ.xml";

        #endregion

        #region fields

        /// <summary>
        /// The lock object to be used whenever an xml file is read or written
        /// to prevent locked files while typicalpanel reading or writing a file
        /// </summary>
        private static readonly object _objXmlFileLock = new object();

        /// <summary>
        /// The path to the base directory in which all typical file informations are
        /// stored
        /// </summary>
        private string _sTypicalDirectoryPath;

        /// <summary>
        /// The service to be used to save a project
        /// </summary>
        private IProjectManager _objProjectManager;

        /// <summary>
        /// The object that is able to handle the single level db operations
        /// </summary>
        private SingleMultiLevelXmlDB _objDB;

        /// <summary>
        /// The tag of a group
        /// </summary>
        private XmlTagType _objGroupTag;

        /// <summary>
        /// The typicals tag
        /// </summary>
        private XmlTagType _objTypicalsTag;

        /// <summary>
        /// Mapping typicals by file path witch are located
        /// </summary>
        private Dictionary<string, ALocalTypical> _mapTypicalByFilepath;

        /// <summary>
        /// Mapping typicals by partnumber
        /// </summary>
        private Dictionary<string, List<ITypical>> _mapAllTypicalsByPartNumber;

        /// <summary>
        /// Mapping typicals by main partnumber
        /// </summary>
        private Dictionary<string, List<ITypical>> _mapTypicalsByMainPartNumber;

        #endregion

        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="XmlDAOLocalTypical"/> class.
        /// </summary>
        /// <param name="sTypicalDirectoryPath">The path to the local typical directory</param>
        /// <param name="objProjectManager">The service to be used to save a project</param>
        public XmlDAOLocalTypical(string sTypicalDirectoryPath, IProjectManager objProjectManager)
        {
            this._sTypicalDirectoryPath = sTypicalDirectoryPath;
            this._objProjectManager = objProjectManager;
            _objGroupTag = new XmlTagType(CONST_S_TYPICAL_GROUP_TAG, CONST_S_ATTRIBUTE_NUMBER);
            _objTypicalsTag = new XmlTagType(CONST_S_TYPICAL_TAG, CONST_S_ATTRIBUTE_NUMBER);

            // ensure that the directory to store the typical information to exists
            if (!Directory.Exists(_sTypicalDirectoryPath))
            {
                // The directory must exist before the index database is built on a file inside it.
                Directory.CreateDirectory(_sTypicalDirectoryPath);
            }

            // create the path to local typicals index file
            this._objDB = new SingleMultiLevelXmlDB(Path.Combine(_sTypicalDirectoryPath, CONST_S_TYPICAL_INDEX_DOCUMENT), CONST_S_TYPICALS_GROUPS_TAG, new XmlTagType[] { _objGroupTag, _objTypicalsTag });

            // initialize dictionaries
            InitializeDictionaries();
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        private void InitializeDictionaries()
        {
            // All three maps ignore case, matching the case-insensitive number and part number
            // comparisons elsewhere.
            _mapTypicalByFilepath = new Dictionary<string, ALocalTypical>(StringComparer.InvariantCultureIgnoreCase);
            _mapAllTypicalsByPartNumber = new Dictionary<string, List<ITypical>>(StringComparer.InvariantCultureIgnoreCase);
            _mapTypicalsByMainPartNumber = new Dictionary<string, List<ITypical>>(StringComparer.InvariantCultureIgnoreCase);
        }

        #endregion

        #region utility methods

        /// <summary>
        /// Reads the given node through the given db
        /// uses cache
        /// </summary>
        /// <param name="objTag">The type of the node</param>
        /// <param name="sIdentifier">The identifier of the node</param>
        /// <param name="objDB">The db the node should be read from</param>
        /// <returns>The node if it could be found any or null if no one was found</returns>
        private XmlNode GetNode(XmlTagType objTag, string sIdentifier, IXmlDB objDB)
        {
            return GetNode(objTag, sIdentifier, objDB, true);
        }

        /// <summary>
        /// Reads the given node through the given db
        /// </summary>
        /// <param name="objTag">The type of the node</param>
        /// <param name="sIdentifier">The identifier of the node</param>
        /// <param name="objDB">The db the node should be read from</param>
        /// <param name="bUseCache">Indicator whether to use cache</param>
        /// <returns>The node if it could be found any or null if no one was found</returns>
        private XmlNode GetNode(XmlTagType objTag, string sIdentifier, IXmlDB objDB, bool bUseCache)
        {
            // All index reads and writes share one static lock, so every instance of this class,
            // including those working on package indexes, waits on the same lock.
            lock (_objXmlFileLock)
            {
                XmlNode objNode = objDB.GetNode(objTag, sIdentifier, bUseCache);
                return objNode;
            }
        }

        /// <summary>
        /// Removes the node from the xml document if it could be found
        /// </summary>
        /// <param name="objTag">The tag type of the node</param>
        /// <param name="sIdentifier">The identifier of the node</param>
        /// <param name="objDB">The db the node should be removed from</param>
        private void RemoveNode(XmlTagType objTag, string sIdentifier, IXmlDB objDB)
        {
            // The node is read before removal so a missing node leads to neither a removal nor a
            // commit.
            lock (_objXmlFileLock)
            {
                // read the node from associated document
                XmlNode objNode = objDB.GetNode(objTag, sIdentifier);
                if (objNode != null)
                {
                    objDB.RemoveNode(objTag, sIdentifier);
                    objDB.Commit();
                }
            }
        }

        /// <summary>
        /// Saves a node through the given db and commits the changes
        /// </summary>
        /// <param name="objNode">The node to be saved</param>
        /// <param name="objDB">The db the node should be saved to</param>
        private void SaveNode(XmlNode objNode, IXmlDB objDB)
        {
            lock (_objXmlFileLock)
            {
                // save the node
                objDB.SaveNode(objNode);
                objDB.Commit();
            }
        }

        /// <summary>
        /// Gets whether the given typical is already linked in the given group node
        /// </summary>
        /// <param name="objGroupNode">The group node to to be checked against the existing links</param>
        /// <param name="objTypical">the typical wich should be searched in the links if it is existing</param>
        /// <returns>True if it is already existing in the group</returns>
        private bool IsAlreadyLinked(XmlNode objGroupNode, ALocalTypical objTypical)
        {
            // Compares every child, whatever its tag, by its number attribute, ignoring case.
            foreach (XmlNode linkNode in objGroupNode.ChildNodes)
            {
                string sNumber = ReadTypicalNumber(linkNode);
                if (objTypical.Number.Equals(sNumber, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Adds the link to the typical
        /// </summary>
        /// <param name="objTypical">The typical to be linked</param>
        /// <param name="objGroupNode"> The node to wich the link should be done</param>
        private void AddTypicalLink(ALocalTypical objTypical, XmlNode objGroupNode)
        {
            // prepare new node
            XmlNode objNode = AXmlDB.CreateNewEmptyElement(_objTypicalsTag.TagName, objGroupNode);
            AXmlDB.SetStringAttribute(objNode, CONST_S_ATTRIBUTE_NUMBER, objTypical.Number);
        }

        /// <summary>
        /// Removes the link to the typical
        /// </summary>
        /// <param name="objGroupNode">The node from wich the link should be removed</param>
        /// <param name="objTypical">The typical to be removed</param>
        private void RemoveTypicalLink(XmlNode objGroupNode, ALocalTypical objTypical)
        {
            // read all links and check for the appropriate link to be removed
            foreach (XmlNode linkNode in objGroupNode.ChildNodes)
            {
                // get the number from node
                string sNumber = ReadTypicalNumber(linkNode);
                // Only the first link with a matching number is removed; returning right away also
                // avoids changing ChildNodes while iterating it.
                if (objTypical.Number.Equals(sNumber, StringComparison.InvariantCultureIgnoreCase))
                {
                    objGroupNode.RemoveChild(linkNode);
                    return;
                }
            }
        }

        #endregion

        #region group utilities

        /// <summary>
        /// Reads the number of a group node
        /// </summary>
        /// <param name="objNode">The node for group</param>
        /// <returns>The number of the node</returns>
        private string ReadGroupNumber(XmlNode objNode)
        {
            return AXmlDB.GetStringAttribute(objNode, CONST_S_ATTRIBUTE_NUMBER);
        }

        /// <summary>
        /// Reads the name of a group node
        /// </summary>
        /// <param name="objNode">The node for group</param>
        /// <returns>The name of the node</returns>
        private string ReadGroupName(XmlNode objNode)
        {
            return AXmlDB.GetStringAttribute(objNode, CONST_S_ATTRIBUTE_NAME);
        }

        /// <summary>
        /// Reads (gets) the node of the group by the given number from the given xml db
        /// uses cache
        /// </summary>
        /// <param name="sNumber">The number of the group</param>
        /// <param name="objDB">The db the group should be retrieved from</param>
        /// <returns>Null if no group could be found with the given number Else the node to the group</returns>
        private XmlNode ReadGroupNode(string sNumber, IXmlDB objDB)
        {
            return ReadGroupNode(sNumber, objDB, true);
        }

        /// <summary>
        /// Reads (gets) the node of the group by the given number from the given xml db
        /// </summary>
        /// <param name="sNumber">The number of the group</param>
        /// <param name="objDB">The db the group should be retrieved from</param>
        /// <param name="bUseCache">Indicator if cache should be used when reading the node</param>
        /// <returns>Null if no group could be found with the given number Else the node to the group</returns>
        private XmlNode ReadGroupNode(string sNumber, IXmlDB objDB, bool bUseCache)
        {
            return GetNode(_objGroupTag, sNumber, objDB, bUseCache);
        }

        /// <summary>
        /// Gets a list of all group nodes of the given db
        /// </summary>
        /// <param name="objDB">The db wich should be queried</param>
        /// <returns>A list of group nodes</returns>
        private IList<XmlNode> GetGroupNodeList(IXmlDB objDB)
        {
            return objDB.GetAllNodes();
        }

        /// <summary>
        /// Gets the group node of the typical group or creates a new node instance if needed
        /// </summary>
        /// <param name="objGroup">The group to be saved</param>
        /// <param name="objDB">The <see cref="IXmlDB"/> of this instance</param>
        /// <param name="bRemoveAllChildren">If true all existing typical links will be removed</param>
        /// <returns>The group node to be saved</returns>
        private XmlNode GetOrCreateGroupNode(ALocalTypicalGroup objGroup, IXmlDB objDB, bool bRemoveAllChildren)
        {
            // read the group node from the associated xml-file
            XmlNode objGroupNode = GetNode(_objGroupTag, objGroup.Number, objDB);
            // check if the group does not exist until now
            if (objGroupNode == null)
            {
                // create a new group node
                objGroupNode = DoCreateNewGroupNode(objGroup);
            }
            else
            {
                // remove all children if specified
                if (bRemoveAllChildren)
                {
                    // RemoveAll drops attributes as well as children, so number and name are
                    // written again below.
                    objGroupNode.RemoveAll();
                }
                // refresh attributes
                AXmlDB.SetStringAttribute(objGroupNode, CONST_S_ATTRIBUTE_NUMBER, objGroup.Number);
                AXmlDB.SetStringAttribute(objGroupNode, CONST_S_ATTRIBUTE_NAME, objGroup.Name);
            }
            return objGroupNode;
        }

        /// <summary>
        /// Creates and returns a new instance of a xml node containing all attributes of the given group
        /// </summary>
        /// <param name="objGroup">The group to be transfered to the new node</param>
        /// <returns>A new instance of the typical group node</returns>
        private XmlNode DoCreateNewGroupNode(ALocalTypicalGroup objGroup)
        {
            // create a new node
            XmlNode objGroupNode = AXmlDB.CreateNewEmptyElement(_objGroupTag.TagName);
            // set attributes
            AXmlDB.SetStringAttribute(objGroupNode, CONST_S_ATTRIBUTE_NUMBER, objGroup.Number);
            AXmlDB.SetStringAttribute(objGroupNode, CONST_S_ATTRIBUTE_NAME, objGroup.Name);
            return objGroupNode;
        }

        /// <summary>
        /// Loads the typical groups into the given list
        /// </summary>
        /// <param name="lstGroups">The list to be filled with the group objects</param>
        /// <param name="objDB">The <see cref="IXmlDB"/> of this instance</param>
        private void DoLoadGroups(IList<ALocalTypicalGroup> lstGroups, IXmlDB objDB)
        {
            // obtain all group nodes from the xml db
            IList<XmlNode> lstGroupNodes = GetGroupNodeList(objDB);
            foreach (XmlNode objGroupNode in lstGroupNodes)
            {
                ALocalTypicalGroup group = DoGetGroup(objGroupNode);
                lstGroups.Add(group);
            }
        }

        /// <summary>
        /// Gets the typical group object of the given node
        /// </summary>
        /// <param name="objGroupNode">The node that contains all group details</param>
        /// <returns>The typical group object wich is provided through injector</returns>
        private ALocalTypicalGroup DoGetGroup(XmlNode objGroupNode)
        {
            string sNumber = this.ReadGroupNumber(objGroupNode);
            string sName = this.ReadGroupName(objGroupNode);

            // create an instance of a typical group
            ALocalTypicalGroup objLocalTypicalGroup = ServiceManager.Current.EntitiesFactory.LocalTypicalFactory.CreateGroupInstance(sNumber, sName);
            return objLocalTypicalGroup;
        }
        #endregion

        #region typical utilities

        /// <summary>
        /// Reads the number of a typical node
        /// </summary>
        /// <param name="objLinkNode">The node for typical</param>
        /// <returns>The number of the typical</returns>
        private string ReadTypicalNumber(XmlNode objLinkNode)
        {
            return AXmlDB.GetStringAttribute(objLinkNode, CONST_S_ATTRIBUTE_NUMBER);
        }

        /// <summary>
        /// Gets whether the given thumbnail is different from the current one
        /// </summary>
        /// <param name="objTypical">The typical wich contains a thumnail wich should be checked if it has changed</param>
        /// <param name="objStream">The given thumbnail stream wich might contain a change or not</param>
        /// <param name="sBasePath">The path of the directory that contains the stored thumbnail</param>
        /// <returns>True if the thumbnail has changed against the stored one</returns>
        private bool HasChanged(ITypical objTypical, Stream objStream, string sBasePath)
        {
            // Only the file length is compared, so a new image with the same byte count as the
            // stored one counts as unchanged and is not written.
            string sFullFilePath = Path.Combine(sBasePath, string.Format(CONST_S_TYPICALS_PREVIEW_FILENAME_FORMAT, objTypical.Number));
            if (objStream == null || !File.Exists(sFullFilePath))
                return true;
            // A null stream counts as changed; SaveTypicalThumbnail then skips it and leaves the
            // stored preview as it is.
            using (FileStream fsThumbnailSaved = File.OpenRead(sFullFilePath))
            {
                if (fsThumbnailSaved.Length != objStream.Length)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Saves the given typical information
        /// </summary>
        /// <param name="objTypical">The typical to be saved</param>
        /// <param name="sTargetPath">The target directory to wich the typical should be saved to</param>
        private void SaveTypicalInfo(ALocalTypical objTypical, string sTargetPath)
        {
            // save schematics
            SaveProject(objTypical, sTargetPath);

            // Save thumbnail
            using (Stream objStream = objTypical.Thumbnail.GetNewImageStreamInstance())
            {
                // The project is always written before this, even when the thumbnail does not
                // change.
                if (HasChanged(objTypical, objStream, sTargetPath))
                {
                    SaveTypicalThumbnail(objTypical, objStream, sTargetPath);
                }
            }
        }

        /// <summary>
        /// Saves the given thumbnail
        /// </summary>
        /// <param name="objTypical">The typical the thumbnail belongs to</param>
        /// <param name="objStream">The thumbnail to be saved</param>
        /// <param name="sBasePath">The target directory</param>
        private void SaveTypicalThumbnail(ITypical objTypical, Stream objStream, string sBasePath)
        {
            // Check on empty thumbnail
            if (objStream == null)
            {
                return;
            }

            // Delete any old thumbnail
            string sFullFilePath = Path.Combine(sBasePath, string.Format(CONST_S_TYPICALS_PREVIEW_FILENAME_FORMAT, objTypical.Number));

            // The old file is deleted first because File.OpenWrite does not truncate, so a shorter
            // new image would keep the tail of the old one.
            if (File.Exists(sFullFilePath))
            {
                File.Delete(sFullFilePath);
            }

            // save the thumbnail
            using (FileStream fstream = File.OpenWrite(sFullFilePath))
            {
                // Copies in 2048-byte blocks from the stream's current position until Read returns
                // 0.
                byte[] bytes = new byte[2048];
                int readBytes = objStream.Read(bytes, 0, 2048);
                while (readBytes > 0)
                {
                    fstream.Write(bytes, 0, readBytes);
                    readBytes = objStream.Read(bytes, 0, 2048);
                }
                fstream.Flush();
            }
        }

        /// <summary>
        /// Saves the given project to a file
        /// </summary>
        /// <param name="objTypical">The typical to be saved</param>
        /// <param name="sBasePath">The target directory wich the typical should be saved to</param>
        private void SaveProject(ALocalTypical objTypical, string sBasePath)
        {
            // compute the file path of the schematics
            string sFullFilePath = Path.Combine(sBasePath, string.Format(CONST_S_TYPICALS_PROJECT_FILENAME_FORMAT, objTypical.Number));
            _objProjectManager.SaveProject(objTypical.Project, sFullFilePath, objTypical.Number, objTypical.Name, objTypical.Description);
        }

        /// <summary>
        /// Reads the typical thumbnail from file system based on his number
        /// </summary>
        /// <param name="sTypicalNumber">Number of typical</param>
        /// <param name="sBasePath">the base path</param>
        /// <returns>Returns a file based instance of an IThumbnail object for the typical</returns>
        private IThumbnail ReadTypicalThumbnail(string sTypicalNumber, string sBasePath)
        {
            // Compute the path of the thumbnail for the typical
            string sFullPath = Path.Combine(sBasePath, string.Format(CONST_S_TYPICALS_PREVIEW_FILENAME_FORMAT, sTypicalNumber));
            // We can use only the file based thumbnail here because this
            // function is also called when retrieving an inbox package
            // and this is never unpacked
            return new LocalThumbnail(sFullPath);
        }

        /// <summary>
        /// Reads a project from the file system
        /// </summary>
        /// <param name="sTypicalNumber">Typical number</param>
        /// <param name="sBasePath">The base path where the project resides</param>
        /// <returns>Returns the project</returns>
        private IProject ReadTypicalProject(string sTypicalNumber, string sBasePath)
        {
            string sFullPath = Path.Combine(sBasePath, string.Format(CONST_S_TYPICALS_PROJECT_FILENAME_FORMAT, sTypicalNumber));
            return _objProjectManager.GetProject(sFullPath);
        }

        /// <summary>
        /// Removes the project related to the given typical from the file system
        /// </summary>
        /// <param name="objTypical">The typical wich contains the project</param>
        /// <param name="sBasePath">The base path of the project directory</param>
        private void RemoveProject(ALocalTypical objTypical, string sBasePath)
        {
            // compute full file path
            string sFullFilePath = Path.Combine(sBasePath, string.Format(CONST_S_TYPICALS_PROJECT_FILENAME_FORMAT, objTypical.Number));
            // check if file exists
            if (File.Exists(sFullFilePath))
            {
                File.Delete(sFullFilePath);
            }
        }

        /// <summary>
        /// Removes the thumbnail of the typical from the file system if any was existing
        /// </summary>
        /// <param name="objTypical">The typical wich contains the thumbnail to be removed</param>
        /// <param name="sBasePath">The base path wich contains all typicals and thumbnails</param>
        private void RemoveTypicalThumbnail(ITypical objTypical, string sBasePath)
        {
            // compute full file path
            string sFullFilePath = Path.Combine(sBasePath, string.Format(CONST_S_TYPICALS_PREVIEW_FILENAME_FORMAT, objTypical.Number));
            // check if file exists
            if (File.Exists(sFullFilePath))
            {
                File.Delete(sFullFilePath);
            }
        }

        /// <summary>
        /// Removes the given typical from the typical lib
        /// </summary>
        /// <param name="objTypical">The typical to be removed</param>
        /// <param name="sPath">The path of the directory of the typical</param>
        /// <param name="objDB">The <see cref="SingleMultiLevelXmlDB"/> wich contains the index</param>
        private void DoRemoveTypical(ALocalTypical objTypical, string sPath, SingleMultiLevelXmlDB objDB)
        {
            // Remove typical link from xml-index-file
            RemoveNode(_objTypicalsTag, objTypical.Number, objDB);

            // Remove project
            RemoveProject(objTypical, sPath);

            // Remove thumbnail if existing
            RemoveTypicalThumbnail(objTypical, sPath);

            // remove link from group if existing
            XmlNode objGroupNode = ReadGroupNode(objTypical.Group.Number, objDB);
            if (objGroupNode != null)
            {
                RemoveTypicalLink(objGroupNode, objTypical);
                SaveNode(objGroupNode, objDB);
            }
        }

        /// <summary>
        /// Loads the typicals into the given list
        /// </summary>
        /// <param name="objGroup">The group wich contains the typical links</param>
        /// <param name="lstTypicals">The list to be filled</param>
        /// <param name="objDB">The db to be used</param>
        /// <param name="sPath">The directory path to be used</param>
        private void DoLoadTypicals(ALocalTypicalGroup objGroup, IList<ALocalTypical> lstTypicals, IXmlDB objDB, string sPath)
        {
            DoLoadTypicals(objGroup, lstTypicals, objDB, sPath, true);
        }

        /// <summary>
        /// Loads the typicals into the given list
        /// </summary>
        /// <param name="objGroup">The group wich contains the typical links</param>
        /// <param name="lstTypicals">The list to be filled</param>
        /// <param name="objDB">The db to be used</param>
        /// <param name="sPath">The directory path to be used</param>
        /// <param name="bUseCache">If true and the xml db has cache capabilities cache will be used</param>
        private void DoLoadTypicals(ALocalTypicalGroup objGroup, IList<ALocalTypical> lstTypicals, IXmlDB objDB, string sPath, bool bUseCache)
        {
            // read the group node from xml file
            XmlNode objGroupNode = ReadGroupNode(objGroup.Number, objDB, bUseCache);
            // A group missing from the index loads nothing and leaves the list as it was.
            if (objGroupNode == null)
            {
                return;
            }
            // read all typical links from the group node
            foreach (XmlNode objLinkNode in objGroupNode.ChildNodes)
            {
                string sNumber = ReadTypicalNumber(objLinkNode);
                ALocalTypical objLocalTypical = DoGetTypical(objGroup, sPath, sNumber);
                // Links whose project cannot be read are skipped, so the list can be shorter than
                // the number of links.
                if (objLocalTypical != null)
                {
                    lstTypicals.Add(objLocalTypical);
                }
            }
        }

        private ALocalTypical DoGetTypical(ALocalTypicalGroup objGroup, string sPath, string sTypicalNumber)
        {
            // The cache key joins directory and number, e.g. "C:\lib" and "T100" give
            // "C:\lib_T100"; the dictionary ignores case, so "t100" hits the same entry.
            string sMapKey = GetKey(sPath, sTypicalNumber);
            // A cached typical is returned as it was first built, including the group it was
            // created with; only one cached without a group is rebuilt when a group is given.
            if (_mapTypicalByFilepath.ContainsKey(sMapKey) && (objGroup == null || _mapTypicalByFilepath[sMapKey].Group != null))
            {
                return _mapTypicalByFilepath[sMapKey];
            }

            // read the typical project
            IProject objProject = ReadTypicalProject(sTypicalNumber, sPath);
            // When the project manager returns null, nothing is cached and the typical is skipped,
            // so the next call tries the file again.
            if (objProject == null)
                return null;
            // read the typicals thumnail
            IThumbnail objThumbnail = ReadTypicalThumbnail(sTypicalNumber, sPath);
            // create local typical instance wich is provided from injector file
            ALocalTypical objLocalTypical = ServiceManager.Current.EntitiesFactory.LocalTypicalFactory.CreateTypicalInstance(objGroup, sTypicalNumber, objProject.Name, objProject.Description, objProject, objThumbnail);
            // Only this path fills the map; Refresh replaces the dictionaries and is the only
            // shown way to clear it.
            _mapTypicalByFilepath[sMapKey] = objLocalTypical;
            return objLocalTypical;
        }

        #endregion

        #region package utilities

        /// <summary>
        /// Reads a package info from file system
        /// </summary>
        /// <param name="sPackageInfoPath">The full path to the documnent of the package</param>
        /// <returns>The package wich is provided through injector file</returns>
        private ATypicalInboxPackage ReadPackageInfo(string sPackageInfoPath)
        {
            // the package directory is the directory containing the info document
            string sDirPath = Path.GetDirectoryName(sPackageInfoPath);
            // The package number is taken from the name of the folder that holds the info file,
            // not from the number attribute written into it.
            string sNumber = new DirectoryInfo(sDirPath).Name;
            string sAuthor = null;
            string sComputer = null;
            XmlReaderSettings objSettings = new XmlReaderSettings();
            objSettings.IgnoreComments = true;
            objSettings.IgnoreWhitespace = true;
            XmlReader objReader = XmlReader.Create(sPackageInfoPath, objSettings);
            // When no package element is found, author and computer stay null and the package is
            // still created.
            if (objReader.ReadToFollowing(CONST_S_TYPICAL_PACKAGE_TAG))
            {
                sAuthor = objReader.GetAttribute(CONST_S_ATTRIBUTE_AUTHOR);
                sComputer = objReader.GetAttribute(CONST_S_ATTRIBUTE_COMPUTER);
            }
            // The reader is closed by an explicit call rather than using, so an exception while
            // reading leaves the file open.
            objReader.Close();
            ATypicalInboxPackage objTypicalPackage = ServiceManager.Current.EntitiesFactory.LocalTypicalFactory.CreateInboxPackage(sNumber, sDirPath, sComputer, sAuthor);
            return objTypicalPackage;
        }

        /// <summary>
        /// Writes a package info file to the file system
        /// </summary>
        /// <param name="sPackageInfoPath">The full path to the file</param>
        /// <param name="objPackage">The package to be saved</param>
        private void WritePackageInfo(string sPackageInfoPath, ATypicalInboxPackage objPackage)
        {
            XmlWriterSettings objSettings = new XmlWriterSettings();
            objSettings.Indent = true;
            // The writer is closed by an explicit call rather than using, so an exception while
            // writing leaves the file open and partly written.
            XmlWriter objWriter = XmlWriter.Create(sPackageInfoPath, objSettings);
            objWriter.WriteStartDocument();
            objWriter.WriteStartElement(CONST_S_TYPICAL_PACKAGE_TAG);
            objWriter.WriteAttributeString(CONST_S_ATTRIBUTE_NUMBER, objPackage.Number);
            // Null author or computer are written as empty strings, so reading the file back gives
            // empty text rather than null.
            objWriter.WriteAttributeString(CONST_S_ATTRIBUTE_AUTHOR, objPackage.Author == null ? string.Empty : objPackage.Author);
            objWriter.WriteAttributeString(CONST_S_ATTRIBUTE_COMPUTER, objPackage.Computer == null ? string.Empty : objPackage.Computer);
            // Every package is marked with version "1.0"; ReadPackageInfo does not read the
            // version back.
            objWriter.WriteAttributeString(CONST_S_ATTRIBUTE_VERSION, CONST_S_ATTRIBUTE_VERSION_VALUE_V1);
            objWriter.WriteEndElement();
            objWriter.WriteEndDocument();
            objWriter.Close();
        }
        #endregion

        #region key tools
        /// <summary>
        /// Gets the <see cref="ITypical"/> cache key for the given <see cref="IPRODUCT"/>
        /// </summary>
        /// <param name="objProduct">The product</param>
        /// <returns>The cache key string</returns>
        private string GetKey(IPRODUCT objProduct)
        {
            // The key joins part number and library number, as both decide a match.
            string sKey = string.Format(@"{0}|{1}", objProduct.PartNumber, objProduct.Library == null ? null : objProduct.Library.Number);
            return sKey;
        }

        private string GetKey(string sPath, string sTypicalNumber)
        {
            // The separator is a plain underscore, so different path and number pairs that join to
            // the same text, such as "a_b"+"c" and "a"+"b_c", share one key.
            string sMapKey = string.Format(@"{0}_{1}", sPath, sTypicalNumber);
            return sMapKey;
        }
        #endregion

        #region ILocalTypicalDAO Members

        /// <summary>
        /// Saves a typical group
        /// </summary>
        /// <param name="objGroup">The group to be saved</param>
        public void SaveGroup(ALocalTypicalGroup objGroup)
        {
            // read the group node from the associated xml-file
            XmlNode objGroupNode = GetOrCreateGroupNode(objGroup, _objDB, true);

            // add all contained item links
            foreach (ALocalTypical objTypical in objGroup)
            {
                AddTypicalLink(objTypical, objGroupNode);
            }
            lock (_objXmlFileLock)
            {
                // save the node
                _objDB.SaveNode(objGroupNode);

                _objDB.Commit();
            }
        }

        /// <summary>
        /// Saves a typical
        /// </summary>
        /// <param name="objTypical">The typical to be saved</param>
        public void SaveTypical(ALocalTypical objTypical)
        {
            SaveTypicalInfo(objTypical, this._sTypicalDirectoryPath);
        }

        /// <summary>
        /// Removes the given typical from the typical lib
        /// </summary>
        /// <param name="objTypical">The typical to be removed</param>
        public void RemoveTypical(ALocalTypical objTypical)
        {
            DoRemoveTypical(objTypical, this._sTypicalDirectoryPath, _objDB);
        }

        /// <summary>
        /// Removes the given typical from the inbox package
        /// </summary>
        /// <param name="objTypical">The typical to be removed</param>
        /// <param name="objPackage">The package the typical should be removed from</param>
        public void RemoveTypical(ALocalTypical objTypical, ATypicalInboxPackage objPackage)
        {
            // configure db
            SingleMultiLevelXmlDB objDB = new SingleMultiLevelXmlDB(Path.Combine(objPackage.Path, CONST_S_TYPICAL_INDEX_DOCUMENT), CONST_S_TYPICALS_GROUPS_TAG, new XmlTagType[] { _objGroupTag, _objTypicalsTag });
            DoRemoveTypical(objTypical, objPackage.Path, objDB);
        }

        /// <summary>
        /// Removes the given group from the typical lib
        /// </summary>
        /// <param name="objGroup">The group to be removed</param>
        public void RemoveGroup(ALocalTypicalGroup objGroup)
        {
            // Only the group node is removed; project and preview files of its typicals stay on
            // disk.
            RemoveNode(_objGroupTag, objGroup.Number, _objDB);
        }

        /// <summary>
        /// Removes the given group from the inbox package
        /// </summary>
        /// <param name="objGroup">The group to be removed</param>
        /// <param name="objPackage">The package the group should be removed from</param>
        public void RemoveGroup(ALocalTypicalGroup objGroup, ATypicalInboxPackage objPackage)
        {
            // configure db
            SingleMultiLevelXmlDB objDB = new SingleMultiLevelXmlDB(Path.Combine(objPackage.Path, CONST_S_TYPICAL_INDEX_DOCUMENT), CONST_S_TYPICALS_GROUPS_TAG, new XmlTagType[] { _objGroupTag, _objTypicalsTag });
            RemoveNode(_objGroupTag, objGroup.Number, objDB);
        }

        /// <summary>
        /// Gets whether there is an existing typical group equal to the given name
        /// </summary>
        /// <param name="sSearchedName">The name to search for</param>
        /// <returns>True if any equal name of group could be found</returns>
        public bool HasTypicalGroup(string sSearchedName)
        {
            // read all group nodes from the xml db
            IList<XmlNode> lstGroupNodes = GetGroupNodeList(_objDB);
            // iterate all group nodes and check their names
            foreach (XmlNode objGroupNode in lstGroupNodes)
            {
                // read the groups name
                string sName = ReadGroupName(objGroupNode);
                // The searched name must not be null, or Equals throws; names are compared
                // ignoring case.
                if (sSearchedName.Equals(sName, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets whether there is an existing typical equal to the given name
        /// </summary>
        /// <param name="sSearchedName">The name to search for</param>
        /// <returns>True if any equal name of typical could be found</returns>
        public bool HasTypical(string sSearchedName)
        {
            // read all group nodes from the xml db
            IList<XmlNode> lstGroupNodes = GetGroupNodeList(_objDB);
            // iterate all group nodes and read the links
            foreach (XmlNode objGroupNode in lstGroupNodes)
            {
                // iterate all typical links
                foreach (XmlNode objTypicalNode in objGroupNode.ChildNodes)
                {
                    string sNumber = ReadTypicalNumber(objTypicalNode);
                    // read the typical
                    IProject objProject = ReadTypicalProject(sNumber, this._sTypicalDirectoryPath);
                    if (objProject != null && sSearchedName.Equals(objProject.Name, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Exports the typicals to the file system
        /// </summary>
        /// <param name="lstTypicals">The list of typicals to be exported</param>
        /// <param name="objPackage">The package to wich should be exported</param>
        public void ExportTypical(IList<ALocalTypical> lstTypicals, ATypicalInboxPackage objPackage)
        {
            // create the package directory
            if (!File.Exists(objPackage.Path))
            {
                Directory.CreateDirectory(objPackage.Path);
            }
            SingleMultiLevelXmlDB objDB = new SingleMultiLevelXmlDB(Path.Combine(objPackage.Path, CONST_S_TYPICAL_INDEX_DOCUMENT), CONST_S_TYPICALS_GROUPS_TAG, new XmlTagType[] { _objGroupTag, _objTypicalsTag });
            // iterate all typicals to be exported. Save them to the export destination
            foreach (ALocalTypical objTypical in lstTypicals)
            {
                // get the group of the typical
                ALocalTypicalGroup objGroup = objTypical.Group;
                // read the associated group node - keeping the existing links
                XmlNode objGroupNode = GetOrCreateGroupNode(objGroup, objDB, false);
                if (!IsAlreadyLinked(objGroupNode, objTypical))
                {
                    AddTypicalLink(objTypical, objGroupNode);
                }
                // The group node is saved and committed once per typical, before that typical's
                // files are written.
                SaveNode(objGroupNode, objDB);
                // save the typical
                SaveTypicalInfo(objTypical, objPackage.Path);
            }

            // remove the package info if existing
            string sPackagePath = Path.Combine(objPackage.Path, CONST_S_PACKAGE_INFO_DOCUMENT);
            if (File.Exists(sPackagePath))
            {
                File.Delete(sPackagePath);
            }
            // save the package info
            WritePackageInfo(sPackagePath, objPackage);
        }

        /// <summary>
        /// Loads the inbox packages from file system into the given list
        /// </summary>
        /// <param name="lstPackages">The list wich should contain the packages in the given folder</param>
        /// <param name="sSourcePath">The root folder of the packages to be found</param>
        public void LoadInboxPackages(IList<ATypicalInboxPackage> lstPackages, string sSourcePath)
        {
            // check if there is an inbox directory
            if (Directory.Exists(sSourcePath))
            {
                // read all directories containing the typical package info file
                string[] allFiles = Directory.GetFiles(sSourcePath, CONST_S_PACKAGE_INFO_DOCUMENT, SearchOption.AllDirectories);
                foreach (string infoFile in allFiles)
                {
                    ATypicalInboxPackage objPackage = ReadPackageInfo(infoFile);
                    // This checks the file path, which is never null here, so a null package from
                    // the factory would still be added.
                    if (infoFile != null)
                    {
                        lstPackages.Add(objPackage);
                    }
                }
            }
        }

        /// <summary>
        /// Loads all typical groups into the given list
        /// </summary>
        /// <param name="lstGroups">The list to be filled wth the groups</param>
        public void LoadTypicalGroups(IList<ALocalTypicalGroup> lstGroups)
        {
            DoLoadGroups(lstGroups, this._objDB);
        }

        /// <summary>
        /// Loads all typical groups into the given list
        /// </summary>
        /// <param name="lstGroups">The list to be filled wth the groups</param>
        /// <param name="objPackage">The inbox package wich contains all typical groups</param>
        public void LoadTypicalGroups(List<ALocalTypicalGroup> lstGroups, ATypicalInboxPackage objPackage)
        {
            // configure db
            SingleMultiLevelXmlDB objDB = new SingleMultiLevelXmlDB(Path.Combine(objPackage.Path, CONST_S_TYPICAL_INDEX_DOCUMENT), CONST_S_TYPICALS_GROUPS_TAG, new XmlTagType[] { _objGroupTag, _objTypicalsTag });
            DoLoadGroups(lstGroups, objDB);
        }

        /// <summary>
        /// Loads all typical into the given group
        /// </summary>
        /// <param name="objGroup">The group wich should be filled</param>
        /// <param name="lstTypicals">The list to be filled</param>
        public void LoadTypicals(ALocalTypicalGroup objGroup, IList<ALocalTypical> lstTypicals)
        {
            LoadTypicals(objGroup, lstTypicals, true);
        }

        /// <summary>
        /// Loads all typical into the given group
        /// If bUseCache is false and the XmlDB provides cache capabilities the cache will be refreshed
        /// </summary>
        /// <param name="objGroup">The group wich should be filled</param>
        /// <param name="lstTypicals">The list to be filled</param>
        /// <param name="bUseCache">If true and the xml db has cache capabilities cache will be used</param>
        public void LoadTypicals(ALocalTypicalGroup objGroup, IList<ALocalTypical> lstTypicals, bool bUseCache)
        {
            DoLoadTypicals(objGroup, lstTypicals, this._objDB, this._sTypicalDirectoryPath, bUseCache);
        }

        /// <summary>
        /// Loads all typical into the given group
        /// </summary>
        /// <param name="objGroup">The group wich should be filled</param>
        /// <param name="lstTypicals">The list to be filled</param>
        /// <param name="objPackage">The package containing the typicals</param>
        public void LoadTypicals(ALocalTypicalGroup objGroup, IList<ALocalTypical> lstTypicals, ATypicalInboxPackage objPackage)
        {
            // configure db
            SingleMultiLevelXmlDB objDB = new SingleMultiLevelXmlDB(Path.Combine(objPackage.Path, CONST_S_TYPICAL_INDEX_DOCUMENT), CONST_S_TYPICALS_GROUPS_TAG, new XmlTagType[] { _objGroupTag, _objTypicalsTag });
            DoLoadTypicals(objGroup, lstTypicals, objDB, objPackage.Path);
        }

        /// <summary>
        /// Loads the typicals in which the given product occur in section 'main part numbers' into the given list
        /// </summary>
        /// <param name="lstTypicals">The list to be filled</param>
        /// <param name="objProduct">The product wich has to be the main product of a typical</param>
        public void LoadTypicalsByMainProduct(IList<ITypical> lstTypicals, IPRODUCT objProduct)
        {
            //
            // Checking typicals in memory
            //
            string sKey = GetKey(objProduct);
            // Served from memory when this part number and library were scanned before.
            if (_mapTypicalsByMainPartNumber.ContainsKey(sKey))
            {
                // Cached typicals are appended to the caller's list, which is not cleared first.
                _mapTypicalsByMainPartNumber[sKey].ForEach(objItem => lstTypicals.Add(objItem));
                return;
            }
            List<ITypical> typicals = new List<ITypical>();

            // Gets all typical files
            string sFilter = string.Format(CONST_S_TYPICALS_PROJECT_FILENAME_FORMAT, "*");
            // Length of the format with an empty number, i.e. only the fixed ".typ.pelrimex"
            // suffix (13 characters), used below to cut the suffix off each found file name.
            int iNameWithoutEXtentionLength = string.Format(CONST_S_TYPICALS_PROJECT_FILENAME_FORMAT, string.Empty).Length;

            // Iterate all typical files
            foreach (string filePath in Directory.GetFiles(_sTypicalDirectoryPath, sFilter))
            {
                IProject objProject = _objProjectManager.GetProject(filePath);
                if (objProject != null)
                {
                    try
                    {
                        // Only matches when both main part number and its library number agree
                        // case-insensitively; a typical with no main part number is skipped by the
                        // null check, and a null library or library number throws
                        // NullReferenceException, which the empty catch below turns into "no
                        // match".
                        if (objProject.MainPartNumber != null && objProject.MainPartNumber.Equals(objProduct.PartNumber, StringComparison.InvariantCultureIgnoreCase)
                            && objProject.MainPartNumberLibrary.Equals(objProduct.Library.Number, StringComparison.InvariantCultureIgnoreCase))
                        {
                            string sFilenameExtention = Path.GetFileName(filePath);
                            // Strips the fixed suffix to get back the typical number, e.g.
                            // "T100.typ.pelrimex" has length 17, the suffix length is 13, so
                            // Remove(4, 13) leaves "T100".
                            string sFilename = sFilenameExtention.Remove(sFilenameExtention.Length - iNameWithoutEXtentionLength, iNameWithoutEXtentionLength);
                            typicals.Add(GetTypical(sFilename));
                        }
                    }
                    catch (NullReferenceException)
                    { }
                }
            }

            // A result is cached only when at least one typical matched, so a product with no
            // typicals rescans the directory on every call.
            if (typicals.Count > 0)
            {
                _mapTypicalsByMainPartNumber[sKey] = new List<ITypical>();
                foreach (ITypical item in typicals)
                {
                    _mapTypicalsByMainPartNumber[sKey].Add(item);
                    lstTypicals.Add(item);
                }
            }
        }

        /// <summary>
        /// Loads all typicals that contains the given product into the given list
        /// </summary>
        /// <param name="lstTypicals">The list to be filled with the typicals</param>
        /// <param name="objProduct">The product wich has to exist in a typical</param>
        public void LoadTypicalsByProduct(IList<ITypical> lstTypicals, IPRODUCT objProduct)
        {
            //
            // Checking typicals in memory
            //
            string sKey = GetKey(objProduct);
            // Served from memory when this part number was scanned before; Refresh is the only
            // shown way to drop these cached results, so typicals saved or removed later are not
            // seen until then.
            if (_mapAllTypicalsByPartNumber.ContainsKey(sKey))
            {
                _mapAllTypicalsByPartNumber[sKey].ForEach(objItem => lstTypicals.Add(objItem));
                return;
            }
            List<ITypical> typicals = new List<ITypical>();

            // Gets all typical files
            string sFilter = string.Format(CONST_S_TYPICALS_PROJECT_FILENAME_FORMAT, "*");
            int iNameWithoutEXtentionLength = string.Format(CONST_S_TYPICALS_PROJECT_FILENAME_FORMAT, string.Empty).Length;

            // Iterate all typical files
            foreach (string filePath in Directory.GetFiles(_sTypicalDirectoryPath, sFilter))
            {
                IProject objProject = _objProjectManager.GetProject(filePath);
                if (objProject != null)
                {
                    try
                    {
                        // A main part match adds the typical without looking at its items;
                        // otherwise the items are searched and the first matching item adds the
                        // typical once because of the break.
                        if (objProject.MainPartNumber != null && objProject.MainPartNumber.Equals(objProduct.PartNumber, StringComparison.InvariantCultureIgnoreCase)
                            && objProject.MainPartNumberLibrary.Equals(objProduct.Library.Number, StringComparison.InvariantCultureIgnoreCase))
                        {
                            string sFilenameExtention = Path.GetFileName(filePath);
                            string sFilename = sFilenameExtention.Remove(sFilenameExtention.Length - iNameWithoutEXtentionLength, iNameWithoutEXtentionLength);
                            typicals.Add(GetTypical(sFilename));
                        }
                        else
                        {
                            foreach (IProjectItem objItem in objProject.GetItems())
                            {
                                // An item with a null part number or library number throws here
                                // and sends the whole project to the catch below, which searches
                                // the items again.
                                if (objItem.ProductPartNumber.Equals(objProduct.PartNumber, StringComparison.InvariantCultureIgnoreCase) &&
                                    objItem.LibraryNumber.Equals(objProduct.Library.Number, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    string sFilenameExtention = Path.GetFileName(filePath);
                                    string sFilename = sFilenameExtention.Remove(sFilenameExtention.Length - iNameWithoutEXtentionLength, iNameWithoutEXtentionLength);
                                    typicals.Add(GetTypical(sFilename));
                                    break;
                                }
                            }
                        }
                    }
                    catch (NullReferenceException)
                    {
                        // Reached when the main part check hits a null, e.g. a missing library
                        // number on the project, so items are still searched; a null thrown inside
                        // this catch is not caught and leaves the method.
                        foreach (IProjectItem objItem in objProject.GetItems())
                        {
                            if (objItem.ProductPartNumber != null && objItem.LibraryNumber != null &&
                                objItem.ProductPartNumber.Equals(objProduct.PartNumber, StringComparison.InvariantCultureIgnoreCase) &&
                                objItem.LibraryNumber.Equals(objProduct.Library.Number, StringComparison.InvariantCultureIgnoreCase))
                            {
                                string sFilenameExtention = Path.GetFileName(filePath);
                                string sFilename = sFilenameExtention.Remove(sFilenameExtention.Length - iNameWithoutEXtentionLength, iNameWithoutEXtentionLength);
                                typicals.Add(GetTypical(sFilename));
                                break;
                            }
                        }

                    }
                }
            }

            // A result is cached only when at least one typical matched, so a product with no
            // typicals rescans the directory on every call.
            if (typicals.Count > 0)
            {
                _mapAllTypicalsByPartNumber[sKey] = new List<ITypical>();
                foreach (ITypical item in typicals)
                {
                    _mapAllTypicalsByPartNumber[sKey].Add(item);
                    lstTypicals.Add(item);
                }
            }
        }

        /// <summary>
        /// Gets a tpical wich has the given number
        /// </summary>
        /// <param name="sNumber">The number of the typical</param>
        /// <returns>The local typical instance wich is provided from injector. Null if no typical could be found with the given number</returns>
        public ALocalTypical GetTypical(string sNumber)
        {
            try
            {
                // A null group is passed, so a typical built here carries no group unless it was
                // already cached by a group load for the same path and number.
                return DoGetTypical(null, this._sTypicalDirectoryPath, sNumber);
            }
            catch (FileNotFoundException)
            {
                return null;
            }
        }

        /// <summary>
        /// Gets a typical wich has the given number form the given package
        /// </summary>
        /// <param name="sNumber">The number wich should be searched for in the given package</param>
        /// <param name="objPackage">The package wich is sourced for the typical</param>
        /// <returns>The local typical instance wich is provided from injector. Null if no typical could be found with the given number in the given package</returns>
        public ALocalTypical GetTypical(string sNumber, ATypicalInboxPackage objPackage)
        {
            try
            {
                // Same as the local lookup, but keyed by the package path, so a package typical
                // never shares a cache entry with a local typical of the same number.
                return DoGetTypical(null, objPackage.Path, sNumber);
            }
            catch (FileNotFoundException)
            {
                return null;
            }
        }

        /// <summary>
        /// Refreshes the typical dao in order to update data.
        /// </summary>
        public void Refresh()
        {
            // Replaces all three caches with empty ones; typicals handed out earlier keep living,
            // but the next lookups read from disk again.
            this.InitializeDictionaries();
        }

        #endregion

        #region LocalThumbnail

        /// <summary>
        /// Reads the preview straight from its file each time instead of holding image data, so a
        /// package preview is read in place.
        /// </summary>
        private class LocalThumbnail : IThumbnail, R0002, R0003
        {
            private string _sFilePath;

            public LocalThumbnail(string sFilePath)
            {
                _sFilePath = sFilePath;
            }


            public Stream GetNewImageStreamInstance()
            {
                // A missing file gives null instead of throwing; SaveTypicalThumbnail skips a null
                // stream, but HasChanged does not.
                if (IsValid())
                {
                    // The caller owns the returned stream and must dispose it to release the file.
                    return File.OpenRead(_sFilePath);
                }
                return null;
            }


            public bool IsValid()
            {
                // The existence check uses ZlpIOHelper while the reads use System.IO, so a path
                // that one accepts and the other does not makes IsValid and the reads disagree.
                return ZlpIOHelper.FileExists(_sFilePath);
            }

            public byte[] AsArray()
            {
                if (IsValid())
                {
                    return File.ReadAllBytes(_sFilePath);
                }
                return null;
            }
        }

        #endregion
    }
}
