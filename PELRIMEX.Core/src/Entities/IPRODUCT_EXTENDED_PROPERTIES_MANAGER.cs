/*
 * An extended properties manager tied back to the product it belongs to.
 */
namespace PELRIMEX.Core.Entities
{
    public interface IPRODUCT_EXTENDED_PROPERTIES_MANAGER : IEXTENDED_PROPERTIES_MANAGER
    {
        IPRODUCT Product { get; }
    }
}
