/*
 * A library resource item whose subject is one product.
 */
namespace PELRIMEX.Core.Entities
{
	public interface ILIBRARY_RESOURCE_PRODUCT : ILIBRARY_RESOURCE_ITEM
    {
        IPRODUCT Product { get; }
    }
}
