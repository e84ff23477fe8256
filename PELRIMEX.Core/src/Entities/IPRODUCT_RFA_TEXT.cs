namespace PELRIMEX.Core.Entities
{
    /// <summary>
    /// The TEXT info file that goes with a product's RFA graphic.
    /// </summary>
    public interface IPRODUCT_RFA_TEXT : IPRODUCT_GRAPHIC
    {
    }
}
