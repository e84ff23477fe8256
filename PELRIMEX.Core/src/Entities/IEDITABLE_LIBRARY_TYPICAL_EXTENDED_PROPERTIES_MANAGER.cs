/*
 * Name-keyed extended properties of a typical, settable as plain objects and removable by name.
 */
namespace PELRIMEX.Core.Entities
{
    public interface IEDITABLE_LIBRARY_TYPICAL_EXTENDED_PROPERTIES_MANAGER : ILIBRARY_TYPICAL_EXTENDED_PROPERTIES_MANAGER
    {
        new object this[string sExtendedProperty] { get; set; }

        void Remove(string sExtendedProperty);
    }
}
