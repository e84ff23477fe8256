/*
 * The file name and 64-bit file size of a graphic found by a search.
 */
using System;

using PELRIMEX.Core.Enums;

namespace PELRIMEX.Core.Entities.Search
{
	public interface IGraphicResult
	{
		String Filename { get; }

		Int64 Filesize { get; }
	}
}
