/*
 * Builds a ModelSmartSearch from a name, a search and a location. It returns null when the name is
 * null or empty or when the search has no conditions. The search and location go to the model as
 * given.
 */
using PELRIMEX.Core;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Entities.Search;
using PELRIMEX.Core.Factories;
using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Common.Interface.Factories
{
    public class SmartSearchFactory : ISmartSearchFactory, R_RALMETEC2013_0019
                                                         , R_RALMETEC2013_0020
                                                         , R_RALMETEC2013_0021
                                                         , R_RALMETEC2013_0022
                                                         , R_RALMETEC2013_0017
                                                         , R_RALMETEC2013_0018
    {
        public ISmartSearch CreateSmartSearch(string sNumber, string sName, ISearch objSearch, ILOCATION objLocation)
        {
            // objSearch must be non-null because its Conditions count is read. A search with zero
            // conditions yields null rather than an object.
            if (string.IsNullOrEmpty(sName) || objSearch.Conditions.Count == 0)
                return null;

            return new Models.ModelSmartSearch(sNumber, sName, objSearch, objLocation);
        }
    }
}
