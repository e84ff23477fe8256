using System;

namespace PELRIMEX.Core.Entities.Search
{
	/// <summary>
	/// Bit flags, so they can be combined with OR; every named value must be its own bit.
	/// </summary>
	[Flags]
	public enum SearchGraphicFilter
	{
		None         = 0x00,

		/// <summary>
		/// A separate bit from DWG2D3D below, which is DWG2D | DWG3D (0x0C).
		/// </summary>
		DWG2D3DPAIR  = 0x01,

		RFA          = 0x02,

        /// <summary>
        /// 2D in a dual DWG file.
        /// </summary>
		DWG2D        = 0x04, // 2D part of DWG2D3D
        /// <summary>
        /// 3D in a dual DWG file.
        /// </summary>
		DWG3D        = 0x08, // 3D part of DWG2D3D

        /// <summary>
        /// Dual DWG file.
        /// </summary>
		DWG2D3D      = DWG2D | DWG3D,

		/// <summary>
		/// Typical is 0x10.
		/// </summary>
		Typical      = 0x10,

        /// <summary>
        /// 2D SKP file.
        /// </summary>
		SKP2D        = 0x20, // 2D part of SKP2D3D

        /// <summary>
        /// 3D SKP file.
        /// </summary>
		SKP3D        = 0x40, // 3D part of SKP2D3D

        /// <summary>
        /// 2D/3D SKP file.
        /// </summary>
		SKP2D3D      = SKP2D | SKP3D,

        /// <summary>
        /// Graphics part of a RVT file.
        /// </summary>
		RVT          = 0x80,

        /// <summary>
        /// Any graphic type.
        /// </summary>
		Any          = 0x7FE,

        /// <summary>
        /// Every graphic type, the 2D/3D DWG pair included.
        /// </summary>
		SearchAll    = Any | DWG2D3DPAIR,

        /// <summary>
        /// The product's DWG graphics as one 2D/3D entry.
        /// </summary>
		Product      = 0x800,

        /// <summary>
        /// Kinds of 2D symbol a product may be shown with; Both stands for all of them in a
        /// priority list.
        /// </summary>
		Schematics2D    = 0x1000,
		IconSymbol2D    = 0x2000,
		Symbol2D        = 0x4000,
		Diagram2D       = 0x8000,
		Image2D         = 0x10000,
		HatchPatterns2D = 0x20000,
		Tags            = 0x40000,
		Both            = 0x80000
	}
}
