/*
 * Holds the process-wide service entry point and the rules for where author and library folders
 * sit on disk. Initialize must run before Current returns anything. It builds the single instance
 * from an entity-factories factory and a DAO factory, and sets up search services with the same
 * DAO factory. The instance owns the location and local-typical services plus one LocationManager
 * per location number, created on first request. It passes caching on/off to the DAO factory, the
 * location services and every manager created so far. The static path helpers nest folders as
 * location path, author number, library number, then a fixed subfolder, all joined with
 * ZlpPathHelper.Combine.
 */
using System;
using System.Collections.Generic;

using PELRIMEX.Core.DAO;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Errors;
using PELRIMEX.Core.Utils.IOLongPaths;

namespace PELRIMEX.Core.Services
{
    public class ServiceManager
    {
        /// <summary>
        /// Author-level names. The three Extended subpaths are built with System.IO.Path.Combine,
        /// so they use the platform's separator, and the author path helpers below append them
        /// under the author root (location path plus author number).
        /// </summary>
        public const string G_S_AUTHOR_XML_FILENAME = "author.xml";
        public const string G_S_AUTHOR_EXTENDED_SUBFOLDER = "Extended";
        public static readonly string G_S_AUTHOR_TEXTURES_SUBFOLDER = System.IO.Path.Combine("Extended", "Textures");
        public static readonly string G_S_AUTHOR_TEXTURES_GRAPHICS_SUBFOLDER = System.IO.Path.Combine("Extended", "TexturesGraphics");
        public static readonly string G_S_AUTHOR_MODULES_SUBFOLDER = System.IO.Path.Combine("Extended", "Modules");
        public const string G_S_AUTHOR_IMAGE_FILENAME = "logo_thumb.gif";

        /// <summary>
        /// Library-level folder names. AEC and MEP sit inside Common, not directly under the
        /// library root, while Graphics and Extended sit directly under the root.
        /// </summary>
        public const string G_S_LIBRARY_AEC_SUBFOLDER = "AEC";
        public const string G_S_LIBRARY_MEP_SUBFOLDER = "MEP";
        public const string G_S_LIBRARY_COMMON_SUBFOLDER = "Common";
        public const string G_S_LIBRARY_EXTENDED_SUBFOLDER = "Extended";
        public const string G_S_LIBRARY_PRICES_FOLDER_NAME = "prices";//without capitals
        public const string G_S_LIBRARY_EXTENDED_PROPERTIES_SUBFOLDER = "Properties";
        public const string G_S_LIBRARY_GRAPHICS_SUBFOLDER = "Graphics";
        public const string G_S_LIBRARY_IMAGES_SUBFOLDER = "Images";
        public const string G_S_LIBRARY_IMAGE_FORMAT = "jpg";

        /// <summary>
        /// These are combined directly with a location path rather than with an author root.
        /// </summary>
        public static readonly string G_S_LOCATION_INBOX_TYPICALS_FOLDER = System.IO.Path.Combine("Inbox", "Typicals");
        /// <summary>
        /// Like the inbox typicals folder, this is appended straight to a location path with no
        /// author or library level.
        /// </summary>
        public const string G_S_LOCATION_STATISTICS_FOLDER = "Statistics";

        /// <summary>
        /// The single instance, which is null until Initialize runs and null again after Dispose.
        /// </summary>
        private static ServiceManager _objCurrent;

        private IDAOFactory _objDAOFactory;
        private PELRIMEX.Core.Factories.IEntityFactoriesFactory _objEntityFactoriesFactory;
        private LocationServices _objLocationServices;
        private ILocalTypicalServices _objLocalTypicalServices;

        /// <summary>
        /// One manager per location number, keyed with InvariantCultureIgnoreCase, so numbers that
        /// differ only in case share a manager. No code in this class removes entries.
        /// </summary>
        private Dictionary<string, LocationManager> _mapManagerByLocationNumber;

        #region Singleton

        /// <summary>
        /// Returns null if Initialize has not run yet or Dispose has cleared the instance, so
        /// callers must initialize first.
        /// </summary>
        public static ServiceManager Current
        {
            get
            {
                return _objCurrent;
            }
        }

        /// <summary>
        /// Only a call made while no instance exists builds one. Later calls return without using
        /// their arguments, so search services are also initialized once per instance.
        /// </summary>
        public static void Initialize(PELRIMEX.Core.Factories.IEntityFactoriesFactory objEntitiesFactory, IDAOFactory objDAOFactory)
        {
            if (_objCurrent == null)
            {
                _objCurrent = new ServiceManager(objEntitiesFactory, objDAOFactory);
                SearchServices.InitializeSearchServices(objDAOFactory);
            }
        }

        /// <summary>
        /// Only drops the static reference and releases nothing on the instance. A later Initialize
        /// builds a fresh instance with an empty manager map.
        /// </summary>
        public static void Dispose()
        {
            _objCurrent = null;
        }

        #endregion Singleton

        #region Paths utilties

        /// <summary>
        /// The author root is the location path joined with the author number, so location path P
        /// and author "A1" give P\A1. Every author and library path below derives from this.
        /// </summary>
        public static string GetAuthorRootLocation(ILOCATION objLocation, string sAuthorNumber)
        {
            return ZlpPathHelper.Combine(objLocation.Path, sAuthorNumber);
        }

        public static string GetAuthorRootLocation(IAUTHOR objAuthor)
        {
            return GetAuthorRootLocation(objAuthor.Location, objAuthor.Number);
        }

        /// <summary>
        /// Resolves the location through the library's Author, while the other ILIBRARY overloads
        /// use the library's own Location. The result is the author root plus the library number.
        /// </summary>
        public static string GetCurrentLocationLibraryRoot(ILIBRARY objLibrary)
        {
            return ZlpPathHelper.Combine(GetAuthorRootLocation(objLibrary.Author), objLibrary.Number);
        }

        public static string GetCurrentLocationLibraryRoot(ILOCATION objLocation, string sAuthorNumber, string sLibraryNumber)
        {
            return ZlpPathHelper.Combine(GetAuthorRootLocation(objLocation, sAuthorNumber), sLibraryNumber);
        }

        //Author

        public static string GetCurrentLocationAuthorFolderPath(IAUTHOR objAuthor, string sExtraRelativePath)
        {
            return GetCurrentLocationAuthorFolderPath(objAuthor.Location, objAuthor.Number, sExtraRelativePath);
        }

        /// <summary>
        /// Joins any relative path under the author root. The textures, textures-graphics and
        /// modules helpers are this method with their fixed Extended subpath.
        /// </summary>
        public static string GetCurrentLocationAuthorFolderPath(ILOCATION objLocation, string sAuthorNumber, string sExtraRelativePath)
        {
            return ZlpPathHelper.Combine(GetAuthorRootLocation(objLocation, sAuthorNumber), sExtraRelativePath);
        }

        public static string GetCurrentLocationAuthorTexturesPath(IAUTHOR objAuthor)
        {
            return GetCurrentLocationAuthorFolderPath(objAuthor, G_S_AUTHOR_TEXTURES_SUBFOLDER);
        }

        public static string GetCurrentLocationAuthorTexturesPath(ILOCATION objLocation, string sAuthorNumber)
        {
            return GetCurrentLocationAuthorFolderPath(objLocation, sAuthorNumber, G_S_AUTHOR_TEXTURES_SUBFOLDER);
        }

        public static string GetCurrentLocationAuthorTexturesGraphicsPath(IAUTHOR objAuthor)
        {
            return GetCurrentLocationAuthorFolderPath(objAuthor, G_S_AUTHOR_TEXTURES_GRAPHICS_SUBFOLDER);
        }

        public static string GetCurrentLocationAuthorTexturesGraphicsPath(ILOCATION objLocation, string sAuthorNumber)
        {
            return GetCurrentLocationAuthorFolderPath(objLocation, sAuthorNumber, G_S_AUTHOR_TEXTURES_GRAPHICS_SUBFOLDER);
        }

        public static string GetCurrentLocationAuthorModulesRootPath(IAUTHOR objAuthor)
        {
            return GetCurrentLocationAuthorFolderPath(objAuthor, G_S_AUTHOR_MODULES_SUBFOLDER);
        }

        public static string GetCurrentLocationAuthorModulesRootPath(ILOCATION objLocation, string sAuthorNumber)
        {
            return GetCurrentLocationAuthorFolderPath(objLocation, sAuthorNumber, G_S_AUTHOR_MODULES_SUBFOLDER);
        }

        /// <summary>
        /// Adds the platform id as a folder name, so platform 3 gives &lt;author
        /// root&gt;\Extended\Modules\3.
        /// </summary>
        public static string GetCurrentLocationAuthorModulesPath(IAUTHOR objAuthor, int iPlatformID)
        {
            return ZlpPathHelper.Combine(GetCurrentLocationAuthorModulesRootPath(objAuthor), iPlatformID.ToString());
        }

        public static string GetCurrentLocationAuthorModulesPath(ILOCATION objLocation, string sAuthorNumber, int iPlatformID)
        {
            return ZlpPathHelper.Combine(GetCurrentLocationAuthorModulesRootPath(objLocation, sAuthorNumber), iPlatformID.ToString());
        }

        //Library

        public static string GetCurrentLocationLibraryCommonPath(ILIBRARY objLibrary)
        {
            return GetCurrentLocationLibraryCommonPath(objLibrary.Location, objLibrary.Author.Number, objLibrary.Number);
        }

        /// <summary>
        /// The ILIBRARY and location overloads chain down to the string overload, which appends the
        /// folder to a library root path. For example, P\A1\L2 becomes P\A1\L2\Common.
        /// </summary>
        public static string GetCurrentLocationLibraryCommonPath(ILOCATION objLocation, string sAuthorNumber, string sLibraryNumber)
        {
            return GetCurrentLocationLibraryCommonPath(GetCurrentLocationLibraryRoot(objLocation, sAuthorNumber, sLibraryNumber));
        }

        public static string GetCurrentLocationLibraryCommonPath(string sLibraryPath)
        {
            return ZlpPathHelper.Combine(sLibraryPath, G_S_LIBRARY_COMMON_SUBFOLDER);
        }

        public static string GetCurrentLocationLibraryAECPath(ILIBRARY objLibrary)
        {
            return GetCurrentLocationLibraryAECPath(objLibrary.Location, objLibrary.Author.Number, objLibrary.Number);
        }

        public static string GetCurrentLocationLibraryAECPath(ILOCATION objLocation, string sAuthorNumber, string sLibraryNumber)
        {
            return GetCurrentLocationLibraryAECPath(GetCurrentLocationLibraryRoot(objLocation, sAuthorNumber, sLibraryNumber));
        }

        /// <summary>
        /// Two joins give &lt;library root&gt;\Common\AEC. The string passed in is the library
        /// root, not the Common folder.
        /// </summary>
        public static string GetCurrentLocationLibraryAECPath(string sLibraryPath)
        {
            var sCommonPath = ZlpPathHelper.Combine(sLibraryPath, G_S_LIBRARY_COMMON_SUBFOLDER);
            return ZlpPathHelper.Combine(sCommonPath, G_S_LIBRARY_AEC_SUBFOLDER);
        }

        public static string GetCurrentLocationLibraryMEPPath(ILIBRARY objLibrary)
        {
            return GetCurrentLocationLibraryMEPPath(objLibrary.Location, objLibrary.Author.Number, objLibrary.Number);
        }

        public static string GetCurrentLocationLibraryMEPPath(ILOCATION objLocation, string sAuthorNumber, string sLibraryNumber)
        {
            return GetCurrentLocationLibraryMEPPath(GetCurrentLocationLibraryRoot(objLocation, sAuthorNumber, sLibraryNumber));
        }

        public static string GetCurrentLocationLibraryMEPPath(string sLibraryPath)
        {
            var sCommonPath = ZlpPathHelper.Combine(sLibraryPath, G_S_LIBRARY_COMMON_SUBFOLDER);
            return ZlpPathHelper.Combine(sCommonPath, G_S_LIBRARY_MEP_SUBFOLDER);
        }

        public static string GetCurrentLocationLibraryExtendedPath(ILIBRARY objLibrary)
        {
            return GetCurrentLocationLibraryExtendedPath(objLibrary.Location, objLibrary.Author.Number, objLibrary.Number);
        }

        /// <summary>
        /// Extended with a subfolder chosen by the caller. For example,
        /// G_S_LIBRARY_EXTENDED_PROPERTIES_SUBFOLDER gives &lt;library
        /// root&gt;\Extended\Properties.
        /// </summary>
        public static string GetCurrentLocationLibraryExtendedPath(ILIBRARY objLibrary, string sSubFolder)
        {
            return GetCurrentLocationLibraryExtendedPath(objLibrary.Location, objLibrary.Author.Number, objLibrary.Number, sSubFolder);
        }

        public static string GetCurrentLocationLibraryExtendedPath(ILOCATION objLocation, string sAuthorNumber, string sLibraryNumber)
        {
            return ZlpPathHelper.Combine(GetCurrentLocationLibraryRoot(objLocation, sAuthorNumber, sLibraryNumber), G_S_LIBRARY_EXTENDED_SUBFOLDER);
        }

        public static string GetCurrentLocationLibraryExtendedPath(ILOCATION objLocation, string sAuthorNumber, string sLibraryNumber, string sSubFolder)
        {
            return ZlpPathHelper.Combine(GetCurrentLocationLibraryExtendedPath(objLocation, sAuthorNumber, sLibraryNumber), sSubFolder);
        }

        public static string GetCurrentLocationLibraryGraphicsPath(ILIBRARY objLibrary)
        {
            return GetCurrentLocationLibraryGraphicsPath(objLibrary.Location, objLibrary.Author.Number, objLibrary.Number);
        }

        public static string GetCurrentLocationLibraryGraphicsPath(ILOCATION objLocation, string sAuthorNumber, string sLibraryNumber)
        {
            return GetCurrentLocationLibraryGraphicsPath(GetCurrentLocationLibraryRoot(objLocation, sAuthorNumber, sLibraryNumber));
        }

        public static string GetCurrentLocationLibraryGraphicsPath(string sLibraryPath)
        {
            return ZlpPathHelper.Combine(sLibraryPath, G_S_LIBRARY_GRAPHICS_SUBFOLDER);
        }

        public static string GetCurrentLocationLibraryImagesPath(ILIBRARY objLibrary)
        {
            return GetCurrentLocationLibraryImagesPath(objLibrary.Location, objLibrary.Author.Number, objLibrary.Number);
        }

        /// <summary>
        /// Passes the Common folder into the string overload, so this yields &lt;library
        /// root&gt;\Common\Images. The string overload only appends Images to whatever path it is
        /// given.
        /// </summary>
        public static string GetCurrentLocationLibraryImagesPath(ILOCATION objLocation, string sAuthorNumber, string sLibraryNumber)
        {
            return GetCurrentLocationLibraryImagesPath(GetCurrentLocationLibraryCommonPath(objLocation, sAuthorNumber, sLibraryNumber));
        }

        public static string GetCurrentLocationLibraryImagesPath(string sLibraryPath)
        {
            return ZlpPathHelper.Combine(sLibraryPath, G_S_LIBRARY_IMAGES_SUBFOLDER);
        }

        // Location
        public static string GetLocationInboxTypicalsPath(ILOCATION objLocation)
        {
            // Joined to the location path directly, so location path P gives P\Inbox\Typicals here
            // and P\Statistics in the next method.
            return ZlpPathHelper.Combine(objLocation.Path, G_S_LOCATION_INBOX_TYPICALS_FOLDER);
        }

        public static string GetLocationStatisticsPath(ILOCATION objLocation)
        {
            return ZlpPathHelper.Combine(objLocation.Path, G_S_LOCATION_STATISTICS_FOLDER);
        }

        #endregion Paths utilties

        #region Constructor

        /// <summary>
        /// Private, so Initialize is the only way to build an instance. The location and
        /// local-typical services are created once here from the DAO factory's DAOs and live as
        /// long as the instance.
        /// </summary>
        private ServiceManager(PELRIMEX.Core.Factories.IEntityFactoriesFactory objEntitiesFactory, IDAOFactory objDAOFactory)
        {
            _objEntityFactoriesFactory = objEntitiesFactory;
            _objDAOFactory = objDAOFactory;

            _objLocationServices = new LocationServices(objDAOFactory.LocationDAO);
            _mapManagerByLocationNumber = new Dictionary<string, LocationManager>(StringComparer.InvariantCultureIgnoreCase);
            _objLocalTypicalServices = new LocalTypicalServices(objDAOFactory.LocalTypicalDAO);
        }

        #endregion Constructor

        #region Caching

        /// <summary>
        /// Turns caching off on the DAO factory, the location services and each manager already in
        /// the map. Managers created later pick up this state in CrateNewManager by asking the DAO
        /// factory.
        /// </summary>
        public void DisableAllCaching()
        {
            _objDAOFactory.DisableAllCaching();
            _objLocationServices.DisableAllCaching();

            foreach (LocationManager objLocationManager in _mapManagerByLocationNumber.Values)
            {
                objLocationManager.DisableAllCaching();
            }
        }

        /// <summary>
        /// Mirrors DisableAllCaching over the same three targets.
        /// </summary>
        public void EnableAllCaching()
        {
            _objDAOFactory.EnableAllCaching();
            _objLocationServices.EnableAllCaching();

            foreach (LocationManager objLocationManager in _mapManagerByLocationNumber.Values)
            {
                objLocationManager.EnableAllCaching();
            }
        }

        #endregion Caching

        #region Manager Servive

        /// <summary>
        /// Creates a manager on the first request for a location number and caches it, so later
        /// calls for the same number (in any case) return the same object. The location and its
        /// Number must be non-null, because a null dictionary key throws.
        /// </summary>
        public LocationManager GetManager(ILOCATION objLocation)
        {
            if (_mapManagerByLocationNumber.ContainsKey(objLocation.Number) == false)
            {
                LocationManager objNewManager = CrateNewManager(objLocation);
                _mapManagerByLocationNumber[objLocation.Number] = objNewManager;

                return objNewManager;
            }
            else
            {
                return _mapManagerByLocationNumber[objLocation.Number];
            }
        }

        /// <summary>
        /// A new manager starts with caching enabled unless the DAO factory reports caching
        /// disabled. This keeps it in step with an earlier DisableAllCaching.
        /// </summary>
        private LocationManager CrateNewManager(ILOCATION objLocation)
        {
            LocationManager objManager = new LocationManager(objLocation, _objDAOFactory);

            if (_objDAOFactory.IsCacheDisabled())
            {
                objManager.DisableAllCaching();
            }

            return objManager;
        }

        /// <summary>
        /// Asks the location DAO for the main location on every call, then appends Inbox\Typicals
        /// to its path.
        /// </summary>
        public string GetMainLocationInboxTypicalsPath()
        {
            return GetLocationInboxTypicalsPath(_objDAOFactory.LocationDAO.GetMainLocation());
        }

        #endregion Manager Servive

        #region Accessors

        public LocationServices LocationServices
        {
            get { return _objLocationServices; }
        }

        public ILocalTypicalServices LocalTypicalServices
        {
            get { return _objLocalTypicalServices; }
        }

        #region FavoriteServices

        /// <summary>
        /// Returns the DAO factory's favorite DAO directly, with no service wrapped around it here.
        /// </summary>
        public IFavoriteDAO FavoriteDAO
        {
            get { return _objDAOFactory.FavoriteDAO; }
        }

        #endregion FavoriteServices

        #region EntityFactories

        public PELRIMEX.Core.Factories.IEntityFactoriesFactory EntitiesFactory
        {
            get { return _objEntityFactoriesFactory; }
        }

        #endregion EntityFactories

        /// <summary>
        /// Internal, so only this assembly can reach the DAO factory itself.
        /// </summary>
        internal IDAOFactory DAOFactory
        {
            get { return _objDAOFactory; }
        }
        #endregion Accessors
    }
}
