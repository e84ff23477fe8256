namespace PELRIMEX.Core.Factories
{
    /// <summary>
    /// Hands the services the factories of the entities the user interface supplies; ServiceManager
    /// keeps it as EntitiesFactory.
    /// </summary>
    public interface IEntityFactoriesFactory
    {
        ISmartSearchFactory SmartSearchFactory { get; }

        ILocalTypicalFactory LocalTypicalFactory { get; }

        ILibraryTypicalFactory LibraryTypicalFactory { get; }

        ISharedFolderFactory SharedFolderFactory { get; }

        IFinishedProductFactory FinishedProductFactory { get; }
    }
}
