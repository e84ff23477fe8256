/*
 * Holds a library's editable settings and its link to an editable author, from which the location
 * is copied at construction. The author-only constructor sets default units and creates both
 * extended-property managers. The two full constructors set the text fields, switch pricing and
 * textures off and store the version date as UTC, but create only the library extended-properties
 * manager. In that case GenericExtendedProperties stays null until assigned. Both metadata dates
 * start at a fixed sentinel and are normalized to UTC whenever set.
 */
using System;

using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Utils;
using PELRIMEX.Requirements;
using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Controller.Core.Entities
{
    public class PELRIMEX_LIBRARY : IEDITABLE_LIBRARY, ILIBRARY, IIDSEntity, R0012, R0013, R_RALMETEC2013_0010, R_RALMETEC2013_0011
    {
        /// <summary>
        /// Same value as the author's sentinel but a separate constant; the prices and version
        /// dates start at it.
        /// </summary>
        public static readonly DateTime G_DT_DEFAULT_DATE = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);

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
        private bool _bIsTextureON;
        private bool _bIsPrivate;
        private bool _bIsPricesPrivate;
        private IEDITABLE_LIBRARY_EXTENDED_PROPERTIES_MANAGER _objExtendedPropertiesManager;
        private IGENERIC_EXTENDED_PROPERTIES_MANAGER _objGenericExtendedPropertiesManager;
        private DateTime _dtPricesMetadataDateUTC = G_DT_DEFAULT_DATE;

        // RALMETEC2013-0011 - Date of library created
        private DateTime _dtVersionDateUTC = G_DT_DEFAULT_DATE;

        /// <summary>
        /// Reads objAuthor.Location immediately, so the author must be non-null. Number, name,
        /// description, version and catalog code stay null, and the version date keeps the
        /// sentinel.
        /// </summary>
        public PELRIMEX_LIBRARY(IEDITABLE_AUTHOR objAuthor)
        {
            _objAuthor = objAuthor;
            // Location is captured once here rather than read through the author on each access.
            _objLocation = _objAuthor.Location;
            _enAngleUnit = AngleUnitType.Degrees;
            _enScaleUnit = ScaleUnitType.Millimeters;
            _bIsPrivate = false;
            _bIsPricesPrivate = false;
            _objExtendedPropertiesManager = new PELRIMEX_LIBRARY_EXTENDED_PROPERTIES_MANAGER(this);
            _objGenericExtendedPropertiesManager = new GENERIC_EXTENDED_PROPERTIES_MANAGER();
        }

        public PELRIMEX_LIBRARY(string sNumber, string sName, string sDescription, string sVersion, ScaleUnitType objScaleUnit, AngleUnitType objAngleUnit, IEDITABLE_AUTHOR objAuthor, DateTime dtVersionDate)
        {
            _sNumber = sNumber;
            _sName = sName;
            _sDescription = sDescription;
            _sVersion = sVersion;
            _objAuthor = objAuthor;
            _objLocation = _objAuthor.Location;
            _sCatalogCode = string.Empty;
            _enAngleUnit = objAngleUnit;
            _enScaleUnit = objScaleUnit;
            _bIsPricingON = false;
            _bIsTextureON = false;
            // Converted to UTC like the property setters, so a local version date is shifted by
            // the machine's offset.
            _dtVersionDateUTC = dtVersionDate.ToUniversalTime();
            _bIsPrivate = false;
            _bIsPricesPrivate = false;
            // No generic extended-properties manager is created in this constructor or the next
            // one.
            _objExtendedPropertiesManager = new PELRIMEX_LIBRARY_EXTENDED_PROPERTIES_MANAGER(this);
        }

        public PELRIMEX_LIBRARY(string sNumber, string sName, string sDescription, string sVersion, string sCatalogCode, ScaleUnitType objScaleUnit, AngleUnitType objAngleUnit, IEDITABLE_AUTHOR objAuthor, DateTime dtVersionDate)
        {
            _sNumber = sNumber;
            _sName = sName;
            _sDescription = sDescription;
            _sVersion = sVersion;
            _objAuthor = objAuthor;
            _objLocation = _objAuthor.Location;
            _sCatalogCode = sCatalogCode;
            _enAngleUnit = objAngleUnit;
            _enScaleUnit = objScaleUnit;
            _bIsPricingON = false;
            _bIsTextureON = false;
            _dtVersionDateUTC = dtVersionDate.ToUniversalTime();
            _bIsPrivate = false;
            _bIsPricesPrivate = false;
            _objExtendedPropertiesManager = new PELRIMEX_LIBRARY_EXTENDED_PROPERTIES_MANAGER(this);
        }

        #region Interface implementation: IEDITABLE_LIBRARY

        public ILOCATION Location
        {
            get { return _objLocation; }
        }

        IAUTHOR ILIBRARY.Author
        {
            get { return _objAuthor; }
        }

        /// <summary>
        /// Returns the same author object as the ILIBRARY version, typed as editable.
        /// </summary>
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
            get { return _bIsTextureON; }
            set { _bIsTextureON = value; }
        }

        /// <summary>
        /// Date of most recently imported prices
        /// </summary>
        public DateTime PricesMetadataDateUTC
        {
            get
            {
                return _dtPricesMetadataDateUTC;
            }
            set
            {
                // ToUniversalTime treats Unspecified values as local time before converting, as in
                // VersionDateUTC.
                _dtPricesMetadataDateUTC = value.ToUniversalTime();
            }
        }

        /// <summary>
        /// Date of initial library
        /// </summary>
        public DateTime VersionDateUTC
        {
            get { return _dtVersionDateUTC; }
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

        #endregion

        #region Interface implementation: ILIBRARY

        ILIBRARY_EXTENDED_PROPERTIES_MANAGER ILIBRARY.ExtendedProperties
        {
            get { return _objExtendedPropertiesManager; }
        }

        /// <summary>
        /// The same manager instance as the explicit ILIBRARY property, which exposes it through
        /// the read-only interface.
        /// </summary>
        public IEDITABLE_LIBRARY_EXTENDED_PROPERTIES_MANAGER ExtendedProperties
        {
            get { return _objExtendedPropertiesManager; }
        }

        /// <summary>
        /// Null for libraries built with the two full constructors until a manager is assigned
        /// here.
        /// </summary>
        public IGENERIC_EXTENDED_PROPERTIES_MANAGER GenericExtendedProperties
        {
            get { return _objGenericExtendedPropertiesManager; }
            set { _objGenericExtendedPropertiesManager = value; }
        }

        #endregion
    }
}
