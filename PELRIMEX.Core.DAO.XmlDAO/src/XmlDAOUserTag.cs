/*
 * Stores user tags for library items (products and typicals) as XML in two mirrored indexes under
 * the location path. One index is keyed by tag value, and each tag node lists the tagged items
 * with their library and author numbers. The other exists once per author/library pair, is keyed
 * by item identifier, and each item node lists its tag values. Associate and Dissociate write both
 * indexes and commit each one, while IsAssociated, LoadUserTags and MatchTags read only the
 * per-item side and the SearchTerm overloads scan only the tag side. Per-pair stores live in
 * managers that are created on first use and cached under a lock.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Entities.Search;
using PELRIMEX.Core.Requirements;
using PELRIMEX.Core.Utils.IOLongPaths;
using System.IO;

namespace PELRIMEX.Core.DAO.XmlDAO
{
    /// <summary>
    /// Implements the user-tag DAO and the listed requirement interfaces. The tag-keyed store is
    /// shared by every library of the location, while item-keyed stores exist once per
    /// author/library pair.
    /// </summary>
    public class XmlDAOUserTag : AXMLLocationAwareDAO, IUserTagDAO
        , R_RALMETEC2013_0002
        , R_RALMETEC2013_0003
        , R_RALMETEC2013_0004
        , R_RALMETEC2013_0005
        , R_RALMETEC2013_0006
        , R_RALMETEC2013_0009
        , R_RALMETEC2013_0013
        , R_RALMETEC2013_0014
        , R_RALMETEC2013_0007
    {

        /// <summary>
        /// Relative folder under the location for the per-item stores. Path.Combine joins the parts
        /// with the platform separator, and author and library numbers are appended below it.
        /// </summary>
        private static readonly string CONST_S_USERTAGS_ITEMS = Path.Combine("UserTags", "items");
        /// <summary>
        /// Relative folder under the location for the tag-keyed store that the constructor creates.
        /// </summary>
        private static readonly string CONST_S_USERTAGS_TAGS = Path.Combine("UserTags", "tags");

        //Names of the files where we store userTagsForLibraryItemDB
        private const string CONST_S_PROD_NAME_FORMAT = "prod_{0}.xml";
        private const string CONST_S_TYPI_NAME_FORMAT = "typ_{0}.xml";        
        private const string CONST_S_TAGS_NAME_FORMAT = "tags_{0}.xml";

        /// <summary>
        /// Prefix length handed to the split stores and used by the path helpers below. A string
        /// shorter than two characters makes their Substring call throw.
        /// </summary>
        private const int CONST_I_DEFAULT_PREFIX_LENGTH = 2;

        /// <summary>
        /// Root and item element names of the tag-keyed store. Each tag element carries the tag
        /// text in its value attribute.
        /// </summary>
        private const string CONST_S_USERTAGS_ROOT_TAG = "usertags";
        private const string CONST_S_USERTAGS_ITEM_TAG = "tag";

        // db column names  
        private const string CONST_S_VALUE_COLUMN = "value";
        /// <summary>
        /// Attribute names: pn identifies products and number identifies typicals. On tag-side
        /// children, author and library record which library the tagged item belongs to.
        /// </summary>
        private const string CONST_S_PART_NUMBER_COLUMN = "pn";
        private const string CONST_S_NUMBER_COLUMN = "number";
        private const string CONST_S_AUTHOR_COLUMN = "author";
        private const string CONST_S_LIBRARY_COLUMN = "library";

        //products tag                      
        private const string CONST_S_PRODUCTS_ROOT_TAG = "products";
        /// <summary>
        /// These element names serve two roles: they name item nodes in the per-library stores and
        /// the children of tag nodes in the tag store.
        /// </summary>
        private const string CONST_S_PRODUCTS_ITEM_TAG = "product";

        //typicals tag      
        private const string CONST_S_TYPICALS_ROOT_TAG = "typicals";
        private const string CONST_S_TYPICALS_ITEM_TAG = "typical";

        /// <summary>
        /// Folder of the tag-keyed store: the location path followed by UserTags and tags.
        /// </summary>
        private string _sRootPath;
        /// <summary>
        /// Tag-keyed store: one node per tag value, with one child element per tagged item.
        /// </summary>
        private SplittedSingleDepthXmlDB _objUserTagsDB;
        
        /// <summary>
        /// Holds the two item-keyed stores of one author/library folder, for products and typicals,
        /// each in its own subfolder. Item nodes are identified by pn or number and hold tag
        /// children.
        /// </summary>
        protected class RALMETECUserTagsXmlDBManager
        {
            private const string CONST_S_PRODUCTS_FILENAME_FORMAT = "prod_{0}.xml";
            private const string CONST_S_TYPICALS_FILENAME_FORMAT = "typ_{0}.xml";
            private const string CONST_S_USERTAGS_FILENAME_FORMAT = "tags_{0}.xml";

            private const int CONST_I_DEFAULT_PREFIX_LENGTH = 2;

            //Folder names
            private const string CONST_S_USERTAGS_FOLDER = "usertags";
            private const string CONST_S_TYPICALS_FOLDER = "typicals";
            private const string CONST_S_PRODUCTS_FOLDER = "products";
                        
            //XML tags for LibraryDatatems database          
            private const string CONST_S_USERTAGS_IDENTIFIER_ATTRIBUTE = CONST_S_VALUE_COLUMN;

            private const string CONST_S_TYPICALS_IDENTIFIER_ATTRIBUTE = CONST_S_NUMBER_COLUMN;
            
            private const string CONST_S_PRODUCTS_IDENTIFIER_ATTRIBUTE = CONST_S_PART_NUMBER_COLUMN;

            private SplittedSingleDepthXmlDB _objProductsDB;
            private SplittedSingleDepthXmlDB _objTypicalsDB;

            /// <summary>
            /// Creates the line folder if it is missing before building the stores. Each store gets
            /// its subfolder, file name format, two-character prefix, root and item element names
            /// and identifier attribute.
            /// </summary>
            internal RALMETECUserTagsXmlDBManager(string sRootLineFolder)
            {
                XmlDAOUserTag.VerifyDirectoryExists(sRootLineFolder);
                _objProductsDB = new SplittedSingleDepthXmlDB(ZlpPathHelper.Combine(sRootLineFolder, CONST_S_PRODUCTS_FOLDER), CONST_S_PRODUCTS_FILENAME_FORMAT, CONST_I_DEFAULT_PREFIX_LENGTH, CONST_S_PRODUCTS_FOLDER, CONST_S_PRODUCTS_ITEM_TAG, CONST_S_PRODUCTS_IDENTIFIER_ATTRIBUTE);
                _objTypicalsDB = new SplittedSingleDepthXmlDB(ZlpPathHelper.Combine(sRootLineFolder, CONST_S_TYPICALS_FOLDER), CONST_S_TYPICALS_FILENAME_FORMAT, CONST_I_DEFAULT_PREFIX_LENGTH, CONST_S_TYPICALS_FOLDER, CONST_S_TYPICALS_ITEM_TAG, CONST_S_TYPICALS_IDENTIFIER_ATTRIBUTE);
            }

            /// <summary>
            /// Returns the later of the two stores' modification dates. For example, products at
            /// 10:00 and typicals at 11:00 give 11:00; on a tie the products date is returned,
            /// which is the same value.
            /// </summary>
            public DateTime GetOptionsLastModificationDate()
            {
                DateTime dtProducts = ProductsDB.GetDatabaseLastModificationDate();
                DateTime dtTypicals = TypicalsDB.GetDatabaseLastModificationDate();
                return (dtTypicals > dtProducts) ? dtTypicals : dtProducts;
            }

            /// <summary>
            /// Chooses the store by runtime type: anything implementing IPRODUCT goes to products,
            /// and every other item goes to typicals.
            /// </summary>
            public SplittedSingleDepthXmlDB GetItemDB(ILIBRARY_ITEM objItem)
            {
                if (objItem is IPRODUCT)
                    return ProductsDB;
                else
                    return TypicalsDB;
            }

            public SplittedSingleDepthXmlDB ProductsDB
            {
                get {
                    return _objProductsDB;
                }
            }

            public SplittedSingleDepthXmlDB TypicalsDB
            {
                get {
                    return _objTypicalsDB;
                }
            }           
        }

        /// <summary>
        /// Guards _mapManagerByLine so that concurrent callers asking for the same author/library
        /// pair share one manager.
        /// </summary>
        private readonly object _objManagerLocker = new object();
        private List<IXmlDB> _lstPendingFlushDBs = new List<IXmlDB>();
        /// <summary>
        /// The dictionary compares keys case-insensitively, so numbers that differ only in case
        /// reach the same manager. Entries are never removed once added.
        /// </summary>
        private Dictionary<string, RALMETECUserTagsXmlDBManager> _mapManagerByLine = new Dictionary<string, RALMETECUserTagsXmlDBManager>(StringComparer.InvariantCultureIgnoreCase); // Dictionary<[authorNumber]_[libraryNumber], RALMETECUserTagsXmlDBManager>

        /// <summary>
        /// Creates the tag store folder eagerly. A creation failure is rethrown as a general
        /// Exception naming the path, with the original as inner exception. Per-library folders are
        /// created later, by GetManager.
        /// </summary>
        public XmlDAOUserTag(ILOCATION objLocation)
            : base(objLocation)
        {
            _sRootPath = ZlpPathHelper.Combine(objLocation.Path, CONST_S_USERTAGS_TAGS);
            try
            {
                ZlpIOHelper.CreateDirectory(_sRootPath);
            }
            catch (Exception e)
            {
                throw new Exception(String.Format("ERROR in XmlDAOUserTag trying to create directory [{0}]. See inner exception for details.", _sRootPath), e);                
            }

            _objUserTagsDB = new SplittedSingleDepthXmlDB(_sRootPath, CONST_S_TAGS_NAME_FORMAT, CONST_I_DEFAULT_PREFIX_LENGTH, CONST_S_USERTAGS_ROOT_TAG, CONST_S_USERTAGS_ITEM_TAG, CONST_S_VALUE_COLUMN);
        }


        // if you use a small queue of items to index you can optimize disk reads by keeping reference to the AXmlDB's, but when
        // you are updating a lot of data this becomes dangerous since the number of files that are loaded in the xml DB can grow
        // big real quick and consume a lot of memory. This depends on how your AXmlDB works. Needs a manual Flush()
        protected RALMETECUserTagsXmlDBManager GetManager(ILIBRARY objLibrary)
        {
            // Shorthand that takes the key parts from the library's author number and the
            // library's own number.
            return GetManager(objLibrary.Author.Number, objLibrary.Number);
        }

        /// <summary>
        /// Returns the cached manager for the pair, or builds one, which creates the
        /// items/author/library folder on disk. Lookup and insert both run under the lock, so two
        /// threads cannot build two managers for one key. Example: author A1 and library L7 give
        /// key A1_L7 and folder UserTags/items/A1/L7 under the location.
        /// </summary>
        protected RALMETECUserTagsXmlDBManager GetManager(string sAuthorNumber, string sLibraryNumber)
        {
            lock (_objManagerLocker)
            {
                // Dictionary<[authornumber]_[librarynumber], RALMETECUserTagsXmlDBManager>
                string sKey = sAuthorNumber + '_' + sLibraryNumber;
                if (_mapManagerByLine.ContainsKey(sKey))
                    return _mapManagerByLine[sKey];

                RALMETECUserTagsXmlDBManager objManager = new RALMETECUserTagsXmlDBManager(GetLibraryItemFolderPath(sAuthorNumber, sLibraryNumber));
                _mapManagerByLine[sKey] = objManager;
                return objManager;
            }
        }

        // Returns the path to the root of the file system configured for authoring
        private string GetLibraryItemFolderPath(ILIBRARY objLibrary)
        {
            return GetLibraryItemFolderPath(objLibrary.Author.Number, objLibrary.Number);
        }

        private string GetLibraryItemFolderPath(string sAuthorNumber, string sLibraryNumber)
        {
            // Path layout: location, then UserTags/items, then the author number, then the library
            // number.
            return ZlpPathHelper.Combine(_objLocation.Path, CONST_S_USERTAGS_ITEMS, sAuthorNumber, sLibraryNumber);
        }

        /// <summary>
        /// Appends the lowercased first two characters of the identifier to the library folder. For
        /// example, identifier AB123 gives a folder ending in ab.
        /// </summary>
        private string GetLibraryItemFilePath(ILIBRARY_ITEM objItem)
        {
            return ZlpPathHelper.Combine(GetLibraryItemFolderPath(objItem.Library), objItem.Identifier.Substring(0, CONST_I_DEFAULT_PREFIX_LENGTH).ToLower());
        }

        private string GetTagFilePath(string sTag)
        {
            return ZlpPathHelper.Combine(_sRootPath, CONST_S_TAGS_NAME_FORMAT + sTag.Substring(0, CONST_I_DEFAULT_PREFIX_LENGTH).ToLower() + ".xml");
        }

        /// <summary>
        /// Decides by comparing the EntityType string with PRODUCT case-sensitively; any other
        /// value yields the typical element.
        /// </summary>
        private string GetElementForType(ILIBRARY_ITEM objItem)
        {
            if (objItem.EntityType.Equals("PRODUCT"))            
                return CONST_S_PRODUCTS_ITEM_TAG;            
            else
                return CONST_S_TYPICALS_ITEM_TAG;
        }

        /// <summary>
        /// Pairs with GetElementForType: products are identified by pn, and all other items by
        /// number.
        /// </summary>
        private string GetAttributeForType(ILIBRARY_ITEM objItem)
        {
            if (objItem.EntityType.Equals("PRODUCT"))
                return CONST_S_PART_NUMBER_COLUMN;
            else
                return CONST_S_NUMBER_COLUMN;
        }

        private void VerifyDirectoryFileExists(string sPath, ILIBRARY_ITEM objItem)
        {
            // Verify directory exists (and create if needed)
            if (!ZlpIOHelper.DirectoryExists(sPath))            
                ZlpIOHelper.CreateDirectory(sPath);            

            // Verify file exists (and create if needed)
            if (!ZlpIOHelper.FileExists(GetLibraryItemFilePath(objItem)))            
                System.IO.File.Create(GetLibraryItemFilePath(objItem));            
        }

        /// <summary>
        /// Static so that the nested manager's constructor can call it without an instance of the
        /// outer class.
        /// </summary>
        private static void VerifyDirectoryExists(string sPath)
        {
            // Verify directory exists (and create if needed)
            if (!ZlpIOHelper.DirectoryExists(sPath))            
                ZlpIOHelper.CreateDirectory(sPath);            
        }

        // -- 
        private void AddNodeChildAndCommit(SplittedSingleDepthXmlDB objDB, XmlNode objNode, string sElementTagName, string sAttribute, string sValue)
        {            
            // Appends a child element with one attribute to the node, then saves the node and
            // commits the store. The node may be newly created, so each call ends with a commit of
            // its own store.
            XmlNode objKeyChild = AXmlDB.CreateNewEmptyElement(sElementTagName);
            AXmlDB.AppendStringAttribute(objKeyChild, sAttribute, sValue);
            objNode.AppendChild(objKeyChild);
            objDB.SaveNode(objNode);
            objDB.Commit();
        }

        // -- 
        private void AddNodeItemChildAndCommit(SplittedSingleDepthXmlDB objDB, XmlNode objNode, string sElementTagName, string sAttribute, string sValue, string sLibrary, string sAuthor)
        {
            // Works like AddNodeChildAndCommit but also stamps the library and author numbers on
            // the child. The SearchTerm overloads need these to filter results and to load the
            // item back.
            XmlNode objKeyChild = AXmlDB.CreateNewEmptyElement(sElementTagName);
            AXmlDB.AppendStringAttribute(objKeyChild, sAttribute, sValue);
            AXmlDB.AppendStringAttribute(objKeyChild, CONST_S_LIBRARY_COLUMN, sLibrary);
            AXmlDB.AppendStringAttribute(objKeyChild, CONST_S_AUTHOR_COLUMN, sAuthor);
            objNode.AppendChild(objKeyChild);
            objDB.SaveNode(objNode);
            objDB.Commit();
        }

        /// <summary>
        /// Copies the file name and size of each present graphic (RFA, RVT, DWG2D, DWG3D) into the
        /// object passed to the filter. Graphics that are absent stay unset.
        /// </summary>
        private static ProductSearchResultGraphics GetGraphicsInfo(IPRODUCT objProduct)
        {
            ProductSearchResultGraphics objGraphicsInfo = new ProductSearchResultGraphics();
            if (objProduct.RFA != null)
            {
                objGraphicsInfo.RFA = new PELRIMEX.Core.Entities.Search.GraphicResult(objProduct.RFA.Filename, objProduct.RFA.FileSize);
            }
            if (objProduct.RVT != null)
            {
                objGraphicsInfo.RVT = new PELRIMEX.Core.Entities.Search.GraphicResult(objProduct.RVT.Filename, objProduct.RVT.FileSize);
            }
            if (objProduct.DWG2D != null)
            {
                objGraphicsInfo.DWG2D = new PELRIMEX.Core.Entities.Search.GraphicResult(objProduct.DWG2D.Filename, objProduct.DWG2D.FileSize);
            }
            if (objProduct.DWG3D != null)
            {
                objGraphicsInfo.DWG3D = new PELRIMEX.Core.Entities.Search.GraphicResult(objProduct.DWG3D.Filename, objProduct.DWG3D.FileSize);
            }
            return objGraphicsInfo;
        }

        #region RALMETEC2013_ComSvc_Requirements.pdf
        /// <summary>
        /// Checks only the item side, matching tag children case-insensitively by value. The folder
        /// test comes first because GetManager would create the folder, so a never-tagged library
        /// answers false without changing the disk layout.
        /// </summary>
        public bool IsAssociated(ILIBRARY_ITEM objItem, string sTag)
        {
            // do not create directories here if they don't exist
            string sPath = GetLibraryItemFolderPath(objItem.Library);
            if (ZlpIOHelper.DirectoryExists(sPath))
            {
                SplittedSingleDepthXmlDB objDB = GetManager(objItem.Library).GetItemDB(objItem);
                XmlNode objNode = objDB.GetNode(objItem.Identifier);

                if (objNode != null)
                {
                    foreach (XmlNode objChildNode in objNode.ChildNodes)
                    {
                        if (objChildNode.LocalName.Equals(CONST_S_USERTAGS_ITEM_TAG, StringComparison.InvariantCultureIgnoreCase) 
                            && sTag.Equals(AXmlDB.GetStringAttribute(objChildNode, CONST_S_VALUE_COLUMN), StringComparison.InvariantCultureIgnoreCase))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Writes the tag side first, creating the tag node if absent and adding an item child that
        /// carries library and author. It then writes the item side, creating the item node if
        /// absent and adding a tag child. Each side is committed on its own, and existing children
        /// are not checked, so associating the same pair twice leaves two entries on each side.
        /// </summary>
        public void Associate(ILIBRARY_ITEM objItem, string sTag)
        {            
            XmlNode objNode = _objUserTagsDB.GetNode(sTag);
            if (objNode == null)
            {
                objNode = AXmlDB.CreateNewEmptyElement(CONST_S_USERTAGS_ITEM_TAG);
                AXmlDB.AppendStringAttribute(objNode, CONST_S_VALUE_COLUMN, sTag);
            }            
            AddNodeItemChildAndCommit(_objUserTagsDB, objNode, GetElementForType(objItem), GetAttributeForType(objItem), objItem.Identifier, objItem.Library.Number, objItem.Library.Author.Number);

            SplittedSingleDepthXmlDB objDB = GetManager(objItem.Library).GetItemDB(objItem);
            XmlNode objItemNode = objDB.GetNode(objItem.Identifier);
            if (objItemNode == null)
            {
                objItemNode = AXmlDB.CreateNewEmptyElement(GetElementForType(objItem));
                AXmlDB.AppendStringAttribute(objItemNode, GetAttributeForType(objItem), objItem.Identifier);
            }
            AddNodeChildAndCommit(objDB, objItemNode, CONST_S_USERTAGS_ITEM_TAG, CONST_S_VALUE_COLUMN, sTag);
        }

        /// <summary>
        /// Removes at most one matching entry from each side, so an item associated twice needs two
        /// calls. On the tag side, element name and identifier attribute are both compared
        /// case-insensitively.
        /// </summary>
        public void Dissociate(ILIBRARY_ITEM objItem, string sTag)
        {            
            XmlNode objNode = _objUserTagsDB.GetNode(sTag);
            if (objNode != null)
            {
                for (int i = 0; i < objNode.ChildNodes.Count; i++)
                {
                    XmlNode objInnerChildNode = objNode.ChildNodes[i];
                    if (objInnerChildNode.LocalName.Equals(GetElementForType(objItem), StringComparison.InvariantCultureIgnoreCase) && 
                        (objItem.Identifier.Equals(AXmlDB.GetStringAttribute(objInnerChildNode, GetAttributeForType(objItem)), StringComparison.InvariantCultureIgnoreCase)))
                    {
                        objNode.RemoveChild(objInnerChildNode);
                        break;
                    }
                }
                // If we left the dissociated tag with no items associated, remove tag
                if (!objNode.HasChildNodes)
                    _objUserTagsDB.RemoveNode(objNode);
                else
                    _objUserTagsDB.SaveNode(objNode);
                // Commits after either the removal or the save, so the tag store is committed
                // before the item side is touched.
                _objUserTagsDB.Commit();
            }
            // Item side: the tag child is removed and the item node saved only on a match, but the
            // store is committed whenever the item node exists. An item node left with no tags is
            // kept.
            SplittedSingleDepthXmlDB objDB = GetManager(objItem.Library).GetItemDB(objItem);
            XmlNode objItemNode = objDB.GetNode(objItem.Identifier);
            if (objItemNode != null)
            {
                for (int i = 0; i < objItemNode.ChildNodes.Count; i++)
                {
                    XmlNode objInnerChildNode = objItemNode.ChildNodes[i];
                    if (objInnerChildNode.LocalName.Equals(CONST_S_USERTAGS_ITEM_TAG, StringComparison.InvariantCultureIgnoreCase) 
                        && sTag.Equals(AXmlDB.GetStringAttribute(objInnerChildNode, CONST_S_VALUE_COLUMN), StringComparison.InvariantCultureIgnoreCase))                        
                    {
                        objItemNode.RemoveChild(objInnerChildNode);
                        objDB.SaveNode(objItemNode);
                        break;
                    }
                }
                objDB.Commit();
            }
        }

        /// <summary>
        /// Appends, without clearing the list, the value attribute of every child of the item node;
        /// an item with no node adds nothing. The GetManager call creates the library folder if it
        /// is missing.
        /// </summary>
        public void LoadUserTags(IList<String> lstTags, ILIBRARY_ITEM objItem)
        {
            SplittedSingleDepthXmlDB objDB = GetManager(objItem.Library).GetItemDB(objItem);

            XmlNode objNode = objDB.GetNode(objItem.Identifier);
            if (objNode != null)
            {
                for (int i = 0; i < objNode.ChildNodes.Count; i++)
                {
                    XmlNode objInnerChildNode = objNode.ChildNodes[i];                    
                    lstTags.Add(AXmlDB.GetStringAttribute(objInnerChildNode, CONST_S_VALUE_COLUMN));
                }
            }
        }

        /// <summary>
        /// Scans every tag node in the tag store. A tag whose value the criteria scores at zero or
        /// above contributes all its items, each carrying that score. Items are loaded back through
        /// the loader by author, library and identifier, and any it returns null for are skipped.
        /// Products are added only if the filter accepts them with their graphics info, while
        /// typicals are added unfiltered.
        /// </summary>
        public void SearchTerm(string sTerm, IList<ISearchResult> lstResults, ISearchCriteria objCriteria, IFilterStrategy objFilter, IUserTagLibraryItemLoader objLoader)
        {
            _objUserTagsDB.ExecuteOnAllNodes(
                delegate(XmlNode objTagNode, IList<XmlReader> lstParentReaders)
                {
                    // A negative score means no match; any other score is passed unchanged into
                    // each result built from this tag.
                    int iMatch = objCriteria.Matches(AXmlDB.GetStringAttribute(objTagNode, CONST_S_VALUE_COLUMN), sTerm);

                    if (iMatch >= 0)
                    {
                        foreach (XmlNode objItemNode in objTagNode.ChildNodes)
                        {
                            string sAuthor = AXmlDB.GetStringAttribute(objItemNode, CONST_S_AUTHOR_COLUMN);
                            string sLibrary = AXmlDB.GetStringAttribute(objItemNode, CONST_S_LIBRARY_COLUMN);
                            // Children not named product are treated as typicals and looked up by
                            // their number attribute.
                            if (objItemNode.LocalName.Equals(CONST_S_PRODUCTS_ITEM_TAG, StringComparison.InvariantCultureIgnoreCase))
                            {
                                string sIdentifier = AXmlDB.GetStringAttribute(objItemNode, CONST_S_PART_NUMBER_COLUMN);
                                IPRODUCT objProduct = objLoader.GetProduct(sAuthor, sLibrary, sIdentifier);
                                if (objProduct != null)
                                {
                                    ProductSearchResultGraphics objGraphicsInfo = GetGraphicsInfo(objProduct);
                                    ProductSearchResult sr = new ProductSearchResult(objProduct, iMatch);                                    
                                    if (objFilter.Filter(sr, objGraphicsInfo))
                                        lstResults.Add(sr);
                                }
                            }
                            else
                            {
                                string sNumber = AXmlDB.GetStringAttribute(objItemNode, CONST_S_NUMBER_COLUMN);
                                IEDITABLE_TYPICAL objTypical = objLoader.GetTypical(sAuthor, sLibrary, sNumber);
                                if (objTypical != null)
                                {
                                    lstResults.Add(new TypicalSearchResult(objTypical, iMatch));
                                }
                            }
                        }
                    }
                }
            );
        }

        /// <summary>
        /// The filter compares both the library number and the author number. A library with the
        /// same number under another author does not match.
        /// </summary>
        public void SearchTerm(string sTerm, ILIBRARY objLibrary, IList<ISearchResult> lstResults, ISearchCriteria objCriteria, IFilterStrategy objFilter, IUserTagLibraryItemLoader objLoader)
        {
            // Read once outside the delegate, which runs once for each tag node.
            string sIndexLibrary = objLibrary.Number;
            string sIndexAuthor = objLibrary.Author.Number;
            _objUserTagsDB.ExecuteOnAllNodes(
                delegate(XmlNode objTagNode, IList<XmlReader> lstParentReaders)
                {
                    int iMatch = objCriteria.Matches(AXmlDB.GetStringAttribute(objTagNode, CONST_S_VALUE_COLUMN), sTerm);

                    if (iMatch >= 0)
                    {
                        foreach (XmlNode objItemNode in objTagNode.ChildNodes)
                        {
                            string sLibrary = AXmlDB.GetStringAttribute(objItemNode, CONST_S_LIBRARY_COLUMN);
                            string sAuthor = AXmlDB.GetStringAttribute(objItemNode, CONST_S_AUTHOR_COLUMN);
                            // Both comparisons ignore case. The item's library and author come
                            // from the attributes written by Associate.
                            if (sLibrary.Equals(sIndexLibrary, StringComparison.InvariantCultureIgnoreCase)
                                && sIndexAuthor.Equals(sAuthor, StringComparison.InvariantCultureIgnoreCase))
                            {

                                if (objItemNode.LocalName.Equals(CONST_S_PRODUCTS_ITEM_TAG, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    string sIdentifier = AXmlDB.GetStringAttribute(objItemNode, CONST_S_PART_NUMBER_COLUMN);
                                    IPRODUCT objProduct = objLoader.GetProduct(sAuthor, sLibrary, sIdentifier);

                                    if (objProduct != null)
                                    {
                                        ProductSearchResultGraphics objGraphicsInfo = GetGraphicsInfo(objProduct);
                                        ProductSearchResult sr = new ProductSearchResult(objProduct, iMatch);
                                        if (objFilter.Filter(sr, objGraphicsInfo))
                                            lstResults.Add(sr);
                                    }
                                }
                                else
                                {
                                    string sNumber = AXmlDB.GetStringAttribute(objItemNode, CONST_S_NUMBER_COLUMN);
                                    IEDITABLE_TYPICAL objTypical = objLoader.GetTypical(sAuthor, sLibrary, sNumber);
                                    if (objTypical != null)
                                    {
                                        lstResults.Add(new TypicalSearchResult(objTypical, iMatch));
                                    }
                                }
                            }
                        }
                    }
                }
            );
        }

        /// <summary>
        /// Runs the same scan as the other overloads, but keeps only children whose author
        /// attribute matches the author's number case-insensitively, across all of that author's
        /// libraries.
        /// </summary>
        public void SearchTerm(string sTerm, IAUTHOR objAuthor, IList<ISearchResult> lstResults, ISearchCriteria objCriteria, IFilterStrategy objFilter, IUserTagLibraryItemLoader objLoader)
        {
            string sIndexAuthor = objAuthor.Number;
            _objUserTagsDB.ExecuteOnAllNodes(
                delegate(XmlNode objTagNode, IList<XmlReader> lstParentReaders)
                {
                    int iMatch = objCriteria.Matches(AXmlDB.GetStringAttribute(objTagNode, CONST_S_VALUE_COLUMN), sTerm);

                    if (iMatch >= 0)
                    {
                        foreach (XmlNode objItemNode in objTagNode.ChildNodes)
                        {
                            string sAuthor = AXmlDB.GetStringAttribute(objItemNode, CONST_S_AUTHOR_COLUMN);
                            if (sAuthor.Equals(sIndexAuthor, StringComparison.InvariantCultureIgnoreCase))
                            {
                                string sLibrary = AXmlDB.GetStringAttribute(objItemNode, CONST_S_LIBRARY_COLUMN);
                                if (objItemNode.LocalName.Equals(CONST_S_PRODUCTS_ITEM_TAG, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    string sIdentifier = AXmlDB.GetStringAttribute(objItemNode, CONST_S_PART_NUMBER_COLUMN);
                                    IPRODUCT objProduct = objLoader.GetProduct(sAuthor, sLibrary, sIdentifier);
                                    if (objProduct != null)
                                    {
                                        ProductSearchResultGraphics objGraphicsInfo = GetGraphicsInfo(objProduct);
                                        ProductSearchResult sr = new ProductSearchResult(objProduct, iMatch);
                                        if (objFilter.Filter(sr, objGraphicsInfo))
                                            lstResults.Add(sr);
                                    }
                                }
                                else
                                {
                                    string sNumber = AXmlDB.GetStringAttribute(objItemNode, CONST_S_NUMBER_COLUMN);
                                    IEDITABLE_TYPICAL objTypical = objLoader.GetTypical(sAuthor, sLibrary, sNumber);
                                    if (objTypical != null)
                                    {
                                        lstResults.Add(new TypicalSearchResult(objTypical, iMatch));
                                    }
                                }
                            }   
                        }
                    }
                }
            );
        }

        /// <summary>
        /// Joins every tag value of the item, each followed by a space, and scores the whole string
        /// once. For example, tags red and blue give "red blue " matched against the term.
        /// </summary>
        public int MatchTags(string sTerm, ILIBRARY_ITEM objItem, ISearchCriteria objCriteria)
        {

            SplittedSingleDepthXmlDB objDB = GetManager(objItem.Library).GetItemDB(objItem);

            XmlNode objNode = objDB.GetNode(objItem.Identifier);
            if (objNode != null)
            {
                string sTags = "";

                for (int i = 0; i < objNode.ChildNodes.Count; i++)
                {
                    XmlNode objInnerChildNode = objNode.ChildNodes[i];
                    sTags += (AXmlDB.GetStringAttribute(objInnerChildNode, CONST_S_VALUE_COLUMN) + " ");
                }
                return objCriteria.Matches(sTags, sTerm);
            }
            // Returns -1, the no-match value the searches also use, when the item has no node; an
            // item node with no children is scored against an empty string.
            return -1;
        }        

        #endregion

        /// <summary>
        /// Empty override, so switching caching has no effect on this DAO's stores.
        /// </summary>
        public override void DisableCaching()
        {
            
        }

        /// <summary>
        /// Also empty, matching DisableCaching.
        /// </summary>
        public override void EnableCaching()
        {
            
        }        
    }
}
