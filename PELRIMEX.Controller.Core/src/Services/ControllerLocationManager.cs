/*
 * Builds and holds all per-location services for one location. The constructor asks the DAO
 * factory for eleven DAOs bound to the location, then wires them into eight service objects,
 * several of which receive the same DAO instances. The properties only hand those services out.
 * Any failure during construction surfaces as a LocationManagerInitializingException, whether the
 * location is unavailable or a factory or service constructor fails.
 */
using PELRIMEX.Controller.Core.DAO;
using PELRIMEX.Core.DAO;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Services;
using System;

namespace PELRIMEX.Controller.Core.Services
{
    public sealed class ControllerLocationManager
    {
        #region DAO Object Attributes

        /// <summary>
        /// Assigned only in the constructor and never replaced, so each service keeps the DAO
        /// instances it was given for this manager's lifetime.
        /// </summary>
        private ILOCATION _objLocation;
        private ILibraryDAO _objLibraryDAO;
        private IOptionDAO _objOptionDAO;
        private ISearchDAO _objSearchDAO;
        private ITextureDAO _objTextureDAO;
        private IPricingDAO _objPricingDAO;
        private ILibraryTypicalDAO _objLibraryTypicalDAO;
        private IControllerLibraryDAO _objControllerLibraryDAO;
        private IControllerTextureDAO _objControllerTextureDAO;
        private IControllerOptionDAO _objControllerOptionDAO;
        private IControllerPricingDAO _objControllerPricingDAO;
        private IControllerLibraryTypicalDAO _objControllerLibraryTypicalDAO;

        #endregion

        #region Services Attributes

        private ControllerLibraryServices _objLibraryServices;
        private AuthorServices _objAuthorServices;
        private ControllerProductServices _objProductServices;
        private ControllerTextureServices _objTextureServices;
        private ControllerOptionServices _objOptionServices;
        private ControllerPricingServices _objPricingServices;
        private ControllerImportServices _objImportServices;
        private IControllerLibraryTypicalServices _objLibraryTypicalServices;

        #endregion

        internal ControllerLocationManager(ILOCATION objLocation, IControllerDAOFactory objControllerDAOFactory)
        {
            // This check runs before the try block and passes a null inner exception, which lets
            // callers tell an unavailable location apart from a failure during construction.
            if (!objLocation.IsAvailable)
            {
                throw new LocationManagerInitializingException("Location unavailable, see inner exception.", null);
            }

            try
            {
                _objLocation = objLocation;

                #region DAO Objects

                // All DAOs are fetched before the services region because the service constructors
                // receive them. Building a service before its DAO field is set would pass null.
                _objLibraryDAO = objControllerDAOFactory.GetLibraryDAO(objLocation);
                _objOptionDAO = objControllerDAOFactory.GetOptionDAO(objLocation);
                _objSearchDAO = objControllerDAOFactory.GetSearchDAO(objLocation);
                _objTextureDAO = objControllerDAOFactory.GetTextureDAO(objLocation);
                _objPricingDAO = objControllerDAOFactory.GetPricingDAO(objLocation);
                _objLibraryTypicalDAO = objControllerDAOFactory.GetLibraryTypicalDAO(objLocation);
                _objControllerLibraryDAO = objControllerDAOFactory.GetControllerLibraryDAO(objLocation);
                _objControllerTextureDAO = objControllerDAOFactory.GetControllerTextureDAO(objLocation);
                _objControllerOptionDAO = objControllerDAOFactory.GetControllerOptionDAO(objLocation);
                _objControllerPricingDAO = objControllerDAOFactory.GetControllerPricingDAO(objLocation);
                _objControllerLibraryTypicalDAO = objControllerDAOFactory.GetControllerLibraryTypicalDAO(objLocation);

                #endregion

                #region Services

                // _objControllerLibraryDAO goes to seven of the eight services (all but textures),
                // and _objLibraryDAO goes to five, so those services work through the same DAO
                // instances rather than separate ones.
                _objAuthorServices = new AuthorServices(objLocation, _objLibraryDAO, _objControllerLibraryDAO);
                _objLibraryServices = new ControllerLibraryServices(objLocation, _objLibraryDAO, _objControllerLibraryDAO, _objSearchDAO);
                _objProductServices = new ControllerProductServices(objLocation, _objLibraryDAO, _objControllerLibraryDAO);
                _objTextureServices = new ControllerTextureServices(objLocation, _objTextureDAO, _objControllerTextureDAO);
                _objOptionServices = new ControllerOptionServices(objLocation, _objOptionDAO, _objControllerOptionDAO, _objControllerLibraryDAO);
                _objPricingServices = new ControllerPricingServices(objLocation, _objPricingDAO, _objControllerPricingDAO, _objControllerLibraryDAO);
                // The import service receives the most DAOs, covering library, option, search,
                // pricing and library typical data, in both plain and controller variants where
                // both exist.
                _objImportServices = new ControllerImportServices(objLocation, _objControllerLibraryDAO, _objLibraryDAO, _objControllerOptionDAO, _objOptionDAO, _objSearchDAO, _objControllerPricingDAO, _objControllerLibraryTypicalDAO);
                _objLibraryTypicalServices = new ControllerLibraryTypicalServices(objLocation, _objControllerLibraryTypicalDAO, _objLibraryTypicalDAO, _objControllerLibraryDAO, _objLibraryDAO);
                #endregion
            }

            catch (Exception objError)
            {
                // The original error is kept as the inner exception. Because the constructor does
                // not complete, no partly built manager reaches the caller.
                throw new LocationManagerInitializingException("Error initializing, see inner exception.", objError);
            }
        }

        /// <summary>
        /// Every service property returns the same instance on each call. None is null once
        /// construction succeeds, since all eight are created with new.
        /// </summary>
        public ControllerLibraryServices LibraryServices
        {
            get
            {
                return _objLibraryServices;
            }
        }

        public AuthorServices AuthorServices
        {
            get
            {
                return _objAuthorServices;
            }
        }

        public ControllerProductServices ProductServices
        {
            get
            {
                return _objProductServices;
            }
        }

        public ControllerTextureServices TextureServices
        {
            get
            {
                return _objTextureServices;
            }
        }

        public ControllerOptionServices OptionServices
        {
            get
            {
                return _objOptionServices;
            }
        }

        public ControllerPricingServices PricingServices
        {
            get
            {
                return _objPricingServices;
            }
        }

        public ControllerImportServices ImportServices
        {
            get
            {
                return _objImportServices;
            }
        }

        public IControllerLibraryTypicalServices LibraryTypicalServices
        {
            get
            {
                return _objLibraryTypicalServices;
            }
        }
    }
}
