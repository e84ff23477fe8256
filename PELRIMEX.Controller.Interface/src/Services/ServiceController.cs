/*
 * Binds one model location to its controller manager and forwards create, update and delete calls
 * for authors, libraries, products, classifications and typicals to that manager's service
 * objects. The static constructor sets up the shared AuthorControllerManager with an XML-backed
 * DAO factory and then binds to ServiceCache.MainLocation. Every call works against that location
 * until Initialize is called with another one.
 */
using System.Collections.ObjectModel;
using PELRIMEX.Common.Interface.Models;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Controller.Core.DAO.XmlDAO;
using PELRIMEX.Controller.Core.Services;
using PELRIMEX.Core.Entities;
using PELRIMEX.IO.File.Parser;

namespace PELRIMEX.Controller.Interface.Services
{
    public static class ServiceController
    {
        #region Properties
        private static ModelLocation _objMainLocation;
        private static ControllerLocationManager _objControllerManager;
        #endregion
        #region Initializers
        static ServiceController()
        {
            // The shared manager is initialized only when no earlier caller has done so, so an
            // existing factory setup is kept.
            if (!AuthorControllerManager.IsInitialized)
            {
                var objFactory = new XmlControllerDAOFactory(ServiceMain.GetLocationDefaultRoamingPath(), new PELRIMEXParser());
                AuthorControllerManager.Initialize(objFactory);
            }
            // This runs before any static member is used. A caller that invokes Initialize
            // explicitly first still gets the main location bound here, then replaced by its own
            // argument.
            Initialize(ServiceCache.MainLocation);
        }
        public static void Initialize(ILOCATION objLocation)
        {
            Initialize(ServiceCache.GetLocation(objLocation));
        }
        public static void Initialize(ModelLocation objModelLocation)
        {
            // Location and manager are replaced together. Every later Post and Remove goes to this
            // location's manager, and MainLocation reports this location.
            _objMainLocation = objModelLocation;
            _objControllerManager = AuthorControllerManager.Current.GetManager(objModelLocation.Location);
        }
        #endregion
        #region Methods
        public static ObservableCollection<ModelAuthor> GetAuthors()
        {
            return _objMainLocation.Authors;
        }
        //----
        internal static void Post(IEDITABLE_AUTHOR objAuthor)
        {
            _objControllerManager.AuthorServices.Post(objAuthor);
        }
        public static void Post(IEDITABLE_LIBRARY objLibrary)
        {
            _objControllerManager.LibraryServices.Post(objLibrary);
        }
        public static void Post(IEDITABLE_PRODUCT objItem)
        {
            _objControllerManager.ProductServices.Post(objItem);
        }
        public static void Post(IEDITABLE_PRODUCT_EXTENDED_PROPERTIES_MANAGER objProductExtendedProperties)
        {
            _objControllerManager.ProductServices.Post(objProductExtendedProperties);
        }

        public static void PostLibraryExtendedProperties(IEDITABLE_LIBRARY_EXTENDED_PROPERTIES_MANAGER objExtendedProperties)
        {
            _objControllerManager.ProductServices.Post(objExtendedProperties);
        }
        
        public static void Post(IEDITABLE_PRODUCT_CLASSIFICATION objProductClassification)
        {
            _objControllerManager.ProductServices.Post(objProductClassification);
        }
        public static bool Post(IEDITABLE_TYPICAL objTypical)
        {
            // Unlike the void Post overloads, typical saves report success as a bool, which
            // ServiceMEP.SaveElectricalKit checks before continuing.
            return _objControllerManager.LibraryTypicalServices.Post(objTypical);
        }
        public static bool RemoveItem(ILIBRARY objLibrary, IEDITABLE_PRODUCT objItem)
        {
            return _objControllerManager.ProductServices.Delete(objLibrary, objItem);
        }
        public static bool RemoveKit(IEDITABLE_TYPICAL objTypical, IEDITABLE_PRODUCT_CLASSIFICATION objParentClassification)
        {
            return _objControllerManager.LibraryTypicalServices.Delete(objTypical, objParentClassification);
        }
        #endregion
        #region Properties
        public static ModelLocation MainLocation
        {
            get
            {
                return _objMainLocation;
            }
        }
        #endregion
    }
}
