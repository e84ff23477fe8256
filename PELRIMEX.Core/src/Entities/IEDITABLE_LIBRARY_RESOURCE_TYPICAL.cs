namespace PELRIMEX.Core.Entities
{
    /// <summary>
    /// Editable library resource entry that refers to a single typical.
    /// </summary>
    public interface IEDITABLE_LIBRARY_RESOURCE_TYPICAL : ILIBRARY_RESOURCE_TYPICAL, IEDITABLE_LIBRARY_RESOURCE_ITEM
    {
    }
}
