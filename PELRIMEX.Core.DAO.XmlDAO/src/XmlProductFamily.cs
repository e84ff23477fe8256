/*
 * Keeps a product family identified by GUID and library. It holds the family's parameter
 * definitions by name and, for each part number, the list of parameter name and value pairs
 * recorded for it. Both dictionaries compare keys ignoring invariant case, so "AB-1" and "ab-1"
 * are the same part number. Values arrive through SetProductValue, which
 * XmlProductParameter.AddProductValue calls, while parameter definitions are added and removed
 * separately, so this class does not keep the two maps in step. Equality and hashing use the GUID
 * only, ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.DAO;
using PELRIMEX.Core.Services;

namespace PELRIMEX.Core.DAO.XmlDAO
{
    internal class XmlProductFamily : IEDITABLE_PRODUCT_FAMILY
    {
        private string _sGUID;
        private ILIBRARY _objLibrary;
        private string _sName;
        private string _sComputer;
        private string _sVersion;
        // Values by product by parameter
        private Dictionary<string, IList<KeyValuePair<string, string>>> _mapParamValuesbyPartNumber;
        /// <summary>
        /// Parameter definitions keyed by parameter name; AddParameter replaces any entry with the
        /// same name.
        /// </summary>
        private Dictionary<string, IEDITABLE_PRODUCT_PARAMETER> _mapParameters;

        public XmlProductFamily(string sGUID, ILIBRARY objLibrary)
        {
            // The GUID is mandatory for a Product Family profile.
            InitializeAttributes();
            _sGUID = sGUID;
            _objLibrary = objLibrary;
        }

        /// <summary>
        /// Resets name, computer and version to empty strings and creates both maps empty; the
        /// constructor calls it before storing the GUID and library.
        /// </summary>
        protected void InitializeAttributes()
        {
            _sName = string.Empty;
            _sComputer = string.Empty;
            _sVersion = string.Empty;
            _mapParamValuesbyPartNumber = new Dictionary<string, IList<KeyValuePair<string, string>>>(StringComparer.InvariantCultureIgnoreCase);
            _mapParameters = new Dictionary<string, IEDITABLE_PRODUCT_PARAMETER>(StringComparer.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Two families are equal when their GUIDs match ignoring case; a null GUID on the other
        /// family throws inside the try and yields false.
        /// </summary>
        public override bool Equals(object objCompared)
        {
            try
            {
                if (objCompared == null || !(objCompared is IPRODUCT_FAMILY))
                    return false;
                IPRODUCT_FAMILY objCompare = (IPRODUCT_FAMILY)(objCompared);
                return objCompare.GUID.Equals(GUID, StringComparison.InvariantCultureIgnoreCase);
            }
            catch (NullReferenceException)
            {
                return false;
            }
            catch (InvalidCastException)
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            return _sGUID == null ? 0 : StringComparer.InvariantCultureIgnoreCase.GetHashCode(_sGUID);
        }

        /// <summary>
        /// Appends a pair instead of replacing one: setting parameter W to 10 and then 12 for part
        /// A1 leaves [(W,10),(W,12)] in A1's list. The list for a new part number is created on its
        /// first value.
        /// </summary>
        public void SetProductValue(string sPartNumber, string sParamName, string sParamValue)
        {
            IList<KeyValuePair<string, string>> lstValues = null;
            if (_mapParamValuesbyPartNumber.ContainsKey(sPartNumber))
                lstValues = _mapParamValuesbyPartNumber[sPartNumber];
            else
            {
                lstValues = new List<KeyValuePair<string, string>>();
                _mapParamValuesbyPartNumber[sPartNumber] = lstValues;
            }
            lstValues.Add(new KeyValuePair<string,string>(sParamName, sParamValue));
        }

        public bool ContainsProduct(string sPartNumber)
        {
            return _mapParamValuesbyPartNumber.ContainsKey(sPartNumber);
        }

        /// <summary>
        /// Throws KeyNotFoundException for a part number with no recorded values; call
        /// ContainsProduct first.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> GetProductParameters(string sPartNumber)
        {
            return _mapParamValuesbyPartNumber[sPartNumber];
        }

        public IEnumerable<string> GetProducts()
        {
            // Returns the dictionary's live key collection, which reflects later SetProductValue
            // calls.
            return _mapParamValuesbyPartNumber.Keys;
        }

        public bool ContainsParameter(string sName)
        {
            return _mapParameters.ContainsKey(sName);
        }

        /// <summary>
        /// Both GetParameter versions throw KeyNotFoundException for an unknown name; call
        /// ContainsParameter first.
        /// </summary>
        IEDITABLE_PRODUCT_PARAMETER IEDITABLE_PRODUCT_FAMILY.GetParameter(string sName)
        {
            return _mapParameters[sName];
        }

        public IPRODUCT_PARAMETER GetParameter(string sName)
        {
            return _mapParameters[sName];
        }

        public IEnumerable<IPRODUCT_PARAMETER> GetParameters()
        {
            return _mapParameters.Values.Cast<IPRODUCT_PARAMETER>();
        }

        IEnumerable<IEDITABLE_PRODUCT_PARAMETER> IEDITABLE_PRODUCT_FAMILY.GetParameters()
        {
            return _mapParameters.Values;
        }

        public void RemoveParameter(IPRODUCT_PARAMETER objParameter)
        {
            RemoveParameter(objParameter.Name);
        }

        /// <summary>
        /// Only the definition is removed; values already recorded under that name in the
        /// per-part-number lists remain, and ClearParameters leaves them in the same way.
        /// </summary>
        public void RemoveParameter(string sParameterName)
        {
            _mapParameters.Remove(sParameterName);
        }

        public void ClearParameters()
        {
            _mapParameters.Clear();
        }

        /// <summary>
        /// The entry is keyed by the parameter's Name, so a null Name makes the dictionary throw
        /// ArgumentNullException.
        /// </summary>
        public void AddParameter(IEDITABLE_PRODUCT_PARAMETER objParameter)
        {
            _mapParameters[objParameter.Name] = objParameter;
        }


        public string GUID
        {
            get { return _sGUID; }
        }

        public ILIBRARY Library
        {
            get { return _objLibrary; }
        }

        public string Name
        {
            get { return _sName; }
            set { _sName = value; }
        }

        public string Computer
        {
            get { return _sComputer; }
            set { _sComputer = value; }
        }

        public string Version
        {
            get { return _sVersion; }
            set { _sVersion = value; }
        }


        
    }
}
