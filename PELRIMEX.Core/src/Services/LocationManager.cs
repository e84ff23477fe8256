/*
 * Gives one storage location a single entry point to its data services. The constructor refuses a
 * location that is not available. It then asks the DAO factory for one DAO of each kind for that
 * location and passes those same DAO instances to the service objects it builds. It also loads the
 * location's settings file. After that the manager only hands out the services it built. The
 * caching switches act on a subset of the shared DAOs, so every service holding one of those DAOs
 * sees the change.
 */
using System;
using System.IO;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.DAO;
using PELRIMEX.Core.Utils;

namespace PELRIMEX.Core.Services
{
    /// <summary>
    /// Holds one set of DAOs and services bound to a single location; a different location needs a
    /// different manager.
    /// </summary>
    public class LocationManager
    {
        // For compatibility with the BSR product, we are not changing this config filename for now
        private static readonly string CONS_S_LOCATION_APP_SETTING_FILENAME = Path.Combine("Config", "global.config.xml");

        /// <summary>
        /// The location every DAO and service below was built for.
        /// </summary>
        private PELRIMEX.Core.Entities.ILOCATION _objLocation;

        /// <summary>
        /// Each DAO is created once per manager and shared by several services; the library DAO,
        /// for instance, is passed to most of them.
        /// </summary>
        private PELRIMEX.Core.DAO.ILibraryDAO _objLibraryDAO;
        private PELRIMEX.Core.DAO.IOptionDAO _objOptionDAO;
        private PELRIMEX.Core.DAO.ISearchDAO _objSearchDAO;
        private PELRIMEX.Core.DAO.ISmartSearchDAO _objSmartSearchDAO;
        private PELRIMEX.Core.DAO.ITextureDAO _objTextureDAO;
        private PELRIMEX.Core.DAO.IPricingDAO _objPricingDAO;
        private PELRIMEX.Core.DAO.ILibraryTypicalDAO _objLibraryTypicalDAO;
        private PELRIMEX.Core.DAO.IUserTagDAO _objUserTagDAO;
        private PELRIMEX.Core.DAO.ISharedFolderDAO _objSharedFolderDAO;        
        private PELRIMEX.Core.DAO.IStatisticsDAO _objStatisticsDAO;
        
        /// <summary>
        /// Service objects built in the constructor; the getters below return these same instances
        /// on every call.
        /// </summary>
        private AuthorServices _objAuthorServices;
        private LibraryServices _objLibraryServices;
        private OptionServices _objOptionServices;
        private PricingServices _objPricingServices;
        private ProductServices _objProductServices;
        private SearchServices _objSearchServices;
        private SharedFolderServices _objSharedFolderServices;
        private SmartSearchServices _objSmartSearchServices;
        private TextureServices _objTextureServices;
        private ILibraryTypicalServices _objLibraryTypicalServices;
        private UserTagsServices _objUserTagsServices;
        private StatisticsServices _objStatisticsServices;
        private PelreNorAppSettings _objAppSettings;

        /// <summary>
        /// Requires objLocation.IsAvailable to be true, which LocationServices.LoadLocations sets
        /// from its read and write checks; otherwise it throws before any DAO is created.
        /// </summary>
        internal LocationManager(ILOCATION objLocation, IDAOFactory objDAOFactory)
        {
            // Due to the way we are initializing things we might find exceptions when the object
            // is creating the dependencies (the ORM) when the location is not available or mis-located,
            // so we are adding an explicit check here to make it clear.
            if (!objLocation.IsAvailable)
                throw new LocationManagerInitializingException("Unable to create a location manager object. Reason: the main location is unavailable.", null);


            // Any failure while building DAOs, services or settings is rethrown as
            // LocationManagerInitializingException, so callers handle a single exception type.
            try
            {
                _objLocation = objLocation;

                // The factory is asked once per DAO type, always with the same location, so every
                // service below shares these instances.
                _objLibraryDAO = objDAOFactory.GetLibraryDAO(objLocation);
                _objStatisticsDAO = objDAOFactory.GetStatisticsDAO(objLocation);
                _objOptionDAO = objDAOFactory.GetOptionDAO(objLocation);
                _objSearchDAO = objDAOFactory.GetSearchDAO(objLocation);
                _objTextureDAO = objDAOFactory.GetTextureDAO(objLocation);
                _objPricingDAO = objDAOFactory.GetPricingDAO(objLocation);
                _objLibraryTypicalDAO = objDAOFactory.GetLibraryTypicalDAO(objLocation);
                _objUserTagDAO = objDAOFactory.GetUserTagDAO(objLocation);
                _objSmartSearchDAO = objDAOFactory.GetSmartSearchDAO(objLocation);
                _objSharedFolderDAO = objDAOFactory.GetSharedFolderDAO(objLocation);
                

                // Each service receives only the DAOs it needs; several services share the library
                // DAO, the library typical DAO and the search DAO.
                _objLibraryTypicalServices = new LibraryTypicalServices(objLocation, _objLibraryTypicalDAO, _objLibraryDAO);
                _objAuthorServices = new AuthorServices(objLocation, _objLibraryDAO);
                _objLibraryServices = new LibraryServices(objLocation, _objLibraryDAO, _objSearchDAO);
                _objOptionServices = new OptionServices(objLocation, _objOptionDAO);
                _objPricingServices = new PricingServices(objLocation, _objLibraryDAO, _objPricingDAO);
                _objProductServices = new ProductServices(objLocation, _objLibraryDAO);
                _objSearchServices = new SearchServices(objLocation, _objLibraryDAO, _objUserTagDAO, _objSearchDAO);
                _objSharedFolderServices = new SharedFolderServices(objLocation, _objSharedFolderDAO, _objLibraryDAO, _objLibraryTypicalDAO);
                _objSmartSearchServices = new SmartSearchServices(objLocation, _objSmartSearchDAO);
                _objTextureServices = new TextureServices(objLocation, _objLibraryDAO, _objOptionDAO, _objTextureDAO);
                _objUserTagsServices = new UserTagsServices(objLocation, _objUserTagDAO);
                _objStatisticsServices = new StatisticsServices(objLocation, _objStatisticsDAO, _objLibraryDAO, _objLibraryTypicalDAO, _objProductServices);


                // Reading the settings file inside the try means a missing or unreadable file also
                // surfaces as a LocationManagerInitializingException.
                _objAppSettings = new PelreNorAppSettings(Path.Combine(objLocation.Path, CONS_S_LOCATION_APP_SETTING_FILENAME));
            }
            catch (Exception ex)
            {
                // The message carries the location name and folder; the original exception stays
                // available as the inner exception.
                throw new LocationManagerInitializingException(
                    "Error initializing location "
                    + objLocation.Name + " (folder [" + objLocation.Path + "]), "
                    + "see inner exception.", ex);
            }
        }


        /// <summary>
        /// Each getter returns the instance built in the constructor and never rebuilds it.
        /// </summary>
        public AuthorServices AuthorServices
        {
            get { return _objAuthorServices; }
        }

        public OptionServices OptionServices
        {
            get { return _objOptionServices; }
        }

        public PricingServices PricingServices
        {
            get { return _objPricingServices; }
        }

        public LibraryServices LibraryServices
        {
            get { return _objLibraryServices; }
        }

        public SearchServices SearchServices
        {
            get { return _objSearchServices; }
        }

        public ProductServices ProductServices
        {
            get { return _objProductServices; }
        }

        public TextureServices TextureServices
        {
            get { return _objTextureServices; }
        }

        public StatisticsServices StatisticsServices
        {
            get { return _objStatisticsServices; }
        }

        public ILibraryTypicalServices LibraryTypicalServices
        {
            get { return _objLibraryTypicalServices; }
        }

        public UserTagsServices UserTagsServices
        {
            get { return _objUserTagsServices; }
        }

        public SmartSearchServices SmartSearchServices
        {
            get { return _objSmartSearchServices; }
        }

        public SharedFolderServices SharedFolderServices
        {
            get { return _objSharedFolderServices; }
        }

        public PelreNorAppSettings AppSettings
        {
            get { return _objAppSettings; }
        }

        /// <summary>
        /// Turns caching off only on the library, option, search, texture and pricing DAOs; the
        /// statistics, library typical, user tag, smart search and shared folder DAOs are left as
        /// they are.
        /// </summary>
        internal void DisableAllCaching()
        {
            // The null checks let this run even if the factory returned null for a DAO.
            if (_objLibraryDAO != null)
            {
                _objLibraryDAO.DisableCaching();
            }
            if (_objOptionDAO != null)
            {
                _objOptionDAO.DisableCaching();
            }
            if (_objSearchDAO != null)
            {
                _objSearchDAO.DisableCaching();
            }
            if (_objTextureDAO != null)
            {
                _objTextureDAO.DisableCaching();
            }
            if (_objPricingDAO != null)
            {
                _objPricingDAO.DisableCaching();
            }
        }

        /// <summary>
        /// Mirror of DisableAllCaching over the same five DAOs; calling the two in matching pairs
        /// keeps those DAOs in step.
        /// </summary>
        internal void EnableAllCaching()
        {
            if (_objLibraryDAO != null)
            {
                _objLibraryDAO.EnableCaching();
            }
            if (_objOptionDAO != null)
            {
                _objOptionDAO.EnableCaching();
            }
            if (_objSearchDAO != null)
            {
                _objSearchDAO.EnableCaching();
            }
            if (_objTextureDAO != null)
            {
                _objTextureDAO.EnableCaching();
            }
            if (_objPricingDAO != null)
            {
                _objPricingDAO.EnableCaching();
            }
        }
    }
}
