/*
 * The sink that search fields fill one result at a time through AddResult.
 */
using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Core.Entities.Search
{
	public interface ISearchResultSet : R_RALMETEC2013_0009, R_RALMETEC2013_0010, R_RALMETEC2013_0011, R_RALMETEC2013_0012, R_RALMETEC2013_0013, R_RALMETEC2013_0014, R_RALMETEC2013_0015, R_RALMETEC2013_0016, R_RALMETEC2013_0007
	{
		void AddResult(ISearchResult objResult);
	}
}
