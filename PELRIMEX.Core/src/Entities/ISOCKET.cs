/*
 * A product socket, exposed only through its generic extended properties.
 */
namespace PELRIMEX.Core.Entities
{
    public interface ISOCKET
    {
        IGENERIC_EXTENDED_PROPERTIES_MANAGER ExtendedProperties { get; }
    }
}
