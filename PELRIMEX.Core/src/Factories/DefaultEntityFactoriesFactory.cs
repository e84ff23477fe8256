/*
 * Bundles five entity factories behind one object: local typical, library typical, smart search,
 * shared folder and finished product. A constructor stores each one once, and each is exposed
 * through a property with a private setter, so the set is fixed after construction.
 */
using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Core.Factories
{
    public class DefaultEntityFactoriesFactory : IEntityFactoriesFactory
    {
        /// <summary>
        /// This overload creates a new DefaultFinishedProductFactory for each instance and stores
        /// the other four arguments as given.
        /// </summary>
        public DefaultEntityFactoriesFactory(ILocalTypicalFactory objLocalTypicalFactory, ILibraryTypicalFactory objLibraryTypicalFactory, ISmartSearchFactory objSmartSearchFactory, ISharedFolderFactory objSharedFolderFactory)
        {
            this.LocalTypicalFactory = objLocalTypicalFactory;
            this.LibraryTypicalFactory = objLibraryTypicalFactory;
            this.SmartSearchFactory = objSmartSearchFactory;
            this.SharedFolderFactory = objSharedFolderFactory;
            this.FinishedProductFactory = new DefaultFinishedProductFactory();
        }

        /// <summary>
        /// This overload takes the finished-product factory from the caller; all five arguments are
        /// stored as given.
        /// </summary>
        public DefaultEntityFactoriesFactory(ILocalTypicalFactory objLocalTypicalFactory, ILibraryTypicalFactory objLibraryTypicalFactory, ISmartSearchFactory objSmartSearchFactory, ISharedFolderFactory objSharedFolderFactory, IFinishedProductFactory objFinishedProductFactory)
        {
            this.LocalTypicalFactory = objLocalTypicalFactory;
            this.LibraryTypicalFactory = objLibraryTypicalFactory;
            this.SmartSearchFactory = objSmartSearchFactory;
            this.SharedFolderFactory = objSharedFolderFactory;
            this.FinishedProductFactory = objFinishedProductFactory;
        }
       
        #region IEntityFactoriesFactory Members

        public ISmartSearchFactory SmartSearchFactory { get; private set; }

        public ILocalTypicalFactory LocalTypicalFactory { get; private set; }

        public ILibraryTypicalFactory LibraryTypicalFactory { get; private set; }

        public ISharedFolderFactory SharedFolderFactory { get; private set; }

        public IFinishedProductFactory FinishedProductFactory { get; private set; }

        #endregion
    }
}
