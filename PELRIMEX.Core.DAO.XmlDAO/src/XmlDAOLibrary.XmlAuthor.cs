/*
 * Gives the library data-access object its per-library XML storage and several of its loading
 * operations. LibraryDBManager bundles, for one library, the readers over the main library file,
 * the split product files and the families and tags files, plus bounded caches of products and
 * classifications. Resource finish options and typicals are read from per-resource folders and
 * kept on a cached XMLLibraryResource keyed by author, library and resource number, so later calls
 * can copy them from memory. XmlAuthor and its nested manager hold an author's fields and its
 * extended properties grouped by category, which the LoadExtendedProperties overloads fill.
 * CompareLibrary reads a library under another root with caching off and diffs its products and
 * graphics files against the current library.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Enums;
using PELRIMEX.Core.Services;
using PELRIMEX.Core.Utils;
using PELRIMEX.Core.Utils.IOLongPaths;
using PELRIMEX.Core.Requirements;
using System.IO;

namespace PELRIMEX.Core.DAO.XmlDAO
{
    /// <summary>
    /// This class extends AXMLLocationAwareDAO as an access path of data for Library business logic, it allows to operate with the Library
    /// given its business representation as an entity
    /// </summary>
    public partial class XmlDAOLibrary : AXMLLocationAwareDAO, ILibraryDAO, R_RALMETEC2013_0010, R_RALMETEC2013_0011, R_RALMETEC2013_0035, R_RALMETEC2013_0038, PELRIMEX.Requirements.R0014
    {
        #region Constants

        /// <summary>
        /// This constant stores the default categories for Generic Extended Properties
        /// </summary>
        private static readonly string[] CONST_ARR_GENERIC_EXTENDED_PROPERTIES_ATTRIBUTES = new string[] {
            "identifier", "value", "type", "isOnlySuggested", "name", 
            "category", "order", "defaultValue", "defaultValueIndex" };

        #endregion

        /// <summary>
        /// Synchronizes the creation of the extended properties lists
        /// </summary>
        private static object _objLocker = new object();

        #region Managers

        /// <summary>
        /// This class manages the exploration of the Library XML file (without depth traversal), it allows to
        /// read or modify values over it.
        /// </summary>
        protected class LibraryDBManager
        {
            #region Private Members
            /// <summary>
            /// Top-level view of the main library file: the root element and its class elements
            /// only, keyed by their number attribute.
            /// </summary>
            private SingleTreeLevelXmlDB _objLibraryDB;
            /// <summary>
            /// Second reader over the same main file that also descends into each class's generic
            /// extended properties.
            /// </summary>
            private SingleMultiLevelXmlDB _objMultiLevelLibraryDB;
            
            /// <summary>
            /// Bounded cache of classifications keyed by their Number, filled only through
            /// SetClassificationCache.
            /// </summary>
            private CacheManager<string, IEDITABLE_PRODUCT_CLASSIFICATION> _objClassificationsCacheManager;
            
            private SingleDepthXmlDB _objTagsDB;
            private SingleDepthXmlDB _objFamiliesDB;
            
            /// <summary>
            /// Product elements spread over several files in the library's "products" folder, each
            /// product keyed by its "pn" attribute.
            /// </summary>
            private SplittedSingleDepthXmlDB _objProductsDB;
            /// <summary>
            /// Bounded cache of products keyed by PartNumber; this manager never fills it by
            /// itself, so callers go through SetProductCache and GetProductFromCache.
            /// </summary>
            private CacheManager<string, IEDITABLE_PRODUCT> _objProductsCacheManager;
	        #endregion

            #region Constructor

            /// <summary>
            /// sLibraryCommonRoot is the folder holding the products, families and tags data, and
            /// sLibraryMainFile is opened by two readers. bCacheDisabled switches both caches off
            /// right after they are built, as CompareLibrary does for its temporary manager.
            /// </summary>
            internal LibraryDBManager(string sLibraryCommonRoot, string sLibraryMainFile, bool bCacheDisabled)
            {
                // Tag hierarchy read here: the library root, then class keyed by number, then a
                // generic extended properties container, then generic extended property elements
                // carrying the nine attributes declared at the top of the class.
                _objMultiLevelLibraryDB = new SingleMultiLevelXmlDB(sLibraryMainFile, CONST_S_ROOT_TAG_LIBRARY, 
                    new XmlTagType("class", CONST_S_ATT_NUMBER),
                    new XmlTagType(CONST_S_TAG_GENERIC_EXTENDED_PROPERTIES),
                    new XmlTagType(CONST_S_TAG_GENERIC_EXTENDED_PROPERTY, CONST_ARR_GENERIC_EXTENDED_PROPERTIES_ATTRIBUTES));
                
                _objLibraryDB = new SingleTreeLevelXmlDB(sLibraryMainFile, CONST_S_ROOT_TAG_LIBRARY, new XmlTagType("class", CONST_S_ATT_NUMBER));

                // Product files live under <common root>/products and are named by
                // CONST_S_PRODUCTS_FILENAME_FORMAT, with root "products", item "product" and key
                // "pn". CompareLibrary relies on this same layout when it hands the files to
                // XMLComparer.
                _objProductsDB = new SplittedSingleDepthXmlDB(System.IO.Path.Combine(sLibraryCommonRoot, "products"),
                    CONST_S_PRODUCTS_FILENAME_FORMAT, 2,
                    "products", "product", "pn");

                _objClassificationsCacheManager = new CacheManager<string, IEDITABLE_PRODUCT_CLASSIFICATION>(CONST_I_PRODUCT_CLASSIFICATIONS_CACHE_MAX_ITEMS);
                _objProductsCacheManager = new CacheManager<string, IEDITABLE_PRODUCT>(CONST_I_PRODUCTS_CACHE_MAX_ITEMS);

                // The caches are always built, even when disabled, so the cache methods below
                // never meet a null manager and EnableCaching can turn them on later.
                if (bCacheDisabled)
                {
                    _objClassificationsCacheManager.DisableCaching();
                    _objProductsCacheManager.DisableCaching();
                }

                // Families are keyed by their GUID attribute and tags by their name attribute,
                // each in a single file under the common root.
                _objFamiliesDB = new SingleDepthXmlDB(System.IO.Path.Combine(sLibraryCommonRoot, CONST_S_FAMILIES_XML_FILENAME),
                    CONST_S_FAMILIES_ROOT_TAG, CONST_S_FAMILY_TAG, CONST_S_FAMILY_ATTR_GUID);
                _objTagsDB = new SingleDepthXmlDB(System.IO.Path.Combine(sLibraryCommonRoot, CONST_S_TAGS_XML_FILENAME),
                    CONST_S_TAGS_ROOT_TAG, CONST_S_TAG_TAG, new string[] { "name" });
            }
            #endregion
            
            #region Public Methods

            #region Caching Use
            /// <summary>
            /// These are thin pass-throughs to the two caches. Product entries are stored under
            /// PartNumber and classification entries under Number, so every lookup must use those
            /// same values.
            /// </summary>
            public bool ContainsProductOnCache(string sPartNumber)
            {
              return   _objProductsCacheManager.Contains(sPartNumber);
            }

            public bool ContainsClassificationOnCache(string sClassificationNumber)
            {
              return _objClassificationsCacheManager.Contains(sClassificationNumber);
            }

            public void RemoveProductFromCache(string sPartNumber)
            {
                _objProductsCacheManager.Remove(sPartNumber);
            }

            public void RemoveClassificationFromCache(string sClassificationNumber)
            {
                _objClassificationsCacheManager.Remove(sClassificationNumber);
            }

            public IEDITABLE_PRODUCT GetProductFromCache(string sPartNumber)
            {
                return _objProductsCacheManager.GetItem(sPartNumber);
            }

            public IEDITABLE_PRODUCT_CLASSIFICATION GetClassificationFromCache(string sClassificationNumber)
            {
                return _objClassificationsCacheManager.GetItem(sClassificationNumber);
            }

            /// <summary>
            /// Stores objProduct under its PartNumber; because PartNumber is read first, a null
            /// product throws before the cache is touched.
            /// </summary>
            public void SetProductCache(IEDITABLE_PRODUCT objProduct)
            {
                _objProductsCacheManager.Update(objProduct.PartNumber, objProduct);
            }

            public void SetClassificationCache(IEDITABLE_PRODUCT_CLASSIFICATION objClassification)
            {
                _objClassificationsCacheManager.Update(objClassification.Number, objClassification);
            }

            /// <summary>
            /// Turns both caches off together, so the product and classification caches never end
            /// up in different states through this manager.
            /// </summary>
            public void DisableCaching()
            {
                _objClassificationsCacheManager.DisableCaching();
                _objProductsCacheManager.DisableCaching();
            }

            public void EnableCaching()
            {
                _objClassificationsCacheManager.EnableCaching();
                _objProductsCacheManager.EnableCaching();
            }
            #endregion
        #endregion
            #region Properties
            /// <summary>
            /// These properties let XmlDAOLibrary's other methods read and write the library's XML
            /// directly; CompareLibrary also uses ProductsDB to list its files.
            /// </summary>
            public SingleTreeLevelXmlDB LibraryDB
            {
                get { return _objLibraryDB; }
            }
            
            public SingleMultiLevelXmlDB MultiLevelLibraryDB
            {
                get { return _objMultiLevelLibraryDB; }
            }
            public SplittedSingleDepthXmlDB ProductsDB
            {
                get { return _objProductsDB; }
            }

        
            /// <summary>
            /// Families and tags are exposed only through the IXmlDB interface, not as their
            /// concrete reader type.
            /// </summary>
            public IXmlDB FamiliesDB
            {
                get { return _objFamiliesDB; }
            }

            public IXmlDB TagsDB
            {
                get { return _objTagsDB; }
            }
            #endregion
        }

        #endregion

        /// <summary>
        /// Loads the finish options of a library resource from its XML files, using the resource cache when possible
        /// </summary>
        public void LoadLibraryResourceFinishOptions(IList<IEDITABLE_LIBRARY_RESOURCE_FINISH_OPTION> lstLibraryResourceFinishOptions, 
            IEDITABLE_LIBRARY_RESOURCE objLibraryResource)
        {
            //id splits: ResourceAuthorID_ResourceLibraryID_ResourceManufacturerPartNumber
            string sResourceKey = string.Format("{0}_{1}_{2}", objLibraryResource.Library.Author.Number, objLibraryResource.Library.Number, objLibraryResource.Number);

            // Stays null unless a cached entry of type XMLLibraryResource is found; a cached
            // resource with no finish options falls through and is refilled from disk.
            XMLLibraryResource objXmlLibraryResource = null;

            if (_mapLibraryResourcesCache.Contains(sResourceKey))
            {
                objXmlLibraryResource = _mapLibraryResourcesCache.GetItem(sResourceKey) as XMLLibraryResource;
                // A cached resource whose list is empty counts as not loaded, so a resource
                // without any finish options rereads its folder on every call.
                if (objXmlLibraryResource != null && objXmlLibraryResource.ResourceFinishOptions.Count > 0)
                {
                    // Cached items are appended to the caller's list, which is not cleared first.
                    objXmlLibraryResource.ResourceFinishOptions.ForEach(objResourceItem =>
                    {
                        lstLibraryResourceFinishOptions.Add(objResourceItem);
                    });
                    return;
                }
            }

            // A bare XMLLibraryResource, carrying only library, locality, title and number, is
            // cached before any file is read. The key is therefore present afterwards even when
            // the folder turns out to be missing.
            if (objXmlLibraryResource == null)
            {
                objXmlLibraryResource = new XMLLibraryResource(objLibraryResource.Library, objLibraryResource.IsLocal);
                objXmlLibraryResource.Title = objLibraryResource.Title;
                objXmlLibraryResource.Number = objLibraryResource.Number;

                _mapLibraryResourcesCache.Update(sResourceKey, objXmlLibraryResource);
            }

            // The finish options live in a fixed subfolder of the resource's own folder.
            string libraryResourceFolder = GetLibraryResourceFolder(objLibraryResource);

            libraryResourceFolder = ZlpPathHelper.Combine(libraryResourceFolder, CONST_S_LIBRARY_RESOURCES_FINISH_OPTIONS_FOLDER);

            // With no folder there are no options: the caller's list is left as it was and the
            // cached resource's list stays empty.
            if (!ZlpIOHelper.DirectoryExists(libraryResourceFolder))
                return;

            #region Each xml in the library returned
            // Finish option files are split the same way as product files: root "options", item
            // "option", keyed by "pn".
            SplittedSingleDepthXmlDB db = new SplittedSingleDepthXmlDB(libraryResourceFolder,
                CONST_S_FINISH_OPTIONS_FILENAME_FORMAT, 2, "options", "option", "pn");
            // Each option node becomes an XMLLibraryResourceFinishOption linked back to the cached
            // resource, built from its part number and description attributes.
            db.ExecuteOnAllNodes((objNode, lstParentReaders) =>
            {
                string sPartNumber = AXmlDB.GetStringAttribute(objNode, "pn");
                string sDescription = AXmlDB.GetStringAttribute(objNode, CONST_S_ATT_DESCRIPTION);

                XMLLibraryResourceFinishOption objLibraryResourceFinishOption = new XMLLibraryResourceFinishOption(objXmlLibraryResource, sPartNumber, sDescription);

                lstLibraryResourceFinishOptions.Add(objLibraryResourceFinishOption);
            });
            #endregion

            // The cached resource receives everything now in the caller's list, so the next call
            // with this key returns these items from memory.
            objXmlLibraryResource.ResourceFinishOptions.AddRange(lstLibraryResourceFinishOptions);
        }

        /// <summary>
        /// Loads the typicals of a library resource from its XML files, using the resource cache when possible
        /// </summary>
        public void LoadLibraryResourceTypicals(IList<IEDITABLE_LIBRARY_RESOURCE_TYPICAL> lstLibraryResourceTypicals, 
            IEDITABLE_LIBRARY_RESOURCE objLibraryResource)
        {
            //id splits: ResourceAuthorID_ResourceLibraryID_ResourceManufacturerPartNumber
            string sResourceKey = string.Format("{0}_{1}_{2}", objLibraryResource.Library.Author.Number, objLibraryResource.Library.Number, objLibraryResource.Number);

            // Uses the same key as the finish options, so one cached XMLLibraryResource can hold
            // both the finish options list and the typicals list.
            XMLLibraryResource objXmlLibraryResource = null;

            if (_mapLibraryResourcesCache.Contains(sResourceKey))
            {
                objXmlLibraryResource = _mapLibraryResourcesCache.GetItem(sResourceKey) as XMLLibraryResource;
                // As with finish options, an empty typicals list counts as not loaded and sends
                // the call on to read the disk.
                if (objXmlLibraryResource != null && objXmlLibraryResource.ResourceTypicals.Count > 0)
                {
                    objXmlLibraryResource.ResourceTypicals.ForEach(objResourceItem =>
                    {
                        lstLibraryResourceTypicals.Add(objResourceItem);
                    });
                    return;
                }
            }

            if (objXmlLibraryResource == null)
            {
                objXmlLibraryResource = new XMLLibraryResource(objLibraryResource.Library, objLibraryResource.IsLocal);
                objXmlLibraryResource.Title = objLibraryResource.Title;
                objXmlLibraryResource.Number = objLibraryResource.Number;

                _mapLibraryResourcesCache.Update(sResourceKey, objXmlLibraryResource);
            }

            string libraryResourceFolder = GetLibraryResourceFolder(objLibraryResource);

            // Typicals sit in a "Typicals" subfolder of the resource folder.
            libraryResourceFolder = ZlpPathHelper.Combine(libraryResourceFolder, "Typicals");

            if (!ZlpIOHelper.DirectoryExists(libraryResourceFolder))
                return;

            #region Each xml in the library returned
            // Typical files reuse the "options" and "option" element names but are keyed by the
            // typical number attribute instead of "pn".
            SplittedSingleDepthXmlDB db = new SplittedSingleDepthXmlDB(libraryResourceFolder,
                CONST_S_TYPICALS_FILENAME_FORMAT, 2, "options", "option", CONST_S_ATT_TYPICALNUMBER);
            db.ExecuteOnAllNodes((objNode, lstParentReaders) =>
            {
                string sTypicalNumber = AXmlDB.GetStringAttribute(objNode, CONST_S_ATT_TYPICALNUMBER);
                string sDescription = AXmlDB.GetStringAttribute(objNode, CONST_S_ATT_DESCRIPTION);

                XMLLibraryResourceTypical objLibraryResourceMetadataTypical = new XMLLibraryResourceTypical(objXmlLibraryResource, sTypicalNumber, sDescription);

                lstLibraryResourceTypicals.Add(objLibraryResourceMetadataTypical);
            });
            #endregion

            // Caches the loaded typicals on the resource so that later calls with the same key
            // skip the disk.
            objXmlLibraryResource.ResourceTypicals.AddRange(lstLibraryResourceTypicals);
        }

        #region ILibraryDAO Methods

        #region XMLAuthor
        
        private partial class XmlAuthor : IEDITABLE_AUTHOR, R_RALMETEC2013_0010
        {
            #region Private Members
            private ILOCATION _objLocation;
            private string _sNumber;
            private string _sName;
            private string _sManufacturerCode;
            private string _sAutoCADDefaultHeightName;
            private string _sRevitDefaultHeightName;
            private AngleUnitType _enAngleUnit;
            private ScaleUnitType _enScalehUnit;
            private IEDITABLE_AUTHOR_EXTENDED_PROPERTIES_MANAGER _objExtendedProperties;
            private IGENERIC_EXTENDED_PROPERTIES_MANAGER _objGenericExtendedProperties;

            /// <summary>
            /// Sentinel meaning no textures: ContainsTextures is true only once
            /// TexturesMetadataDateUTC holds a different moment.
            /// </summary>
            public static readonly DateTime CONST_DT_DEFAULT_DATE = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            private DateTime _dtTexturesMetadataDateUTC = CONST_DT_DEFAULT_DATE;
            #endregion

            #region Constructors
            /// <summary>
            /// Number, name, manufacturer code and both height names start null, while the units
            /// default to degrees and millimeters.
            /// </summary>
            public XmlAuthor(ILOCATION objLocation)
            {
                _objLocation = objLocation;
                _enAngleUnit = AngleUnitType.Degrees;
                _enScalehUnit =  ScaleUnitType.Millimeters;

                // Each author owns its own extended properties manager, which points back at the
                // author through its Author property.
                _objExtendedProperties = new XmlAuthor.XMLExtendedPropertiesManager(this);

                // The generic manager starts empty and can be swapped out through the
                // GenericExtendedProperties setter.
                _objGenericExtendedProperties = new GENERIC_EXTENDED_PROPERTIES_MANAGER();
            }

            public XmlAuthor(ILOCATION objLocation, string sNumber, string sName, string sManufacturerCode, ScaleUnitType objScaleUnit, AngleUnitType objAngleUnit)
            {
                _objLocation = objLocation;
                _sNumber = sNumber;
                _sName = sName;
                _sManufacturerCode = sManufacturerCode;
                _enAngleUnit = objAngleUnit;
                _enScalehUnit = objScaleUnit;

                _objExtendedProperties = new XmlAuthor.XMLExtendedPropertiesManager(this);

                _objGenericExtendedProperties = new GENERIC_EXTENDED_PROPERTIES_MANAGER();
            }
            #endregion

            #region Properties
            public ILOCATION Location
            {
                get { return _objLocation; }
            }

            public string Number
            {
                get
                {
                    return _sNumber;
                }
                set
                {
                    _sNumber = value; 
                }
            }

            public string Name
            {
                get { return _sName; }
                set { _sName = value; }
            }

            public string AutoCADDefaultHeightName
            {
                get { return _sAutoCADDefaultHeightName; }
                set { _sAutoCADDefaultHeightName = value; }
            }

            public string RevitDefaultHeightName
            {
                get { return _sRevitDefaultHeightName; }
                set { _sRevitDefaultHeightName = value; }
            }

            public string ManufacturerCode
            {
                get { return _sManufacturerCode; }
                set { _sManufacturerCode = value; }
            }

            public AngleUnitType AngleUnit
            {
                get { return _enAngleUnit; }
                set { _enAngleUnit = value; }
            }

            public ScaleUnitType ScaleUnit
            {
                get { return _enScalehUnit; }
                set { _enScalehUnit = value; }
            }

            public bool ContainsTextures
            {
                get
                {
                    // Example: the default 1900-01-01 00:00 UTC gives false, and after any other
                    // date has been set it gives true. The comparison itself is left to
                    // DateTimeUtils.IsSameDateTime.
                    return !DateTimeUtils.IsSameDateTime(_dtTexturesMetadataDateUTC, CONST_DT_DEFAULT_DATE);
                }
            }

            public DateTime TexturesMetadataDateUTC
            {
                get { return _dtTexturesMetadataDateUTC; }
                set
                {
                    // Stored in UTC. ToUniversalTime treats a value of Unspecified kind as local
                    // time and leaves a Utc value as it is.
                    _dtTexturesMetadataDateUTC = value.ToUniversalTime();
                }
            }

            /// <summary>
            /// The explicit interface member returns the same manager object as the public
            /// ExtendedProperties property.
            /// </summary>
            IAUTHOR_EXTENDED_PROPERTIES_MANAGER IAUTHOR.ExtendedProperties
            {
                get { return _objExtendedProperties; }
            }

            public IEDITABLE_AUTHOR_EXTENDED_PROPERTIES_MANAGER ExtendedProperties
            {
                get { return _objExtendedProperties; }
            }

            public IGENERIC_EXTENDED_PROPERTIES_MANAGER GenericExtendedProperties
            {
                get { return _objGenericExtendedProperties; }
                set { _objGenericExtendedProperties = value; }
            }
            #endregion

            #region XMLExtendedPropertiesManager
            private partial class XMLExtendedPropertiesManager : IEDITABLE_AUTHOR_EXTENDED_PROPERTIES_MANAGER
            {
                #region Private Properties
                private XmlDAOLibrary.XmlAuthor _objAuthor;

                /// <summary>
                /// Properties are grouped by category identifier, compared ignoring case, so
                /// "Doors" and "doors" share one list.
                /// </summary>
                private Dictionary<string, List<IEXTENDED_PROPERTY>> _mapExtendedPropertiesByCategory;
                #endregion

                #region Constructor
                public XMLExtendedPropertiesManager(XmlDAOLibrary.XmlAuthor objAuthor)
                {
                    _objAuthor = objAuthor;

                    _mapExtendedPropertiesByCategory = new Dictionary<string, List<IEXTENDED_PROPERTY>>(StringComparer.InvariantCultureIgnoreCase);
                }
                #endregion

                #region Private Methods
                /// <summary>
                /// Returns a read-only view over the live list, or null rather than an empty
                /// collection when nothing was added for the category.
                /// </summary>
                private ReadOnlyCollection<IEXTENDED_PROPERTY> GetExtendedProperties(string sCategoryIdentifier)
                {
                    if (_mapExtendedPropertiesByCategory.ContainsKey(sCategoryIdentifier))
                        return _mapExtendedPropertiesByCategory[sCategoryIdentifier].AsReadOnly();

                    return null;
                }
                #endregion

                #region Implementation of IEDITABLE_AUTHOR_EXTENDED_PROPERTIES_MANAGER
                public IAUTHOR Author
                {
                    get { return _objAuthor; }
                }

                public bool AddExtendedProperty(IEDITABLE_EXTENDED_PROPERTY objExtendedProperty)
                {
                    if (objExtendedProperty == null)
                        return false;

                    // The list key is the owner's identifier, which must match the
                    // Category.Identifier used by lookups for the property to be found later.
                    string sProductClassIdentifier = objExtendedProperty.Owner.Identifier;

                    if (!_mapExtendedPropertiesByCategory.ContainsKey(sProductClassIdentifier))
                    {
                        // The lock is the class-wide static _objLocker, shared by every author's
                        // manager, and it guards only the creation of the list.
                        lock (XmlDAOLibrary._objLocker)
                        {
                            _mapExtendedPropertiesByCategory[sProductClassIdentifier] = new List<IEXTENDED_PROPERTY>();
                        }
                    }
                    List<IEXTENDED_PROPERTY> lstExtendedProperties = _mapExtendedPropertiesByCategory[sProductClassIdentifier];

                    // A property whose Identifier equals one already in the category, by
                    // String.Equals (ordinal, case-sensitive), is rejected with false and the
                    // stored instance stays.
                    if (lstExtendedProperties.FirstOrDefault(objItem => objItem.Identifier.Equals(objExtendedProperty.Identifier)) == null)
                    {
                        lstExtendedProperties.Add(objExtendedProperty);
                        return true;
                    }
                    return false;
                }

                public void RemoveExtendedProperty(IEDITABLE_EXTENDED_PROPERTY objExtendedProperty)
                {
                    if (objExtendedProperty == null)
                        return;

                    // Looks up the stored instance with case-insensitive matching and removes that
                    // instance, so a different object with the same identifier still removes the
                    // stored property.
                    IEDITABLE_EXTENDED_PROPERTY objExistingExtendedProperty = GetExtendedProperty(objExtendedProperty.Owner, objExtendedProperty.Identifier);

                    // Also returns here when the stored item is not an
                    // IEDITABLE_EXTENDED_PROPERTY, because GetExtendedProperty yields null in that
                    // case.
                    if (objExistingExtendedProperty == null)
                        return;

                    _mapExtendedPropertiesByCategory[objExtendedProperty.Owner.Identifier].Remove(objExistingExtendedProperty);
                }

                /// <summary>
                /// Drops every category together with its list, so a later indexer call returns
                /// null for all categories.
                /// </summary>
                public void Clear()
                {
                    _mapExtendedPropertiesByCategory.Clear();
                }

                /// <summary>
                /// Delegates by identifier, so objExtendedProperty must be non-null.
                /// </summary>
                public bool Contains(Category objCategory, IEXTENDED_PROPERTY objExtendedProperty)
                {
                    return Contains(objCategory, objExtendedProperty.Identifier);
                }

                /// <summary>
                /// An unknown category gives false; within a known one the identifier is matched
                /// ignoring case.
                /// </summary>
                public bool Contains(Category objCategory, string sExtendedPropertyIdentifier)
                {
                    if (!_mapExtendedPropertiesByCategory.ContainsKey(objCategory.Identifier))
                        return false;

                    IEXTENDED_PROPERTY objSelectedProperty =
                        _mapExtendedPropertiesByCategory[objCategory.Identifier]
                        .FirstOrDefault(objItem => objItem.Identifier.Equals(sExtendedPropertyIdentifier, StringComparison.InvariantCultureIgnoreCase));

                    return objSelectedProperty != null;
                }

                /// <summary>
                /// Returns the first match ignoring case, or null when the category or identifier
                /// is unknown or when the stored object is not editable.
                /// </summary>
                public IEDITABLE_EXTENDED_PROPERTY GetExtendedProperty(Category objCategory, string sExtendedPropertyIdentifier)
                {
                    if (!_mapExtendedPropertiesByCategory.ContainsKey(objCategory.Identifier))
                        return null;

                    IEXTENDED_PROPERTY objSelectedProperty =
                        _mapExtendedPropertiesByCategory[objCategory.Identifier]
                        .FirstOrDefault(objExtendedProperty => objExtendedProperty.Identifier.Equals(sExtendedPropertyIdentifier, StringComparison.InvariantCultureIgnoreCase));

                    return objSelectedProperty as IEDITABLE_EXTENDED_PROPERTY;
                }

                /// <summary>
                /// Read-only interface version: it runs the same search without the cast, so it can
                /// return items that the editable version reports as null.
                /// </summary>
                IEXTENDED_PROPERTY IAUTHOR_EXTENDED_PROPERTIES_MANAGER.GetExtendedProperty(Category objCategory, string sExtendedPropertyIdentifier)
                {
                    if (!_mapExtendedPropertiesByCategory.ContainsKey(objCategory.Identifier))
                        return null;

                    IEXTENDED_PROPERTY objSelectedProperty =
                        _mapExtendedPropertiesByCategory[objCategory.Identifier]
                        .FirstOrDefault(objExtendedProperty => objExtendedProperty.Identifier.Equals(sExtendedPropertyIdentifier, StringComparison.InvariantCultureIgnoreCase));

                    return objSelectedProperty;
                }
                #endregion

                #region Indexer
                /// <summary>
                /// Indexing by a category that has not been loaded gives null rather than an empty
                /// collection.
                /// </summary>
                public ReadOnlyCollection<IEXTENDED_PROPERTY> this[Category objCategoryIndexer]
                {
                    get { return GetExtendedProperties(objCategoryIndexer.Identifier); }
                }
                #endregion
                #endregion
            }
            #endregion
        }
        #endregion

        #region Caching

        /// Disables caching on every cache manager, including those of each library database.
        public override void DisableCaching()
        {
            // The class's own caches are switched first, then each library's DB manager; only
            // managers already held in _mapDBByLibraryNumber are reached.
            _mapAuthorsCache.DisableCaching();
            _mapLibrariesCache.DisableCaching();
            _mapFamiliesCache.DisableCaching();
            _mapLibraryResourcesCache.DisableCaching();

            foreach (LibraryDBManager objDBManager in _mapDBByLibraryNumber.Values)
            {
                objDBManager.DisableCaching();
            }
        }

        /// Enables caching on every cache manager, including those of each library database.
        public override void EnableCaching()
        {
            // Mirror of DisableCaching, in the same order.
            _mapAuthorsCache.EnableCaching();
            _mapLibrariesCache.EnableCaching();
            _mapFamiliesCache.EnableCaching();
            _mapLibraryResourcesCache.EnableCaching();

            foreach (LibraryDBManager objDBManager in _mapDBByLibraryNumber.Values)
            {
                objDBManager.EnableCaching();
            }
        }
        #endregion

        #region Extended Properties

        /// <summary>
        /// The string overloads convert the identifier with Category.FromIdentifier and forward to
        /// the Category overload.
        /// </summary>
        public void LoadExtendedProperties(IAUTHOR objAuthor, string sCategoryIdentifier)
        {
            Category objCategory = Category.FromIdentifier(sCategoryIdentifier);

            LoadExtendedProperties(objAuthor, objCategory);
        }

        public void LoadExtendedProperties(IAUTHOR objAuthor, Category objCategory)
        {
            // Null and read-only authors are ignored without error, because only an editable
            // author's manager can be filled.
            if (objAuthor == null || !(objAuthor is IEDITABLE_AUTHOR))
                return;

            DoReadExtendedPropertiesManager(objAuthor as IEDITABLE_AUTHOR, objCategory);
        }

        public void LoadExtendedProperties(ILIBRARY objLibrary, string sCategoryIdentifier)
        {
            Category objCategory = Category.FromIdentifier(sCategoryIdentifier);

            LoadExtendedProperties(objLibrary, objCategory);
        }

        public void LoadExtendedProperties(ILIBRARY objLibrary, Category objCategory)
        {
            // Same guard for libraries: null or read-only libraries are skipped.
            if (objLibrary == null || !(objLibrary is IEDITABLE_LIBRARY))
                return;

            DoReadExtendedPropertiesManager(objLibrary as IEDITABLE_LIBRARY, objCategory);
        }

        public void LoadExtendedProperties(IPRODUCT objProduct)
        {
            if (objProduct == null || !(objProduct is IEDITABLE_PRODUCT))
                return;

            // When the library has no extended properties yet, those for the product's category
            // are loaded first, so the library's manager is filled before the product's own
            // properties are read.
            if (!objProduct.Library.ExtendedProperties.HasExtendedProperties)
            {
                LoadExtendedProperties(objProduct.Library, objProduct.CategoryType);
            }

            DoReadExtendedPropertiesManager(objProduct as IEDITABLE_PRODUCT);
        }
        #endregion

        #region Comparer

        public ILibraryCompareResult CompareLibrary(ILIBRARY objLibrary, string sNewLibraryRootPath)
        {
            // Products in both file sets are matched by the "pn" attribute of their "product"
            // elements.
            XMLComparer objXMLComparer = new XMLComparer("product", "pn");
            string sLibraryDatabaseLocation = ServiceManager.GetCurrentLocationLibraryCommonPath(sNewLibraryRootPath);
            string sLibraryGraphicsLocation = ServiceManager.GetCurrentLocationLibraryGraphicsPath(sNewLibraryRootPath);

            // A separate DB manager over the new root, created with caching disabled and kept only
            // in this local, so reading it does not touch the current library's caches.
            LibraryDBManager objNewLibraryDBManager = new LibraryDBManager(sLibraryDatabaseLocation, GetCurrentLocationLibraryFile(sLibraryDatabaseLocation), true);

            // With a current library, the new product files are diffed against that library's
            // files; without one, the new files are only read.
            if (objLibrary != null)
                objXMLComparer.Compare(objNewLibraryDBManager.ProductsDB.GetAllDBFiles(), GetLibraryDB(objLibrary).ProductsDB.GetAllDBFiles());
            else
                objXMLComparer.ReadAllItems(objNewLibraryDBManager.ProductsDB.GetAllDBFiles());

            //Check if the library resources exist
            if (ZlpIOHelper.DirectoryExists(sLibraryGraphicsLocation))
            {
                //Compare resources with the current graphics only if a library was provided
                if (objLibrary != null)
                {
                    // If the current library's graphics folder does not exist, an empty array is
                    // compared instead, so a missing folder is not an error.
                    string sCurrLibraryGraphicsLocation = ServiceManager.GetCurrentLocationLibraryGraphicsPath(objLibrary);
                    FileComparer objFileComparer = new FileComparer();
                    // Directory.GetFiles without a search option lists only files directly in each
                    // folder, not in its subfolders.
                    objFileComparer.Compare(Directory.GetFiles(sLibraryGraphicsLocation), ZlpIOHelper.DirectoryExists(sCurrLibraryGraphicsLocation) ? Directory.GetFiles(sCurrLibraryGraphicsLocation) : new string[] { });

                    // Changed entries come from the existing files and new and removed ones from
                    // the comparer's dictionaries; each list is then reduced to file names by
                    // FileComparer.GetFilenames.
                    List<string> lstChangedFilePaths = FileComparer.GetChangedFilePaths(objFileComparer.ExistentFiles);
                    IList<string> lstNewResourceFiles = FileComparer.GetFilenames(objFileComparer.NewFiles.Values.ToArray());
                    IList<string> lstChangedResourceFiles = FileComparer.GetFilenames(lstChangedFilePaths.ToArray());
                    IList<string> lstRemovedResourceFiles = FileComparer.GetFilenames(objFileComparer.RemovedFiles.Values.ToArray());

                    return new LibraryCompareResult(objXMLComparer.NewItems, objXMLComparer.ChangedItems, objXMLComparer.RemovedItems, lstNewResourceFiles, lstChangedResourceFiles, lstRemovedResourceFiles);
                }
                else
                {
                    // Without a current library, every graphics file under the new root is
                    // reported as new, with empty changed and removed lists.
                    return new LibraryCompareResult(objXMLComparer.NewItems, objXMLComparer.ChangedItems, objXMLComparer.RemovedItems, FileComparer.GetFilenames(Directory.GetFiles(sLibraryGraphicsLocation)), new string[] { }, new string[] { });
                }
            }

            // Reached when the new root has no graphics folder, so the result carries only the
            // product differences.
            return new LibraryCompareResult(objXMLComparer.NewItems, objXMLComparer.ChangedItems, objXMLComparer.RemovedItems);
        }
        #endregion
    }
}
