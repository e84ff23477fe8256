/*
 * Mutable entry of a generic property: value text with a mask and a group.
 */
namespace PELRIMEX.Core.Entities
{
    public interface IGENERIC_VALUE
    {
        string Value { get; set; }
        string Mask { get; set; }
        string Group { get; set; }
    }
}
