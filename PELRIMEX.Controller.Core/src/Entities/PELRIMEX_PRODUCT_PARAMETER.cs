/*
 * Describes one parameter of a product family: its name, formula, group, flags, numeric Revit
 * settings, and the value it takes for each part number. Each added value is kept in the
 * parameter's own map and is also passed to the owning family's SetProductValue, so the family can
 * list all values per part number. Constructing a parameter does not register it with the family;
 * that happens through the family's AddParameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using PELRIMEX.Core.Entities;

namespace PELRIMEX.Controller.Core.Entities
{
    public class PELRIMEX_PRODUCT_PARAMETER : IEDITABLE_PRODUCT_PARAMETER
    {
        # region Constant Attributes

        private const int CONST_I_NAME_MIN_LIMIT = 1;
        private const int CONST_I_NAME_MAX_LIMIT = 200;

        # endregion

        # region Attributes (actual data)

        private string _sName;
        private string _sFormula;
        private string _sGroup;

        private bool _bLocked;
        private bool _bRemove;
        private bool _bReporting;

        private int _iDiscipline;
        private int _iType;
        private int _iRevitType;
        private int _iRevitGroup;
        private int _iRevitStorageType;
        private int _iRevitParameterStatus;
        private int _iRevitCategory;
        private int _iCreation;

        private IEDITABLE_PRODUCT_FAMILY _objFamily;

        /// <summary>
        /// Part number to value, compared with the default case-sensitive comparer, unlike the
        /// family's maps. As a result, "ab-1" and "AB-1" are two entries here but one entry in the
        /// family.
        /// </summary>
        private Dictionary<string, string> _mapValues;

        # endregion

        # region Methods from IPRODUCT_PARAMETER
        # region Constructors

        /// <summary>
        /// Leaves Name null, and Name has no setter, so values added through this instance reach
        /// the family under a null name.
        /// </summary>
        public PELRIMEX_PRODUCT_PARAMETER(IEDITABLE_PRODUCT_FAMILY objFamily)
        {
            InitializeAttributes(); 

            _objFamily = objFamily;
        }

        public PELRIMEX_PRODUCT_PARAMETER(IEDITABLE_PRODUCT_FAMILY objFamily, string sName)
        {
            InitializeAttributes(); 

            _objFamily = objFamily;
            _sName = sName;
        }

        protected void InitializeAttributes()
        {
            _sFormula = string.Empty;
            _sGroup = string.Empty;
            _bLocked = false;
            _bReporting = false;
            _bRemove = false;

            _iDiscipline = -1;
            _iType = 1;
            _iRevitType = 0;
            _iRevitGroup = -1;
            _iRevitStorageType = 0;
            _iRevitParameterStatus = 0;
            _iRevitCategory = -1;
            _iCreation = 0;

            _mapValues = new Dictionary<string, string>();
        }

        # endregion

        # region Products' Values 

        /// <summary>
        /// Overwrites any earlier value for the part number here, but the family appends a new pair
        /// on every call. Setting "10" and then "12" for one part number leaves "12" here, while
        /// the family's list holds both pairs.
        /// </summary>
        public void AddProductValue(string sPartNumber, string sValue)
        {
            _mapValues[sPartNumber] = sValue;
            _objFamily.SetProductValue(sPartNumber, this.Name, sValue);
        }

        public bool ContainsValue(string sPartNumber)
        {
            return _mapValues.ContainsKey(sPartNumber);
        }

        public string GetValue(string sPartNumber)
        {
            // Throws KeyNotFoundException for a part number with no value; check ContainsValue
            // first.
            return _mapValues[sPartNumber];
        }

        public IEnumerable<string> GetPartNumbers()
        {
            // Live key view; adding a new part number while enumerating it throws
            // InvalidOperationException.
            return _mapValues.Keys;
        }

        # endregion
        # endregion
        # region Properties from IPRODUCT_PARAMETER

        public IPRODUCT_FAMILY Family
        {
            // Returns the family given at construction, typed as the read-only interface.
            get { return _objFamily; }
        }

        public string Name
        {
            get { return _sName; }
        }

        public string Formula
        {
            get { return _sFormula; }
            set { _sFormula = value; }
        }

        public string Group
        {
            get { return _sGroup; }
            set { _sGroup = value; }
        }

        public bool Locked
        {
            get { return _bLocked; }
            set { _bLocked = value; }
        }

        public bool Remove
        {
            get { return _bRemove; }
            set { _bRemove = value; }
        }

        public bool Reporting
        {
            get { return _bReporting; }
            set { _bReporting = value; }
        }

        public int Discipline
        {
            get { return _iDiscipline; }
            set { _iDiscipline = value; }
        }

        public int Type
        {
            get { return _iType; }
            set { _iType = value; }
        }

        public int RevitType
        {
            get { return _iRevitType; }
            set { _iRevitType = value; }
        }

        public int RevitGroup
        {
            get { return _iRevitGroup; }
            set { _iRevitGroup = value; }
        }

        public int RevitStorageType
        {
            get { return _iRevitStorageType; }
            set { _iRevitStorageType = value; }
        }

        public int RevitParameterStatus
        {
            get { return _iRevitParameterStatus; }
            set { _iRevitParameterStatus = value; }
        }

        public int RevitCategory
        {
            get { return _iRevitCategory; }
            set { _iRevitCategory = value; }
        }

        public int Creation
        {
            get { return _iCreation; }
            set { _iCreation = value; }
        }

        # endregion
    }
}
