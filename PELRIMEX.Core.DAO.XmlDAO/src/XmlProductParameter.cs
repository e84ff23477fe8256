/*
 * Describes one family parameter: its formula, group, flags, integer-coded type, Revit and
 * creation settings, and the value it takes for each part number. Values are stored in a
 * per-parameter map keyed by part number, ignoring invariant case. They are also reported to the
 * owning XmlProductFamily, which keeps its own per-product list of name and value pairs. The
 * constructor resets every setting to its default before storing the family and name, and the name
 * cannot be changed afterward.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using PELRIMEX.Core.Entities;

namespace PELRIMEX.Core.DAO.XmlDAO
{
    /// <summary>
    /// Represents a Parameter in the XmlLibrary
    /// </summary>
    internal class XmlProductParameter : IEDITABLE_PRODUCT_PARAMETER
    {
        private const int CONST_I_NAME_MIN_LIMIT = 1;
        private const int CONST_I_NAME_MAX_LIMIT = 200;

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
        /// <summary>
        /// Owning family; AddProductValue writes through to it, and Family exposes it as
        /// IPRODUCT_FAMILY.
        /// </summary>
        private XmlProductFamily _objFamily;

        // Values of the parameter by partnumber
        private Dictionary<string, string> _mapValues;

        public XmlProductParameter(XmlProductFamily objFamily, string sName)
        {
            InitializeAttributes();
            _objFamily = objFamily;
            _sName = sName;
        }

        /// <summary>
        /// Defaults: empty formula and group, all flags false, and -1 for discipline, Revit group
        /// and Revit category. The type is text, the Revit type unknown, the storage type none, the
        /// status read-write and the creation a user value.
        /// </summary>
        protected void InitializeAttributes()
        {
            _sFormula = string.Empty;
            _sGroup = string.Empty;
            _bLocked = false;
            _bReporting = false;
            _bRemove = false;
            _iDiscipline = -1;
            _iType = (int)ParameterType.ptText;
            _iRevitType = (int)(RevitParameterType.UNKNOWN);
            _iRevitGroup = -1;
            _iRevitStorageType = (int)(PELRIMEX.Core.Entities.RevitStorageType.eNone);
            _iRevitParameterStatus = (int)PELRIMEX.Core.Entities.RevitParameterStatus.prmReadWrite;
            _iRevitCategory = -1;
            _iCreation = (int)BuiltInParameterCreation.bipUserValue;
            _mapValues = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// The local map replaces any earlier value while the family appends a new pair: adding
        /// "10" then "12" for part A1 keeps only "12" here but leaves two pairs for A1 in the
        /// family. This call does not add the parameter itself to the family's parameter map.
        /// </summary>
        public void AddProductValue(string sPartNumber, string sValue)
        {
            _mapValues[sPartNumber] = sValue;
            _objFamily.SetProductValue(sPartNumber, Name, sValue);
        }

        public bool ContainsValue(string sPartNumber)
        {
            return _mapValues.ContainsKey(sPartNumber);
        }

        /// <summary>
        /// Throws KeyNotFoundException when the part number has no value; call ContainsValue first.
        /// </summary>
        public string GetValue(string sPartNumber)
        {
            return _mapValues[sPartNumber];
        }

        public IEnumerable<string> GetPartNumbers()
        {
            // Live key view of the local map, holding each part number once, whatever letter case
            // was used when adding.
            return _mapValues.Keys;
        }

        public IPRODUCT_FAMILY Family
        {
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
    }
}
