/*
 * A named search with a fixed number, a settable name, the search itself and the location it
 * targets.
 */
using System;

using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Core.Entities.Search
{
	public interface ISmartSearch : R_RALMETEC2013_0017, R_RALMETEC2013_0018, R_RALMETEC2013_0019, R_RALMETEC2013_0020, R_RALMETEC2013_0021, R_RALMETEC2013_0022, R_RALMETEC2013_0031
	{
		String Number { get; }

		String Name { get; set; }

		ISearch Search { get; }

        ILOCATION Location { get; }
	}
}
