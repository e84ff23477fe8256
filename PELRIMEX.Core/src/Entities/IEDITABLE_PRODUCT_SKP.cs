namespace PELRIMEX.Core.Entities
{
    /// <summary>
    /// SKP graphic that adds a layer name and 2D/3D flag to the graphic file info.
    /// </summary>
    public interface IEDITABLE_PRODUCT_SKP : IPRODUCT_SKP, IEDITABLE_PRODUCT_GRAPHIC
    {
        /// <summary>
        /// Layer name the SKP graphic uses.
        /// </summary>
        string Layer { get; set; }
        /// <summary>
        /// Chooses the 3D graphic over the 2D one.
        /// </summary>
        bool Is3D { get; set; }

        /// <summary>
        ///     <para>Gets or sets a value indicating whether or not this SKP graphic is a mirrored version of a right-handed graphic.</para>
        /// </summary>
        bool IsMirrored { get; set; }
    }
}
