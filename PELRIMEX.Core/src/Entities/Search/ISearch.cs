/*
 * A search built from a list of conditions and the results they produce. Conditions can be added,
 * removed one at a time or cleared. RefreshResults takes the location to search, and Clone returns
 * a separate search.
 */
using System;
using System.Collections.ObjectModel;

using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Core.Entities.Search
{
	public interface ISearch : R_RALMETEC2013_0007, R_RALMETEC2013_0017, R_RALMETEC2013_0018, R_RALMETEC2013_0019, R_RALMETEC2013_0031, R_RALMETEC2013_0032
	{
		ReadOnlyCollection<ISearchResult> Results { get; }

		ReadOnlyCollection<SearchCondition> Conditions { get; }

		void RefreshResults(ILOCATION objLocation);

		void AddCondition(SearchCondition objCondition);

		Boolean RemoveCondition(SearchCondition objCondition);

		ISearch Clone();

		void ClearCondition();
	}
}
