/*
 * Writable extended property definition. Owner and Identifier stay read-only, while type, bounds,
 * format, default and list values become editable.
 */
namespace PELRIMEX.Core.Entities
{
    public interface IEDITABLE_EXTENDED_PROPERTY : IEXTENDED_PROPERTY
    {
        void AddListValue(string sListValue);
        void RemoveListValue(string sListValue);

        new ExtendedPropertyType Type { get; set; }

        new double MinLength { get; set; }
        new double MaxLength { get; set; }
        new string Format { get; set; }
        new string DefaultValue { get; set; }
    }
}
