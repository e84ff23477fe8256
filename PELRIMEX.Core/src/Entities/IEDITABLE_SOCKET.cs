/*
 * Socket whose entire extended-properties manager can be replaced through a setter.
 */
namespace PELRIMEX.Core.Entities
{
    public interface IEDITABLE_SOCKET : ISOCKET
    {
        new IGENERIC_EXTENDED_PROPERTIES_MANAGER ExtendedProperties { get; set; }
    }
}
