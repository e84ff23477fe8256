/*
 * A searchable field with a criteria type, a name and a priority. Search applies a term and a
 * criterion within one location, and one overload narrows the search to a single library. Both
 * overloads take a graphic filter and a result set that receives the results. Matches returns an
 * Int32 for how an existing result fits the term.
 */
using System;

using PELRIMEX.Core.Enums;

using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Core.Entities.Search
{
	public interface ISearchField : R_RALMETEC2013_0009, R_RALMETEC2013_0010, R_RALMETEC2013_0011, R_RALMETEC2013_0012, R_RALMETEC2013_0013, R_RALMETEC2013_0014, R_RALMETEC2013_0015, R_RALMETEC2013_0016, R_RALMETEC2013_0007, R_RALMETEC2013_0008
	{
		ISearchCriteriaType CriteriaType { get; }

		String Name { get; }

		Int32 Priority { get; }

        void Search(ILOCATION objLocation, Object objTerm, ISearchCriteria objCriteria, IFilterStrategy objGraphicFilter, ISearchResultSet objResultSet);

        void Search(ILOCATION objLocation, ILIBRARY objLibrary, Object objTerm, ISearchCriteria objCriteria, IFilterStrategy objGraphicFilter, ISearchResultSet objResultSet);

        Int32 Matches(ILOCATION objLocation, Object objTerm, ISearchCriteria objCriteria, ISearchResult objResult);
	}
}
