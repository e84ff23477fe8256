/*
 * Hands out XML-backed data access objects, building most kinds lazily per location and reusing
 * them for later calls with the same location number. Location, favorites and local typical
 * readers are built once in the constructor. Every other kind lives in its own case-insensitive
 * dictionary, guarded by its own lock object. Building some kinds pulls in others for the same
 * location through the public getters: a search reader brings in library and library typical
 * readers, and a library reader brings in option and texture readers. A volatile flag records
 * whether caching is off; new readers pick it up when created, and the two bulk methods switch
 * existing ones.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace PELRIMEX.Core.DAO.XmlDAO
{
    public class XmlDAOFactory : IDAOFactory
    {
        #region constants

        /// <summary>
        /// Relative folder under the user's application data folder; Path.Combine inserts the
        /// platform's separator, so on Windows this becomes PelreNor\PELRIMEX\Favorites.
        /// </summary>
        private static readonly string CONST_S_XML_FAVORITES_ROOTPATH = Path.Combine("PelreNor", "PELRIMEX", "Favorites");
        private static readonly string CONST_S_XML_TYPICALS_ROOTPATH = Path.Combine("PelreNor", "PELRIMEX", "Typicals");
        /// <summary>
        /// Passed unchanged to the favorites reader as its check period; nothing else in this class
        /// reads it.
        /// </summary>
        private const int CONST_I_SYNCER_CHECK_PERIOD = 10000;

        #endregion 

        #region instance variables
        private ILocationDAO _objLocationDAO = null;
        private IFavoriteDAO _objFavoriteDAO = null;
        private XmlDAOLocalTypical _objLocalTypicalDAO = null;
        private PELRIMEX.Core.Entities.IProjectManager _objProjectManager = null;
        /// <summary>
        /// Volatile so a Create method running on one thread sees a change made by
        /// DisableAllCaching or EnableAllCaching on another without taking any lock.
        /// </summary>
        private volatile bool _bCacheDisabled = false;

		/// <summary>
		/// Each per-location map below has its own lock object, so building one kind of reader does
		/// not block getters for unrelated kinds.
		/// </summary>
		private readonly object _objLibraryLocker = new object ();
		/// <summary>
		/// Keys are location numbers compared case-insensitively, so the numbers "ab1" and "AB1"
		/// share one reader.
		/// </summary>
		protected Dictionary<string, ILibraryDAO> _mapLibraryDAOs =
            new Dictionary<string, ILibraryDAO>(StringComparer.InvariantCultureIgnoreCase);
		private readonly object _objOptionLocker = new object ();
		protected Dictionary<string, IOptionDAO> _mapOptionDAOs =
            new Dictionary<string, IOptionDAO>(StringComparer.InvariantCultureIgnoreCase);
        private readonly object _objSearchLocker = new object();
        protected Dictionary<string, ISearchDAO> _mapSearchDAOs =
            new Dictionary<string, ISearchDAO>(StringComparer.InvariantCultureIgnoreCase);
		private readonly object _objTextureLocker = new object ();
		protected Dictionary<string, ITextureDAO> _mapTextureDAOs =
            new Dictionary<string, ITextureDAO>(StringComparer.InvariantCultureIgnoreCase);
        private readonly object _objPricingLocker = new object();
        protected Dictionary<string, IPricingDAO> _mapPricingDAOs =
            new Dictionary<string, IPricingDAO>(StringComparer.InvariantCultureIgnoreCase);
        private readonly object _objLibraryTypicalLocker = new object();
        protected Dictionary<string, ILibraryTypicalDAO> _mapLibraryTypicalDAOs =
            new Dictionary<string, ILibraryTypicalDAO>(StringComparer.InvariantCultureIgnoreCase);
        private readonly object _objUserTagLocker = new object();
        protected Dictionary<string, IUserTagDAO> _mapUserTagDAOs =
            new Dictionary<string, IUserTagDAO>(StringComparer.InvariantCultureIgnoreCase);
        private readonly object _objSmartSearchLocker = new object();
        protected Dictionary<string, ISmartSearchDAO> _mapSmartSearchDAOs =
            new Dictionary<string, ISmartSearchDAO>(StringComparer.InvariantCultureIgnoreCase);
        private readonly object _objSharedFolderLocker = new object();
        protected Dictionary<string, ISharedFolderDAO> _mapSharedFolderDAOs =
            new Dictionary<string, ISharedFolderDAO>(StringComparer.InvariantCultureIgnoreCase);
        private readonly object _objStatisticsLocker = new object();
        protected Dictionary<string, IStatisticsDAO> _mapStatisticsDAOs =
            new Dictionary<string, IStatisticsDAO>(StringComparer.InvariantCultureIgnoreCase);
		#endregion 

        #region constructor
        /// <summary>
        /// Builds the three readers that do not depend on a location right away; all other readers
        /// are made on first request.
        /// </summary>
        public XmlDAOFactory(string sLocationSourcePath, PELRIMEX.Core.Entities.IProjectManager objProjectManager)
            : base()
        {
            this._objLocationDAO = new XmlDAOLocation(sLocationSourcePath);
            this._objFavoriteDAO = new XmlDAOFavorites(this.GetFavoritesFolder (), this.GetSyncerCheckPeriod ());
            // Receives the project manager parameter directly, because the field is only assigned
            // on the next line.
            this._objLocalTypicalDAO = new XmlDAOLocalTypical(this.GetTypicalsFolder(), objProjectManager);
            this._objProjectManager = objProjectManager;
        }
        #endregion

        #region create DAOs
        /// <summary>
        /// Runs while GetLibraryDAO holds the library lock. It takes the option lock and then the
        /// texture lock through the getters, so the lock order is library, then option, then
        /// texture.
        /// </summary>
        protected virtual ILibraryDAO CreateLibraryDAO(PELRIMEX.Core.Entities.ILOCATION objLocation)
		{
            // The option rule and texture lookups are passed as method groups bound to the cached
            // option and texture readers of the same location, so they share those instances
            // instead of creating their own.
            ILibraryDAO objDAO = new XmlDAOLibrary(objLocation,
                this.GetOptionDAO(objLocation).GetOptionRule,
                this.GetTextureDAO(objLocation).GetTexture,
                this._objProjectManager);
            // The flag is read once at creation. A reader made here after DisableAllCaching starts
            // with caching off even though that method never saw it.
            if (_bCacheDisabled == true)
            {
                objDAO.DisableCaching();
            }
            return objDAO;
		}
        protected virtual ISearchDAO CreateSearchDAO(PELRIMEX.Core.Entities.ILOCATION objLocation)
        {
            // Runs under the search lock and then takes the library lock and the library typical
            // lock. Any code that holds either of those locks must not call GetSearchDAO, or two
            // threads could wait on each other.
            ISearchDAO objDAO = new XmlDAOSearch(objLocation, this.GetLibraryDAO(objLocation), this.GetLibraryTypicalDAO(objLocation));
            if (_bCacheDisabled == true)
            {
                objDAO.DisableCaching();
            }
            return objDAO;
        }
        protected virtual ITextureDAO CreateTextureDAO(PELRIMEX.Core.Entities.ILOCATION objLocation)
		{
            ITextureDAO objDAO = new XmlDAOTexture(objLocation);
            if (_bCacheDisabled == true)
            {
                objDAO.DisableCaching();
            }
            return objDAO;
        }
        protected virtual IOptionDAO CreateOptionDAO(PELRIMEX.Core.Entities.ILOCATION objLocation)
        {
            // Called under the option lock; it takes the texture lock, so the option reader and
            // the library reader use the same texture reader for a location.
            IOptionDAO objDAO = new XmlDAOOption(objLocation, this.GetTextureDAO(objLocation).GetTexture);
            if (_bCacheDisabled == true)
            {
                objDAO.DisableCaching();
            }
            return objDAO;
        }
        protected virtual IPricingDAO CreatePricingDAO(PELRIMEX.Core.Entities.ILOCATION objLocation)
        {
            IPricingDAO objDAO = new XmlDAOPricing(objLocation);
            if (_bCacheDisabled == true)
            {
                objDAO.DisableCaching();
            }
            return objDAO;
        }
        protected virtual ILibraryTypicalDAO CreateLibraryTypicalDAO(PELRIMEX.Core.Entities.ILOCATION objLocation)
        {
            ILibraryTypicalDAO objDAO = new XmlDAOLibraryTypical(objLocation, this._objProjectManager);
            if (_bCacheDisabled == true)
            {
                objDAO.DisableCaching();
            }
            return objDAO;
        }
        protected virtual IUserTagDAO CreateUserTagDAO(PELRIMEX.Core.Entities.ILOCATION objLocation)
        {
            XmlDAOUserTag objDAO = new XmlDAOUserTag(objLocation);
            if (_bCacheDisabled == true)
            {
                objDAO.DisableCaching();
            }
            return objDAO;
        }
        protected virtual ISmartSearchDAO CreateSmartSearchDAO(PELRIMEX.Core.Entities.ILOCATION objLocation)
        {
            XmlDAOSmartSearch objDAO = new XmlDAOSmartSearch(objLocation);
            if (_bCacheDisabled == true)
            {
                objDAO.DisableCaching();
            }
            return objDAO;
        }
        protected virtual ISharedFolderDAO CreateSharedFolderDAO(PELRIMEX.Core.Entities.ILOCATION objLocation)
        {
            XmlDAOSharedFolder objDAO = new XmlDAOSharedFolder(objLocation);
            if (_bCacheDisabled == true)
            {
                objDAO.DisableCaching();
            }
            return objDAO;
        }
        protected virtual IStatisticsDAO CreateStatisticsDAO(PELRIMEX.Core.Entities.ILOCATION objLocation)
        {
            // Runs under the statistics lock and takes the library lock through GetLibraryDAO. The
            // caching flag is not consulted here.
            return new XmlDAOStatistics(objLocation, this.GetLibraryDAO(objLocation));
        }

        #endregion 

        #region public functions

        /// <summary>
        /// Reports the flag only; it does not check the readers already created.
        /// </summary>
        public bool IsCacheDisabled()
        {
            return _bCacheDisabled;
        }

        /// <summary>
        /// The flag is set first so readers created from now on start with caching off. Only
        /// library, option, search, texture and pricing readers already created are switched. Each
        /// map is read under its own lock, taken one at a time.
        /// </summary>
        public void DisableAllCaching()
        {
            _bCacheDisabled = true;
            lock (_objLibraryLocker)
            {
                foreach (ILibraryDAO objDAO in this._mapLibraryDAOs.Values)
                {
                    objDAO.DisableCaching();
                }
            }
            lock (_objOptionLocker)
            {
                foreach (IOptionDAO objDAO in this._mapOptionDAOs.Values)
                {
                    objDAO.DisableCaching();
                }
            }
            lock (_objSearchLocker)
            {
                foreach (ISearchDAO objDAO in this._mapSearchDAOs.Values)
                {
                    objDAO.DisableCaching();
                }
            }
            lock (_objTextureLocker)
            {
                foreach (ITextureDAO objDAO in this._mapTextureDAOs.Values)
                {
                    objDAO.DisableCaching();
                }
            }
            lock (_objPricingLocker)
            {
                foreach (IPricingDAO objDAO in this._mapPricingDAOs.Values)
                {
                    objDAO.DisableCaching();
                }
            }
        }
        /// <summary>
        /// Mirrors DisableAllCaching. The flag is cleared first so readers created from now on keep
        /// caching on. Only the library, option, search, texture and pricing maps are walked, each
        /// under its own lock, taken one at a time.
        /// </summary>
        public void EnableAllCaching()
        {
            _bCacheDisabled = false;
            lock (_objLibraryLocker)
            {
                foreach (ILibraryDAO objDAO in this._mapLibraryDAOs.Values)
                {
                    objDAO.EnableCaching();
                }
            }
            lock (_objOptionLocker)
            {
                foreach (IOptionDAO objDAO in this._mapOptionDAOs.Values)
                {
                    objDAO.EnableCaching();
                }
            }
            lock (_objSearchLocker)
            {
                foreach (ISearchDAO objDAO in this._mapSearchDAOs.Values)
                {
                    objDAO.EnableCaching();
                }
            }
            lock (_objTextureLocker)
            {
                foreach (ITextureDAO objDAO in this._mapTextureDAOs.Values)
                {
                    objDAO.EnableCaching();
                }
            }
            lock (_objPricingLocker)
            {
                foreach (IPricingDAO objDAO in this._mapPricingDAOs.Values)
                {
                    objDAO.EnableCaching();
                }
            }
        }

		#region DAO factory functions
		public ILocationDAO LocationDAO
		{
            get
            {
                return this._objLocationDAO;
            }
		}
        public IFavoriteDAO FavoriteDAO
        {
            get
            {
                return this._objFavoriteDAO;
            }
        }
        public ILocalTypicalDAO LocalTypicalDAO
        {
            get
            {
                return this._objLocalTypicalDAO;
            }
        }
        public PELRIMEX.Core.Entities.IProjectManager ProjectManager
        {
            get
            {
                return this._objProjectManager;
            }
        }
		/// <summary>
		/// Lazy getter: the first call for a location number builds the reader through the virtual
		/// Create method, stores it and returns it; later calls return the stored instance. A null
		/// location throws on reading Number, and a null Number makes the dictionary throw
		/// ArgumentNullException.
		/// </summary>
		public virtual ILibraryDAO GetLibraryDAO(PELRIMEX.Core.Entities.ILOCATION objLocation)
		{
            // The lookup and the insert both run inside one lock, so two threads asking for the
            // same new location get the same reader instead of two.
            lock (_objLibraryLocker)
            {
                if (this._mapLibraryDAOs.ContainsKey(objLocation.Number) == false)
                {
                    // If creation throws, nothing is stored and the next call tries again.
                    // Creation may re-enter other getters, whose locks are taken while this one is
                    // held.
                    ILibraryDAO objDAO = this.CreateLibraryDAO(objLocation);
                    this._mapLibraryDAOs[objLocation.Number] = objDAO;
                    return objDAO;
                }
                else
                {
                    return this._mapLibraryDAOs[objLocation.Number];
                }
            }
        }
        /// <summary>
        /// Same lazy pattern as GetLibraryDAO. A first call for a location also creates or reuses
        /// that location's library and library typical readers.
        /// </summary>
        public virtual ISearchDAO GetSearchDAO(PELRIMEX.Core.Entities.ILOCATION objLocation)
        {
            lock (_objSearchLocker)
            {
                if (this._mapSearchDAOs.ContainsKey(objLocation.Number) == false)
                {
                    ISearchDAO objDAO = this.CreateSearchDAO(objLocation);
                    this._mapSearchDAOs[objLocation.Number] = objDAO;
                    return objDAO;
                }
                else
                {
                    return this._mapSearchDAOs[objLocation.Number];
                }
            }
        }
        /// <summary>
        /// Same lazy pattern. Texture creation takes no other factory lock, so this getter is safe
        /// to call from within the option and library Create methods.
        /// </summary>
        public virtual ITextureDAO GetTextureDAO(PELRIMEX.Core.Entities.ILOCATION objLocation)
		{
            lock (_objTextureLocker)
            {
                if (this._mapTextureDAOs.ContainsKey(objLocation.Number) == false)
                {
                    ITextureDAO objDAO = this.CreateTextureDAO(objLocation);
                    this._mapTextureDAOs[objLocation.Number] = objDAO;
                    return objDAO;
                }
                else
                {
                    return this._mapTextureDAOs[objLocation.Number];
                }
            }
		}
		/// <summary>
		/// Same lazy pattern. A first call for a location may also create that location's texture
		/// reader.
		/// </summary>
		public virtual IOptionDAO GetOptionDAO(PELRIMEX.Core.Entities.ILOCATION objLocation)
		{
            lock (_objOptionLocker)
            {
                if (this._mapOptionDAOs.ContainsKey(objLocation.Number) == false)
                {
                    IOptionDAO objDAO = this.CreateOptionDAO(objLocation);
                    this._mapOptionDAOs[objLocation.Number] = objDAO;
                    return objDAO;
                }
                else
                {
                    return this._mapOptionDAOs[objLocation.Number];
                }
			}
		}
        public virtual IPricingDAO GetPricingDAO(PELRIMEX.Core.Entities.ILOCATION objLocation)
        {
            lock (_objPricingLocker)
            {
                if (this._mapPricingDAOs.ContainsKey(objLocation.Number) == false)
                {
                    IPricingDAO objDAO = this.CreatePricingDAO(objLocation);
                    this._mapPricingDAOs[objLocation.Number] = objDAO;
                    return objDAO;
                }
                else
                {
                    return this._mapPricingDAOs[objLocation.Number];
                }
            }
        }
        /// <summary>
        /// Same lazy pattern. DisableAllCaching and EnableAllCaching do not walk this map.
        /// </summary>
        public virtual IStatisticsDAO GetStatisticsDAO(PELRIMEX.Core.Entities.ILOCATION objLocation)
        {
            lock (_objStatisticsLocker)
            {
                if (this._mapStatisticsDAOs.ContainsKey(objLocation.Number) == false)
                {
                    IStatisticsDAO objDAO = this.CreateStatisticsDAO(objLocation);
                    this._mapStatisticsDAOs[objLocation.Number] = objDAO;
                    return objDAO;
                }
                else
                {
                    return this._mapStatisticsDAOs[objLocation.Number];
                }

            }
        }

        /// <summary>
        /// Same lazy pattern. CreateSearchDAO calls this getter while it holds the search lock.
        /// </summary>
        public virtual ILibraryTypicalDAO GetLibraryTypicalDAO(PELRIMEX.Core.Entities.ILOCATION objLocation)
        {
            lock (_objLibraryTypicalLocker)
            {
                if (this._mapLibraryTypicalDAOs.ContainsKey(objLocation.Number) == false)
                {
                    ILibraryTypicalDAO objDAO = this.CreateLibraryTypicalDAO(objLocation);
                    this._mapLibraryTypicalDAOs[objLocation.Number] = objDAO;
                    return objDAO;
                }
                else
                {
                    return this._mapLibraryTypicalDAOs[objLocation.Number];
                }
            }
        }

        public virtual IUserTagDAO GetUserTagDAO(PELRIMEX.Core.Entities.ILOCATION objLocation)
        {
            lock (_objUserTagLocker)
            {
                if (this._mapUserTagDAOs.ContainsKey(objLocation.Number) == false)
                {
                    IUserTagDAO objDAO = this.CreateUserTagDAO(objLocation);
                    this._mapUserTagDAOs[objLocation.Number] = objDAO;
                    return objDAO;
                }
                else
                {
                    return this._mapUserTagDAOs[objLocation.Number];
                }
            }
        }

        public virtual ISmartSearchDAO GetSmartSearchDAO(PELRIMEX.Core.Entities.ILOCATION objLocation)
        {
            lock (_objSmartSearchLocker)
            {
                if (this._mapSmartSearchDAOs.ContainsKey(objLocation.Number) == false)
                {
                    ISmartSearchDAO objDAO = this.CreateSmartSearchDAO(objLocation);
                    this._mapSmartSearchDAOs[objLocation.Number] = objDAO;
                    return objDAO;
                }
                else
                {
                    return this._mapSmartSearchDAOs[objLocation.Number];
                }
            }
        }

        public virtual ISharedFolderDAO GetSharedFolderDAO(PELRIMEX.Core.Entities.ILOCATION objLocation)
        {
            lock (_objSharedFolderLocker)
            {
                if (this._mapSharedFolderDAOs.ContainsKey(objLocation.Number) == false)
                {
                    ISharedFolderDAO objDAO = this.CreateSharedFolderDAO(objLocation);
                    this._mapSharedFolderDAOs[objLocation.Number] = objDAO;
                    return objDAO;
                }
                else
                {
                    return this._mapSharedFolderDAOs[objLocation.Number];
                }
            }
        }

		#endregion 

        #endregion

        #region private functions

        /// <summary>
        /// Wraps the constant so the constructor reads the period through a method.
        /// </summary>
        private int GetSyncerCheckPeriod()
        {
            return XmlDAOFactory.CONST_I_SYNCER_CHECK_PERIOD;
        }

        private string GetFavoritesFolder()
        {
            // ApplicationData is the per-user roaming folder on Windows. For example, a roaming
            // folder of C:\Users\x\AppData\Roaming gives
            // C:\Users\x\AppData\Roaming\PelreNor\PELRIMEX\Favorites. Nothing here creates the
            // folder.
            return Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.ApplicationData), XmlDAOFactory.CONST_S_XML_FAVORITES_ROOTPATH);
        }
        private string GetTypicalsFolder()
        {
            // Same base folder as favorites, ending in Typicals instead.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), XmlDAOFactory.CONST_S_XML_TYPICALS_ROOTPATH);
        }
        #endregion
    }
}
