/*
 * Writable product parameter with text settings, boolean flags and integer-coded types. It also
 * records values per product part number.
 */
namespace PELRIMEX.Core.Entities
{
    public interface IEDITABLE_PRODUCT_PARAMETER : IPRODUCT_PARAMETER, IIDSEntity
    {
        /// <summary>
        /// Records this parameter's value for one product, keyed by part number.
        /// </summary>
        void AddProductValue(string sPartNumber, string sValue);

        string Formula { get; set; }
        string Group { get; set; }
        bool Locked { get; set; }
        /// <summary>
        /// A settable flag, not a method; setting it does not itself delete the parameter.
        /// </summary>
        bool Remove { get; set; }
        bool Reporting { get; set; }

        int Creation { get; set; }
        int Discipline { get; set; }
        int RevitCategory { get; set; }
        int RevitGroup { get; set; }
        int RevitParameterStatus { get; set; }
        int RevitStorageType { get; set; }
        int RevitType { get; set; }
        int Type { get; set; }
    }
}
