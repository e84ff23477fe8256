/*
 * Graphic kinds as bit flags; Revit is RVT plus RFA (128 + 4 = 132).
 */
using System;

namespace PELRIMEX.Common.Interface.Models
{
	[Flags]
	public enum DisplayGraphicType
	{
		None = 0,
		All = 1,
		Any = 2,
		RFA = 4,
		DWG2D = 8,
		DWG3D = 16,
		DWG2D3D = 32,
		Typical = 64,
        RVT = 128,
        Revit = 132
	}
}
