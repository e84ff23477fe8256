using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Entities.Search;

namespace PELRIMEX.Core.Factories
{
    /// <summary>
    /// Creates shared folders, at the top of a location or under a parent, and the searches they hold.
    /// </summary>
    public interface ISharedFolderFactory
    {
        ISharedFolder CreateSharedFolder(string sNumber, string sName, ILOCATION objLocation);

        ISharedFolder CreateSharedFolder(string sNumber, string sName, ISharedFolder objParent);

        ISharedSmartSearch CreateSharedSmartSearch(string sNumber, string sName, ISearch objSearch, ILOCATION objLocation);
    }
}
