/*
 * Holds one product family, identified by a GUID, with two maps: parameter objects keyed by
 * parameter name, and, for each part number, the list of parameter name/value pairs recorded for
 * it. Both maps compare keys with the invariant culture and ignore case, so "AB-1" and "ab-1"
 * reach the same entry. Pairs arrive through SetProductValue, which
 * PELRIMEX_PRODUCT_PARAMETER.AddProductValue calls under the parameter's own name. Parameter
 * objects are registered separately through AddParameter. Equality and hashing depend only on the
 * GUID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELRIMEX.Core.Entities;

namespace PELRIMEX.Controller.Core.Entities
{
    public class PELRIMEX_PRODUCT_FAMILY : IEDITABLE_PRODUCT_FAMILY
    {
        # region Attributes

        private string _sGUID;
        private ILIBRARY _objLibrary;

        private string _sName;
        private string _sComputer;
        private string _sVersion;

        /// <summary>
        /// Part number to the name/value pairs set for it, kept in call order; one name can appear
        /// more than once in a list.
        /// </summary>
        private Dictionary<string, IList<KeyValuePair<string, string>>> _mapParamValuesbyPartNumber;
        private Dictionary<string, IEDITABLE_PRODUCT_PARAMETER> _mapParameters;

        # endregion

        # region Methods from IPRODUCT_FAMILY
        # region Constructors

        public PELRIMEX_PRODUCT_FAMILY(string sGUID, ILIBRARY objLibrary)
        {
            InitializeAttributes();

            _sGUID = sGUID;
            _objLibrary = objLibrary;
        }

        protected void InitializeAttributes()
        {
            _sName = string.Empty;
            _sComputer = string.Empty;
            _sVersion = string.Empty;

            // Dictionary : [Part Number] - [ List of Parameters' Names and Values ]
            _mapParamValuesbyPartNumber = new Dictionary<string, IList<KeyValuePair<string, string>>>(StringComparer.InvariantCultureIgnoreCase);

            // Dictionary : [Parameter's name] - [ Parameter object  ]
            _mapParameters = new Dictionary<string, IEDITABLE_PRODUCT_PARAMETER>(StringComparer.InvariantCultureIgnoreCase);
        }

        # endregion

        # region Data Validation / Comparison

        /// <summary>
        /// Two families are equal when their GUIDs match ignoring case, for example "a1b2" and
        /// "A1B2". If the compared family's GUID is null, a NullReferenceException is raised,
        /// caught here, and the result is false.
        /// </summary>
        public override bool Equals(object objCompared)
        {
            try
            {
                if ((null == objCompared)
                    || !(objCompared is IPRODUCT_FAMILY))
                {
                    return false;
                }

                IPRODUCT_FAMILY objPF = (IPRODUCT_FAMILY)objCompared;

                // Equality is determined by comparing the GUIDs.
                return objPF.GUID.Equals(this.GUID, StringComparison.InvariantCultureIgnoreCase);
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

        /// <summary>
        /// Hashes with the same case-insensitive comparer that Equals uses, so GUIDs differing only
        /// in case hash alike; a null GUID hashes to 0.
        /// </summary>
        public override int GetHashCode()
        {
            return (null == _sGUID) ? 0 : StringComparer.InvariantCultureIgnoreCase.GetHashCode(_sGUID);
        }

        # endregion

        # region Products' Values 

        /// <summary>
        /// Finds or creates the list for the part number, then appends the pair without looking for
        /// an existing entry of that name. Setting "Width" to "10" and then to "12" for one part
        /// number leaves both pairs, in that order.
        /// </summary>
        public void SetProductValue(string sPartNumber, string sParamName, string sParamValue)
        {
            // Retrieve all the parameters and values associated with this part number
            IList<KeyValuePair<string, string>> lstNameParamValues = null;
            
            if (_mapParamValuesbyPartNumber.ContainsKey(sPartNumber))
            {
                lstNameParamValues = _mapParamValuesbyPartNumber[sPartNumber];
            }
            else
            {
                lstNameParamValues = new List<KeyValuePair<string, string>>();
            
                _mapParamValuesbyPartNumber[sPartNumber] = lstNameParamValues;
            }

            // Set the corresponding name/value pair
            lstNameParamValues.Add(new KeyValuePair<string, string>(sParamName, sParamValue));
        }

        public bool ContainsProduct(string sPartNumber)
        {
            return _mapParamValuesbyPartNumber.ContainsKey(sPartNumber);
        }

        /// <summary>
        /// Indexes the map directly, so an unknown part number throws KeyNotFoundException; call
        /// ContainsProduct first.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> GetProductParameters(string sPartNumber)
        {
            return _mapParamValuesbyPartNumber[sPartNumber];
        }

        public IEnumerable<string> GetProducts()
        {
            // Returns the live key collection, so it reflects later SetProductValue calls; adding
            // a new part number while enumerating it throws InvalidOperationException.
            return _mapParamValuesbyPartNumber.Keys;
        }

        # endregion
        # region Loading of Params

        public bool ContainsParameter(string sName)
        {
            return _mapParameters.ContainsKey(sName);
        }

        public IPRODUCT_PARAMETER GetParameter(string sName)
        {
            // Throws KeyNotFoundException for an unknown name; ContainsParameter checks first,
            // ignoring case.
            return _mapParameters[sName];
        }

        public IEnumerable<IPRODUCT_PARAMETER> GetParameters()
        {
            return _mapParameters.Values.Cast<IPRODUCT_PARAMETER>();
        }

        public void RemoveParameter(IPRODUCT_PARAMETER objParameter)
        {
            RemoveParameter(objParameter.Name);
        }

        public void RemoveParameter(string sParameterName)
        {
            _mapParameters.Remove(sParameterName);
        }

        public void ClearParameters()
        {
            _mapParameters.Clear();
        }
        # endregion

        # endregion
        # region Properties from IPRODUCT_FAMILY

        public ILIBRARY Library
        {
            get { return _objLibrary; }
        }

        public string GUID
        {
            get { return _sGUID; }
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

        # endregion

        # region Methods IEDITABLE_PRODUCT_FAMILY

        public void AddParameter(IEDITABLE_PRODUCT_PARAMETER objParameter)
        {
            // Keys by the parameter's Name, so a second parameter whose name differs only in case
            // replaces the first. Name must not be null to serve as a key.
            _mapParameters[objParameter.Name] = objParameter;
        }

        # endregion

        #region IEDITABLE_PRODUCT_FAMILY Members


        /// <summary>
        /// Same lookup as the public GetParameter, and it returns the same stored object, typed for
        /// editing.
        /// </summary>
        IEDITABLE_PRODUCT_PARAMETER IEDITABLE_PRODUCT_FAMILY.GetParameter(string sName)
        {
            return _mapParameters[sName];
        }

        IEnumerable<IEDITABLE_PRODUCT_PARAMETER> IEDITABLE_PRODUCT_FAMILY.GetParameters()
        {
            return _mapParameters.Values;
        }

        #endregion
    }
}
