namespace PELRIMEX.Core.Entities
{
    /// <summary>
    /// Editable CSV info file of an RFA graphic.
    /// </summary>
    public interface IEDITABLE_PRODUCT_RFA_CSV : IPRODUCT_RFA_CSV, IEDITABLE_PRODUCT_GRAPHIC
    {
    }
}
