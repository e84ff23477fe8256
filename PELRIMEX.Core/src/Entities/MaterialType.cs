namespace PELRIMEX.Core.Entities
{
	/// <summary>
	/// The different kinds of materials that are supported.
	/// </summary>
	public enum MaterialType
	{
        /// <summary>
        /// Any other type of material.
        /// </summary>
		Other,

        /// <summary>
        /// A fabric material.
        /// </summary>
        Fabric,

        /// <summary>
        /// A glass material.
        /// </summary>
        Glass,

        /// <summary>
        /// A laminated material.
        /// </summary>
        Laminate,

        /// <summary>
        /// A leather material.
        /// </summary>
        Leather,

        /// <summary>
        /// A metal material.
        /// </summary>
        Metal,

        /// <summary>
        /// A painted material.
        /// </summary>
        Paint,

        /// <summary>
        /// A plastic material.
        /// </summary>
        Plastic,

        /// <summary>
        /// A stone material.
        /// </summary>
        Stone,

        /// <summary>
        /// A veneer material.
        /// </summary>
        Veneer,

        /// <summary>
        /// A wood material.
        /// </summary>
        Wood
	}
}
