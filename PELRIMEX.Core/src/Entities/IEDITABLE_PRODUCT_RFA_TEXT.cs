namespace PELRIMEX.Core.Entities
{
    /// <summary>
    /// Editable TEXT info file of an RFA graphic.
    /// </summary>
    public interface IEDITABLE_PRODUCT_RFA_TEXT : IPRODUCT_RFA_TEXT, IEDITABLE_PRODUCT_GRAPHIC
    {
    }
}
