/*
 * Writable resource item that exposes its owning resource in editable form and lets callers set
 * the extended description.
 */
namespace PELRIMEX.Core.Entities
{
    public interface IEDITABLE_LIBRARY_RESOURCE_ITEM : ILIBRARY_RESOURCE_ITEM, IIDSEntity
    {
        new IEDITABLE_LIBRARY_RESOURCE LibraryResource { get; }
        new string ExtendedDescription { get; set; }
    }
}
