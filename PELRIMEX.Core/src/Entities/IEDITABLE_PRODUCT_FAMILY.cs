/*
 * Editable product family made of named parameters plus per-part-number values. It supports
 * lookup, addition, removal and enumeration by parameter name or product part number.
 */
using System.Collections.Generic;

namespace PELRIMEX.Core.Entities
{
    public interface IEDITABLE_PRODUCT_FAMILY : IPRODUCT_FAMILY, IIDSEntity
    {
        new string Computer { get; set; }
        new string Name { get; set; }
        new string Version { get; set; }

        bool ContainsParameter(string sName);
        bool ContainsProduct(string sPartNumber);

        /// <summary>
        /// Stores one parameter value for one product, addressed by part number and parameter name.
        /// </summary>
        void SetProductValue(string sPartNumber, string sParamName, string sParamValue);

        void AddParameter(IEDITABLE_PRODUCT_PARAMETER objParameter);
        void ClearParameters();
        void RemoveParameter(string sParameterName);
        /// <summary>
        /// Removal can be done by name or by passing the parameter object itself.
        /// </summary>
        void RemoveParameter(IPRODUCT_PARAMETER objParameter);

        IEDITABLE_PRODUCT_PARAMETER GetParameter(string sName);
        IEnumerable<IEDITABLE_PRODUCT_PARAMETER> GetParameters();
        /// <summary>
        /// Yields string key-value pairs for the given part number.
        /// </summary>
        IEnumerable<KeyValuePair<string, string>> GetProductParameters(string sPartNumber);
        IEnumerable<string> GetProducts();
    }
}
