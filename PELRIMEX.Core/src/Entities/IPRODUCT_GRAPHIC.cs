/*
 * The base for product graphic types, linking each graphic to its product.
 */
namespace PELRIMEX.Core.Entities
{
    public interface IPRODUCT_GRAPHIC : IGRAPHIC_ANCESTOR, IIDSEntity
    {
        IPRODUCT Product { get; }
    }
}
