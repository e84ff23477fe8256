/*
 * Holds an author's editable settings: number, name, manufacturer code, angle and scale units,
 * tool-specific default height names and a texture metadata date. It also owns two
 * extended-property managers. Every constructor clears the height names to empty and builds a
 * fresh author extended-properties manager pointing back at this instance, plus a generic manager.
 * The texture date starts at a fixed sentinel, and ContainsTextures reports true only once a
 * different date has been stored.
 */
using System;

using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Requirements;
using PELRIMEX.Core.Utils;

namespace PELRIMEX.Controller.Core.Entities
{
    public class PELRIMEX_AUTHOR : IEDITABLE_AUTHOR, IAUTHOR, IIDSEntity, R_RALMETEC2013_0010
    {
        /// <summary>
        /// Sentinel meaning no texture metadata; ContainsTextures compares the stored date against
        /// it.
        /// </summary>
        public static readonly DateTime CONST_DT_DEFAULT_DATE = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        // RALMETEC2013-0010
        private DateTime _dtTexturesMetadataDateUTC = CONST_DT_DEFAULT_DATE;

        #region Private members

        private ILOCATION _objLocation;
        private string _sNumber;
        private string _sName;
        private string _sManufacturerCode;
        private string _sAutoCADDefaultHeightName;
        private string _sRevitDefaultHeightName;
        private AngleUnitType _enAngleUnit;
        private ScaleUnitType _enScaleUnit;
        private IEDITABLE_AUTHOR_EXTENDED_PROPERTIES_MANAGER _objExtendedPropertiesManager;
        private IGENERIC_EXTENDED_PROPERTIES_MANAGER _objGenericExtendedPropertiesManager;

        #endregion

        /// <summary>
        /// Number, name and manufacturer code stay null with this constructor, unlike the others,
        /// which set the manufacturer code to at least an empty string; units default to degrees
        /// and millimeters.
        /// </summary>
        public PELRIMEX_AUTHOR(ILOCATION objLocation)
        {
            _objLocation = objLocation;
            _enAngleUnit = AngleUnitType.Degrees;
            _enScaleUnit = ScaleUnitType.Millimeters;

            InitializeDefaultHeightNames();

            // Passing this during construction is fine here because the manager only stores the
            // reference.
            _objExtendedPropertiesManager = new PELRIMEX_AUTHOR_EXTENDED_PROPERTIES_MANAGER(this);
            _objGenericExtendedPropertiesManager = new GENERIC_EXTENDED_PROPERTIES_MANAGER();
        }

        /// <summary>
        /// Same setup as the full constructor below but with an empty manufacturer code.
        /// </summary>
        public PELRIMEX_AUTHOR(ILOCATION objLocation, string sNumber, string sName, ScaleUnitType objScaleUnit, AngleUnitType objAngleUnit)
        {
            _objLocation = objLocation;
            _sNumber = sNumber;
            _sName = sName;
            _sManufacturerCode = string.Empty;

            InitializeDefaultHeightNames();

            _enAngleUnit = objAngleUnit;
            _enScaleUnit = objScaleUnit;

            _objExtendedPropertiesManager = new PELRIMEX_AUTHOR_EXTENDED_PROPERTIES_MANAGER(this);
            _objGenericExtendedPropertiesManager = new GENERIC_EXTENDED_PROPERTIES_MANAGER();
        }

        public PELRIMEX_AUTHOR(ILOCATION objLocation, string sNumber, string sName, string sManufacturerCode, ScaleUnitType objScaleUnit, AngleUnitType objAngleUnit)
        {
            _objLocation = objLocation;
            _sNumber = sNumber;
            _sName = sName;
            _sManufacturerCode = sManufacturerCode;

            InitializeDefaultHeightNames();

            _enAngleUnit = objAngleUnit;
            _enScaleUnit = objScaleUnit;

            _objExtendedPropertiesManager = new PELRIMEX_AUTHOR_EXTENDED_PROPERTIES_MANAGER(this);
            _objGenericExtendedPropertiesManager = new GENERIC_EXTENDED_PROPERTIES_MANAGER();
        }

        #region Private

        private void InitializeDefaultHeightNames()
        {
            _sAutoCADDefaultHeightName = string.Empty;
            _sRevitDefaultHeightName = string.Empty;
        }

        #endregion

        #region Interface implementation: IEDITABLE_AUTHOR

        public ILOCATION Location
        {
            get { return _objLocation; }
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
            get { return _enScaleUnit; }
            set { _enScaleUnit = value; }
        }

        /// <summary>
        /// A fresh author gives false; after TexturesMetadataDateUTC is set to any other moment it
        /// gives true, and setting the sentinel back gives false again.
        /// </summary>
        public bool ContainsTextures
        {
            get
            {
                return !DateTimeUtils.IsSameDateTime(_dtTexturesMetadataDateUTC, CONST_DT_DEFAULT_DATE);
            }
        }

        /// <summary>
        /// Date of contents of the Texture folder; the default date if Texture folder not present
        /// </summary>
        public DateTime TexturesMetadataDateUTC
        {
            get
            {
                return _dtTexturesMetadataDateUTC;
            }
            set
            {
                // ToUniversalTime converts Local and Unspecified values as local time and leaves
                // Utc values as they are, so the stored date is always comparable with the UTC
                // sentinel.
                _dtTexturesMetadataDateUTC = value.ToUniversalTime();
            }
        }

        #endregion

        #region Interface Implementation: IAUTHOR

        // What's being returned is a read-only type
        IAUTHOR_EXTENDED_PROPERTIES_MANAGER IAUTHOR.ExtendedProperties
        {
            // Same instance as ExtendedProperties, exposed through the narrower read-only
            // interface.
            get { return _objExtendedPropertiesManager; }
        }

        public IEDITABLE_AUTHOR_EXTENDED_PROPERTIES_MANAGER ExtendedProperties
        {
            get { return _objExtendedPropertiesManager; }
        }

        /// <summary>
        /// Settable, so the generic manager created in the constructor can be replaced from
        /// outside.
        /// </summary>
        public IGENERIC_EXTENDED_PROPERTIES_MANAGER GenericExtendedProperties
        {
            get { return _objGenericExtendedPropertiesManager; }
            set { _objGenericExtendedPropertiesManager = value; }
        }

        #endregion
    }
}
