namespace PELRIMEX.Core.Entities
{
    /// <summary>
    /// Editable library resource entry that refers to a single product.
    /// </summary>
    public interface IEDITABLE_LIBRARY_RESOURCE_PRODUCT : ILIBRARY_RESOURCE_PRODUCT, IEDITABLE_LIBRARY_RESOURCE_ITEM
    {
    }
}
