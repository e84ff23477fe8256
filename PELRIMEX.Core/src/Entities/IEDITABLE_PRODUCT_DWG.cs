namespace PELRIMEX.Core.Entities
{
    /// <summary>
    /// DWG graphic that adds a layer name and 2D/3D flag to the graphic file info.
    /// </summary>
    public interface IEDITABLE_PRODUCT_DWG : IPRODUCT_DWG , IEDITABLE_PRODUCT_GRAPHIC
    {
        /// <summary>
        /// Layer name the DWG graphic uses.
        /// </summary>
        string Layer { get; set; }
        /// <summary>
        /// Chooses the 3D graphic over the 2D one.
        /// </summary>
        bool Is3D { get; set; }

        /// <summary>
        ///     <para>Gets or sets a value indicating whether or not this DWG graphic is a mirrored version of a right-handed graphic.</para>
        /// </summary>
        bool IsMirrored { get; set; }
    }
}
