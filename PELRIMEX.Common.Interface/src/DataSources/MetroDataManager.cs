/*
 * Keeps one process-wide manager that picks a data load strategy and a matching log strategy
 * (online, local, electrical or plumbing) and feeds the load strategy's loaders into paged lists:
 * four fixed ones (top-for-you, favorites, current project, recent) plus related and search lists
 * made on request. Static listeners push events in. Preference, connection and login events switch
 * the strategy, while favorites, project and insert events edit the fixed lists. The lists live in
 * a nested container that SetupSources builds on first use. Later strategy switches give the
 * existing lists new loaders instead of rebuilding them. Initialize must run before Current is
 * used.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Entities.Search;
using PELRIMEX.Common.Interface.Models;
using PELRIMEX.Common.Interface.Models.Metro;
using PELRIMEX.Common.Interface.Factories;
using PELRIMEX.Common.Interface.Services;
using MelnoNia.Client.NetWS;
using PELRIMEX.Common.Interface.DataSources.Listeners;

namespace PELRIMEX.Common.Interface.DataSources
{
    public class MetroDataManager
    {
        /// <summary>
        /// Raised by LogItemInsert only after the insert is logged and the recent list is updated.
        /// </summary>
        public delegate void MetroItemInserted(IMetroItem objItem);
        public event MetroItemInserted OnMetroItemInserted;

        public const string CONST_S_OLD_INSERT_SOURCE = "OLDINSERT";
        public const string CONST_S_MEP_UI_INSERT_SOURCE = "MEP-API-UI";

        /// <summary>
        /// Identifiers handed to DoubleSourceFactory for the four fixed lists built in
        /// SourcesContainer.DoSetupSources.
        /// </summary>
        public const string CONST_S_TOP_FOR_YOU_SOURCE = "TOPFORYOU";
        public const string CONST_S_FAVORITE_SOURCE = "FAVORITES";
        public const string CONST_S_PROJECT_SOURCE = "PROJECT";
        public const string CONST_S_RECENT_SOURCE = "RECENT";
        /// <summary>
        /// Prefixes joined with an item key or a search term to name the lists made on request. For
        /// example, searching "pump" gives the identifier "SEARCH: _pump".
        /// </summary>
        public const string CONST_S_RELATED_SOURCE_PREFIX = "RELATED: ";
        public const string CONST_S_SEARCH_SOURCE_PREFIX = "SEARCH: ";

        /// <summary>
        /// The single shared instance. Initialize replaces it and Dispose clears it.
        /// </summary>
        private static MetroDataManager _objCurrent;

        /// <summary>
        /// Replaces any previous instance after detaching its listeners, so that instance no
        /// longer reacts to events.
        /// </summary>
        public static void Initialize(PELRIMEX.Common.Interface.Models.DisplayGraphicType objDisplayType, ICollection<SearchGraphicFilter> lstPriorities)
        {
            // All listener events are static, so the old instance's handlers would keep running,
            // and keep it reachable, unless they are removed here. Removing a handler that was
            // never attached, such as the connection handlers in local mode, does nothing in C#.
            if (_objCurrent != null)
            {
                _objCurrent.DetachPreferencesListeners();
                _objCurrent.DetachSourceListeners();
                _objCurrent.DetachConnectionListeners();
            }

            // The search graphic type comes from the display type, while the main type comes from
            // the priorities inside the constructor.
            _objCurrent = new MetroDataManager(objDisplayType, ServiceSearch.GetGraphicFilter(objDisplayType), lstPriorities);
        }

        internal static void Dispose()
        {
            // Only drops the shared reference, so Current returns null afterwards. The instance's
            // handlers stay on the static events.
            _objCurrent = null;
        }

        public static MetroDataManager Current
        {
            // Null before the first Initialize and after Dispose.
            get { return _objCurrent; }
        }

        /// <summary>
        /// Supplies the loaders for every list and creates items. DoSetAs* methods replace it
        /// together with the log strategy.
        /// </summary>
        private IDataLoadStrategy _objDataLoadStrategy;
        /// <summary>
        /// Records favorite toggles, item views, inserts and searches. Its type doubles as the
        /// "current mode" marker for the online and local switches.
        /// </summary>
        private IDataLogStrategy  _objDataLogStrategy;
        
        /// <summary>
        /// Null until SetupSources is first called by a getter or a listener handler.
        /// </summary>
        private SourcesContainer _objSourcesContainer;

        private PELRIMEX.Common.Interface.Models.DisplayGraphicType _objDisplayType;        

        /// <summary>
        /// Built from the search type, which is derived from the display type. Every strategy
        /// created here receives it.
        /// </summary>
        private IGraphicTypeFilter _objSearchGraphicFilter;
        private SearchGraphicFilter _objSearchGraphicType;
        /// <summary>
        /// Built from the first entry of the checked priorities. It is only exposed through
        /// MainFilter.
        /// </summary>
        private IGraphicTypeFilter _objMainGraphicFilter;
        private SearchGraphicFilter _objMainGraphicType;

        private ICollection<SearchGraphicFilter> _lstGraphicTypePriorities;

        private MetroDataManager(PELRIMEX.Common.Interface.Models.DisplayGraphicType objDisplayType, SearchGraphicFilter objSearchGraphicType, ICollection<SearchGraphicFilter> lstGraphicTypePriorities)
        {
            _objDisplayType = objDisplayType;

            _objSearchGraphicType = objSearchGraphicType;
            _objSearchGraphicFilter = GetSearchGraphicTypeFilter(objSearchGraphicType);

            // First() throws InvalidOperationException on an empty list, so callers must pass at
            // least one priority.
            lstGraphicTypePriorities = CheckPriorities(lstGraphicTypePriorities);

            _objMainGraphicType = lstGraphicTypePriorities.First();
            _objMainGraphicFilter = GetSearchGraphicTypeFilter(_objMainGraphicType);

            _lstGraphicTypePriorities = lstGraphicTypePriorities;

            Initialize();
        }

        private void Initialize()
        {
            AttachPreferencesListeners();
            AttachSourceListeners();

            // Runs last because it can attach the connection listeners and needs the graphic
            // filters set above.
            SetupStrategy();
        }

        /// <summary>
        /// While any handler of this instance is still on a static event, the instance stays
        /// reachable and this finalizer cannot run. The detaching in Initialize is what
        /// unsubscribes an instance that has been replaced.
        /// </summary>
        ~MetroDataManager()
        {
            DetachPreferencesListeners();
            DetachSourceListeners();
            DetachConnectionListeners();
        }

        /// <summary>
        /// Expands Both into eight fixed filters and drops duplicates, keeping each filter's first
        /// position. For example, [Image2D, Both, Tags] becomes Image2D, Schematics2D,
        /// IconSymbol2D, Symbol2D, Diagram2D, HatchPatterns2D, Tags, None, so the main filter is
        /// Image2D.
        /// </summary>
        private ICollection<SearchGraphicFilter> CheckPriorities(ICollection<SearchGraphicFilter> lstGraphicTypePriorities)
        {
            var lstCheckedPriorities = new List<SearchGraphicFilter>();

            foreach (var objPriority in lstGraphicTypePriorities)
            {
                if (objPriority == SearchGraphicFilter.Both)
                {
                    if (!lstCheckedPriorities.Contains(SearchGraphicFilter.Schematics2D))
                        lstCheckedPriorities.Add(SearchGraphicFilter.Schematics2D);
                    if (!lstCheckedPriorities.Contains(SearchGraphicFilter.IconSymbol2D))
                        lstCheckedPriorities.Add(SearchGraphicFilter.IconSymbol2D);
                    if (!lstCheckedPriorities.Contains(SearchGraphicFilter.Symbol2D))
                        lstCheckedPriorities.Add(SearchGraphicFilter.Symbol2D);
                    if (!lstCheckedPriorities.Contains(SearchGraphicFilter.Diagram2D))
                        lstCheckedPriorities.Add(SearchGraphicFilter.Diagram2D);
                    if (!lstCheckedPriorities.Contains(SearchGraphicFilter.Image2D))
                        lstCheckedPriorities.Add(SearchGraphicFilter.Image2D);
                    if (!lstCheckedPriorities.Contains(SearchGraphicFilter.HatchPatterns2D))
                        lstCheckedPriorities.Add(SearchGraphicFilter.HatchPatterns2D);
                    if (!lstCheckedPriorities.Contains(SearchGraphicFilter.Tags))
                        lstCheckedPriorities.Add(SearchGraphicFilter.Tags);
                    if (!lstCheckedPriorities.Contains(SearchGraphicFilter.None))
                        lstCheckedPriorities.Add(SearchGraphicFilter.None);
                }
                else if (!lstCheckedPriorities.Contains(objPriority))
                    lstCheckedPriorities.Add(objPriority);
            }

            return lstCheckedPriorities;
        }

        /// <summary>
        /// Creates a new filter object on each call. Nothing is cached.
        /// </summary>
        private IGraphicTypeFilter GetSearchGraphicTypeFilter(SearchGraphicFilter objGraphicType)
        {
            return new SearchGraphicTypeFilter(objGraphicType);
        }

        /// <summary>
        /// In local-only mode the connection listeners are not attached, and the state is forced to
        /// local whatever the network is. Passing false keeps the content of any lists that already
        /// exist. In the constructor the log strategy is still null, so one of the DoSetAs methods
        /// always assigns both strategies.
        /// </summary>
        public void SetupStrategy()
        {
            if (PreferencesListener.OnlineDataSourceStreategyRequired)
            {
                AttachConnectionListeners();
                UpdateStrategy(InternetConnectivityListener.ConnectionOnline, MelnoNiaLoginListener.IsLogged, false);
            }
            else
                UpdateStrategy(false, MelnoNiaLoginListener.IsLogged, false);
        }

        /// <summary>
        /// Only the preference handler is attached unconditionally. The connection and login
        /// handlers follow the online preference.
        /// </summary>
        private void AttachPreferencesListeners()
        {
            PreferencesListener.DataSourcePreferenceChanged += PreferencesListener_DataSourcePreferenceChanged;            
        }

        private void AttachConnectionListeners()
        {
            InternetConnectivityListener.NetworkOnline += InternetConnectivityListener_NetworkOnline;
            InternetConnectivityListener.NetworkOffline += InternetConnectivityListener_NetworkOffline;

            MelnoNiaLoginListener.UserLogged += MelnoNiaLoginListener_UserLogged;
            MelnoNiaLoginListener.UserLogout += MelnoNiaLoginListener_UserLogout;
        }

        private void DetachPreferencesListeners()
        {
            PreferencesListener.DataSourcePreferenceChanged -= PreferencesListener_DataSourcePreferenceChanged;
        }

        private void DetachConnectionListeners()
        {
            InternetConnectivityListener.NetworkOnline -= InternetConnectivityListener_NetworkOnline;
            InternetConnectivityListener.NetworkOffline -= InternetConnectivityListener_NetworkOffline;

            MelnoNiaLoginListener.UserLogged -= MelnoNiaLoginListener_UserLogged;
            MelnoNiaLoginListener.UserLogout -= MelnoNiaLoginListener_UserLogout;
        }

        private void AttachSourceListeners()
        {
            FavoritesListener.FavoritesAdded += FavoritesListener_FavoritesAdded;
            FavoritesListener.FavoritesRemoved += FavoritesListener_FavoritesRemoved;

            CurrentProjectListener.UniqueProductsChanged += CurrentProjectListener_UniqueProductsChanged;
            CurrentProjectListener.UniqueProductsAdded += CurrentProjectListener_UniqueProductsAdded;
            CurrentProjectListener.UniqueProductsRemoved += CurrentProjectListener_UniqueProductsRemoved;
        }

        private void DetachSourceListeners()
        {
            FavoritesListener.FavoritesAdded -= FavoritesListener_FavoritesAdded;
            FavoritesListener.FavoritesRemoved -= FavoritesListener_FavoritesRemoved;

            CurrentProjectListener.UniqueProductsChanged -= CurrentProjectListener_UniqueProductsChanged;
            CurrentProjectListener.UniqueProductsAdded -= CurrentProjectListener_UniqueProductsAdded;
            CurrentProjectListener.UniqueProductsRemoved -= CurrentProjectListener_UniqueProductsRemoved;
        }

        /// <summary>
        /// Builds the item without a category filter. A product missing from the cache produces
        /// nothing, and the lists are not even created. A found product goes to the top of the
        /// project list.
        /// </summary>
        private void CurrentProjectListener_UniqueProductsAdded(PELRIMEX.IO.File.Data.PELRIMEXProduct objPELRIMEXProduct)
        {
            var lstItems = new List<IMetroItem>();

            var objCreated = DoCreateItem(objPELRIMEXProduct, null);
            if (objCreated != null)
                lstItems.Add(objCreated);

            if (lstItems.Count > 0)
            {
                SetupSources();

                try
                {
                    _objSourcesContainer.CurrentProjectSource.InsertAtRange(0, lstItems);
                }
                catch(NullReferenceException)
                {
                    //Ignore exception when Dispose is already executed and try to access collections
                    if (_objSourcesContainer != null)
                        throw;
                }
            }
        }

        /// <summary>
        /// Builds a fresh item for the product and asks the project list to remove it. Whether a
        /// stored item is matched depends on how DoubleSource.RemoveAll compares items.
        /// </summary>
        private void CurrentProjectListener_UniqueProductsRemoved(PELRIMEX.IO.File.Data.PELRIMEXProduct objPELRIMEXProduct)
        {
            var lstItems = new List<IMetroItem>();

            var objCreated = DoCreateItem(objPELRIMEXProduct, null);
            if (objCreated != null)
                lstItems.Add(objCreated);

            if (lstItems.Count > 0)
            {
                SetupSources();

                try
                {
                    _objSourcesContainer.CurrentProjectSource.RemoveAll(lstItems);
                }
                catch(NullReferenceException)
                {
                    //Ignore exception when Dispose is already executed and try to access collections
                    if (_objSourcesContainer != null)
                        throw;
                }
            }
        }

        /// <summary>
        /// Clears the project list before rebuilding, so an input where no product passes the
        /// category filter leaves the list empty. Products missing from the cache or outside the
        /// filter are skipped.
        /// </summary>
        private void CurrentProjectListener_UniqueProductsChanged(PELRIMEX.IO.File.Data.PELRIMEXProduct[] arrPELRIMEXProducts, List<Category> categoriesFilter)
        {
            try
            {
                SetupSources();
                _objSourcesContainer.CurrentProjectSource.ClearAll();

                var lstItems = new List<IMetroItem>();
                IMetroItem objItem;
                foreach (var objPair in arrPELRIMEXProducts)
                {
                    objItem = DoCreateItem(objPair, categoriesFilter);
                    if (objItem != null)
                        lstItems.Add(objItem);
                }

                if (lstItems.Count > 0)
                    _objSourcesContainer.CurrentProjectSource.AddRange(lstItems);
            }
            catch (NullReferenceException)
            {
                //Ignore exception when Dispose is already executed and try to access collections
                if (_objSourcesContainer != null)
                    throw;
            }
        }

        /// <summary>
        /// The whole batch is inserted at index 0, keeping its given order ahead of existing
        /// favorites. An empty batch does not create the lists.
        /// </summary>
        private void FavoritesListener_FavoritesAdded(ICollection<IMetroItem> lstItems)
        {
            if (lstItems.Count > 0)
            {
                SetupSources();

                try
                {
                    _objSourcesContainer.FavoritesSource.InsertAtRange(0, lstItems);
                }
                catch (NullReferenceException)
                {
                    //Ignore exception when Dispose is already executed and try to access collections
                    if (_objSourcesContainer != null)
                        throw;
                }
            }
        }

        /// <summary>
        /// Like the add handler, this only touches the favorites list when the batch is not empty.
        /// </summary>
        private void FavoritesListener_FavoritesRemoved(ICollection<IMetroItem> lstItems)
        {
            if (lstItems.Count > 0)
            {
                SetupSources();

                try
                {
                    _objSourcesContainer.FavoritesSource.RemoveAll(lstItems);
                }
                catch (NullReferenceException)
                {
                    //Ignore exception when Dispose is already executed and try to access collections
                    if (_objSourcesContainer != null)
                        throw;
                }
            }
        }

        /// <summary>
        /// Called only from LogItemInsert. The inserted item goes to the top of the recent list,
        /// and a null item is ignored.
        /// </summary>
        private void RecentListener_ItemInserted(IMetroItem objItem)
        {
            if (objItem != null)
            {
                SetupSources();

                try
                {
                    _objSourcesContainer.RecentSource.InsertAtRange(0, new IMetroItem[]{objItem});
                }
                catch (NullReferenceException)
                {
                    //Ignore exception when Dispose is already executed and try to access collections
                    if (_objSourcesContainer != null)
                        throw;
                }
            }
        }

        #region Login & Connection Callbacks

        /// <summary>
        /// Unsubscribes first so the following subscriptions never stack duplicate handlers when
        /// the preference fires repeatedly. Passing true clears all four lists because the data
        /// source itself changed.
        /// </summary>
        private void PreferencesListener_DataSourcePreferenceChanged()
        {
            InternetConnectivityListener.NetworkOnline -= InternetConnectivityListener_NetworkOnline;
            InternetConnectivityListener.NetworkOffline -= InternetConnectivityListener_NetworkOffline;

            MelnoNiaLoginListener.UserLogged -= MelnoNiaLoginListener_UserLogged;
            MelnoNiaLoginListener.UserLogout -= MelnoNiaLoginListener_UserLogout;

            if (PreferencesListener.OnlineDataSourceStreategyRequired)
            {
                InternetConnectivityListener.NetworkOnline += InternetConnectivityListener_NetworkOnline;
                InternetConnectivityListener.NetworkOffline += InternetConnectivityListener_NetworkOffline;

                MelnoNiaLoginListener.UserLogged += MelnoNiaLoginListener_UserLogged;
                MelnoNiaLoginListener.UserLogout += MelnoNiaLoginListener_UserLogout;

                UpdateStrategy(InternetConnectivityListener.ConnectionOnline, MelnoNiaLoginListener.IsLogged, true);
            }
            else
                UpdateStrategy(false, MelnoNiaLoginListener.IsLogged, true);
        }

        /// <summary>
        /// Does not check ConnectionOnline, so logging in while the online preference is set
        /// selects online mode even if the network is down.
        /// </summary>
        private void MelnoNiaLoginListener_UserLogged(NETSessionInfo objSessionInfo)
        {
            if (PreferencesListener.OnlineDataSourceStreategyRequired)
                DoSetAsOnlineMode(false);
            else
                DoSetAsLocalMode(false);
        }

        private void MelnoNiaLoginListener_UserLogout()
        {
            DoSetAsLocalMode(false);
        }

        /// <summary>
        /// Online mode needs all three: the online preference, a live network and a logged-in user.
        /// Otherwise local mode is kept.
        /// </summary>
        private void InternetConnectivityListener_NetworkOnline()
        {
            if (PreferencesListener.OnlineDataSourceStreategyRequired)
            {
                if (MelnoNiaLoginListener.IsLogged)
                    DoSetAsOnlineMode(false);
                else
                    DoSetAsLocalMode(false);
            }
            else
                DoSetAsLocalMode(false);
        }

        private void InternetConnectivityListener_NetworkOffline()
        {
            DoSetAsLocalMode(false);
        }

        /// <summary>
        /// Maps state to mode: only connected and logged-in selects online. For example, (connected
        /// true, logged false) and (connected false, logged true) both select local.
        /// </summary>
        private void UpdateStrategy(bool bIsConnected, bool bIsLogged, bool bResetSource)
        {
            if (bIsConnected)
            {
                if (bIsLogged)
                    DoSetAsOnlineMode(bResetSource);
                else
                    DoSetAsLocalMode(bResetSource);
            }
            else
                DoSetAsLocalMode(bResetSource);
        }

        #endregion

        /// <summary>
        /// The guard checks the log strategy's type, so leaving electrical or plumbing mode for
        /// online always builds new strategies. Repeated online events do nothing.
        /// </summary>
        private void DoSetAsOnlineMode(bool bReset)
        {
            if (_objDataLogStrategy == null || _objDataLogStrategy.GetType() != typeof(OnlineDataLogStrategy))
            {
                _objDataLogStrategy = new OnlineDataLogStrategy();
                _objDataLoadStrategy = new OnlineDataLoadStrategy(_objSearchGraphicFilter, _objSearchGraphicType);

                if (_objSourcesContainer != null)
                    _objSourcesContainer.ChangeStrategy(_objDataLoadStrategy, bReset);
            }
        }

        /// <summary>
        /// The guard checks the load strategy's type, so calling this again while in electrical
        /// mode ignores the new categories. Each real switch clears all lists.
        /// </summary>
        public void DoSetAsElectricalMode(List<Category> lstCategories)
        {
            if (_objDataLoadStrategy == null || _objDataLoadStrategy.GetType() != typeof(ElectricalDataLoadStrategy))
            {
                _objDataLogStrategy = new ElectricalDataLogStrategy();
                _objDataLoadStrategy = new ElectricalDataLoadStrategy(_objSearchGraphicFilter, _objSearchGraphicType, lstCategories);

                if (_objSourcesContainer != null)
                    _objSourcesContainer.ChangeStrategy(_objDataLoadStrategy, true);
            }
        }

        /// <summary>
        /// Same guard as electrical mode, so a second call while in plumbing mode keeps the earlier
        /// categories, library and value.
        /// </summary>
        public void DoSetAsPlumbingMode(List<Category> lstCategories, ILIBRARY objLibrary, double objValue)
        {
            if (_objDataLoadStrategy == null || _objDataLoadStrategy.GetType() != typeof(PlumbingDataLoadStrategy))
            {
                _objDataLogStrategy = new PlumbingDataLogStrategy();
                _objDataLoadStrategy = new PlumbingDataLoadStrategy(_objSearchGraphicFilter, _objSearchGraphicType, lstCategories, objLibrary, objValue);

                if (_objSourcesContainer != null)
                    _objSourcesContainer.ChangeStrategy(_objDataLoadStrategy, true);
            }
        }

        /// <summary>
        /// Skips the type check so new categories, library and value always take effect, and clears
        /// the lists even when plumbing mode is already active.
        /// </summary>
        public void DoForceAsPlumbingMode(List<Category> categories, ILIBRARY iLIBRARY, double d)
        {
            _objDataLogStrategy = new PlumbingDataLogStrategy();
            _objDataLoadStrategy = new PlumbingDataLoadStrategy(_objSearchGraphicFilter, _objSearchGraphicType, categories, iLIBRARY, d);
            if (_objSourcesContainer != null)
                _objSourcesContainer.ChangeStrategy(_objDataLoadStrategy, true);
        }

        /// <summary>
        /// Reached from logout, network loss, local-only preferences and offline startup. It does
        /// nothing if the log strategy is already local.
        /// </summary>
        private void DoSetAsLocalMode(bool bReset)
        {
            if (_objDataLogStrategy == null || _objDataLogStrategy.GetType() != typeof(LocalDataLogStrategy))
            {
                _objDataLogStrategy = new LocalDataLogStrategy();
                _objDataLoadStrategy = new LocalDataLoadStrategy(_objSearchGraphicFilter, _objSearchGraphicType);

                if (_objSourcesContainer != null)
                    _objSourcesContainer.ChangeStrategy(_objDataLoadStrategy, bReset);
            }
        }

        /// <summary>
        /// Creates the container once, using whatever load strategy is current. The constructor
        /// always sets a strategy first, so the container never gets a null one here.
        /// </summary>
        private void SetupSources()
        {
            if (_objSourcesContainer == null)
                _objSourcesContainer = new SourcesContainer(_objDataLoadStrategy);
        }

        /// <summary>
        /// Owns the four fixed lists and their loaders. The list objects survive strategy changes,
        /// and only their loaders and, on reset, their contents change.
        /// </summary>
        private class SourcesContainer
        {
            private IDataLoadStrategy _objDataLoadStrategy;

            private IListDataLoader _objTopForYouDataLoader;
            private IListDataLoader _objFavoritesDataLoader;
            private IListDataLoader _objCurrentProjectDataLoader;
            private IListDataLoader _objRecentDataLoader;

            private DoubleSource _objTopForYouSource;
            private DoubleSource _objFavoritesSource;
            private DoubleSource _objCurrentProjectSource;
            private DoubleSource _objRecentSource;

            public SourcesContainer(IDataLoadStrategy objDataLoadStrategy)
            {
                _objDataLoadStrategy = objDataLoadStrategy;
                
                // The fields are still null, so this creates all four lists without any reset.
                DoSetupSources(false);
            }

            ~SourcesContainer()
            {
                StopWork();
            }

            /// <summary>
            /// Cancels the old loaders first so their pending work stops before the new strategy's
            /// loaders are put in their place.
            /// </summary>
            public void ChangeStrategy(IDataLoadStrategy objDataLoadStrategy, bool bReset)
            {
                StopWork();
                _objDataLoadStrategy = objDataLoadStrategy;
                DoSetupSources(bReset);
            }

            /// <summary>
            /// Makes a new list on every call, keyed by the item. For example, author 3, library 7,
            /// number 42 gives "RELATED: _3|7|42". The first page holds 4 items and later pages
            /// hold 12.
            /// </summary>
            public DoubleSource GetRelatedSource(IMetroItem objItem)
            {
                var sSourceIdentifier = MetroDataManager.CONST_S_RELATED_SOURCE_PREFIX + string.Format("_{0}|{1}|{2}", objItem.AuthorNumber, objItem.LibraryNumber, objItem.Number);
                return DoubleSourceFactory.CreateDoubleSource(sSourceIdentifier, 4, 12, _objDataLoadStrategy.GetRelatedLoader(objItem));
            }

            /// <summary>
            /// Makes a new list on every call, with 12 items for the first page and for later
            /// pages.
            /// </summary>
            public DoubleSource GetSearchSource(string sTermSearched)
            {
                var sSourceIdentifier = MetroDataManager.CONST_S_SEARCH_SOURCE_PREFIX + "_" + sTermSearched;
                return DoubleSourceFactory.CreateDoubleSource(sSourceIdentifier, 12, 12, _objDataLoadStrategy.GetSearchLoader(sTermSearched));
            }

            private void StopWork()
            {
                if (_objTopForYouDataLoader != null)
                    _objTopForYouDataLoader.CancelWork();

                if (_objCurrentProjectDataLoader != null)
                    _objCurrentProjectDataLoader.CancelWork();

                if (_objRecentDataLoader != null)
                    _objRecentDataLoader.CancelWork();

                if (_objFavoritesDataLoader != null)
                    _objFavoritesDataLoader.CancelWork();
            }

            /// <summary>
            /// Fresh loaders are taken from the strategy every time, even when a list is kept.
            /// Top-for-you loads 15 items on its first page and the other lists load 12.
            /// </summary>
            private void DoSetupSources(bool bReset)
            {
                _objTopForYouDataLoader = _objDataLoadStrategy.GetTopForYouLoader();
                _objCurrentProjectDataLoader = _objDataLoadStrategy.GetCurrentProjectLoader();
                _objRecentDataLoader = _objDataLoadStrategy.GetRecentLoader();
                _objFavoritesDataLoader = _objDataLoadStrategy.GetFavoritesLoader();

                if (bReset)
                {
                    SetupOrResetSource(CONST_S_TOP_FOR_YOU_SOURCE, 15, 12, _objTopForYouDataLoader, ref _objTopForYouSource);
                    SetupOrResetSource(CONST_S_PROJECT_SOURCE, 12, 12, _objCurrentProjectDataLoader, ref _objCurrentProjectSource);
                    SetupOrResetSource(CONST_S_RECENT_SOURCE, 12, 12, _objRecentDataLoader, ref _objRecentSource);
                    SetupOrResetSource(CONST_S_FAVORITE_SOURCE, 12, 12, _objFavoritesDataLoader, ref _objFavoritesSource);
                }
                else
                {
                    SetupSource(CONST_S_TOP_FOR_YOU_SOURCE, 15, 12, _objTopForYouDataLoader, ref _objTopForYouSource);
                    SetupSource(CONST_S_PROJECT_SOURCE, 12, 12, _objCurrentProjectDataLoader, ref _objCurrentProjectSource);
                    SetupSource(CONST_S_RECENT_SOURCE, 12, 12, _objRecentDataLoader, ref _objRecentSource);
                    SetupSource(CONST_S_FAVORITE_SOURCE, 12, 12, _objFavoritesDataLoader, ref _objFavoritesSource);
                }

            }

            /// <summary>
            /// Creates the list if missing. Otherwise it keeps the current items and only swaps the
            /// loader.
            /// </summary>
            private void SetupSource(string sSourceIdentifier, int iFirstPageSize, int iPageSize, IListDataLoader objLoader, ref DoubleSource objSource)
            {
                if (objSource == null)
                    objSource = DoubleSourceFactory.CreateDoubleSource(sSourceIdentifier, iFirstPageSize, iPageSize, objLoader);
                else
                    objSource.UpdateLoader(objLoader);
            }

            /// <summary>
            /// Same as SetupSource, but clears an existing list before giving it the new loader.
            /// </summary>
            private void SetupOrResetSource(string sSourceIdentifier, int iFirstPageSize, int iPageSize, IListDataLoader objLoader, ref DoubleSource objSource)
            {
                if (objSource == null)
                    objSource = DoubleSourceFactory.CreateDoubleSource(sSourceIdentifier, iFirstPageSize, iPageSize, objLoader);
                else
                {
                    objSource.ClearAll();
                    objSource.UpdateLoader(objLoader);
                }
            }

            public DoubleSource TopForYouSource
            {
                get { return _objTopForYouSource; }
            }

            public DoubleSource CurrentProjectSource
            {
                get { return _objCurrentProjectSource; }
            }

            public DoubleSource RecentSource
            {
                get { return _objRecentSource; }
            }

            public DoubleSource FavoritesSource
            {
                get { return _objFavoritesSource; }
            }
        }

        /// <summary>
        /// Each getter builds the container if needed. Because strategy changes update lists in
        /// place, a list obtained once keeps working after a mode switch.
        /// </summary>
        public DoubleSource GetCurrentProjectSource()
        {
            SetupSources();
            return _objSourcesContainer.CurrentProjectSource;
        }

        public DoubleSource GetRecentSource()
        {
            SetupSources();
            return _objSourcesContainer.RecentSource;
        }

        public DoubleSource GetRelatedSource(IMetroItem objItem)
        {
            SetupSources();
            return _objSourcesContainer.GetRelatedSource(objItem);
        }

        public DoubleSource GetSearchSource(string sTermSearched)
        {
            SetupSources();
            return _objSourcesContainer.GetSearchSource(sTermSearched);
        }

        public DoubleSource GetTopForYouSource()
        {
            SetupSources();
            return _objSourcesContainer.TopForYouSource;
        }

        public DoubleSource GetFavoritesSource()
        {
            SetupSources();
            return _objSourcesContainer.FavoritesSource;
        }

        public IMetroItem CreateItem(ModelProduct objProduct)
        {
            return DoCreateItem(objProduct);
        }

        /// <summary>
        /// Delegates to the current load strategy, which the constructor guarantees is set.
        /// </summary>
        private IMetroItem DoCreateItem(ModelProduct objProduct)
        {
            return _objDataLoadStrategy.CreateItem(objProduct);
        }

        /// <summary>
        /// Without a category filter, this looks up the product by library and part number. With a
        /// filter, it tries a typical by author, library and part number first. If a typical is
        /// found but matches no category, the result is null and the product lookup is not tried.
        /// </summary>
        private IMetroItem DoCreateItem(PELRIMEX.IO.File.Data.PELRIMEXProduct objProduct, List<Category> categoriesFilter)
        {
            IMetroItem objItem = null;

            if (categoriesFilter == null || categoriesFilter.Count == 0)
            {
                var objModel = ServiceCache.SearchProduct(objProduct.LibraryNumber, objProduct.ProductPartNumber);
                if (objModel != null)
                    objItem = DoCreateItem(objModel);
            }
            else
            {
                ModelLibraryTypical aModelTypical;
                ModelProduct aModelProductGraphic;

                if ((aModelTypical = ServiceCache.SearchTypical(objProduct.AuthorNumber, objProduct.LibraryNumber, objProduct.ProductPartNumber)) != null)
                {
                    var lstAllProductCategories = aModelTypical.AllCategories;
                    // Keeps the typical if any filter category's identifier appears among all of
                    // the typical's categories.
                    var objFoundCategory = categoriesFilter.Find(x => lstAllProductCategories.Contains(x.Identifier));
                    if (objFoundCategory != null)
                        objItem = MetroItemFactory.CreateItem(aModelTypical);
                }
                else if ((aModelProductGraphic = ServiceCache.SearchProduct(objProduct.LibraryNumber, objProduct.ProductPartNumber)) != null)
                {
                    // A plain product passes only when its own category type identifier equals one
                    // in the filter.
                    var objFoundCategory = categoriesFilter.Find(x => x.Identifier == aModelProductGraphic.Product.CategoryType.Identifier);
                    if (objFoundCategory != null)
                        objItem = DoCreateItem(aModelProductGraphic);
                }
            }

            return objItem;
        }

        /// <summary>
        /// Logs the toggle first, then raises the favorites event. That event comes back into this
        /// instance's favorites handlers, which update the favorites list.
        /// </summary>
        public void ToogleFavorite(IMetroItem objItem, bool bIsFavorite)
        {
            _objDataLogStrategy.LogFavoriteToogle(objItem, bIsFavorite);

            if(bIsFavorite)
                FavoritesListener.RaiseFavoritesAdded(new IMetroItem[] { objItem });
            else
                FavoritesListener.RaiseFavoritesRemoved(new IMetroItem[] { objItem });
        }

        public void LogItemView(IMetroItem objItem, string sSourceIdentifier)
        {
            _objDataLogStrategy.LogItemView(objItem, sSourceIdentifier);
        }

        /// <summary>
        /// The order is log, then the recent list, then subscribers. The handler is copied to a
        /// local so an unsubscribe between the null check and the call cannot cause a
        /// NullReferenceException.
        /// </summary>
        public void LogItemInsert(IMetroItem objItem, string sSourceIdentifier)
        {
            _objDataLogStrategy.LogItemInsert(objItem, sSourceIdentifier);

            this.RecentListener_ItemInserted(objItem);

            var objHandler = OnMetroItemInserted;
            if (objHandler != null)
                objHandler(objItem);
        }

        /// <summary>
        /// Only logs the term. Fetching results goes through GetSearchSource.
        /// </summary>
        public void LogSearch(string sTermSearched)
        {
            _objDataLogStrategy.LogSearch(sTermSearched);
        }

        #region Getters

        /// <summary>
        /// The main filter and type follow the first checked priority, not the display type.
        /// </summary>
        public IGraphicTypeFilter MainFilter
        {
            get { return _objMainGraphicFilter; }
        }

        public PELRIMEX.Common.Interface.Models.DisplayGraphicType DisplayType
        {
            get { return _objDisplayType; }
        }

        public SearchGraphicFilter MainFilterType
        {
            get { return _objMainGraphicType; }
        }

        /// <summary>
        /// Returns the expanded, deduplicated list produced by CheckPriorities, not the collection
        /// passed to Initialize.
        /// </summary>
        public ICollection<SearchGraphicFilter> GraphicTypePriorities
        {
            get { return _lstGraphicTypePriorities; }
        }

        #endregion
    }
}
