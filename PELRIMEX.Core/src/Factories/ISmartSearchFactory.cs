using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Entities.Search;

namespace PELRIMEX.Core.Factories
{
    /// <summary>
    /// Creates the saved searches of a location.
    /// </summary>
    public interface ISmartSearchFactory
    {
        ISmartSearch CreateSmartSearch(string sNumber, string sName, ISearch objSearch, ILOCATION objLocation);
    }
}
