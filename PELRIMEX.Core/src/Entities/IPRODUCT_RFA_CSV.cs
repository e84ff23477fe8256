namespace PELRIMEX.Core.Entities
{
    /// <summary>
    /// The CSV info file that goes with a product's RFA graphic.
    /// </summary>
    public interface IPRODUCT_RFA_CSV : IPRODUCT_GRAPHIC
    {
    }
}
