/*
 * Declares the data-access entry points. IDAOFactory exposes four accessors that take no location
 * as properties and builds each location-bound DAO from an ILOCATION passed on every call, with
 * one query and two switches for caching as a whole. Global settings are loaded through a separate
 * factory that needs no location.
 */
using PELRIMEX.Core.Entities;

namespace PELRIMEX.Core.DAO {
    /// <summary>
    /// The argument order differs between the two delegates: the library comes first for a typical,
    /// but the part number comes first for a product.
    /// </summary>
    public delegate IEDITABLE_TYPICAL GetTypicalEventHandler(ILIBRARY objLibrary, string sNumber);
    public delegate IEDITABLE_PRODUCT GetProductEventHandler(string sPartNumber, ILIBRARY objLibrary);

    public interface IDAOFactory {
        ILocationDAO LocationDAO { get; }
        IFavoriteDAO FavoriteDAO { get; }
        ILocalTypicalDAO LocalTypicalDAO { get; }
        IProjectManager ProjectManager { get; }

        ILibraryDAO GetLibraryDAO(ILOCATION objLocation);
        ISearchDAO GetSearchDAO(ILOCATION objLocation);
        ISmartSearchDAO GetSmartSearchDAO(ILOCATION objLocation);
        ISharedFolderDAO GetSharedFolderDAO(ILOCATION objLocation);
        IOptionDAO GetOptionDAO(ILOCATION objLocation);
        ITextureDAO GetTextureDAO(ILOCATION objLocation);
        IPricingDAO GetPricingDAO(ILOCATION objLocation);
        ILibraryTypicalDAO GetLibraryTypicalDAO(ILOCATION objLocation);
        IUserTagDAO GetUserTagDAO(ILOCATION objLocation);
        IStatisticsDAO GetStatisticsDAO(ILOCATION objLocation);
        bool IsCacheDisabled();
        void DisableAllCaching();
        void EnableAllCaching();
    }

    public interface ICorporateGlobalSettingsDAO {
        IGlobalSettings LoadGlobalSettings();
    }

    public interface IDAOWithoutLocationFactory {
        ICorporateGlobalSettingsDAO GlobalSettingsDAO { get; }
    }
}
