/*
 * Stores shared folders, the library items and smart-search references they hold, per-user folder
 * visibility and the saved smart searches themselves, all in XML files. Folder trees live in one
 * location file held by a SingleTreeLevelXmlDB, where a sub-folder is a folder element nested
 * inside its parent's element. Visibility flags go to a separate per-user file under the local
 * application-data folder, and each smart search gets its own file in a directory run by
 * SharedSmartSearchesDBManager. Write methods change a node, save it back through its database and
 * call Commit; load methods read nodes and rebuild entities through the shared-folder factory,
 * linking each folder to its parent. LoadReferecingFolders is the only method here that switches
 * the folder cache on, so ancestors shared by several matches can come from the cache.
 */
using System.Collections.Generic;
using System.Xml;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Services;
using PELRIMEX.Core.Entities.Search;
using System.IO;
using PELRIMEX.Core.Entities.Search.Fields;
using PELRIMEX.Core.Requirements;
using System;

namespace PELRIMEX.Core.DAO.XmlDAO
{

    /// <summary>
    /// Shared-folder DAO for one location. Every public method reads or writes one of three stores
    /// built in the constructor: the location folders file, the user preferences file or the
    /// per-search files.
    /// </summary>
    public class XmlDAOSharedFolder : AXMLLocationAwareDAO, ISharedFolderDAO, R_RALMETEC2013_0023, R_RALMETEC2013_0024, R_RALMETEC2013_0025, R_RALMETEC2013_0026, R_RALMETEC2013_0027, R_RALMETEC2013_0028, R_RALMETEC2013_0029, R_RALMETEC2013_0030, R_RALMETEC2013_0031, R_RALMETEC2013_0032, R_RALMETEC2013_0033, R_RALMETEC2013_0034, R_RALMETEC2013_0035, R_RALMETEC2013_0036, R_RALMETEC2013_0037, R_RALMETEC2013_0038, R_RALMETEC2013_0039
    {
        #region Constants
        /// <summary>
        /// relative path of the file in which the Shared Folder data is going to be stored.
        /// </summary>
        private static readonly string CONST_S_SHARED_FOLDER_LOCATION_PATH = Path.Combine("{0}", "SharedFolders", "folders.xml");

        /// <summary>
        /// Path to save the user preferences.
        /// </summary>
        private static readonly string CONST_S_SHARED_FOLDER_USER_PATH = Path.Combine("{0}", "pelrenor", "pelrimex", "sharedfolders", "folders.xml");

        /// <summary>
        /// Path relative to the Locations base folder where the Shared Smart Searches are going to be stored.
        /// </summary>
        private static readonly string CONST_S_SHARED_SMART_SEARCH_PATH = Path.Combine("{0}", "SharedFolders", "SmartSearch") + Path.DirectorySeparatorChar;

        /// <summary>
        /// Attribute names shared by folder, item, preference and condition elements. "number" is
        /// the key attribute of folder elements in both folder databases and also names the
        /// referenced search on smartsearch children and the identifier on typical children.
        /// </summary>
        private const string CONST_S_NUMBER_COLUMN = "number";

        private const string CONST_S_TYPE_COLUMN = "type";

        private const string CONST_S_NAME_COLUMN = "name";

        private const string CONST_S_TERM_COLUMN = "term";

        private const string CONST_S_FIELD_COLUMN = "field";

        /// <summary>
        /// Product items store their identifier under this attribute, while typical items use
        /// "number"; Contains and RemoveItem compare against the matching one for each kind.
        /// </summary>
        private const string CONST_S_PART_NUMBER_COLUMN = "pn";

        private const string CONST_S_LIBRARY_COLUMN = "library";

        private const string CONST_S_CRITERIA_COLUMN = "criteria";

        private const string CONST_S_AUTHOR_COLUMN = "author";

        /// <summary>
        /// Boolean attribute written only into the user preferences file by ChangeFolderVisibility
        /// and read by FilterNotVisibleFolders.
        /// </summary>
        private const string CONST_S_VISIBLE_COLUMN = "visible";

        /// <summary>
        /// Root element of the shared folders database. Allows all the user columns to be grouped in the same tag.
        /// </summary>
        private const string CONST_S_SHARED_FOLDER_ROOT_TAG = "sharedfolders";

        /// <summary>
        /// Name of the root element of the Shared Folders locations XML file.
        /// The shared folders tag element holds the list of shared Folders.
        /// </summary>
        private const string CONST_S_SHARED_FOLDER_ITEM_TAG = "folder";

        /// <summary>
        /// Child elements of a folder element: "product" and "typical" hold library items,
        /// "smartsearch" holds a reference to a search by number. "smartsearch" is also the tag of
        /// each condition inside a search element, so its meaning depends on the parent element.
        /// </summary>
        private const string CONST_S_PRODUCT_CHILD_TAG = "product";

        private const string CONST_S_SMART_SEARCH_CHILD_TAG = "smartsearch";

        private const string CONST_S_SMART_SEARCH_ITEM_TAG = "search";

        private const string CONST_S_TYPICAL_CHILD_TAG = "typical";

        /// <summary>
        /// Capacity passed to the CacheManager that backs SharedFolderCacheManager.
        /// </summary>
        private const int CONST_I_SHARED_FOLDERS_CACHE_MAX_ITEMS = 200;
        #endregion

        /// <summary>
        /// Cache of rebuilt ISharedFolder entities keyed by folder number, consulted by
        /// GetSharedFolderFromReader.
        /// </summary>
        private SharedFolderCacheManager _objSharedFoldersCache;

        /// <summary>
        /// Per-user preferences database: flat list of folder elements keyed by "number" that hold
        /// only the visibility flag.
        /// </summary>
        private SingleDepthXmlDB _objUserSharedDB;

        /// <summary>
        /// Location database holding the nested folder tree; GetNode looks folders up by number at
        /// any depth, as Post and DoGetSharedFolder rely on.
        /// </summary>
        private SingleTreeLevelXmlDB _objLocationSharedDB;

        /// <summary>
        /// Per-search databases, one file per smart search, keyed by search number.
        /// </summary>
        private SharedSmartSearchesDBManager _objSharedSmartSearchDB;

        /// <summary>
        /// It initializes the XmlDB and his path.
        /// </summary>
        public XmlDAOSharedFolder(ILOCATION objLocation)
            : base(objLocation)
        {
            // The three paths are resolved once here; the databases keep them, so a later change
            // to the location path does not move the files.
            string sLocationSharedPath = GetLocationSharedFolderPath(objLocation);
            string sUserSharedPath = GetUserSharedFolderPath(objLocation);
            string sSharedSmartSearchPath = GetSharedSmartSearchPath(objLocation);

            // Describes folder elements as "folder" tags keyed by the "number" attribute, which
            // lets the tree database find nested folders by number.
            XmlTagType objFoldersTag = new XmlTagType(CONST_S_SHARED_FOLDER_ITEM_TAG, CONST_S_NUMBER_COLUMN);

            // The cache starts disabled here, and LoadReferecingFolders toggles it around its walk.
            this._objSharedFoldersCache = new SharedFolderCacheManager(true);

            // Root tag "sharedfolders", item tag "folder", key "number": the same element layout
            // as the location file, but without nesting.
            this._objUserSharedDB = new SingleDepthXmlDB(sUserSharedPath, CONST_S_SHARED_FOLDER_ROOT_TAG, CONST_S_SHARED_FOLDER_ITEM_TAG, CONST_S_NUMBER_COLUMN);

            this._objLocationSharedDB = new SingleTreeLevelXmlDB(sLocationSharedPath, CONST_S_SHARED_FOLDER_ROOT_TAG, objFoldersTag);

            // Builds the smart search manager, which creates the directory if needed and loads
            // every file already in it.
            this._objSharedSmartSearchDB = new SharedSmartSearchesDBManager(sSharedSmartSearchPath);
        }

        #region Private Methods
        /// <summary>
        /// Gets the path of the shared folders file depending on the location path.
        /// </summary>
        private string GetLocationSharedFolderPath(ILOCATION objLocation)
        {
            // Example: location path "C:\Loc" gives "C:\Loc\SharedFolders\folders.xml" on Windows.
            return string.Format(CONST_S_SHARED_FOLDER_LOCATION_PATH, objLocation.Path);
        }

        /// <summary>
        /// Formats the smart-search directory from _objLocation.Path; the parameter is not read.
        /// </summary>
        private string GetSharedSmartSearchPath(ILOCATION objLocation)
        {
            return string.Format(CONST_S_SHARED_SMART_SEARCH_PATH, this._objLocation.Path);
        }

        /// <summary>
        /// Gets the path of the shared folders file depending on the user that is logged in.
        /// </summary>
        private string GetUserSharedFolderPath(ILOCATION objLocation)
        {
            // The location argument does not affect the result; every location opened by the same
            // user shares this one preferences file.
            return string.Format(CONST_S_SHARED_FOLDER_USER_PATH, System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData));
        }

        /// <summary>
        /// Maps the stored display name of a search field back to the SearchServices field
        /// instance. Matching is exact and case-sensitive, and any other name returns null.
        /// </summary>
        private ISearchField GetFieldByName(string sName)
        {
            switch (sName)
            {
                case "All Fields":
                    return SearchServices.AllFieldsField;
                case "All Tags":
                    return SearchServices.AllTagsField;
                case "Author":
                    return SearchServices.AuthorField;
                case "Library":
                    return SearchServices.LibraryField;
                case "Author Tags":
                    return SearchServices.AuthorTagsField;
                case "User Tags":
                    return SearchServices.UserTagsField;
                case "Item Description":
                    return SearchServices.ItemDescriptionField;
                case "Item Name/ID":
                    return SearchServices.ItemIdField;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns the first criteria offered by the field's criteria type whose Name matches sName
        /// ignoring case, or null when none matches. This is the reverse of the criteria Name
        /// written by AddCondition.
        /// </summary>
        private ISearchCriteria GetCriteriaByName(ISearchField objField, string sName)
        {
            foreach (ISearchCriteria objCriteria in objField.CriteriaType.AvaliableCriterias)
            {
                if (objCriteria.Name.Equals(sName, StringComparison.InvariantCultureIgnoreCase))
                {
                    return objCriteria;
                }
            }
            return null;
        }

        /// <summary>
        /// Picks the type attribute stored for a search by the runtime class name of its ISearch:
        /// "All" for AllConditionsSearch, "Any" for every other class.
        /// </summary>
        private string GetTypeByClass(ISmartSearch objSmartSearch)
        {
            if (objSmartSearch.Search.GetType().Name.Equals("AllConditionsSearch"))
            {
                return "All";
            }
            else
            {
                return "Any";
            }
        }

        /// <summary>
        /// Turns a condition term into the text written to the term attribute. Strings go through
        /// as is, libraries and authors are stored by Number so they can be looked up again, and
        /// any other object falls back to ToString.
        /// </summary>
        private string GetStringTermFromObject(object objTerm)
        {
            if (objTerm is string)
            {
                return objTerm as string;
            }
            else if (objTerm is ILIBRARY)
            {
                return (objTerm as ILIBRARY).Number;
            }
            else if (objTerm is IAUTHOR)
            {
                return (objTerm as IAUTHOR).Number;
            }
            else
            {
                return objTerm.ToString();
            }
        }

        /// <summary>
        /// Rebuilds a condition term from stored text for a non-library field. Author fields
        /// resolve the text back to an author object in this location; every other field keeps the
        /// raw string.
        /// </summary>
        private object GetObjectFromString(ISearchField objField, string sTerm)
        {
            if (objField is AuthorField)
            {
                return (objField as AuthorField).GetAuthorObject(sTerm, this._objLocation);
            }
            else
            {
                return sTerm;
            }
        }

        /// <summary>
        /// Overload for library conditions: the stored author number is first resolved to an author
        /// through the two-argument overload with AuthorField, and that author is passed to
        /// GetLibraryObject with the library number.
        /// </summary>
        private object GetObjectFromString(ISearchField objField, string sTerm, string sAuthor)
        {
            return (objField as LibraryField).GetLibraryObject(sTerm, this._objLocation, GetObjectFromString(SearchServices.AuthorField, sAuthor) as IEDITABLE_AUTHOR);
        }

        /// <summary>
        /// Writes one condition as a smartsearch child of the search node. Library conditions also
        /// store the library's author number, because LoadSearches needs it to rebuild the library
        /// term.
        /// </summary>
        private void AddCondition(SingleDepthXmlDB objDB, XmlNode objNode, object objTerm, string sField, string sCriteria)
        {
            // For a library term this yields the library number, and the author number is added
            // separately below.
            string sConditionTerm = GetStringTermFromObject(objTerm);
            XmlNode objConditionNode = AXmlDB.CreateNewEmptyElement(CONST_S_SMART_SEARCH_CHILD_TAG);
            AXmlDB.AppendStringAttribute(objConditionNode, CONST_S_TERM_COLUMN, sConditionTerm);
            AXmlDB.AppendStringAttribute(objConditionNode, CONST_S_FIELD_COLUMN, sField);
            AXmlDB.AppendStringAttribute(objConditionNode, CONST_S_CRITERIA_COLUMN, sCriteria);
            // Compared with the field name ignoring case, matching the "Library" name that
            // GetFieldByName maps back to LibraryField.
            if (sField.Equals("Library", StringComparison.InvariantCultureIgnoreCase))
            {
                AXmlDB.AppendStringAttribute(objConditionNode, CONST_S_AUTHOR_COLUMN, (objTerm as ILIBRARY).Author.Number);
            }
            objNode.AppendChild(objConditionNode);
        }

        /// <summary>
        /// Builds one folder entity from the number and name attributes of the reader's current
        /// element. With no parent the folder is created against the location (a root folder);
        /// otherwise it is created as a child of objParent, so callers must pass ancestors first.
        /// </summary>
        protected ISharedFolder GetSharedFolderFromReader(ISharedFolder objParent, XmlReader objNodeReader)
        {
            string sNumber = objNodeReader[CONST_S_NUMBER_COLUMN];
            string sName = objNodeReader[CONST_S_NAME_COLUMN];

            // Returns the cached instance for a known number, so a folder met again during one
            // LoadReferecingFolders walk is reused instead of rebuilt.
            if (this._objSharedFoldersCache.ContainsSharedFolderOnCache(sNumber))
            {
                return this._objSharedFoldersCache.GetSharedFolderFromCache(sNumber);
            }

            ISharedFolder objSharedFolder;
            if (objParent == null)
            {
                objSharedFolder = ServiceManager.Current.EntitiesFactory.SharedFolderFactory.CreateSharedFolder(sNumber, sName, this._objLocation);
            }
            else
            {
                objSharedFolder = ServiceManager.Current.EntitiesFactory.SharedFolderFactory.CreateSharedFolder(sNumber, sName, objParent);
            }

            // Stores the new folder under its number so later calls for the same number can take
            // the cached instance.
            this._objSharedFoldersCache.SetSharedFolderCache(objSharedFolder);

            return objSharedFolder;
        }

        /// <summary>
        /// Tells whether a folder element directly holds a smartsearch reference with the given
        /// number, compared ignoring case. Only direct children are checked, so references in
        /// sub-folders do not count.
        /// </summary>
        protected bool HasSharedSmartSearch(XmlNode objSharedFolderNode, string sSearchNumber)
        {
            if (!objSharedFolderNode.HasChildNodes)
            {
                return false;
            }
            foreach (XmlNode objNode in objSharedFolderNode.ChildNodes)
            {
                if (objNode.LocalName.Equals(CONST_S_SMART_SEARCH_CHILD_TAG, StringComparison.InvariantCultureIgnoreCase)
                    && AXmlDB.GetStringAttribute(objNode, CONST_S_NUMBER_COLUMN).Equals(sSearchNumber, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Rebuilds a folder and its whole parent chain from the location file. It walks up from
        /// the found element while the parent is also a folder element, pushing each onto a stack,
        /// then pops from the root down so each folder is created with its already-built parent.
        /// Example: C inside B inside A pushes C, B, A and pops A (root), B (parent A), then C
        /// (parent B), which is returned.
        /// </summary>
        private ISharedFolder DoGetSharedFolder(string sSharedFolderNumber)
        {
            try
            {
                Stack<XmlNode> objAllNodes = new Stack<XmlNode>();

                XmlNode objNode = this._objLocationSharedDB.GetNode(sSharedFolderNumber);

                objAllNodes.Push(objNode);

                // Stops at the first ancestor that is not a folder element, such as the
                // "sharedfolders" root, so only folder levels enter the chain.
                while (objNode.ParentNode != null && objNode.ParentNode.Name.Equals(CONST_S_SHARED_FOLDER_ITEM_TAG, StringComparison.InvariantCultureIgnoreCase))
                {
                    objNode = objNode.ParentNode;
                    objAllNodes.Push(objNode);
                }

                ISharedFolder objSharedFolder = null;

                while (objAllNodes.Count > 0)
                {
                    objNode = objAllNodes.Pop();
                    objSharedFolder = GetSharedFolderFromReader(objSharedFolder, AXmlDB.GetReaderFromNode(objNode));
                }
                return objSharedFolder;
            }
            catch (NullReferenceException)
            {
                //that means that objLocationSharedDB.getNode didn't find the folder.
                return null;
            }
        }

        #endregion

        #region DAO methods implementation

        /// <summary>
        /// Creates or updates a folder element in the location file. An existing element only gets
        /// its number and name rewritten; a new one is nested under its parent's element when the
        /// folder has a parent, or created as a top-level element otherwise.
        /// </summary>
        public void Post(ISharedFolder objFolder)
        {
            XmlNode objFolderNode = this._objLocationSharedDB.GetNode(objFolder.Number);

            if (objFolderNode != null)
            {//is modify
                AXmlDB.SetStringAttribute(objFolderNode, CONST_S_NUMBER_COLUMN, objFolder.Number);
                AXmlDB.SetStringAttribute(objFolderNode, CONST_S_NAME_COLUMN, objFolder.Name);
            }
            else
            {//is new
                if (objFolder.Parent != null)
                {
                    XmlNode objParentNode = this._objLocationSharedDB.GetNode(objFolder.Parent.Number);
                    // The parent node is looked up by the parent's number, so the parent folder
                    // must already be posted before its children.
                    objFolderNode = AXmlDB.CreateNewEmptyElement(CONST_S_SHARED_FOLDER_ITEM_TAG, objParentNode); //creates and appends child to parentNode
                    this._objLocationSharedDB.SaveNode(objParentNode);
                }
                else
                {
                    objFolderNode = AXmlDB.CreateNewEmptyElement(CONST_S_SHARED_FOLDER_ITEM_TAG);
                }
                // Attributes are added after the element exists, so a nested folder is placed
                // under its parent first and then filled in.
                AXmlDB.AppendStringAttribute(objFolderNode, CONST_S_NUMBER_COLUMN, objFolder.Number);
                AXmlDB.AppendStringAttribute(objFolderNode, CONST_S_NAME_COLUMN, objFolder.Name);
            }

            // Both the update and the create path end here: save the folder node, then commit the
            // location file.
            this._objLocationSharedDB.SaveNode(objFolderNode);

            this._objLocationSharedDB.Commit();
        }

        /// <summary>
        /// Writes a smart search to its own file, replacing any earlier version: an existing entry
        /// is removed first, then a fresh database is registered for the number. The remove step is
        /// needed because AddSmartSearchXmlDB uses Dictionary.Add, which throws for a key that is
        /// already present.
        /// </summary>
        public void Post(ISharedSmartSearch objSearch)
        {
            if (this._objSharedSmartSearchDB.Contains(objSearch.Number))
            {
                Remove(objSearch);
            }
            this._objSharedSmartSearchDB.AddSmartSearchXmlDB(objSearch.Number);

            SingleDepthXmlDB objTempSmartSearchDB = this._objSharedSmartSearchDB.GetItemDB(objSearch.Number);

            // One "search" element holds the name, the All/Any type and one smartsearch child per
            // condition.
            XmlNode objSmartSearchNode = AXmlDB.CreateNewEmptyElement(CONST_S_SMART_SEARCH_ITEM_TAG);
            AXmlDB.AppendStringAttribute(objSmartSearchNode, CONST_S_NAME_COLUMN, objSearch.Name);
            AXmlDB.AppendStringAttribute(objSmartSearchNode, CONST_S_TYPE_COLUMN, GetTypeByClass(objSearch)); //All or any

            foreach (SearchCondition objCondition in objSearch.Search.Conditions)
            {
                // Each condition is stored by its original term, field name and criteria name,
                // which LoadSearches turns back into objects through GetFieldByName,
                // GetCriteriaByName and GetObjectFromString.
                AddCondition(objTempSmartSearchDB, objSmartSearchNode, objCondition.OriginalTerm, objCondition.Field.Name, objCondition.Criteria.Name);
            }

            objTempSmartSearchDB.SaveNode(objSmartSearchNode);
            objTempSmartSearchDB.Commit();
        }

        /// <summary>
        /// Appends a library item to a folder element, doing nothing when the folder is not in the
        /// location file. Items whose EntityType is exactly "PRODUCT" are stored as product
        /// elements with the identifier under "pn"; any other type is stored as a typical element
        /// with the identifier under "number". Both keep the author and library numbers needed by
        /// LoadItems.
        /// </summary>
        public void AddItem(ISharedFolder objFolder, ILIBRARY_ITEM objItem)
        {
            XmlNode objFolderNode = this._objLocationSharedDB.GetNode(objFolder.Number);
            if (objFolderNode != null)
            {
                XmlNode objItemNode;
                if (objItem.EntityType.Equals("PRODUCT"))
                {
                    objItemNode = AXmlDB.CreateNewEmptyElement(CONST_S_PRODUCT_CHILD_TAG);
                    AXmlDB.AppendStringAttribute(objItemNode, CONST_S_AUTHOR_COLUMN, objItem.Library.Author.Number);
                    AXmlDB.AppendStringAttribute(objItemNode, CONST_S_LIBRARY_COLUMN, objItem.Library.Number);
                    AXmlDB.AppendStringAttribute(objItemNode, CONST_S_PART_NUMBER_COLUMN, objItem.Identifier);
                }
                else //typical
                {
                    objItemNode = AXmlDB.CreateNewEmptyElement(CONST_S_TYPICAL_CHILD_TAG);
                    AXmlDB.AppendStringAttribute(objItemNode, CONST_S_AUTHOR_COLUMN, objItem.Library.Author.Number);
                    AXmlDB.AppendStringAttribute(objItemNode, CONST_S_LIBRARY_COLUMN, objItem.Library.Number);
                    AXmlDB.AppendStringAttribute(objItemNode, CONST_S_NUMBER_COLUMN, objItem.Identifier);
                }

                // No duplicate check is made here; callers that want one entry per item can check
                // with Contains first.
                objFolderNode.AppendChild(objItemNode);

                this._objLocationSharedDB.SaveNode(objFolderNode);
                this._objLocationSharedDB.Commit();
            }
        }

        /// <summary>
        /// Adds a reference to a smart search inside a folder element; only the search number is
        /// stored, the search content stays in its own file.
        /// </summary>
        public void AddItem(ISharedFolder objFolder, ISharedSmartSearch objItem)
        {
            XmlNode objFolderNode = this._objLocationSharedDB.GetNode(objFolder.Number);
            if (objFolderNode != null)
            {
                XmlNode objItemNode = AXmlDB.CreateNewEmptyElement(CONST_S_SMART_SEARCH_CHILD_TAG);
                AXmlDB.AppendStringAttribute(objItemNode, CONST_S_NUMBER_COLUMN, objItem.Number);

                objFolderNode.AppendChild(objItemNode);

                this._objLocationSharedDB.SaveNode(objFolderNode);
                this._objLocationSharedDB.Commit();

                // Registers a database for the search only if none exists, which keeps
                // Dictionary.Add from throwing for a search that is already known.
                if (!this._objSharedSmartSearchDB.Contains(objItem.Number))
                {
                    this._objSharedSmartSearchDB.AddSmartSearchXmlDB(objItem.Number);
                }
            }
        }

        /// <see cref="PELRIMEX.Core.DAO.Interface.ISharedFolderDAO.LoadRootFolders"/>
        public void LoadRootFolders(IList<ISharedFolder> lstFolders)
        {
            List<XmlNode> lstAllRootNodes = this._objLocationSharedDB.GetAllNodes();

            foreach (XmlNode objRootNode in lstAllRootNodes)
            {
                if (objRootNode.ParentNode == null)
                {
                    string sNumber = AXmlDB.GetStringAttribute(objRootNode, CONST_S_NUMBER_COLUMN);
                    string sName = AXmlDB.GetStringAttribute(objRootNode, CONST_S_NAME_COLUMN);
                    ISharedFolder objSharedFolder = ServiceManager.Current.EntitiesFactory.SharedFolderFactory.CreateSharedFolder(sNumber, sName, this._objLocation);
                    lstFolders.Add(objSharedFolder);
                }
            }
        }

        /// <see cref="PELRIMEX.Core.DAO.Interface.ISharedFolderDAO.LoadSubFolders"/>
        public void LoadSubFolders(IList<ISharedFolder> lstFolders, ISharedFolder objParentFolder)
        {
            XmlNode objParentNode = this._objLocationSharedDB.GetNode(objParentFolder.Number);
            if (objParentNode != null)
            {
                foreach (XmlNode objChildNode in objParentNode.ChildNodes)
                {
                    if (objChildNode.LocalName.Equals(CONST_S_SHARED_FOLDER_ITEM_TAG, StringComparison.InvariantCultureIgnoreCase))
                    {
                        string sNumber = AXmlDB.GetStringAttribute(objChildNode, CONST_S_NUMBER_COLUMN);
                        string sName = AXmlDB.GetStringAttribute(objChildNode, CONST_S_NAME_COLUMN);
                        ISharedFolder objSharedFolder = ServiceManager.Current.EntitiesFactory.SharedFolderFactory.CreateSharedFolder(sNumber, sName, objParentFolder);
                        lstFolders.Add(objSharedFolder);
                    }
                }
            }
        }

        /// <summary>
        /// Finds every folder that directly references the given search and adds it with its full
        /// parent chain. The cache is on only for this walk, so when several matches share
        /// ancestors the same ancestor instances are reused.
        /// </summary>
        public void LoadReferecingFolders(IList<ISharedFolder> lstFolders, ISharedSmartSearch objSearch)
        {
            string sSearchNumber = objSearch.Number;

            this._objSharedFoldersCache.EnableCaching();

            this._objLocationSharedDB.ExecuteOnAllNodes(delegate (XmlReader objNodeReader, IList<XmlReader> lstReaders)
            {
                //By def at this level all the readers are going to be folders
                if (objNodeReader.Name.Equals(CONST_S_SHARED_FOLDER_ITEM_TAG, StringComparison.InvariantCultureIgnoreCase))
                {
                    // The reader gives only attributes, so the folder element is fetched again by
                    // number to check its children.
                    XmlNode objSharedFolderNode = this._objLocationSharedDB.GetNode(objNodeReader[CONST_S_NUMBER_COLUMN]);

                    if (HasSharedSmartSearch(objSharedFolderNode, sSearchNumber))
                    {
                        ISharedFolder objSharedFolder = null;
                        // The code treats each reader in lstReaders, in order, as the parent of
                        // the next, then builds the matching folder itself under the last one.
                        for (int i = 0; i < lstReaders.Count; i++)
                        {
                            objSharedFolder = GetSharedFolderFromReader(objSharedFolder, AXmlDB.CreateAttributesXmlReader(lstReaders[i]));
                        }
                        ISharedFolder objLastSharedFolder = GetSharedFolderFromReader(objSharedFolder, objNodeReader);
                        lstFolders.Add(objLastSharedFolder);
                    }
                }
            }, true);

            // Switches caching back off so other lookups are not served from entries left by this
            // walk.
            this._objSharedFoldersCache.DisableCaching();
        }

        /// <summary>
        /// Rebuilds the smart searches referenced by a folder, adding one ISharedSmartSearch per
        /// search element found in each referenced search file. Every condition is rebuilt from its
        /// stored field, criteria and term, and the search type decides whether an ISearch is
        /// created.
        /// </summary>
        public void LoadSearches(ISharedFolder objFolder, IList<ISharedSmartSearch> lstSearches)
        {
            XmlNode objFolderNode = this._objLocationSharedDB.GetNode(objFolder.Number);
            if (objFolderNode != null)
            {
                foreach (XmlNode objChildNode in objFolderNode.ChildNodes)
                {
                    if (objChildNode.LocalName.Equals(CONST_S_SMART_SEARCH_CHILD_TAG, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // GetItemDB returns null when no file is loaded for this number, and that
                        // reference is skipped.
                        string sSearchNumber = AXmlDB.GetStringAttribute(objChildNode, CONST_S_NUMBER_COLUMN); //query this to know if still exists
                        SingleDepthXmlDB objTempDB = this._objSharedSmartSearchDB.GetItemDB(sSearchNumber);
                        if (objTempDB == null)
                        {
                            continue;
                        }
                        // A search file normally holds one search element, written by Post; each
                        // element found is turned into its own entry.
                        foreach (XmlNode objSmartSearchNode in objTempDB.GetAllNodes())
                        {
                            List<SearchCondition> lstTempConditions = new List<SearchCondition>();
                            string sSearchName = AXmlDB.GetStringAttribute(objSmartSearchNode, CONST_S_NAME_COLUMN);
                            string sSearchType = AXmlDB.GetStringAttribute(objSmartSearchNode, CONST_S_TYPE_COLUMN);
                            foreach (XmlNode objConditionNode in objSmartSearchNode.ChildNodes)
                            {
                                if (objConditionNode.LocalName.Equals(CONST_S_SMART_SEARCH_CHILD_TAG, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    ISearchField objField = GetFieldByName(AXmlDB.GetStringAttribute(objConditionNode, CONST_S_FIELD_COLUMN));
                                    ISearchCriteria objCriteria = GetCriteriaByName(objField, AXmlDB.GetStringAttribute(objConditionNode, CONST_S_CRITERIA_COLUMN));

                                    object objTerm;

                                    // Library conditions take the three-argument overload because
                                    // their term needs the stored author number as well.
                                    if (objField is Entities.Search.Fields.LibraryField)
                                    {
                                        objTerm = GetObjectFromString(objField, AXmlDB.GetStringAttribute(objConditionNode, CONST_S_TERM_COLUMN), AXmlDB.GetStringAttribute(objConditionNode, CONST_S_AUTHOR_COLUMN));
                                    }
                                    else
                                    {
                                        objTerm = GetObjectFromString(objField, AXmlDB.GetStringAttribute(objConditionNode, CONST_S_TERM_COLUMN));
                                    }

                                    lstTempConditions.Add(SearchServices.CreateNewCondition(objTerm, objField, objCriteria));
                                }
                            }

                            SearchServices objSearchServices = ServiceManager.Current.GetManager(this._objLocation).SearchServices;

                            ISearch objTempSearch;
                            // Both stored types build the search with SearchAllConditions and
                            // SearchGraphicFilter.Any; any other type value leaves the search
                            // null.
                            if (sSearchType.Equals("All") || sSearchType.Equals("Any"))
                            {
                                objTempSearch = objSearchServices.SearchAllConditions(lstTempConditions, SearchGraphicFilter.Any);
                            }
                            else
                            {
                                objTempSearch = null;
                            }

                            // The entity takes the number from the folder's reference, not from
                            // the search file.
                            ISharedSmartSearch objSharedSmartSearch = ServiceManager.Current.EntitiesFactory.SharedFolderFactory.CreateSharedSmartSearch(sSearchNumber, sSearchName, objTempSearch, this._objLocation);
                            lstSearches.Add(objSharedSmartSearch);
                        }

                    }
                }
            }
        }

        /// <see cref="PELRIMEX.Core.DAO.Interface.ISharedFolderDAO.LoadItems"/>
        public void LoadItems(ISharedFolder objFolder, IList<ILIBRARY_ITEM> lstItems, GetProductEventHandler evGetProduct, GetTypicalEventHandler evGetTypical)
        {
            XmlNode objFolderNode = this._objLocationSharedDB.GetNode(objFolder.Number);

            if (objFolderNode != null)
            {
                foreach (XmlNode objChildNode in objFolderNode.ChildNodes)
                {
                    if (objChildNode.LocalName.Equals(CONST_S_PRODUCT_CHILD_TAG, StringComparison.InvariantCultureIgnoreCase))
                    {
                        string sAuth = AXmlDB.GetStringAttribute(objChildNode, CONST_S_AUTHOR_COLUMN);
                        string sLib = AXmlDB.GetStringAttribute(objChildNode, CONST_S_LIBRARY_COLUMN);
                        string sPn = AXmlDB.GetStringAttribute(objChildNode, CONST_S_PART_NUMBER_COLUMN);

                        IAUTHOR objAuthor = ServiceManager.Current.GetManager(this._objLocation).AuthorServices.GetAuthor(sAuth);
                        ILIBRARY objLibrary = ServiceManager.Current.GetManager(this._objLocation).LibraryServices.GetLibrary(sLib, objAuthor);

                        IEDITABLE_PRODUCT objProduct = evGetProduct(sPn, objLibrary);
                        if (objProduct != null)
                        {
                            lstItems.Add(objProduct);
                        }
                    }
                    else if (objChildNode.LocalName.Equals(CONST_S_TYPICAL_CHILD_TAG, StringComparison.InvariantCultureIgnoreCase))
                    {
                        string sAuth = AXmlDB.GetStringAttribute(objChildNode, CONST_S_AUTHOR_COLUMN);
                        string sLib = AXmlDB.GetStringAttribute(objChildNode, CONST_S_LIBRARY_COLUMN);
                        string sNumber = AXmlDB.GetStringAttribute(objChildNode, CONST_S_NUMBER_COLUMN);

                        IAUTHOR objAuthor = ServiceManager.Current.GetManager(this._objLocation).AuthorServices.GetAuthor(sAuth);
                        ILIBRARY objLibrary = ServiceManager.Current.GetManager(this._objLocation).LibraryServices.GetLibrary(sLib, objAuthor);

                        IEDITABLE_TYPICAL objTypical = evGetTypical(objLibrary, sNumber);
                        if (objTypical != null)
                        {
                            lstItems.Add(objTypical);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tells whether a folder holds the item. Products are matched on the "pn" attribute and
        /// typicals on "number", ignoring case; EntityType must be exactly "PRODUCT" or "TYPICAL",
        /// so items of any other type never match. Returns false when the folder is not found.
        /// </summary>
        public bool Contains(ISharedFolder objFolder, ILIBRARY_ITEM objItem)
        {
            XmlNode objFolderNode = this._objLocationSharedDB.GetNode(objFolder.Number);

            if (objFolderNode != null)
            {
                foreach (XmlNode objChildNode in objFolderNode.ChildNodes)
                {
                    if (objItem.EntityType.Equals("PRODUCT")
                        && objChildNode.LocalName.Equals(CONST_S_PRODUCT_CHILD_TAG, StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (objItem.Identifier.Equals(AXmlDB.GetStringAttribute(objChildNode, CONST_S_PART_NUMBER_COLUMN), StringComparison.InvariantCultureIgnoreCase))
                        {
                            return true;
                        }
                    }
                    else if (objItem.EntityType.Equals("TYPICAL")
                        && objChildNode.LocalName.Equals(CONST_S_TYPICAL_CHILD_TAG, StringComparison.InvariantCultureIgnoreCase)
                        && objItem.Identifier.Equals(AXmlDB.GetStringAttribute(objChildNode, CONST_S_NUMBER_COLUMN), StringComparison.InvariantCultureIgnoreCase))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <see cref="PELRIMEX.Core.DAO.Interface.ISharedFolderDAO.FilterNotVisibleFolders"/>
        public void FilterNotVisibleFolders(IList<ISharedFolder> lstFolders)
        {
            for (int i = 0; i < lstFolders.Count; i++)
            {
                ISharedFolder objFolder = lstFolders[i];
                XmlNode objSharedFolderPreferenceNode = this._objUserSharedDB.GetNode(objFolder.Number);

                if (objSharedFolderPreferenceNode != null)
                {
                    bool bVisible = AXmlDB.GetBooleanAttribute(objSharedFolderPreferenceNode, CONST_S_VISIBLE_COLUMN);
                    if (!bVisible)
                    {
                        // Removing shifts the later folders down by one, so i is decremented to
                        // check the folder that moved into this slot. Example: removing index 2 of
                        // 5 makes the old index 3 the new index 2, which the next pass reads.
                        lstFolders.Remove(objFolder);
                        i--;
                    }
                }
            }
        }

        /// <see cref="PELRIMEX.Core.DAO.Interface.ISharedFolderDAO.ChangeFolderVisibility"/>
        public void ChangeFolderVisibility(ISharedFolder objFolder, bool bVisible)
        {
            XmlNode objFolderNode = this._objUserSharedDB.GetNode(objFolder.Number);

            if (objFolderNode == null)
            {
                objFolderNode = AXmlDB.CreateNewEmptyElement(CONST_S_SHARED_FOLDER_ITEM_TAG);
                AXmlDB.AppendStringAttribute(objFolderNode, CONST_S_NUMBER_COLUMN, objFolder.Number);
            }

            AXmlDB.SetBooleanAttribute(objFolderNode, CONST_S_VISIBLE_COLUMN, bVisible);

            this._objUserSharedDB.SaveNode(objFolderNode);
            this._objUserSharedDB.Commit();
        }

        /// <summary>
        /// Deletes the folder element, with everything nested in it, from the location file and
        /// drops the user's preference for it. Nothing is changed when the folder is not in the
        /// location file, even if a preference exists.
        /// </summary>
        public void Remove(ISharedFolder objFolder)
        {
            XmlNode objFolderNode = this._objLocationSharedDB.GetNode(objFolder.Number);
            XmlNode objUserPreferenceNode = this._objUserSharedDB.GetNode(objFolder.Number);

            if (objFolderNode != null)
            {
                if (objUserPreferenceNode != null)
                {
                    this._objUserSharedDB.RemoveNode(objUserPreferenceNode);
                    this._objUserSharedDB.Commit();
                }
                this._objLocationSharedDB.RemoveNode(objFolderNode);
                this._objLocationSharedDB.Commit();
            }
        }

        /// <summary>
        /// Resets and drops the search's database. Folder references to the number stay in the
        /// location file, and LoadSearches skips them after this.
        /// </summary>
        public void Remove(ISharedSmartSearch objSearch)
        {
            this._objSharedSmartSearchDB.RemoveSmartSearchXmlDB(objSearch.Number);
        }

        /// <summary>
        /// Removes the first product or typical entry matching the item, using the same rules as
        /// Contains. The loop stops after one removal, so only one of any duplicates goes per call
        /// and the live child list is not read after it changes. The folder is saved and committed
        /// even when nothing matched.
        /// </summary>
        public void RemoveItem(ISharedFolder objFolder, ILIBRARY_ITEM objItem)
        {
            XmlNode objFolderNode = this._objLocationSharedDB.GetNode(objFolder.Number);

            if (objFolderNode != null)
            {
                foreach (XmlNode objChildNode in objFolderNode.ChildNodes)
                {
                    if (objItem.EntityType.Equals("PRODUCT")
                        && objChildNode.LocalName.Equals(CONST_S_PRODUCT_CHILD_TAG, StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (objItem.Identifier.Equals(AXmlDB.GetStringAttribute(objChildNode, CONST_S_PART_NUMBER_COLUMN), StringComparison.InvariantCultureIgnoreCase))
                        {
                            objFolderNode.RemoveChild(objChildNode);
                            break;
                        }
                    }
                    else if (objItem.EntityType.Equals("TYPICAL")
                    && objChildNode.LocalName.Equals(CONST_S_TYPICAL_CHILD_TAG, StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (objItem.Identifier.Equals(AXmlDB.GetStringAttribute(objChildNode, CONST_S_NUMBER_COLUMN), StringComparison.InvariantCultureIgnoreCase))
                        {
                            objFolderNode.RemoveChild(objChildNode);
                            break;
                        }
                    }
                }
                this._objLocationSharedDB.SaveNode(objFolderNode);
                this._objLocationSharedDB.Commit();
            }
        }

        /// <summary>
        /// Removes the first smartsearch reference with the search's number from the folder,
        /// ignoring case; the search's own file is left alone.
        /// </summary>
        public void RemoveItem(ISharedFolder objFolder, ISharedSmartSearch objItem)
        {
            XmlNode objFolderNode = this._objLocationSharedDB.GetNode(objFolder.Number);

            if (objFolderNode != null)
            {
                foreach (XmlNode objChildNode in objFolderNode.ChildNodes)
                {
                    if (objChildNode.LocalName.Equals(CONST_S_SMART_SEARCH_CHILD_TAG, StringComparison.InvariantCultureIgnoreCase)
                        && objItem.Number.Equals(AXmlDB.GetStringAttribute(objChildNode, CONST_S_NUMBER_COLUMN), StringComparison.InvariantCultureIgnoreCase))
                    {
                        objFolderNode.RemoveChild(objChildNode);
                        break;
                    }
                }
                this._objLocationSharedDB.SaveNode(objFolderNode);
                this._objLocationSharedDB.Commit();
            }
        }

        /// <summary>
        /// Returns the folder with its full parent chain, or null when no folder has this number.
        /// </summary>
        public ISharedFolder GetSharedFolder(string sClassificationNumber)
        {
            return DoGetSharedFolder(sClassificationNumber);
        }
        #endregion

        /// <summary>
        /// Empty overrides: the base caching switches do not affect _objSharedFoldersCache, which
        /// only LoadReferecingFolders turns on and off.
        /// </summary>
        public override void DisableCaching()
        {
        }

        public override void EnableCaching()
        {
        }

        #region HelperClasses
        /// <summary>
        /// Keeps one SingleDepthXmlDB per smart search, each backed by a file named
        /// search_&lt;number&gt;.xml in the root directory and keyed in a dictionary by that
        /// number. The dictionary is filled from the directory at construction and changed only
        /// through Add and Remove calls.
        /// </summary>
        protected class SharedSmartSearchesDBManager
        {
            private const string CONST_S_SMART_SEARCH_NAME_FORMAT = @"search_{0}.xml";

            private const string CONST_S_SMART_SEARCH_ROOT_TAG = "smartsearch";
            private const string CONST_S_SMART_SEARCH_ITEM_TAG = "search";
            private Dictionary<string, SingleDepthXmlDB> _mapSmartSearchesXmlDB;

            private string _sRootDirectory;

            private readonly object _objManagerLocker = new object();

            /// <summary>
            /// Creates the directory if it is missing and loads every file in it, whatever its
            /// name, deriving the key from the file name.
            /// </summary>
            internal SharedSmartSearchesDBManager(string sRootLineFolder)
            {
                VerifyDirectoryExists(sRootLineFolder);
                this._sRootDirectory = sRootLineFolder;
                this._mapSmartSearchesXmlDB = new Dictionary<string, SingleDepthXmlDB>();
                string[] lstFileNames = Directory.GetFiles(this._sRootDirectory);
                foreach (string sPath in lstFileNames)
                {
                    this._mapSmartSearchesXmlDB.Add(GetNumberFromFilePath(sPath), new SingleDepthXmlDB(sPath, CONST_S_SMART_SEARCH_ROOT_TAG, CONST_S_SMART_SEARCH_ITEM_TAG, CONST_S_NAME_COLUMN));
                }
            }

            private string GetSmartSearchFilePath(string sNumber)
            {
                return Path.Combine(this._sRootDirectory, GetSmartSearchFileName(sNumber));
            }

            /// <summary>
            /// Strips the file name prefix by length. The prefix is "search_", the name-format with
            /// an empty number and no extension, 7 characters long; example: "search_42.xml" gives
            /// "search_42" and then "42".
            /// </summary>
            private string GetNumberFromFilePath(string sPath)
            {
                return Path.GetFileNameWithoutExtension(sPath).Substring(Path.GetFileNameWithoutExtension(string.Format(CONST_S_SMART_SEARCH_NAME_FORMAT, "")).Length);
            }

            private string GetSmartSearchFileName(string sNumber)
            {
                return string.Format(CONST_S_SMART_SEARCH_NAME_FORMAT, sNumber);
            }

            private void VerifyFileExists(string sNumber)
            {
                if (!File.Exists(GetSmartSearchFilePath(sNumber)))
                {
                    File.Create(GetSmartSearchFilePath(sNumber));
                }
            }

            public static void VerifyDirectoryExists(string sPath)
            {
                if (!Directory.Exists(sPath))
                {
                    Directory.CreateDirectory(sPath);
                }
            }

            /// <summary>
            /// Gets the last modification date of all the files inside the folder.
            /// </summary>
            public DateTime GetOptionsLastModificationDate()
            {
                // Starts from default(DateTime), so an empty map returns DateTime.MinValue.
                DateTime objMaxDate = default(DateTime);
                DateTime objTemp;
                foreach (SingleDepthXmlDB objSmartSearch in this._mapSmartSearchesXmlDB.Values)
                {
                    objTemp = objSmartSearch.GetDatabaseLastModificationDate();
                    if (objSmartSearch.GetDatabaseLastModificationDate() > objMaxDate)
                    {
                        objMaxDate = objTemp;
                    }
                }
                return objMaxDate;
            }

            /// <summary>
            /// Returns null rather than throwing when the number has no registered file, which
            /// LoadSearches checks for.
            /// </summary>
            public SingleDepthXmlDB GetItemDB(string sNumber)
            {
                if (this._mapSmartSearchesXmlDB.ContainsKey(sNumber))
                {
                    return this._mapSmartSearchesXmlDB[sNumber];
                }
                else
                {
                    return null;
                }
            }

            /// <summary>
            /// Returns the manager's own dictionary, not a copy, so changes made by the caller
            /// change the manager's state.
            /// </summary>
            public Dictionary<string, SingleDepthXmlDB> AllSmartSearchesDB()
            {
                return this._mapSmartSearchesXmlDB;
            }

            /// <summary>
            /// Throws if the number is already registered, because Dictionary.Add refuses duplicate
            /// keys; callers check Contains first.
            /// </summary>
            public void AddSmartSearchXmlDB(string sNumber)
            {
                this._mapSmartSearchesXmlDB.Add(sNumber, new SingleDepthXmlDB(GetSmartSearchFilePath(sNumber), CONST_S_SMART_SEARCH_ROOT_TAG, CONST_S_SMART_SEARCH_ITEM_TAG, CONST_S_NAME_COLUMN));
            }

            public bool Contains(string sNumber)
            {
                return this._mapSmartSearchesXmlDB.ContainsKey(sNumber);
            }

            /// <summary>
            /// Resets the search's database before removing its entry; an unknown number does
            /// nothing. This is the only member that takes the lock.
            /// </summary>
            public void RemoveSmartSearchXmlDB(string sNumber)
            {
                lock (this._objManagerLocker)
                {
                    if (this._mapSmartSearchesXmlDB.ContainsKey(sNumber))
                    {
                        this._mapSmartSearchesXmlDB[sNumber].Reset();
                        this._mapSmartSearchesXmlDB.Remove(sNumber);
                    }
                }
            }
        }
        /// <summary>
        /// Thin wrapper over a CacheManager keyed by folder number, holding rebuilt ISharedFolder
        /// entities up to CONST_I_SHARED_FOLDERS_CACHE_MAX_ITEMS entries.
        /// </summary>
        protected class SharedFolderCacheManager
        {
            private CacheManager<string, ISharedFolder> _objSharedFoldersCacheManager;

            /// <summary>
            /// When bCacheDisabled is true the cache is switched off right after creation; the DAO
            /// passes true, so caching stays off until EnableCaching.
            /// </summary>
            internal SharedFolderCacheManager(bool bCacheDisabled)
            {
                this._objSharedFoldersCacheManager = new CacheManager<string, ISharedFolder>(CONST_I_SHARED_FOLDERS_CACHE_MAX_ITEMS);
                if (bCacheDisabled)
                {
                    this._objSharedFoldersCacheManager.DisableCaching();
                }
            }

            public bool ContainsSharedFolderOnCache(string sNumber)
            {
                return this._objSharedFoldersCacheManager.Contains(sNumber);
            }

            public void RemoveSharedFolderFromCache(string sNumber)
            {
                this._objSharedFoldersCacheManager.Remove(sNumber);
            }

            public ISharedFolder GetSharedFolderFromCache(string sNumber)
            {
                return this._objSharedFoldersCacheManager.GetItem(sNumber);
            }

            /// <summary>
            /// Stores or replaces the entry under the folder's Number, so a later folder with the
            /// same number takes its place.
            /// </summary>
            public void SetSharedFolderCache(ISharedFolder objSharedFolder)
            {
                this._objSharedFoldersCacheManager.Update(objSharedFolder.Number, objSharedFolder);
            }

            public void DisableCaching()
            {
                this._objSharedFoldersCacheManager.DisableCaching();
            }

            public void EnableCaching()
            {
                this._objSharedFoldersCacheManager.EnableCaching();
            }
        }
        #endregion
    }
}
