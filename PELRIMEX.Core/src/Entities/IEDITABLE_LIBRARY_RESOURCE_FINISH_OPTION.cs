namespace PELRIMEX.Core.Entities
{
    /// <summary>
    /// Editable library resource entry that refers to a single finish option.
    /// </summary>
    public interface IEDITABLE_LIBRARY_RESOURCE_FINISH_OPTION : ILIBRARY_RESOURCE_FINISH_OPTION, IEDITABLE_LIBRARY_RESOURCE_ITEM
    {
    }
}
