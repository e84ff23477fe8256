/*
 * Editable RVT graphic that adds a settable identifier string.
 */
namespace PELRIMEX.Core.Entities
{
    public interface IEDITABLE_PRODUCT_RVT : IPRODUCT_RVT, IEDITABLE_PRODUCT_GRAPHIC
    {
        string Identifier { get; set; }
    }
}
