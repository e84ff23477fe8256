/*
 * A graphic of a library typical, typed by a string and able to give its full file name.
 */
using System;

namespace PELRIMEX.Core.Entities
{
	public interface ITYPICAL_GRAPHIC : IGRAPHIC_ANCESTOR
	{
		ILIBRARY_TYPICAL Typical { get; }

		String Type { get; }

		String GetFullFilename();
	}
}
