namespace PELRIMEX.Core.Entities
{
    /// <summary>
    /// The different texture mapping modes.
    /// </summary>
    public enum TextureMapType
    {
        /// <summary>
        /// Used for the legacy versions of older texture systems.
        /// </summary>
        Default,

        /// <summary>
        /// The object is mapped based in the XY plane.
        /// </summary>
        Planar,

        /// <summary>
        /// Applived as a plane for each face of the object.
        /// </summary>
        Box,

        /// <summary>
        /// Applied by wrapping a cylinder around the object.
        /// </summary>
        Cylindrical,

        /// <summary>
        /// Applied by wrapping a sphere around the object, so that edges converge in the poles.
        /// </summary>
        Spherical
    }
}
