/*
 * Reads a location's library data from XML files and keeps the results in memory. The constants
 * fix the XML layout: file names, file-name formats, element tags and attribute names.
 * GetLibraryDB creates one LibraryDBManager per author/library pair the first time it is asked and
 * then reuses it. ClearLibraryDBFromCache drops that manager and the XML cache of its file, so the
 * next request reads the file again. DoGetAuthor checks the author cache, then the author file,
 * and parses the file through DoGetAuthorFromFile; only an author that parsed successfully is
 * cached.
 */
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Requirements;
using PELRIMEX.Core.Services;
using PELRIMEX.Requirements;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

namespace PELRIMEX.Core.DAO.XmlDAO
{
    public partial class XmlDAOLibrary : AXMLLocationAwareDAO, ILibraryDAO, IIDSLocationAwareDAO, R_RALMETEC2013_0010, R_RALMETEC2013_0011, R_RALMETEC2013_0035, R_RALMETEC2013_0038, R0014
    {
        #region Constants

        // Library Root Folder Items
        protected const string CONST_S_TAGS_XML_FILENAME = "tags.xml";
        /// <summary>
        /// Both file names are relative to a library's root folder; tags.xml sits next to this one.
        /// </summary>
        protected const string CONST_S_FAMILIES_XML_FILENAME = "families.xml";

        // Items under products folder
        protected const string CONST_S_PRODUCTS_FOLDER = "products";
        /// <summary>
        /// Format string for a product file in the products folder: filling {0} with "A12" gives
        /// "PROD_A12.xml".
        /// </summary>
        protected const string CONST_S_PRODUCTS_FILENAME_FORMAT = "PROD_{0}.xml";

        // Root tag + classification tag for Author
        protected const string CONST_S_ROOT_TAG_AUTHOR = "author";

        // Root tag + classification tag for Library
        protected const string CONST_S_ROOT_TAG_LIBRARY = "library";
        /// <summary>
        /// These three names are the classification element and its product and typical reference
        /// children inside a library document.
        /// </summary>
        protected const string CONST_S_TAG_CLASSIFICATION = "class";
        protected const string CONST_S_TAG_CLASSFICATION_PRODUCT_REF = "ref";
        protected const string CONST_S_TAG_CLASSFICATION_TYPICAL_REF = "typical";

        // Root tag + tags for Product
        protected const string CONST_S_ROOT_TAG_PRODUCTS = "products";
        /// <summary>
        /// The product tags below are the element names inside the products document: a product
        /// element and its class, sockets, images, graphics and texture-layer children.
        /// </summary>
        protected const string CONST_S_TAG_PRODUCT = "product";
        protected const string CONST_S_TAG_PRODUCT_CLASSIFICATION = "class";
        protected const string CONST_S_TAG_PRODUCT_SOCKETS = "sockets";
        protected const string CONST_S_TAG_PRODUCT_SOCKET = "socket";
        protected const string CONST_S_TAG_PRODUCT_IMAGES = "images";
        protected const string CONST_S_TAG_PRODUCT_IMAGE = "image";
        protected const string CONST_S_TAG_PRODUCT_GRAPHIC_DWG = "dwg";
        protected const string CONST_S_TAG_PRODUCT_GRAPHIC_RFA = "rfa";
        protected const string CONST_S_TAG_PRODUCT_GRAPHIC_SKP = "skp";
        protected const string CONST_S_TAG_PRODUCT_GRAPHIC_RVT = "rvt";
        protected const string CONST_S_TAG_PRODUCT_TEXTURE_LAYER = "tlay";

        // Attributes for many item classes
        protected const string CONST_S_ATT_NUMBER = "number";
        protected const string CONST_S_ATT_NAME = "name";
        protected const string CONST_S_ATT_TITLE = "title";
        protected const string CONST_S_ATT_VERSION = "version";

        // Attributes for Author class
        protected const string CONST_S_ATT_LENGTH_UNIT = "length";
        protected const string CONST_S_ATT_ANGLE_UNIT = "angle";
        /// <summary>
        /// Author attribute with the textures metadata timestamp, read as a DateTime and applied
        /// only when later than XmlAuthor's default date.
        /// </summary>
        protected const string CONST_S_ATT_TEXTURES_METADATA_DATE = "texturesDate";

        // Attributes for Library class
        protected const string CONST_S_ATT_ORDER = "order";

        // Properties
        protected const string CONST_S_ATT_AUTOCAD_DEFAULTHEIGHT_NAME = "autocadDHname";
        protected const string CONST_S_ATT_REVIT_DEFAULTHEIGHT_NAME = "revitDHname";

        // Rotation
        protected const string CONST_S_ATT_ROTATION = "rotation";

        // Generic Ext Props
        protected const string CONST_S_TAG_GENERIC_EXTENDED_PROPERTIES = "genericExtendedProperties";
        protected const string CONST_S_TAG_GENERIC_EXTENDED_PROPERTY = "genericExtendedProperty";
        protected const string CONST_S_TAG_SUGGESTED_VALUES = "suggested-values";
        protected const string CONST_S_TAG_VALUE = "value";

        /// <summary>
        /// Attributes every generic extended property item carries; an item without both type and
        /// identifier is skipped while reading.
        /// </summary>
        protected const string CONST_S_ATT_PROP_IDENTIFIER = "identifier";
        protected const string CONST_S_ATT_PROP_VALUE = "value";
        protected const string CONST_S_ATT_PROP_TYPE = "type";
        protected const string CONST_S_ATT_PROP_IS_ONLY_SUGGESTED = "isOnlySuggested";

        /// <summary>
        /// Attributes that a GenericProperty-typed item reads directly, with no null checks on
        /// them.
        /// </summary>
        protected const string CONST_S_ATT_PROP_NAME = "name";
        protected const string CONST_S_ATT_PROP_MASK = "mask";
        protected const string CONST_S_ATT_PROP_GROUP = "group";
        protected const string CONST_S_ATT_PROP_CATEGORY = "category";
        protected const string CONST_S_ATT_PROP_ORDER = "order";
        protected const string CONST_S_ATT_PROP_DEFAULT_VALUE = "defaultValue";
        protected const string CONST_S_ATT_PROP_DEFAULT_VALUE_INDEX = "defaultValueIndex";

        //Layers
        protected const string CONST_S_ATT_PROP_LAYER_NAME = "name";
        protected const string CONST_S_ATT_PROP_LAYER_VISIBLE = "visible";
        protected const string CONST_S_ATT_PROP_LAYER_LOCKED = "locked";
        protected const string CONST_S_ATT_PROP_LAYER_FROZEN = "frozen";
        protected const string CONST_S_ATT_PROP_LAYER_LINE_TYPE = "lineType";
        protected const string CONST_S_ATT_PROP_LAYER_COLOR = "color";
        protected const string CONST_S_ATT_PROP_LAYER_LINE_WEIGHT = "lineWeight";

        //Pricing & textures offline flags
        protected const string CONST_S_ATT_CATALOGCODE = "catcode";
        protected const string CONST_S_ATT_MANUFACTURERCODE = "mancode";
        protected const string CONST_S_ATT_ISPRICINGON = "ispricingon";
        protected const string CONST_S_ATT_ISTEXTURESON = "istextureson";
        protected const string CONST_S_ATT_PRICES_METADATA_DATE = "pricesDate";
        protected const string CONST_S_ATT_VERSION_DATE = "versionDate";
        protected const string CONST_S_ATT_ISPRIVATE = "private";
        protected const string CONST_S_ATT_ISPRICESPRIVATE = "pricesPrivate";

        // Attributes for Product class
        protected const string CONST_S_ATT_PARTNUMBER = "pn";
        protected const string CONST_S_ATT_PRODUCT_CLASSIFICATION = "class";
        protected const string CONST_S_ATT_DESCRIPTION = "desc";
        protected const string CONST_S_ATT_MIRROR = "mirror";
        protected const string CONST_S_ATT_RULE_NUMBER = "rule";
        protected const string CONST_S_ATT_CLASS_NUMBER = "class";
        protected const string CONST_S_ATT_LAST_MODIFICATION_DATE = "moddate";
        protected const string CONST_S_ATT_WIDTH = "width";
        protected const string CONST_S_ATT_HEIGHT = "height";
        protected const string CONST_S_ATT_LENGTH = "length";
        protected const string CONST_S_ATT_DEFAULT_HEIGHT = "defaultheight";
        protected const string CONST_S_ATT_CATEGORYTYPE = "categorytype";
        protected const string CONST_S_ATT_SEARCH_WEIGHT = "searchwt";

        // Attributes for ProductImage class
        protected const string CONST_S_ATT_GRAPHIC_FILENAME = "file";
        protected const string CONST_S_ATT_GRAPHIC_FILESIZE = "size";
        protected const string CONST_S_ATT_GRAPHIC_FILEDATE = "date";

        //Attribute for Product dwg class
        protected const string CONST_S_ATT_GRAPHIC_DWG_LAYER = "lay";
        protected const string CONST_S_ATT_GRAPHIC_DWG_IS3D = "is3d";
        protected const string CONST_S_ATT_GRAPHIC_DWG_IS_MIRRORED = "mirrored";

        //Attribute for Product skp class
        protected const string CONST_S_ATT_GRAPHIC_SKP_LAYER = "lay";
        protected const string CONST_S_ATT_GRAPHIC_SKP_IS3D = "is3d";
        protected const string CONST_S_ATT_GRAPHIC_SKP_IS_MIRRORED = "mirrored";

        //Attribute for Product rfa class
        protected const string CONST_S_ATT_GRAPHIC_RFA_FAMILYTYPE = "ftype";
        protected const string CONST_S_ATT_GRAPHIC_RFA_IS_MIRRORED = "mirrored";
        protected const string CONST_S_ATT_GRAPHIC_RFA_TEXTINFO_FILENAME = "textfile";
        protected const string CONST_S_ATT_GRAPHIC_RFA_TEXTINFO_FILESIZE = "textsize";
        protected const string CONST_S_ATT_GRAPHIC_RFA_TEXTINFO_FILEDATE = "textdate";
        protected const string CONST_S_ATT_GRAPHIC_RFA_CSVINFO_FILENAME = "csvfile";
        protected const string CONST_S_ATT_GRAPHIC_RFA_CSVINFO_FILESIZE = "csvsize";
        protected const string CONST_S_ATT_GRAPHIC_RFA_CSVINFO_FILEDATE = "csvdate";

        //Attribute for Product rvt class
        protected const string CONST_S_ATT_GRAPHIC_RVT_IDENTIFIER = "identifier";

        // Attributes for TextureLayer class
        protected const string CONST_S_ATT_TEXTURE_NUMBER = "texture";
        protected const string CONST_S_ATT_TEXTURE_MAP = "map";

        //Cache parameters
        protected const int CONST_I_PRODUCTS_CACHE_MAX_ITEMS = 500;
        protected const int CONST_I_PRODUCT_CLASSIFICATIONS_CACHE_MAX_ITEMS = 2000;

        //Constants for dummy DL generation.
        protected const int CONST_I_DEFAULT_PREFIX_LENGTH = 2;

        /// <summary>
        /// Finish options and typicals use the same root and item tag strings ("options" and
        /// "option"), so the same element names appear in both files. Only their file-name prefix
        /// and number attribute (pn versus tn) differ.
        /// </summary>
        protected const string CONST_S_FINISH_OPTIONS_FILENAME_FORMAT = "OPT_{0}.xml";
        protected const string CONST_S_TYPICALS_FILENAME_FORMAT = "TYP_{0}.xml";
        protected const string CONST_S_ATT_OPTIONNUMBER = "pn";
        protected const string CONST_S_ATT_TYPICALNUMBER = "tn";
        protected const string CONST_S_ROOT_TAG_FINISH_OPTIONS = "options";
        protected const string CONST_S_TAG_FINISH_OPTION = "option";
        protected const string CONST_S_ROOT_TAG_TYPICALS = "options";
        protected const string CONST_S_TAG_TYPICAL = "option";

        // Product extended properties
        protected const string CONST_S_PRODUCTS_EP_FILENAME_FORMAT = "PEP_{0}.xml";
        protected const string CONST_S_ROOT_TAG_PRODUCT_EP = "items";
        protected const string CONST_S_TAG_PRODUCT_EP = "item";
        protected const string CONST_S_TAG_PRODUCT_EP_VALUE = "extprop";

        // Tags
        protected const string CONST_S_TAGS_ROOT_TAG = "tags";
        protected const string CONST_S_TAG_TAG = "tag";
        protected const string CONST_S_TAG_ATTRIBUTE_NAME = "name";
        protected const string CONST_S_TAG_PRODUCTS_TAG = "products";
        protected const string CONST_S_TAG_PRODUCT_TAG = "product";
        protected const string CONST_S_TAG_PRODUCT_ATTRIBUTE_PARTNUMBER = "partNumber";

        // Families
        protected const string CONST_S_FAMILIES_ROOT_TAG = "families";
        protected const string CONST_S_FAMILY_TAG = "family";
        protected const string CONST_S_FAMILY_PRODUCT_TAG = "product";
        protected const string CONST_S_FAMILY_PRODUCT_ATTR_PART_NUMBER = "partNumber";
        protected const string CONST_S_FAMILY_PARAMETERS_TAG = "parameters";
        protected const string CONST_S_FAMILY_PARAMETER_TAG = "parameter";
        protected const string CONST_S_FAMILY_PARAM_VALUES_TAG = "values";
        protected const string CONST_S_FAMILY_PARAM_VALUE_TAG = "value";
        protected const string CONST_S_FAMILY_PARAM_VALUE_ATTR_PART_NUMBER = "partNumber";
        protected const string CONST_S_FAMILY_PARAM_VALUE_ATTR_VALUE = "value";
        protected const string CONST_S_FAMILY_ATTR_GUID = "guid";
        protected const string CONST_S_FAMILY_ATTR_NAME = "name";
        protected const string CONST_S_FAMILY_ATTR_AUTHOR = "author";
        protected const string CONST_S_FAMILY_ATTR_COMPUTER = "computer";
        protected const string CONST_S_FAMILY_ATTR_VERSION = "version";
        protected const string CONST_S_FAMILY_PARAM_ATTR_NAME = "name";
        protected const string CONST_S_FAMILY_PARAM_ATTR_FORMULA = "formula";
        protected const string CONST_S_FAMILY_PARAM_ATTR_GROUP = "group";
        protected const string CONST_S_FAMILY_PARAM_ATTR_LOCKED = "locked";
        protected const string CONST_S_FAMILY_PARAM_ATTR_REMOVE = "remove";
        protected const string CONST_S_FAMILY_PARAM_ATTR_REPORTING = "reporting";
        protected const string CONST_S_FAMILY_PARAM_ATTR_TYPE = "type";
        protected const string CONST_S_FAMILY_PARAM_ATTR_DISCIPLINE = "disc";
        protected const string CONST_S_FAMILY_PARAM_ATTR_REVIT_TYPE = "revitType";
        protected const string CONST_S_FAMILY_PARAM_ATTR_REVIT_GROUP = "revitGroup";
        protected const string CONST_S_FAMILY_PARAM_ATTR_REVIT_STORAGE_TYPE = "revitStorageType";
        protected const string CONST_S_FAMILY_PARAM_ATTR_REVIT_STATUS = "revitParameterStatus";
        protected const string CONST_S_FAMILY_PARAM_ATTR_REVIT_CATEGORY = "revitCategory";
        protected const string CONST_S_FAMILY_PARAM_ATTR_CREATION = "creation";

        // Typicals
        private const string CONST_S_TYPICALS_PROJECT_FILENAME_FORMAT = "{0}.typ.pelrimex";
        private const string CONST_S_TYPICALS_PREVIEW_FILENAME_FORMAT = "{0}.typ.img";
        protected const string CONST_S_PATH_LIBRARY_COMMON_TYPICALS = "Typicals";

        // Library resources
        protected const string CONST_S_LIBRARY_RESOURCES_LOCAL_FILE_INDICATOR = ".Local.xml";
        protected const string CONST_S_ROOT_TAG_LIBRARY_RESOURCE = "libraryresource";

        // Extended properties definitions
        protected const string CONST_S_EXTENDED_PROPERTIES_ROOT_TAG = "ExtendedProperties";
        protected const string CONST_S_ATT_CATEGORY = "Category";
        protected const string CONST_S_EXTENDED_PROPERTY_TAG = "ExtendedProperty";
        protected const string CONST_S_ATT_IDENTIFIER = "Identifier";
        protected const string CONST_S_ATT_TYPE = "Type";
        protected const string CONST_S_LISTVALUE_ROOT_TAG = "ValueList";
        protected const string CONST_S_LISTVALUE_ITEM_TAG = "ListItem";
        protected const string CONST_S_ATT_LISTVALUE = "Value";
        protected const string CONST_S_ATT_MINLENGTH = "MinLengh";
        protected const string CONST_S_ATT_MAXLENGTH = "MaxLengh";
        protected const string CONST_S_ATT_FORMAT = "Format";
        protected const string CONST_S_ATT_DEFAULT_VALUE = "Default";
        protected const string CONST_S_ATT_EP_VALUE = "Value";
        #endregion
        #region Events
        /// <summary>
        /// Callbacks supplied to the constructor for option rules and textures; this class only
        /// stores them here.
        /// </summary>
        protected GetOptionRuleHandler _evGetOptionRule;
        protected GetTextureHandler _evGetTexture;
        #endregion
        #region Attributes
        private IProjectManager _objProjectManager;
        private bool _bBackup;
        /// <summary>
        /// Maps "author_library" keys to their open LibraryDBManager. The comparer ignores case, so
        /// "AB_1" and "ab_1" resolve to one manager.
        /// </summary>
        protected Dictionary<string, LibraryDBManager> _mapDBByLibraryNumber = new Dictionary<string, LibraryDBManager>(StringComparer.InvariantCultureIgnoreCase);

        // Cached maps
        protected CacheManager<string, IEDITABLE_AUTHOR> _mapAuthorsCache = new CacheManager<string, IEDITABLE_AUTHOR>(100);
        protected CacheManager<string, IEDITABLE_LIBRARY> _mapLibrariesCache = new CacheManager<string, IEDITABLE_LIBRARY>(100);
        protected CacheManager<string, IEDITABLE_PRODUCT_FAMILY> _mapFamiliesCache = new CacheManager<string, IEDITABLE_PRODUCT_FAMILY>(1000);
        protected CacheManager<string, IEDITABLE_LIBRARY_RESOURCE> _mapLibraryResourcesCache = new CacheManager<string, IEDITABLE_LIBRARY_RESOURCE>(100);
        #endregion
        #region Constructors
        /// <summary>
        /// Passes the location to the base class and stores the two callbacks and the project
        /// manager for later calls.
        /// </summary>
        public XmlDAOLibrary(ILOCATION objLocation, GetOptionRuleHandler evGetOptionRule, GetTextureHandler evGetTexture, IProjectManager objProjectManager)
                : base(objLocation)
        {
            this._evGetOptionRule = evGetOptionRule;
            this._evGetTexture = evGetTexture;
            this._objProjectManager = objProjectManager;
        }
        #endregion
        #region Auxiliary methods
        /// <summary>
        /// Convenience overload that takes the author and library numbers from the library object,
        /// so objLibrary and its Author must not be null.
        /// </summary>
        protected LibraryDBManager GetLibraryDB(ILIBRARY objLibrary)
        {
            return this.GetLibraryDB(objLibrary.Author.Number, objLibrary.Number);
        }
        protected LibraryDBManager GetLibraryDB(string sAuthorNumber, string sLibraryNumber)
        {
            // Key format: author "12" with library "7" gives "12_7"; ClearLibraryDBFromCache
            // builds the same key to find the entry.
            string sKey = string.Concat(sAuthorNumber, '_', sLibraryNumber);
            // The lookup and the first insert happen under one lock, so concurrent callers for a
            // library not yet opened all get the same manager.
            lock (_objLocker)
            {
                if (!this._mapDBByLibraryNumber.ContainsKey(sKey))
                {
                    // The path is only resolved on a cache miss, so a manager keeps the path that
                    // was current when it was created.
                    string sLibraryPath = ServiceManager.GetCurrentLocationLibraryCommonPath(this._objLocation, sAuthorNumber, sLibraryNumber);
                    // The third argument tells the manager whether the library cache is disabled.
                    // The library file name is derived from the same common path.
                    LibraryDBManager objDB = new LibraryDBManager(sLibraryPath, this.GetCurrentLocationLibraryFile(sLibraryPath), this._mapLibrariesCache.IsDisabled());
                    this._mapDBByLibraryNumber[sKey] = objDB;
                    return objDB;
                }
                return this._mapDBByLibraryNumber[sKey];
            }
        }
        /// <summary>
        /// Forces a reload of one library: the next GetLibraryDB call for these numbers builds a
        /// new manager. A key with no entry is ignored.
        /// </summary>
        protected void ClearLibraryDBFromCache(string sAuthorNumber, string sLibraryNumber)
        {
            string sKey = string.Concat(sAuthorNumber, '_', sLibraryNumber);
            lock (_objLocker)
            {
                if (this._mapDBByLibraryNumber.ContainsKey(sKey))
                {
                    this._mapDBByLibraryNumber.Remove(sKey);
                }
            }
            // The path is rebuilt the same way GetLibraryDB builds it, so the AXmlDB cache is
            // cleared for the same file the manager used.
            string sLibraryPath = ServiceManager.GetCurrentLocationLibraryCommonPath(this._objLocation, sAuthorNumber, sLibraryNumber);
            AXmlDB.ClearCache(GetCurrentLocationLibraryFile(sLibraryPath)); 
        }

        #endregion

        #region XmlDAOLibrary Members

        /// <summary>
        /// Returns the cached author if present. Otherwise it returns null when the file does not
        /// exist, or parses the file, caches a non-null result and returns it.
        /// </summary>
        private IEDITABLE_AUTHOR DoGetAuthor(string sAuthorNumber)
        {
            if (this._mapAuthorsCache.Contains(sAuthorNumber))
            {
                return this._mapAuthorsCache.GetItem(sAuthorNumber);
            }
            // A missing file returns null without touching the cache, so a file created later is
            // found on the next call.
            string sAuthorFile = this.GetAuthorLocationFile(sAuthorNumber);
            if (!File.Exists(sAuthorFile))
                return null;
            XmlAuthor objAuthor = this.DoGetAuthorFromFile(sAuthorFile);

            // A file that fails to parse is not cached, so each later call tries to read it again.
            if (objAuthor == null)
                return null;
            this._mapAuthorsCache.Update(sAuthorNumber, objAuthor);
            return objAuthor;
        }

        #region XmlDAOLibrary Helpers

        /// <summary>
        /// Parses one author file into an XmlAuthor for the current location. It returns null when
        /// no author element exists or when any exception is thrown; the exception is logged.
        /// </summary>
        private XmlAuthor DoGetAuthorFromFile(string sAuthorFile)
        {
            try
            {
                XmlDocument objXmlDoc = new XmlDocument();
                // With no resolver, Load does not fetch external resources such as DTDs referenced
                // by the file.
                objXmlDoc.XmlResolver = null;
                objXmlDoc.Load(sAuthorFile);
                // GetElementsByTagName searches the whole document, so the first author element at
                // any depth is used and any others are ignored.
                XmlNodeList objNodes = objXmlDoc.GetElementsByTagName(CONST_S_ROOT_TAG_AUTHOR);
                if (objNodes.Count > 0)
                {
                    XmlNode objAuthorNode = objNodes[0];
                    XmlAuthor objNewAuthor = new XmlAuthor(this._objLocation);
                    // Number and name are read with the required-attribute helper, while the
                    // attributes below use optional reads with empty-string or default-date
                    // fallbacks.
                    objNewAuthor.Number = AXmlDB.GetStringAttribute(objAuthorNode, CONST_S_ATT_NUMBER);
                    objNewAuthor.Name = AXmlDB.GetStringAttribute(objAuthorNode, CONST_S_ATT_NAME);
                    objNewAuthor.AutoCADDefaultHeightName = AXmlDB.GetOptionalStringAttribute(objAuthorNode, XmlDAOLibrary.CONST_S_ATT_AUTOCAD_DEFAULTHEIGHT_NAME, string.Empty);
                    objNewAuthor.RevitDefaultHeightName = AXmlDB.GetOptionalStringAttribute(objAuthorNode, XmlDAOLibrary.CONST_S_ATT_REVIT_DEFAULTHEIGHT_NAME, string.Empty);
                    objNewAuthor.ManufacturerCode = AXmlDB.GetOptionalStringAttribute(objAuthorNode, XmlDAOLibrary.CONST_S_ATT_MANUFACTURERCODE, string.Empty);
                    DateTime dtTimestamp = AXmlDB.GetOptionalDateTimeAttribute(objAuthorNode, CONST_S_ATT_TEXTURES_METADATA_DATE, XmlAuthor.CONST_DT_DEFAULT_DATE);
                    // The timestamp is set only when it is later than the default, so an absent
                    // attribute leaves the property as XmlAuthor's constructor set it.
                    if (dtTimestamp > XmlAuthor.CONST_DT_DEFAULT_DATE)
                        objNewAuthor.TexturesMetadataDateUTC = dtTimestamp;

                    #region Author Unit Type
                    string sAngleUnitType = AXmlDB.GetOptionalStringAttribute(objAuthorNode, XmlDAOLibrary.CONST_S_ATT_ANGLE_UNIT, string.Empty);
                    // Enum.IsDefined with a string matches constant names exactly and
                    // case-sensitively. An empty string, a number such as "1" or a differently
                    // cased name leaves AngleUnit unchanged.
                    if (Enum.IsDefined(typeof(AngleUnitType), sAngleUnitType))
                    {
                        objNewAuthor.AngleUnit = (AngleUnitType)Enum.Parse(typeof(AngleUnitType), sAngleUnitType);
                    }
                    string sScaleUnitType = AXmlDB.GetOptionalStringAttribute(objAuthorNode, XmlDAOLibrary.CONST_S_ATT_LENGTH_UNIT, string.Empty);
                    // Same rule for the length unit: only an exact ScaleUnitType name changes
                    // ScaleUnit.
                    if (Enum.IsDefined(typeof(ScaleUnitType), sScaleUnitType))
                    {
                        objNewAuthor.ScaleUnit = (ScaleUnitType)Enum.Parse(typeof(ScaleUnitType), sScaleUnitType);
                    }
                    #endregion
                    #region Author Extended props
                    // SelectSingleNode with a bare name looks only at direct children of the
                    // author element.
                    XmlNode objExtPropsNode = objAuthorNode.SelectSingleNode(CONST_S_TAG_GENERIC_EXTENDED_PROPERTIES);
                    if (objExtPropsNode != null)
                    {
                        //Iterate thru all the generic extended props.
                        foreach (XmlNode objExtPropItemNode in objExtPropsNode.ChildNodes)
                        {
                            //get the type and identifier attributes.
                            if (objExtPropItemNode.Attributes[CONST_S_ATT_PROP_TYPE] != null && objExtPropItemNode.Attributes[CONST_S_ATT_PROP_IDENTIFIER] != null)
                            {
                                // The type is matched against ExtendedPropertyType names ignoring
                                // case, so "integer" selects the Integer branch. A type matching
                                // no branch adds nothing.
                                string sPropTypeValue = objExtPropItemNode.Attributes[CONST_S_ATT_PROP_TYPE].Value;
                                string sPropID = objExtPropItemNode.Attributes[CONST_S_ATT_PROP_IDENTIFIER].Value;
                                // A missing value attribute becomes an empty string, which the
                                // numeric and boolean branches turn into 0, 0.0 or false.
                                string sValue = objExtPropItemNode.Attributes[CONST_S_ATT_PROP_VALUE] != null ? objExtPropItemNode.Attributes[CONST_S_ATT_PROP_VALUE].Value : string.Empty;

                                if (sPropTypeValue.Equals(ExtendedPropertyType.Integer.ToString(), StringComparison.InvariantCultureIgnoreCase))
                                {
                                    int iValue = 0;
                                    // TryParse leaves iValue at 0 when the text is not an integer,
                                    // such as "1.5" or "abc", so the property is still created
                                    // with 0.
                                    int.TryParse(sValue, out iValue);
                                    objNewAuthor.GenericExtendedProperties.CreateExtendedProperty(sPropID, iValue);
                                }
                                else if (sPropTypeValue.Equals(ExtendedPropertyType.Boolean.ToString(), StringComparison.InvariantCultureIgnoreCase))
                                {
                                    bool bValue = false;
                                    // bool.TryParse accepts "true" or "false" in any case;
                                    // anything else, including "1", yields false.
                                    bool.TryParse(sValue, out bValue);
                                    objNewAuthor.GenericExtendedProperties.CreateExtendedProperty(sPropID, bValue);
                                }
                                else if (sPropTypeValue.Equals(ExtendedPropertyType.Text.ToString(), StringComparison.InvariantCultureIgnoreCase))
                                {
                                    objNewAuthor.GenericExtendedProperties.CreateExtendedProperty(sPropID, sValue);
                                }
                                else if (sPropTypeValue.Equals(ExtendedPropertyType.Float.ToString(), StringComparison.InvariantCultureIgnoreCase))
                                {
                                    double dValue = 0.0;
                                    // Read with the invariant culture the value is written in, so
                                    // "1.5" parses the same whatever the machine's settings.
                                    double.TryParse(sValue, NumberStyles.Float, CultureInfo.InvariantCulture, out dValue);
                                    objNewAuthor.GenericExtendedProperties.CreateExtendedProperty(sPropID, dValue);
                                }
                                else if (sPropTypeValue.Equals(ExtendedPropertyType.GenericProperty.ToString(), StringComparison.InvariantCultureIgnoreCase))
                                {
                                    // A GenericProperty item needs all six attributes read here
                                    // (category, defaultValue, defaultValueIndex, isOnlySuggested,
                                    // name, order). If one is absent, the Value access throws, so
                                    // the whole author load goes to the catch block and returns
                                    // null.
                                    GENERIC_PROPERTY oNewExternalProperty = new GENERIC_PROPERTY();
                                    oNewExternalProperty.Category = objExtPropItemNode.Attributes[XmlDAOLibrary.CONST_S_ATT_PROP_CATEGORY].Value;
                                    oNewExternalProperty.DefaultValue = objExtPropItemNode.Attributes[XmlDAOLibrary.CONST_S_ATT_PROP_DEFAULT_VALUE].Value;
                                    oNewExternalProperty.ID = sPropID;
                                    int iDefaultValueIndex = 0;
                                    // A non-numeric defaultValueIndex gives index 0; a non-boolean
                                    // isOnlySuggested gives false.
                                    int.TryParse(objExtPropItemNode.Attributes[XmlDAOLibrary.CONST_S_ATT_PROP_DEFAULT_VALUE_INDEX].Value, out iDefaultValueIndex);
                                    oNewExternalProperty.DefaultValueIndex = iDefaultValueIndex;
                                    bool isOnlySuggested = false;
                                    bool.TryParse(objExtPropItemNode.Attributes[CONST_S_ATT_PROP_IS_ONLY_SUGGESTED].Value, out isOnlySuggested);
                                    oNewExternalProperty.IsOnlySuggested = isOnlySuggested;
                                    oNewExternalProperty.Name = objExtPropItemNode.Attributes[XmlDAOLibrary.CONST_S_ATT_PROP_NAME].Value;
                                    oNewExternalProperty.Order = objExtPropItemNode.Attributes[XmlDAOLibrary.CONST_S_ATT_PROP_ORDER].Value;

                                    // The first child element is taken as the suggested values
                                    // list without checking its name. Each of its children becomes
                                    // one value.
                                    if (objExtPropItemNode.FirstChild != null)
                                    {
                                        XmlNode objSuggestedValuesNode = objExtPropItemNode.FirstChild;
                                        if (objSuggestedValuesNode.FirstChild != null)
                                        {
                                            foreach (XmlNode objOnePropertyNode in objSuggestedValuesNode.ChildNodes)
                                            {
                                                IGENERIC_VALUE oValue = new Generic_Value();
                                                // Each suggested value element must carry value,
                                                // mask and group attributes, under the same
                                                // all-or-fail rule as the property attributes.
                                                oValue.Value = objOnePropertyNode.Attributes[CONST_S_ATT_PROP_VALUE].Value;
                                                oValue.Mask = objOnePropertyNode.Attributes[CONST_S_ATT_PROP_MASK].Value;
                                                oValue.Group = objOnePropertyNode.Attributes[CONST_S_ATT_PROP_GROUP].Value;
                                                oNewExternalProperty.Values.Add(oValue);
                                            }
                                        }
                                    }
                                    //Insert the new property into the list.
                                    objNewAuthor.GenericExtendedProperties.CreateExtendedProperty(sPropID, oNewExternalProperty);
                                }
                            }
                        }
                    }
                    #endregion
                    return objNewAuthor;
                }
            }
            catch (Exception objEx)
            {
                // The file path is logged before the exception details, so the log names the file
                // that failed; the method then returns null.
                ServiceLoggerAncestor.TryLogMessage(string.Format("*** ERROR trying to load the author from  the file ({0}). See details below.", sAuthorFile));
                ServiceLoggerAncestor.TryLogError(objEx);
            }
            // Reached both after a caught exception and when the document has no author element.
            return null;
        }


        #endregion

        #endregion

    }
}
