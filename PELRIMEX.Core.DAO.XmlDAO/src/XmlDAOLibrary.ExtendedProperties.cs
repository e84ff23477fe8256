/*
 * Holds the in-memory, editable model of extended properties grouped by category, along with the
 * property objects themselves, the library item that owns them and a library resource. A library's
 * manager keeps a case-insensitive map from category identifier to a list of properties. Author
 * properties enter that map as copies flagged as inherited, either one at a time through the
 * IEDITABLE_EXTENDED_PROPERTY overload of AddExtendedProperty or all together through
 * ReloadExtendedPropertiesFromAuthor, and RemoveExtendedProperty then refuses to remove them. Each
 * library item builds its own manager and exposes it through both the editable and the read-only
 * interface, so both views share one map. Lookups for an unknown category return null rather than
 * an empty collection.
 */
namespace PELRIMEX.Core.DAO.XmlDAO
{
    using PELRIMEX.Core.Entities;
    using PELRIMEX.Core.Requirements;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    public partial class XmlDAOLibrary : AXMLLocationAwareDAO, ILibraryDAO, R_RALMETEC2013_0035, R_RALMETEC2013_0038
    {
        #region Private classes
        private partial class XmlAuthor : IEDITABLE_AUTHOR, R_RALMETEC2013_0010
        {
            #region Private classes
            private partial class XMLExtendedPropertiesManager : IEDITABLE_AUTHOR_EXTENDED_PROPERTIES_MANAGER
            {
                /// <summary>
                /// Treats the name as a category identifier and passes it straight to
                /// GetExtendedProperties, so the result, including what comes back for an unknown
                /// category, is whatever that lookup returns.
                /// </summary>
                public ReadOnlyCollection<IEXTENDED_PROPERTY> this[string sCategoryName]
                {
                    get
                    {
                        return this.GetExtendedProperties(sCategoryName);
                    }
                }

                /// <summary>
                /// Counts the category entries of the map, not the properties inside them, so this
                /// reports whether any category is present rather than how many properties exist.
                /// </summary>
                public bool HasExtendedProperties
                {
                    get { return _mapExtendedPropertiesByCategory.Values.Count > 0; }
                }

                public ReadOnlyCollection<Category> CategoriesWithExtendedProperties
                {
                    get
                    {
                        // Rebuilds Category objects from the stored keys with
                        // Category.FromIdentifier, so callers get new instances rather than the
                        // ones used when the properties were added.
                        List<Category> lstResult = new List<Category>();
                        foreach (string sKey in _mapExtendedPropertiesByCategory.Keys)
                        {
                            lstResult.Add(Category.FromIdentifier(sKey));
                        }
                        return lstResult.AsReadOnly();
                    }
                }

                /// <summary>
                /// Returns true without change when the identifier already exists in the category.
                /// Otherwise it makes a blank property with an Unknown type and an empty default,
                /// and returns whatever AddExtendedProperty reports.
                /// </summary>
                public bool CreateExtendedProperty(Category objCategory, string sExtendedPropertyIdentifier)
                {
                    if (GetExtendedProperty(objCategory, sExtendedPropertyIdentifier) != null)
                    {
                        return true;
                    }
                    XMLExtendedProperty objProperty = new XMLExtendedProperty(objCategory, sExtendedPropertyIdentifier);
                    objProperty.Type = ExtendedPropertyType.Unknown;
                    // An empty string replaces the null default that the XMLExtendedProperty
                    // constructor leaves.
                    objProperty.DefaultValue = string.Empty;

                    return this.AddExtendedProperty(objProperty);
                }
            }
            #endregion

        }

        /// <summary>
        /// Holds the definition of one extended property. The owner category and identifier are
        /// fixed at construction, and every other setting can be changed afterwards.
        /// </summary>
        private class XMLExtendedProperty : IEDITABLE_EXTENDED_PROPERTY
        {
            #region Private members
            private Category _objOwner;
            private string _sIdentifier;

            private ExtendedPropertyType _enumType;
            private List<string> _lstListValues;
            private double _dMinLength;
            private double _dMaxLength;
            private string _sFormat;
            private string _sDefaultValue;
            #endregion

            #region Constructors
            /// <summary>
            /// Starts as an Unknown-type property with an empty value list, zero lengths, an empty
            /// format and a null default.
            /// </summary>
            public XMLExtendedProperty(Category objOwner, string sIdentifier)
            {
                _objOwner = objOwner;
                _sIdentifier = sIdentifier;
                _enumType = ExtendedPropertyType.Unknown;
                _lstListValues = new List<string>();
                _dMinLength = 0;
                _dMaxLength = 0;
                _sFormat = string.Empty;
                _sDefaultValue = null;
            }
            #endregion

            #region IEDITABLE_EXTENDED_PROPERTY Interface
            public Category Owner
            {
                get { return _objOwner; }
            }

            public string Identifier
            {
                get { return _sIdentifier; }
            }

            public ExtendedPropertyType Type
            {
                get { return _enumType; }
                set { _enumType = value; }
            }

            public ReadOnlyCollection<string> ListValues
            {
                get
                {
                    // Values stay in the private list when Type changes away from List. They are
                    // only hidden, and they show again if Type is set back to List. Non-list types
                    // get a fresh empty collection on every call.
                    if (this.Type != ExtendedPropertyType.List)
                    {
                        return new ReadOnlyCollection<string>(new List<string>());
                    }
                    return _lstListValues.AsReadOnly();
                }
            }

            /// <summary>
            /// Ignored unless Type is List, so Type must be set first. The list is re-sorted after
            /// every add with the default string comparer, and duplicates are kept: adding "b",
            /// "a", "b" gives a, b, b.
            /// </summary>
            public void AddListValue(string sListValue)
            {
                if (this.Type != ExtendedPropertyType.List)
                {
                    return;
                }
                this._lstListValues.Add(sListValue);
                _lstListValues.Sort();
            }

            /// <summary>
            /// Ignored unless Type is List. Only the first matching entry is removed, using
            /// ordinary case-sensitive string equality, so one of two duplicate values survives.
            /// </summary>
            public void RemoveListValue(string sValue)
            {
                if (this.Type != ExtendedPropertyType.List)
                {
                    return;
                }
                if (this._lstListValues.Contains(sValue))
                {
                    this._lstListValues.Remove(sValue);
                }
            }

            /// <summary>
            /// Nothing links MinLength to MaxLength. Both start at zero and accept any double.
            /// </summary>
            public double MinLength
            {
                get { return _dMinLength; }
                set { _dMinLength = value; }
            }

            public double MaxLength
            {
                get { return _dMaxLength; }
                set { _dMaxLength = value; }
            }

            public string Format
            {
                get { return _sFormat; }
                set { _sFormat = value; }
            }

            public string DefaultValue
            {
                get { return _sDefaultValue; }
                set { _sDefaultValue = value; }
            }
            #endregion
        }

        private class XMLLibraryItem : IEDITABLE_LIBRARY, PELRIMEX.Requirements.R0012, PELRIMEX.Requirements.R0013, R_RALMETEC2013_0010, R_RALMETEC2013_0011
        {
            #region Private classes
            /// <summary>
            /// Stores one library's extended properties. Category keys are compared with
            /// InvariantCultureIgnoreCase, so "Doors" and "DOORS" share one list, and each list
            /// keeps its properties in insertion order.
            /// </summary>
            private class XMLExtendedPropertiesManager : IEDITABLE_LIBRARY_EXTENDED_PROPERTIES_MANAGER, ILIBRARY_EXTENDED_PROPERTIES_MANAGER
            {
                /// <summary>
                /// Back-reference that Library returns and that ReloadExtendedPropertiesFromAuthor
                /// uses to reach the author.
                /// </summary>
                private XMLLibraryItem _objLibrary;
                Dictionary<string, List<IEDITABLE_LIBRARY_EXTENDED_PROPERTY>> _mapExtendedPropertiesByCategory;

                public XMLExtendedPropertiesManager(XMLLibraryItem objLibrary)
                {
                    _objLibrary = objLibrary;
                    _mapExtendedPropertiesByCategory = new Dictionary<string, List<IEDITABLE_LIBRARY_EXTENDED_PROPERTY>>(StringComparer.InvariantCultureIgnoreCase);
                }

                /// <summary>
                /// Returns a read-only wrapper over the live list, so later adds or removes show
                /// through it. An unknown category yields null, not an empty collection.
                /// </summary>
                private ReadOnlyCollection<IEDITABLE_LIBRARY_EXTENDED_PROPERTY> GetLibraryExtendedProperties(string sCategoryIdentifier)
                {
                    if (_mapExtendedPropertiesByCategory.ContainsKey(sCategoryIdentifier))
                    {
                        return _mapExtendedPropertiesByCategory[sCategoryIdentifier].AsReadOnly();
                    }
                    return null;
                }

                /// <summary>
                /// Unlike the method above, Cast followed by ToList copies the list, so the result
                /// is a snapshot that does not follow later changes. It is still null for an
                /// unknown category.
                /// </summary>
                private ReadOnlyCollection<IEXTENDED_PROPERTY> GetExtendedProperties(string sCategoryIdentifier)
                {
                    if (_mapExtendedPropertiesByCategory.ContainsKey(sCategoryIdentifier))
                    {
                        return _mapExtendedPropertiesByCategory[sCategoryIdentifier].Cast<IEXTENDED_PROPERTY>().ToList().AsReadOnly();
                    }
                    return null;
                }
                #endregion

                #region ILIBRARY_EXTENDED_PROPERTIES_MANAGER
                public ILIBRARY Library
                {
                    get { return _objLibrary; }
                }

                /// <summary>
                /// Entry point for author properties. The copy constructor duplicates the
                /// definition and marks it as inherited, which later blocks RemoveExtendedProperty
                /// on it. The cast sends the call to the overload below.
                /// </summary>
                public bool AddExtendedProperty(IEDITABLE_EXTENDED_PROPERTY objExtendedProperty)
                {
                    XMLLibraryExtendedProperty objProperty = new XMLLibraryExtendedProperty(objExtendedProperty);
                    return this.AddExtendedProperty((IEDITABLE_LIBRARY_EXTENDED_PROPERTY)objProperty);
                }

                /// <summary>
                /// Returns true only when the property is appended. It returns false for null, or
                /// when the category already holds that identifier.
                /// </summary>
                public bool AddExtendedProperty(IEDITABLE_LIBRARY_EXTENDED_PROPERTY objExtendedProperty)
                {
                    if (objExtendedProperty == null)
                    {
                        return false;
                    }
                    // The category comes from the property's own Owner, so a property is always
                    // filed under the category it reports.
                    string sCategoryIdentifier = objExtendedProperty.Owner.Identifier;

                    // The lock covers only the insertion of a new category list. The check here
                    // and the lookup and append below run outside it.
                    if (!_mapExtendedPropertiesByCategory.ContainsKey(sCategoryIdentifier))
                    {
                        lock (_objLocker)
                        {
                            _mapExtendedPropertiesByCategory[sCategoryIdentifier] = new List<IEDITABLE_LIBRARY_EXTENDED_PROPERTY>();
                        }
                    }
                    List<IEDITABLE_LIBRARY_EXTENDED_PROPERTY> lstCategoryExtendedProperties = _mapExtendedPropertiesByCategory[sCategoryIdentifier];

                    // This duplicate test uses plain Equals, which is case-sensitive, while
                    // Contains and GetExtendedProperty ignore case. So adding "Color" when "color"
                    // exists succeeds here, and later lookups of either spelling return whichever
                    // comes first in the list.
                    if (lstCategoryExtendedProperties.FirstOrDefault(
                        objItem => objItem.Identifier.Equals(objExtendedProperty.Identifier)
                        ) == null)
                    {
                        lstCategoryExtendedProperties.Add(objExtendedProperty);
                        return true;
                    }
                    return false;
                }

                /// <summary>
                /// Does nothing for null or inherited properties. Removal goes by category and
                /// identifier, ignoring case, so the stored instance is removed even when the
                /// argument is a different object with the same keys.
                /// </summary>
                public void RemoveExtendedProperty(IEDITABLE_LIBRARY_EXTENDED_PROPERTY objExtendedProperty)
                {
                    if (objExtendedProperty == null || objExtendedProperty.IsInheritedFromAuthor)
                    {
                        return;
                    }

                    IEDITABLE_LIBRARY_EXTENDED_PROPERTY objProperty = GetExtendedProperty(objExtendedProperty.Owner, objExtendedProperty.Identifier);
                    if (objProperty == null)
                    {
                        return;
                    }

                    // An emptied category list stays in the map, so HasExtendedProperties and
                    // CategoriesWithExtendedProperties keep reporting that category.
                    _mapExtendedPropertiesByCategory[objExtendedProperty.Owner.Identifier].Remove(objProperty);
                }

                /// <summary>
                /// Drops every category, inherited properties included.
                /// ReloadExtendedPropertiesFromAuthor can bring the author's properties back.
                /// </summary>
                public void Clear()
                {
                    _mapExtendedPropertiesByCategory.Clear();
                }

                /// <summary>
                /// Only the property's identifier is used. Its own Owner is ignored, and the
                /// category argument decides where to look.
                /// </summary>
                public bool Contains(Category objCategory, IEXTENDED_PROPERTY objExtendedProperty)
                {
                    return this.Contains(objCategory, objExtendedProperty.Identifier);
                }

                /// <summary>
                /// Both the category key and the identifier match ignoring case, so ("doors",
                /// "WIDTH") finds a property stored under "Doors" as "Width".
                /// </summary>
                public bool Contains(Category objCategory, string sExtendedPropertyIdentifier)
                {
                    if (!_mapExtendedPropertiesByCategory.ContainsKey(objCategory.Identifier))
                    {
                        return false;
                    }
                    IEDITABLE_LIBRARY_EXTENDED_PROPERTY objExtendedProperty =
                        _mapExtendedPropertiesByCategory[objCategory.Identifier].FirstOrDefault(
                            objItem => objItem.Identifier.Equals(sExtendedPropertyIdentifier, StringComparison.InvariantCultureIgnoreCase)
                        );

                    return objExtendedProperty != null;
                }

                /// <summary>
                /// Returns null both for an unknown category and for a known category that lacks
                /// the identifier. Matching ignores case at both levels.
                /// </summary>
                public IEDITABLE_LIBRARY_EXTENDED_PROPERTY GetExtendedProperty(Category objCategory, string sExtendedPropertyIdentifier)
                {
                    if (!_mapExtendedPropertiesByCategory.ContainsKey(objCategory.Identifier))
                    {
                        return null;
                    }
                    IEDITABLE_LIBRARY_EXTENDED_PROPERTY objExtendedProperty =
                        _mapExtendedPropertiesByCategory[objCategory.Identifier].FirstOrDefault(
                            objItem => objItem.Identifier.Equals(sExtendedPropertyIdentifier, StringComparison.InvariantCultureIgnoreCase)
                        );
                    return objExtendedProperty;
                }
                /// <summary>
                /// Same lookup as the public method, exposed through the read-only interface with
                /// the base property type.
                /// </summary>
                IEXTENDED_PROPERTY ILIBRARY_EXTENDED_PROPERTIES_MANAGER.GetExtendedProperty(Category objCategory, string sExtendedPropertyIdentifier)
                {
                    if (!_mapExtendedPropertiesByCategory.ContainsKey(objCategory.Identifier))
                    {
                        return null;
                    }
                    IEDITABLE_LIBRARY_EXTENDED_PROPERTY objExtendedProperty =
                        _mapExtendedPropertiesByCategory[objCategory.Identifier].FirstOrDefault(
                            objItem => objItem.Identifier.Equals(sExtendedPropertyIdentifier, StringComparison.InvariantCultureIgnoreCase)
                        );
                    return objExtendedProperty;
                }

                /// <summary>
                /// Keyed by the category's Identifier. It returns the live read-only wrapper, or
                /// null when the category has no entry.
                /// </summary>
                public ReadOnlyCollection<IEDITABLE_LIBRARY_EXTENDED_PROPERTY> this[Category objCategoryIndexer]
                {
                    get
                    {
                        return GetLibraryExtendedProperties(objCategoryIndexer.Identifier);
                    }
                }

                /// <summary>
                /// Read-only interface view: returns a copied snapshot cast to IEXTENDED_PROPERTY
                /// instead of the live wrapper.
                /// </summary>
                ReadOnlyCollection<IEXTENDED_PROPERTY> ILIBRARY_EXTENDED_PROPERTIES_MANAGER.this[Category objCategoryIndexer]
                {
                    get
                    {
                        return GetExtendedProperties(objCategoryIndexer.Identifier);
                    }
                }

                /// <summary>
                /// The name is used directly as a map key, so it must be a category identifier.
                /// Case is ignored.
                /// </summary>
                public ReadOnlyCollection<IEDITABLE_LIBRARY_EXTENDED_PROPERTY> this[string sCategoryName]
                {
                    get
                    {
                        return GetLibraryExtendedProperties(sCategoryName);
                    }
                }

                ReadOnlyCollection<IEXTENDED_PROPERTY> ILIBRARY_EXTENDED_PROPERTIES_MANAGER.this[string sCategoryName]
                {
                    get
                    {
                        return GetExtendedProperties(sCategoryName);
                    }
                }

                /// <summary>
                /// Counts categories, not properties. After removing the last property of every
                /// category this is still true until Clear is called.
                /// </summary>
                public bool HasExtendedProperties
                {
                    get { return _mapExtendedPropertiesByCategory.Values.Count > 0; }
                }

                public ReadOnlyCollection<Category> CategoriesWithExtendedProperties
                {
                    get
                    {
                        // Each key is turned back into a Category. A key keeps the casing it had
                        // when its category was first added.
                        List<Category> lstResult = new List<Category>();
                        foreach (string sKey in _mapExtendedPropertiesByCategory.Keys)
                        {
                            lstResult.Add(Category.FromIdentifier(sKey));
                        }
                        return lstResult.AsReadOnly();
                    }
                }

                /// <summary>
                /// Returns true when the identifier already exists, whereas AddExtendedProperty
                /// returns false for a duplicate. The new property is built with the non-inheriting
                /// constructor, so it can be removed later.
                /// </summary>
                public bool CreateExtendedProperty(Category objCategory, string sExtendedPropertyIdentifier)
                {
                    if (this.GetExtendedProperty(objCategory, sExtendedPropertyIdentifier) != null)
                    {
                        return true;
                    }
                    XMLLibraryExtendedProperty objProperty = new XMLLibraryExtendedProperty(objCategory, sExtendedPropertyIdentifier);
                    objProperty.Type = ExtendedPropertyType.Unknown;
                    // An empty default replaces the constructor's null.
                    objProperty.DefaultValue = string.Empty;

                    return this.AddExtendedProperty(objProperty);
                }

                /// <summary>
                /// Copies every author property into this library as an inherited property.
                /// Identifiers already present in the category are skipped by AddExtendedProperty's
                /// case-sensitive test, so a repeated reload adds nothing new and does not
                /// overwrite existing definitions with the author's current values.
                /// </summary>
                public void ReloadExtendedPropertiesFromAuthor()
                {
                    foreach (Category objCategory in _objLibrary.Author.ExtendedProperties.CategoriesWithExtendedProperties)
                    {
                        // Each element is converted to IEDITABLE_EXTENDED_PROPERTY, so the
                        // inherited-copy overload of AddExtendedProperty is the one called.
                        foreach (IEDITABLE_EXTENDED_PROPERTY objExtendedProperty in _objLibrary.Author.ExtendedProperties[objCategory])
                        {
                            this.AddExtendedProperty(objExtendedProperty);
                        }
                    }
                }
            }

            #endregion

            #region Public members
            /// <summary>
            /// Fixed UTC placeholder that both date fields hold until a value is assigned.
            /// </summary>
            public static readonly DateTime CONST_DT_DEFAULT_DATE = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            #endregion

            #region Private members
            /// <summary>
            /// Holds the reference the author returned at construction. It is not reassigned
            /// anywhere in this class.
            /// </summary>
            private ILOCATION _objLocation;
            private IEDITABLE_AUTHOR _objAuthor;
            private string _sNumber;
            private string _sName;
            private string _sDescription;
            private string _sVersion;
            private string _sCatalogCode;
            private AngleUnitType _enAngleUnit;
            private ScaleUnitType _enScaleUnit;
            private bool _bIsPricingON;
            private bool _bIsTexturesON;
            private DateTime _dtPricesMetadataDateUTC = CONST_DT_DEFAULT_DATE;
            private DateTime _dtVersionDateUTC = CONST_DT_DEFAULT_DATE;
            private bool _bIsPrivate;
            private bool _bIsPricesPrivate;
            private IEDITABLE_LIBRARY_EXTENDED_PROPERTIES_MANAGER _objExtendedProperties;
            private IGENERIC_EXTENDED_PROPERTIES_MANAGER _objGenericExtendedProperties;
            #endregion

            #region Constructors
            /// <summary>
            /// Minimal constructor: the text fields stay null, the units default to Degrees and
            /// Inches, and both property managers are created.
            /// </summary>
            public XMLLibraryItem(IEDITABLE_AUTHOR objAuthor)
            {
                _objAuthor = objAuthor;
                _objLocation = objAuthor.Location;
                _enAngleUnit = AngleUnitType.Degrees;
                _enScaleUnit = ScaleUnitType.Inches;

                // The manager keeps a back-reference to this item and reaches the author through
                // it when reloading.
                _objExtendedProperties = new XMLExtendedPropertiesManager(this);
                _objGenericExtendedProperties = new GENERIC_EXTENDED_PROPERTIES_MANAGER();
            }

            /// <summary>
            /// Full constructor. The flags are set to false explicitly. The generic manager is not
            /// created here, so GenericExtendedProperties returns null until its setter is used.
            /// </summary>
            public XMLLibraryItem(string sNumber, string sName, string sDescription, string sVersion, string sCatalogCode, ScaleUnitType objScaleUnit, AngleUnitType objAngleUnit, IEDITABLE_AUTHOR objAuthor)
            {
                _sNumber = sNumber;
                _sName = sName;
                _sDescription = sDescription;
                _sVersion = sVersion;
                _objAuthor = objAuthor;
                // A null author fails here, because its Location is read at once.
                _objLocation = objAuthor.Location;
                _sCatalogCode = sCatalogCode;
                _enAngleUnit = objAngleUnit;
                _enScaleUnit = objScaleUnit;
                _bIsPricesPrivate = false;
                _bIsPrivate = false;
                _bIsPricingON = false;
                _bIsTexturesON = false;

                _objExtendedProperties = new XMLExtendedPropertiesManager(this);
            }
            #endregion

            #region ILIBRARY Interface
            public ILOCATION Location
            {
                get { return _objLocation; }
            }

            /// <summary>
            /// Returns the same author object as the editable Author property.
            /// </summary>
            IAUTHOR ILIBRARY.Author
            {
                get { return _objAuthor; }
            }

            public IEDITABLE_AUTHOR Author
            {
                get { return _objAuthor; }
            }

            public string Number
            {
                get { return _sNumber; }
                set { _sNumber = value; }
            }

            public string Name
            {
                get { return _sName; }
                set { _sName = value; }
            }

            public string Description
            {
                get { return _sDescription; }
                set { _sDescription = value; }
            }

            public string Version
            {
                get { return _sVersion; }
                set { _sVersion = value; }
            }

            public string CatalogCode
            {
                get { return _sCatalogCode; }
                set { _sCatalogCode = value; }
            }

            public AngleUnitType AngleUnit
            {
                get { return _enAngleUnit; }
                set { _enAngleUnit = value; }
            }

            public ScaleUnitType ScaleUnit
            {
                get { return _enScaleUnit; }
                set { _enScaleUnit = value; }
            }

            public bool IsPricingON
            {
                get { return _bIsPricingON; }
                set { _bIsPricingON = value; }
            }

            public bool IsTexturesON
            {
                get { return _bIsTexturesON; }
                set { _bIsTexturesON = value; }
            }

            public DateTime PricesMetadataDateUTC
            {
                get { return _dtPricesMetadataDateUTC; }
                // ToUniversalTime converts Local and Unspecified values through the machine's time
                // zone and leaves Utc values as they are. For example, a Local 10:00 at UTC+2 is
                // stored as 08:00 UTC.
                set { _dtPricesMetadataDateUTC = value.ToUniversalTime(); }
            }

            public DateTime VersionDateUTC
            {
                get { return _dtVersionDateUTC; }
                // Same conversion as PricesMetadataDateUTC.
                set { _dtVersionDateUTC = value.ToUniversalTime(); }
            }

            public bool IsPrivate
            {
                get { return _bIsPrivate; }
                set { _bIsPrivate = value; }
            }

            public bool IsPricesPrivate
            {
                get { return _bIsPricesPrivate; }
                set { _bIsPricesPrivate = value; }
            }

            /// <summary>
            /// This explicit member and the public one below return the same manager, so read-only
            /// and editable callers share one property map.
            /// </summary>
            ILIBRARY_EXTENDED_PROPERTIES_MANAGER ILIBRARY.ExtendedProperties
            {
                get { return _objExtendedProperties; }
            }

            public IEDITABLE_LIBRARY_EXTENDED_PROPERTIES_MANAGER ExtendedProperties
            {
                get { return _objExtendedProperties; }
            }

            public IGENERIC_EXTENDED_PROPERTIES_MANAGER GenericExtendedProperties
            {
                get { return _objGenericExtendedProperties; }
                set { _objGenericExtendedProperties = value; }
            }
            #endregion
        }

        protected partial class XMLLibraryResource : IEDITABLE_LIBRARY_RESOURCE
        {
            #region Private members
            /// <summary>
            /// The library this resource belongs to, fixed in the constructor.
            /// </summary>
            private ILIBRARY _objLibrary;
            private string _sNumber;
            private string _sTitle;
            private bool _bIsLocal;
            #endregion

            /// <summary>
            /// One list for each item kind. The TryAddItem overloads keep each list free of
            /// duplicate Numbers.
            /// </summary>
            private List<IEDITABLE_LIBRARY_RESOURCE_PRODUCT> _lstResourceProducts = new List<IEDITABLE_LIBRARY_RESOURCE_PRODUCT>();
            private List<IEDITABLE_LIBRARY_RESOURCE_FINISH_OPTION> _lstResourceFinishOptions = new List<IEDITABLE_LIBRARY_RESOURCE_FINISH_OPTION>();
            private List<IEDITABLE_LIBRARY_RESOURCE_TYPICAL> _lstResourceTypicals = new List<IEDITABLE_LIBRARY_RESOURCE_TYPICAL>();

            #region Constructors
            /// <summary>
            /// Number and title start as empty strings. The library and the local flag are fixed
            /// here.
            /// </summary>
            public XMLLibraryResource(ILIBRARY objLibrary, bool bIsLocal)
            {
                _objLibrary = objLibrary;
                _sNumber = string.Empty;
                _sTitle = string.Empty;
                _bIsLocal = bIsLocal;
            }
            #endregion

            #region Resource items

            /// <summary>
            /// Adds the product only when none with the same Number exists, ignoring case.
            /// Otherwise the call is silently ignored and the first product added is kept.
            /// </summary>
            public void TryAddItem(IEDITABLE_LIBRARY_RESOURCE_PRODUCT objLibraryResourceItem)
            {
                IEDITABLE_LIBRARY_RESOURCE_PRODUCT objResourceItem =
                    _lstResourceProducts.FirstOrDefault(
                        objItem => objItem.Number.Equals(objLibraryResourceItem.Number, StringComparison.InvariantCultureIgnoreCase)
                    );
                if (objResourceItem == null)
                {
                    _lstResourceProducts.Add(objLibraryResourceItem);
                }
            }

            /// <summary>
            /// Same rule as the product overload, applied to finish options.
            /// </summary>
            public void TryAddItem(IEDITABLE_LIBRARY_RESOURCE_FINISH_OPTION objLibraryResourceItem)
            {
                IEDITABLE_LIBRARY_RESOURCE_FINISH_OPTION objResourceItem =
                    _lstResourceFinishOptions.FirstOrDefault(
                        objItem => objItem.Number.Equals(objLibraryResourceItem.Number, StringComparison.InvariantCultureIgnoreCase)
                    );
                if (objResourceItem == null)
                {
                    _lstResourceFinishOptions.Add(objLibraryResourceItem);
                }
            }

            /// <summary>
            /// Same rule as the product overload, applied to typicals.
            /// </summary>
            public void TryAddItem(IEDITABLE_LIBRARY_RESOURCE_TYPICAL objLibraryResourceItem)
            {
                IEDITABLE_LIBRARY_RESOURCE_TYPICAL objResourceItem =
                    _lstResourceTypicals.FirstOrDefault(
                        objItem => objItem.Number.Equals(objLibraryResourceItem.Number, StringComparison.InvariantCultureIgnoreCase)
                    );
                if (objResourceItem == null)
                {
                    _lstResourceTypicals.Add(objLibraryResourceItem);
                }
            }

            /// <summary>
            /// Removes the stored product whose Number matches, ignoring case, which may be a
            /// different instance from the argument. No match means no change.
            /// </summary>
            public void TryRemoveItem(IEDITABLE_LIBRARY_RESOURCE_PRODUCT objLibraryResourceItem)
            {
                IEDITABLE_LIBRARY_RESOURCE_PRODUCT objResourceItem =
                    _lstResourceProducts.FirstOrDefault(
                        objItem => objItem.Number.Equals(objLibraryResourceItem.Number, StringComparison.InvariantCultureIgnoreCase)
                    );
                if (objResourceItem != null)
                {
                    _lstResourceProducts.Remove(objResourceItem);
                }
            }

            #endregion
        }

        /// <summary>
        /// Library-side property that adds the inherited-from-author flag to the base definition.
        /// </summary>
        private class XMLLibraryExtendedProperty : XMLExtendedProperty, IEDITABLE_LIBRARY_EXTENDED_PROPERTY
        {
            #region Private members
            private bool _bIsInheritedFromAuthor;
            #endregion

            #region Constructors
            /// <summary>
            /// Used for properties created on the library itself. They are not inherited, so
            /// RemoveExtendedProperty can remove them.
            /// </summary>
            public XMLLibraryExtendedProperty(Category objOwner, string sIdentifier)
                : base(objOwner, sIdentifier)
            {
                _bIsInheritedFromAuthor = false;
            }

            /// <summary>
            /// Copies every setting and list entry of an author property by value, so later edits
            /// to the author's property do not reach this copy.
            /// </summary>
            public XMLLibraryExtendedProperty(IEDITABLE_EXTENDED_PROPERTY objExtendedProperty)
                : base(objExtendedProperty.Owner, objExtendedProperty.Identifier)
            {
                this.DefaultValue = objExtendedProperty.DefaultValue;
                this.Format = objExtendedProperty.Format;
                this.MaxLength = objExtendedProperty.MaxLength;
                this.MinLength = objExtendedProperty.MinLength;
                // Type is copied before the list values because AddListValue drops values unless
                // Type is already List. For an XMLExtendedProperty source, ListValues is also
                // empty unless its own type is List.
                this.Type = objExtendedProperty.Type;
                foreach (string sListValue in objExtendedProperty.ListValues)
                {
                    this.AddListValue(sListValue);
                }

                // This flag makes RemoveExtendedProperty skip the property.
                _bIsInheritedFromAuthor = true;
            }
            #endregion

            #region IEDITABLE_LIBRARY_EXTENDED_PROPERTY Interface
            public bool IsInheritedFromAuthor
            {
                get { return _bIsInheritedFromAuthor; }
            }
            #endregion
        }
        #endregion
    }
}
