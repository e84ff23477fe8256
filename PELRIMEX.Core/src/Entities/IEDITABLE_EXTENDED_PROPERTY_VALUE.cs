/*
 * Writable property value whose definition and stored object can both be replaced.
 */
namespace PELRIMEX.Core.Entities
{
    public interface IEDITABLE_EXTENDED_PROPERTY_VALUE : IEXTENDED_PROPERTY_VALUE
    {
        new IEXTENDED_PROPERTY ExtendedProperty { get; set; }
        new object Value { get; set; }
    }
}
