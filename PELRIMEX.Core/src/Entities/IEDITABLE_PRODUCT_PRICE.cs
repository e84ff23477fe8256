namespace PELRIMEX.Core.Entities
{
    /// <summary>
    ///     <para>Represents a product price instance and gives access to its editable properties.</para>
    /// </summary>
    public interface IEDITABLE_PRODUCT_PRICE : IPRODUCT_PRICE, IIDSEntity
    {
        /// <summary>
        /// Price is read-only on IPRODUCT_PRICE and writable here.
        /// </summary>
        new double Price { get; set; }
    }
}
