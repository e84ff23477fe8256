/*
 * Keeps process-wide static lookups for locations, authors, libraries, products, typicals and
 * thumbnails, so that repeated searches skip the location services. Initialize loads the active
 * locations into an observable list and requires exactly one writable main location. It then
 * starts a background thread that restores the last tree selection from saved registry values.
 * Search methods check a dictionary first, then the main location, then the other locations, and
 * they store only successful results under one shared lock. A second part keeps the online author
 * list on the UI dispatcher and relays its change events, and a render cache stores product
 * renders as PNG files with an age limit of 15 days.
 */
using PELRIMEX.Common.Interface.Classes;
using PELRIMEX.Common.Interface.Models;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Services;
using PELRIMEX.IO.File.Data;
using PELRIMEX.Warehouse.Client;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.IO;
using PELRIMEX.Common.Interface.PELRIMEXLibraryService;

namespace PELRIMEX.Common.Interface.Services
{
    public static class ServiceCache
    {
        #region Private constants
        /// <summary>
        /// Index into the list returned by GetGraphicThumbnailCacheList that
        /// GetGraphicThumbnailPath takes as the thumbnail; with 0 it is the first path the
        /// directory search returned.
        /// </summary>
        private const int CONST_I_RENDER_DEFAULT_INDEX = 0;
        /// <summary>
        /// Maximum age of a cached render file in whole days. TimeSpan.Days counts only whole days,
        /// so a file 15 days and 23 hours old still passes and one 16 days old fails.
        /// </summary>
        private const int CONST_I_RENDER_CACHE_TIMEOUT = 15;
        #endregion
        #region Private exceptions
        /// <summary>
        /// Localized message of the exception that SetMainLocation throws when the number of
        /// writable locations is not one.
        /// </summary>
        private static string CONST_S_MAIN_LOCATION_NOT_FOUND = Properties.Resources.ServiceCache_MainLocationNotFound;
        #endregion

        #region Private fields
        /// <summary>
        /// Lock object taken around the dictionary writes in the search, thumbnail and render
        /// methods.
        /// </summary>
        private static readonly object _objLocker = new object();

        /// <summary>
        /// Active locations wrapped as tree view models. The Locations property exposes this
        /// instance directly, so changes here change the bound collection; PopulateModelLocations
        /// fills it only on the dispatcher thread.
        /// </summary>
        private static ObservableCollection<ViewModelLocation> _lstModelLocations = new ObservableCollection<ViewModelLocation>();
        /// <summary>
        /// The single writable location chosen by SetMainLocation. It is null before Initialize and
        /// again after Dispose.
        /// </summary>
        private static ModelLocation _objMainLocation;

        /// <summary>
        /// Thread started by SetLastSelectionAsync, kept so that IsSettingLastSelection and
        /// WaitForLastSelection can observe it.
        /// </summary>
        private static Thread _objSetLastLocationThread;

        /// <summary>
        /// Manufacturer code mapped to the author found in the main location. All these
        /// dictionaries compare keys ignoring case under the invariant culture.
        /// </summary>
        private static Dictionary<string, ModelAuthor> _mapMainLocationAuthorByManufacturerCodeCache = new Dictionary<string, ModelAuthor>(StringComparer.InvariantCultureIgnoreCase);
        /// <summary>
        /// Manufacturer code mapped to the author found in any location, filled by
        /// SearchAuthorByManufacturerCodeInAllLocations.
        /// </summary>
        private static Dictionary<string, ModelAuthor> _mapAuthorByManufacturerCodeCache = new Dictionary<string, ModelAuthor>(StringComparer.InvariantCultureIgnoreCase);
        /// <summary>
        /// Library number mapped to the library found through the main location's library services.
        /// </summary>
        private static Dictionary<string, ILIBRARY> _mapMainLocationLibraryCache = new Dictionary<string, ILIBRARY>(StringComparer.InvariantCultureIgnoreCase);

        /// <summary>
        /// Library number mapped to the library found in the main location or in any available
        /// location.
        /// </summary>
        private static Dictionary<string, ILIBRARY> _mapLibraryCache = new Dictionary<string, ILIBRARY>(StringComparer.InvariantCultureIgnoreCase);
        /// <summary>
        /// Keys come from GetManufacturerAndCatalogCodeKey, so manufacturer M1 and catalog C7 give
        /// M1-C7; values come only from main-location authors.
        /// </summary>
        private static Dictionary<string, ModelLibrary> _mapMainLocationLibraryByCatalogCodeCache = new Dictionary<string, ModelLibrary>(StringComparer.InvariantCultureIgnoreCase);
        /// <summary>
        /// Same key format as the main-location map, holding libraries found through an author from
        /// any location.
        /// </summary>
        private static Dictionary<string, ModelLibrary> _mapLibraryByCatalogCodeCache = new Dictionary<string, ModelLibrary>(StringComparer.InvariantCultureIgnoreCase);

        /// <summary>
        /// Keys are location, author, library and part number joined with hyphens; the
        /// four-argument SearchProduct fills this map.
        /// </summary>
        private static Dictionary<string, ModelProduct> _mapProductByLocationAuthorLibrary = new Dictionary<string, ModelProduct>(StringComparer.InvariantCultureIgnoreCase);
        /// <summary>
        /// Keys are author, library and part number joined with no separator. The two-argument
        /// SearchProduct and the part-number scan pass an empty author, so library L1 and part P9
        /// give L1P9.
        /// </summary>
        private static Dictionary<string, ModelProduct> _mapProductByLibrary = new Dictionary<string, ModelProduct>(StringComparer.InvariantCultureIgnoreCase);

        /// <summary>
        /// Thumbnail paths keyed by library plus part number, or by library plus part plus options
        /// number, all joined with no separator.
        /// </summary>
        private static Dictionary<string, string> _mapProductThumbnailPath = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
        /// <summary>
        /// Default thumbnail bytes keyed as author_library_part by GetThumbnailKey.
        /// </summary>
        private static Dictionary<string, byte[]> _mapProductDefaultThumbnail = new Dictionary<string, byte[]>(StringComparer.InvariantCultureIgnoreCase);
        #endregion

        #region Public methods
        /// <summary>
        /// Rebuilds state in a fixed order. First it drops the main location and the library and
        /// product caches, then it reloads locations and starts restoring the last selection, and
        /// last it empties the online author list. The author, catalog-code and thumbnail
        /// dictionaries are not cleared, so their entries survive the reset.
        /// </summary>
        public static void ResetCache()
        {
            Dispose();
            Initialize();
            RefreshAuthors();
        }

        /// <summary>
        /// Clears the main location reference and the four library and product dictionaries; the
        /// other dictionaries keep their entries.
        /// </summary>
        internal static void Dispose()
        {
            _objMainLocation = null;
            _mapMainLocationLibraryCache.Clear();
            _mapLibraryCache.Clear();
            _mapProductByLibrary.Clear();
            _mapProductByLocationAuthorLibrary.Clear();
        }

        /// <summary>
        /// Loads all locations, keeps the active ones, picks the one writable location as main,
        /// then restores the last selection on a separate thread. If the writable count is not one,
        /// SetMainLocation throws before the thread is started.
        /// </summary>
        public static void Initialize()
        {
            var lstLocations = new List<ILOCATION>();
            // The location service fills the list passed in rather than returning one.
            ServiceManager.Current.LocationServices.LoadLocations(lstLocations);

            PopulateModelLocations(lstLocations);

            SetMainLocation();

            SetLastSelectionAsync();
        }

        /// <summary>
        /// Rebuilds the location list from active locations only; inactive ones never become tree
        /// nodes or search targets.
        /// </summary>
        private static void PopulateModelLocations(List<ILOCATION> lstLocations)
        {
            // The collection is bound to the UI. When called off the dispatcher thread, the method
            // runs itself again through ServiceMain.Invoke and returns, so the body below runs
            // only with dispatcher access.
            if (!ServiceMain.CheckDispatcherAccess())
            {
                ServiceMain.Invoke(new VoidDelegate(() =>
                {
                    PopulateModelLocations(lstLocations);
                }));
                return;
            }

            _lstModelLocations.Clear();

            foreach (ILOCATION objLocation in lstLocations)
            {
                if (objLocation.IsActive)
                {
                    _lstModelLocations.Add(new ViewModelLocation(objLocation));
                }
            }
        }

        /// <summary>
        /// Picks the main location as the single location that is not read-only. With zero or
        /// several writable locations it logs every location's name, number, path and access, then
        /// throws, because main-location searches depend on this value.
        /// </summary>
        private static void SetMainLocation()
        {
            // The query is deferred, so Count and First each enumerate the collection again.
            IEnumerable<ViewModelLocation> lstMainLocations = _lstModelLocations.Where(objLocation => !objLocation.IsReadOnly);
            int locationCount = lstMainLocations.Count();

            if (locationCount != 1)
            {
                ServiceLogger.LogMessage(string.Format("*** ERROR! The system was unable to find the default location (the location with read-write access). The system cannot continue without the main location. View the location list below ({0} items).", _lstModelLocations.Count));
                foreach (ViewModelLocation objLocation in _lstModelLocations)
                {
                    ServiceLogger.LogMessage(string.Format("    - Name: {0}, number: {1}, path: {2}, read-only: {3}", objLocation.Name, objLocation.Number, objLocation.Path, objLocation.Location.Location.Access));
                }
                throw new Exception(CONST_S_MAIN_LOCATION_NOT_FOUND);
            }

            _objMainLocation = lstMainLocations.First().Location;
        }

        /// <summary>
        /// Resolves the location to restore from the number saved in the registry. With no saved
        /// value it returns the first writable location. A saved number that matches no loaded
        /// location gives null, which ends SetLastSelection at once; numbers compare ignoring case.
        /// </summary>
        public static ViewModelLocation GetLastSelectedLocation()
        {
            // Try reading from registry
            string sLastSelectLocationNumber = ServiceRegistryCommon.GetLastSelectedLocation();

            // If no registry value, fall back to the first non-readonly location
            if (string.IsNullOrEmpty(sLastSelectLocationNumber))
            {
                return _lstModelLocations.Where(objLocation => !objLocation.IsReadOnly).First();
            }

            IEnumerable<ViewModelLocation> lstLastSelected = _lstModelLocations.Where(objLocation => objLocation.Number.Equals(sLastSelectLocationNumber, StringComparison.InvariantCultureIgnoreCase));
            if (lstLastSelected.Count() == 0)
            {
                return null;
            }

            ViewModelLocation objLastSelected = lstLastSelected.First();
            if (objLastSelected == null)
            {
                return _lstModelLocations.Where(objLocation => !objLocation.IsReadOnly).First();
            }

            return objLastSelected;
        }

        /// <summary>
        /// Looks up by the interface's number, so two location objects with the same number give
        /// the same model.
        /// </summary>
        public static ModelLocation GetLocation(ILOCATION objLocation)
        {
            return GetLocation(objLocation.Number);
        }

        /// <summary>
        /// Returns null when no loaded location has this number.
        /// </summary>
        public static ModelLocation GetLocation(string sNumber)
        {
            ViewModelLocation objViewModel = GetLocationViewModel(sNumber);
            if (objViewModel != null)
            {
                return objViewModel.Location;
            }

            return null;
        }

        /// <summary>
        /// The match ignores case, and the first match wins if numbers repeat.
        /// </summary>
        public static ViewModelLocation GetLocationViewModel(string sNumber)
        {
            // Trying to find the location.
            return _lstModelLocations.Where(objViewLocation => objViewLocation.Number.Equals(sNumber, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
        }

        /// <summary>
        /// Runs SetLastSelection on a new single-threaded-apartment thread, so Initialize returns
        /// without waiting for the tree to expand. Each call replaces the stored thread reference.
        /// </summary>
        private static void SetLastSelectionAsync()
        {
            // Creating a thread that finds the location, author and library to select (that previously was selected at the last time)
            ThreadStart objThreadStart = new ThreadStart(SetLastSelection);
            _objSetLastLocationThread = new Thread(objThreadStart);
            _objSetLastLocationThread.SetApartmentState(ApartmentState.STA);
            _objSetLastLocationThread.Start();
        }

        /// <summary>
        /// True only while the thread state is exactly Running. A thread that has not started, or
        /// is blocked in a wait, sleep or join, reports another state, and the method then returns
        /// false.
        /// </summary>
        public static bool IsSettingLastSelection()
        {
            return _objSetLastLocationThread != null && _objSetLastLocationThread.ThreadState == ThreadState.Running;
        }

        /// <summary>
        /// Blocks the caller for up to 10,000 ms (ten seconds). If the restore thread has not
        /// finished by then, the method returns and the thread keeps running.
        /// </summary>
        public static void WaitForLastSelection()
        {
            if (_objSetLastLocationThread != null)
            {
                _objSetLastLocationThread.Join(10000);
            }
        }

        /// <summary>
        /// Walks the saved selection path from the registry one level at a time. From the location
        /// it follows either a shared folder with an optional smart search, or author, library,
        /// product classification, product and graphic. Each level found is expanded and selected,
        /// and the walk stops quietly at the first missing value or tree node. Exceptions are
        /// logged instead of escaping the background thread.
        /// </summary>
        private static void SetLastSelection()
        {
            try
            {
                // Getting the last location and selecting it
                ViewModelLocation objLocation = GetLastSelectedLocation();
                if (objLocation == null)
                {
                    return;
                }

                objLocation.IsSelected = true;
                objLocation.IsExpanded = true;

                // Getting the last shared folder and selecting it
                string sLastSelectSharedFolder = ServiceRegistryCommon.GetLastSelectedSharedFolder();
                // A restored shared folder takes priority: once its node is found, the method
                // returns before the author path is looked at.
                if (!string.IsNullOrEmpty(sLastSelectSharedFolder))
                {
                    ISharedFolder objSharedFolder = objLocation.Location.Manager.SharedFolderServices.GetSharedFolder(sLastSelectSharedFolder);
                    // A folder number unknown to this location skips the folder branch and falls
                    // through to the author path below.
                    if (objSharedFolder != null)
                    {
                        // Collects the folder and its ancestors, nearest first; for folder C
                        // inside B inside A, the list is C, B, A.
                        List<ISharedFolder> lstParentSharedFolders = new List<ISharedFolder>();
                        lstParentSharedFolders.Add(objSharedFolder);
                        while (objSharedFolder.Parent != null)
                        {
                            objSharedFolder = objSharedFolder.Parent;
                            lstParentSharedFolders.Add(objSharedFolder);
                        }

                        // The first root shared-folder node among the location's children is where
                        // the folder tree starts.
                        ViewModelRootSharedFolder objVMRootSharedFolder = objLocation.Children.FirstOrDefault(objItem => objItem is ViewModelRootSharedFolder) as ViewModelRootSharedFolder;
                        objVMRootSharedFolder.IsExpanded = true;

                        // Expanding all folders until we reach the desired folder
                        ViewModelSharedFolder objVMSharedFolder = null;
                        ObservableCollection<TreeViewItemViewModel> lstTreeItems = objVMRootSharedFolder.Children;
                        // Walks the ancestor list backwards so the tree opens from the top down.
                        // With C, B, A it visits A at index 2, B at 1 and C at 0, and each time it
                        // searches only the children of the node found one level up.
                        for (int i = lstParentSharedFolders.Count - 1; i >= 0; i--)
                        {
                            ISharedFolder objSharedFolder2 = lstParentSharedFolders[i];
                            IEnumerable<TreeViewItemViewModel> lstTreeFolders = lstTreeItems.Where(objItem => objItem is ViewModelSharedFolder && (objItem as ViewModelSharedFolder).Number.Equals(objSharedFolder2.Number, StringComparison.InvariantCultureIgnoreCase));
                            if (lstTreeFolders.Count() == 0)
                            {
                                // A level missing from the tree stops the walk. The deepest folder
                                // reached so far stays in objVMSharedFolder and is the one
                                // selected.
                                break;
                            }
                            objVMSharedFolder = lstTreeFolders.First() as ViewModelSharedFolder;
                            objVMSharedFolder.IsExpanded = true;
                            lstTreeItems = objVMSharedFolder.Children;
                        }

                        if (objVMSharedFolder != null)
                        {
                            // We found the last folder, then selecting it and stop the method execution
                            objVMSharedFolder.IsSelected = true;

                            // Smart searches are looked for only among the direct children of the
                            // restored folder.
                            string sLastSelectSharedSmartSearch = ServiceRegistryCommon.GetLastSelectedSharedSmartSearch();
                            if (!string.IsNullOrEmpty(sLastSelectSharedSmartSearch))
                            {
                                IEnumerable<TreeViewItemViewModel> lstTreeSmartSearch = objVMSharedFolder.Children.Where(objItem => objItem is ViewModelSharedSmartSearch && (objItem as ViewModelSharedSmartSearch).Number.Equals(sLastSelectSharedSmartSearch, StringComparison.InvariantCultureIgnoreCase));
                                if (lstTreeSmartSearch.Count() != 0)
                                {
                                    ViewModelSharedSmartSearch objVMSharedSmartSearch = lstTreeSmartSearch.First() as ViewModelSharedSmartSearch;
                                    objVMSharedSmartSearch.IsSelected = true;
                                    objVMSharedSmartSearch.IsExpanded = true;
                                }
                            }

                            // Returns even when no smart search matched, so the author path is
                            // skipped whenever a folder node was found.
                            return;
                        }
                    }
                }

                // Getting the last author and selecting it
                string sLastSelectAuthorNumber = ServiceRegistryCommon.GetLastSelectedAuthor();
                // Without a saved author, nothing past the location is restored.
                if (string.IsNullOrEmpty(sLastSelectAuthorNumber))
                {
                    return;
                }
                // Authors are searched only among the location node's direct children and matched
                // by number, ignoring case.
                IEnumerable<TreeViewItemViewModel> lstAuthors = objLocation.Children.Where(objAuthor => objAuthor is ViewModelAuthor && (objAuthor as ViewModelAuthor).Number.Equals(sLastSelectAuthorNumber, StringComparison.InvariantCultureIgnoreCase));

                if (lstAuthors.Count() == 0)
                {
                    return;
                }
                ViewModelAuthor objVMAuthor = lstAuthors.First() as ViewModelAuthor;
                objVMAuthor.IsSelected = true;
                objVMAuthor.IsExpanded = true;

                // Getting the last library and selecting it
                string sLastSelectLibraryNumber = ServiceRegistryCommon.GetLastSelectedLibrary();
                if (string.IsNullOrEmpty(sLastSelectLibraryNumber))
                {
                    return;
                }
                // Libraries are matched by number, ignoring case, among the author node's
                // children.
                IEnumerable<TreeViewItemViewModel> lstLibraries = objVMAuthor.Children.Where(objLibrary => (objLibrary as ViewModelLibrary).Number.Equals(sLastSelectLibraryNumber, StringComparison.InvariantCultureIgnoreCase));
                if (lstLibraries.Count() == 0)
                {
                    return;
                }
                ViewModelLibrary objVMLibrary = lstLibraries.First() as ViewModelLibrary;
                objVMLibrary.IsSelected = true;
                objVMLibrary.IsExpanded = true;

                // Getting the last product classification and selecting it
                string sLastSelectProductClassification = ServiceRegistryCommon.GetLastSelectedProductClassification();
                if (string.IsNullOrEmpty(sLastSelectProductClassification))
                {
                    return;
                }
                // The classification is fetched for the selected library, so a number that this
                // library does not know gives null and ends the walk.
                IPRODUCT_CLASSIFICATION objProductClassification = objLocation.Location.Manager.ProductServices.GetClassification(sLastSelectProductClassification, objVMLibrary.Library.Library);
                if (objProductClassification == null)
                {
                    return;
                }

                // Same walk as for shared folders: the chain is collected from child to root, then
                // opened from root to child.
                List<IPRODUCT_CLASSIFICATION> lstParentProductClassifications = new List<IPRODUCT_CLASSIFICATION>();
                lstParentProductClassifications.Add(objProductClassification);
                while (objProductClassification.Parent != null)
                {
                    objProductClassification = objProductClassification.Parent;
                    lstParentProductClassifications.Add(objProductClassification);
                }

                ViewModelProductClassification objVMProductClassification = null;
                ObservableCollection<TreeViewItemViewModel> lstTreeItems2 = objVMLibrary.Children;
                for (int i = lstParentProductClassifications.Count - 1; i >= 0; i--)
                {
                    IPRODUCT_CLASSIFICATION objParentProductClass = lstParentProductClassifications[i];
                    IEnumerable<TreeViewItemViewModel> lstTreeFolders = lstTreeItems2.Where(objItem => (objItem as ViewModelProductClassification).Number.Equals(objParentProductClass.Number, StringComparison.InvariantCultureIgnoreCase));
                    if (lstTreeFolders.Count() <= 0)
                    {
                        break;
                    }

                    objVMProductClassification = lstTreeFolders.First() as ViewModelProductClassification;
                    objVMProductClassification.IsExpanded = true;
                    lstTreeItems2 = objVMProductClassification.Children;
                }

                // Null only when even the top ancestor was missing among the library node's
                // children; otherwise the deepest classification reached is selected.
                if (objVMProductClassification == null)
                {
                    return;
                }

                objVMProductClassification.IsSelected = true;

                // Getting the last product and selecting it
                string sLastSelectProduct = ServiceRegistryCommon.GetLastSelectedProductPartNumber();
                if (string.IsNullOrEmpty(sLastSelectProduct))
                {
                    return;
                }
                // Products are looked up in the classification node's product list, not among the
                // tree children, by part number ignoring case.
                IEnumerable<ModelProduct> lstProducts = objVMProductClassification.Products.Where(objProduct => objProduct.PartNumber.Equals(sLastSelectProduct, StringComparison.InvariantCultureIgnoreCase));
                if (lstProducts.Count() == 0)
                {
                    return;
                }
                ModelProduct objProduct = lstProducts.First();
                if (objProduct == null)
                {
                    return;
                }

                // Getting the last graphic and selecting it
                string sLastSelectProductGraphic = ServiceRegistryCommon.GetLastSelectedProductGraphic();
                if (string.IsNullOrEmpty(sLastSelectProductGraphic))
                {
                    return;
                }
                // The graphic is matched by its saved filename. Only the graphic gets IsSelected
                // here; the product it belongs to is not selected.
                AModelProductGraphic objGraphic = objProduct.GetGraphicByFilename(sLastSelectProductGraphic);
                if (objGraphic == null)
                {
                    return;
                }
                objGraphic.IsSelected = true;
            }
            catch (Exception objException)
            {
                ServiceLogger.LogMessage("*** UNEXPECTED ERROR trying to check for library updates. See details below.");
                ServiceLogger.LogError(objException);
            }
        }

        /// <summary>
        /// Returns the live bound collection, not a copy.
        /// </summary>
        public static ObservableCollection<ViewModelLocation> Locations
        {
            get
            {
                return _lstModelLocations;
            }
        }

        /// <summary>
        /// Null until Initialize has run SetMainLocation, and again after Dispose.
        /// </summary>
        public static ModelLocation MainLocation
        {
            get
            {
                return _objMainLocation;
            }
        }

        /// <summary>
        /// Finds an author by manufacturer code: first the cache, then the main location, then each
        /// loaded location in list order. Only found authors are cached, so an unknown code is
        /// searched again on every call.
        /// </summary>
        public static ModelAuthor SearchAuthorByManufacturerCodeInAllLocations(string sManufacturerCode)
        {
            ModelAuthor objModelAuthor = null;

            if (_mapAuthorByManufacturerCodeCache.ContainsKey(sManufacturerCode))
            {
                return _mapAuthorByManufacturerCodeCache[sManufacturerCode];
            }

            // Searting in the main location
            objModelAuthor = SearchAuthorByManufacturerCodeInMainLocation(sManufacturerCode);

            // If the author was not found in the main location, the search in the other locations
            if (objModelAuthor == null)
            {
                // This fallback loop goes through all loaded locations, including the main one and
                // those not marked available.
                foreach (ViewModelLocation objViewLocation in Locations)
                {
                    IEnumerable<ModelAuthor> lstModelAuthors = objViewLocation.Location.Authors.Where(objModelAuthor2 => objModelAuthor2.ManufacturerCode.Equals(sManufacturerCode));
                    if (lstModelAuthors.Count() > 0)
                    {
                        objModelAuthor = lstModelAuthors.First();
                        if (objModelAuthor != null)
                        {
                            break;
                        }
                    }
                }

                if (objModelAuthor == null)
                {
                    return null;
                }
            }

            lock (_objLocker)
            {
                _mapAuthorByManufacturerCodeCache[sManufacturerCode] = objModelAuthor;
            }

            return objModelAuthor;
        }

        /// <summary>
        /// Searches only the main location's authors. A hit is cached here too, so the
        /// all-locations lookup for the same code is answered through this cache.
        /// </summary>
        public static ModelAuthor SearchAuthorByManufacturerCodeInMainLocation(string sManufacturerCode)
        {
            if (_mapMainLocationAuthorByManufacturerCodeCache.ContainsKey(sManufacturerCode))
            {
                return _mapMainLocationAuthorByManufacturerCodeCache[sManufacturerCode];
            }

            IEnumerable<ModelAuthor> lstModelAuthors = MainLocation.Authors.Where(objModelAuthor => objModelAuthor.ManufacturerCode.Equals(sManufacturerCode));
            if (lstModelAuthors.Count() == 0)
            {
                return null;
            }

            ModelAuthor objModelAuthor2 = lstModelAuthors.First();
            if (objModelAuthor2 == null)
            {
                return null;
            }

            lock (_objLocker)
            {
                _mapMainLocationAuthorByManufacturerCodeCache[sManufacturerCode] = objModelAuthor2;
            }

            return objModelAuthor2;
        }

        /// <summary>
        /// Resolves library and author names for each product of the project, one product at a
        /// time.
        /// </summary>
        public static void FillAuthorLibraryData(PELRIMEXProject objProject)
        {
            foreach (PELRIMEXProduct objProduct in objProject.Products)
            {
                FillAuthorLibraryData(objProduct);
            }
        }

        /// <summary>
        /// Copies the stored library's name and author name into the project library, then marks it
        /// resolved so later calls skip the search. An unknown id leaves the library unresolved,
        /// and it is searched again next time.
        /// </summary>
        public static void FillAuthorLibraryData(PELRIMEXProduct objProduct)
        {
            PELRIMEXLibrary objLibrary = objProduct.Library;
            if (objLibrary.Resolved)
            {
                return;
            }

            // The library's Id serves as the library number for the search.
            ILIBRARY objLibraryDAO = SearchLibraryInAllLocations(objLibrary.Id);
            if (objLibraryDAO == null)
            {
                return;
            }

            objLibrary.Name = objLibraryDAO.Name;
            objLibrary.Author.Name = objLibraryDAO.Author.Name;
            objLibrary.Resolved = true;
        }

        /// <summary>
        /// Looks in the cache, then the main location, then each location whose IsAvailable is
        /// true, and stops at the first hit. Misses are not cached.
        /// </summary>
        public static ILIBRARY SearchLibraryInAllLocations(string sLibraryNumber)
        {
            if (_mapLibraryCache.ContainsKey(sLibraryNumber))
            {
                return _mapLibraryCache[sLibraryNumber];
            }

            ILIBRARY objLibrary = SearchLibraryInMainLocation(sLibraryNumber);
            if (objLibrary == null)
            {
                foreach (ViewModelLocation objLocation in from objLoc in Locations where objLoc.IsAvailable select objLoc)
                {
                    objLibrary = objLocation.Location.Manager.LibraryServices.SearchLibrary(sLibraryNumber);
                    if (objLibrary != null)
                    {
                        break;
                    }
                }

                if (objLibrary == null)
                {
                    return null;
                }
            }

            lock (_objLocker)
            {
                _mapLibraryCache[sLibraryNumber] = objLibrary;
            }

            return objLibrary;
        }

        /// <summary>
        /// Hits are cached by library number; misses are not, so they reach the library service on
        /// every call.
        /// </summary>
        public static ILIBRARY SearchLibraryInMainLocation(string sLibraryNumber)
        {
            if (_mapMainLocationLibraryCache.ContainsKey(sLibraryNumber))
            {
                return _mapMainLocationLibraryCache[sLibraryNumber];
            }

            ILIBRARY objLibrary = MainLocation.Manager.LibraryServices.SearchLibrary(sLibraryNumber);
            if (objLibrary == null)
            {
                return null;
            }

            lock (_objLocker)
            {
                _mapMainLocationLibraryCache[sLibraryNumber] = objLibrary;
            }

            return objLibrary;
        }

        /// <summary>
        /// After a main-location miss, finds the author through
        /// SearchAuthorByManufacturerCodeInAllLocations and matches the catalog code among that
        /// author's libraries, ignoring case. Only the first author found for the code is checked,
        /// and only hits are cached.
        /// </summary>
        public static ModelLibrary SearchLibraryByCatalogCodeInAllLocations(string sManufacturerCode, string sCatalogCode)
        {
            string sManufacturerCodeCatalogCode = GetManufacturerAndCatalogCodeKey(sManufacturerCode, sCatalogCode);
            if (_mapLibraryByCatalogCodeCache.ContainsKey(sManufacturerCodeCatalogCode))
            {
                return _mapLibraryByCatalogCodeCache[sManufacturerCodeCatalogCode];
            }

            ModelLibrary objModelLibrary = SearchLibraryByCatalogCodeInMainLocation(sManufacturerCode, sCatalogCode);
            if (objModelLibrary == null)
            {
                ModelAuthor objModelAuthor = SearchAuthorByManufacturerCodeInAllLocations(sManufacturerCode);
                if (objModelAuthor == null)
                {
                    return null;
                }

                IEnumerable<ModelLibrary> lstModelLibraries = objModelAuthor.Libraries.Where((objModelLibrary2) => objModelLibrary2.CatalogCode.Equals(sCatalogCode, StringComparison.InvariantCultureIgnoreCase));
                if (lstModelLibraries.Count() == 0)
                {
                    return null;
                }

                objModelLibrary = lstModelLibraries.First();
                if (objModelLibrary == null)
                {
                    return null;
                }
            }

            lock (_objLocker)
            {
                _mapLibraryByCatalogCodeCache[sManufacturerCodeCatalogCode] = objModelLibrary;
            }

            return objModelLibrary;
        }

        /// <summary>
        /// Same lookup, limited to the main-location author for the manufacturer code.
        /// </summary>
        public static ModelLibrary SearchLibraryByCatalogCodeInMainLocation(string sManufacturerCode, string sCatalogCode)
        {
            string sManufacturerCodeCatalogCode = GetManufacturerAndCatalogCodeKey(sManufacturerCode, sCatalogCode);
            if (_mapMainLocationLibraryByCatalogCodeCache.ContainsKey(sManufacturerCodeCatalogCode))
            {
                return _mapMainLocationLibraryByCatalogCodeCache[sManufacturerCodeCatalogCode];
            }

            ModelAuthor objModelAuthor = SearchAuthorByManufacturerCodeInMainLocation(sManufacturerCode);
            if (objModelAuthor == null)
            {
                return null;
            }

            IEnumerable<ModelLibrary> lstModelLibraries = objModelAuthor.Libraries.Where(objModelLibrary => objModelLibrary.CatalogCode.Equals(sCatalogCode, StringComparison.InvariantCultureIgnoreCase));
            if (lstModelLibraries.Count() == 0)
            {
                return null;
            }

            ModelLibrary objModelLibrary2 = lstModelLibraries.First();
            if (objModelLibrary2 == null)
            {
                return null;
            }

            lock (_objLocker)
            {
                _mapMainLocationLibraryByCatalogCodeCache[sManufacturerCodeCatalogCode] = objModelLibrary2;
            }

            return objModelLibrary2;
        }

        /// <summary>
        /// Joins the two codes with a hyphen, so M1 and C7 give M1-C7.
        /// </summary>
        private static string GetManufacturerAndCatalogCodeKey(string sManufacturerCode, string sCatalogCode)
        {
            return string.Format("{0}-{1}", sManufacturerCode, sCatalogCode);
        }

        /// <summary>
        /// Wraps a stored product in a new model for its library's location on every call, without
        /// caching; returns null when that location is not loaded.
        /// </summary>
        public static ModelProduct GetProduct(IPRODUCT objProduct)
        {
            ModelLocation objModelLocation = GetLocation(objProduct.Library.Location.Number);
            if (objModelLocation != null)
            {
                return new ModelProduct(objModelLocation, objProduct);
            }

            return null;
        }

        /// <summary>
        /// The project product's Id is used as the part number.
        /// </summary>
        public static ModelProduct GetProduct(PELRIMEXProduct objPELRIMEXProduct)
        {
            return SearchProduct(objPELRIMEXProduct.LibraryNumber, objPELRIMEXProduct.Id);
        }

        /// <summary>
        /// Exact lookup down through location, author, library and product; any missing level
        /// returns null and caches nothing. Location 1, author A, library L and part P give the key
        /// 1-A-L-P.
        /// </summary>
        public static ModelProduct SearchProduct(string sLocationNumber, string sAuthorNumber, string sLibraryNumber, string sProductPartNumber)
        {
            string sCode = string.Format("{0}-{1}-{2}-{3}", sLocationNumber, sAuthorNumber, sLibraryNumber, sProductPartNumber);
            if (_mapProductByLocationAuthorLibrary.ContainsKey(sCode))
            {
                return _mapProductByLocationAuthorLibrary[sCode];
            }

            ModelLocation objModelLocation = GetLocation(sLocationNumber);
            if (objModelLocation == null)
            {
                return null;
            }

            ModelAuthor objModelAuthor = objModelLocation.GetAuthor(sAuthorNumber);
            if (objModelAuthor == null)
            {
                return null;
            }

            ModelLibrary objModelLibrary = objModelAuthor.GetLibrary(sLibraryNumber);
            if (objModelLibrary == null)
            {
                return null;
            }

            // The product is fetched through the manager of the location that owns the library.
            IPRODUCT objProduct = objModelLocation.Manager.ProductServices.GetProduct(sProductPartNumber, objModelLibrary.Library);
            if (objProduct == null)
            {
                return null;
            }

            ModelProduct objModelProduct = new ModelProduct(objModelLocation, objProduct);
            lock (_objLocker)
            {
                _mapProductByLocationAuthorLibrary[sCode] = objModelProduct;
            }

            return objModelProduct;
        }

        /// <summary>
        /// Resolves the library through SearchLibraryInAllLocations and asks the owning location
        /// for the product. The author number is used only in the cache key.
        /// </summary>
        public static ModelProduct SearchProduct(string sAuthorNumber, string sLibraryNumber, string sProductPartNumber)
        {
            string sCode = sAuthorNumber + sLibraryNumber + sProductPartNumber;
            if (_mapProductByLibrary.ContainsKey(sCode))
            {
                return _mapProductByLibrary[sCode];
            }

            ILIBRARY objLibrary = SearchLibraryInAllLocations(sLibraryNumber);
            if (objLibrary == null)
            {
                return null;
            }

            // Maps the library's location back to its loaded model to reach that location's
            // product services.
            ModelLocation objModelLocation = GetLocation(objLibrary.Location);
            IPRODUCT objProduct = objModelLocation.Manager.ProductServices.GetProduct(sProductPartNumber, objLibrary);
            if (objProduct == null)
            {
                return null;
            }

            ModelProduct objModelProduct = new ModelProduct(objModelLocation, objProduct);
            lock (_objLocker)
            {
                _mapProductByLibrary[sCode] = objModelProduct;
            }

            return objModelProduct;
        }

        /// <summary>
        /// Passes an empty author, so the cache key is the library number plus the part number
        /// alone.
        /// </summary>
        public static ModelProduct SearchProduct(string sLibraryNumber, string sProductPartNumber)
        {
            return SearchProduct(string.Empty, sLibraryNumber, sProductPartNumber);
        }

        /// <summary>
        /// Marked obsolete. It scans both product caches by part number, then on a miss queries
        /// every library of every author of every location until one holds the part number.
        /// </summary>
        [Obsolete("ATENCAO: funcao extremamente lenta, EVITAR O USO")]
        public static ModelProduct SearchProduct(string sProductPartNumber)
        {
            ModelProduct objModelProduct = null;
            // A cache hit matches on part number alone, so the same part number in two libraries
            // returns whichever entry the enumeration reaches first.
            objModelProduct = _mapProductByLibrary.Values.FirstOrDefault(objItem => objItem.PartNumber.Equals(sProductPartNumber, StringComparison.InvariantCultureIgnoreCase));
            if (objModelProduct != null)
            {
                return objModelProduct;
            }

            objModelProduct = _mapProductByLocationAuthorLibrary.Values.FirstOrDefault(objItem => objItem.PartNumber.Equals(sProductPartNumber, StringComparison.InvariantCultureIgnoreCase));
            if (objModelProduct != null)
            {
                return objModelProduct;
            }

            foreach (ViewModelLocation objLoc in Locations)
            {
                foreach (ModelAuthor objModelAuthor in objLoc.Location.Authors)
                {
                    foreach (ModelLibrary objModelLibrary in objModelAuthor.Libraries)
                    {
                        IPRODUCT objProduct = objLoc.Location.Manager.ProductServices.GetProduct(sProductPartNumber, objModelLibrary.Library);
                        if (objProduct != null)
                        {
                            ModelProduct objModelProduct2 = new ModelProduct(objLoc.Location, objProduct);
                            // Stores the hit under library number plus part number. This is the
                            // key the two-argument SearchProduct builds with its empty author, so
                            // later lookups through that overload find it.
                            string sCode = objModelLibrary.Number + sProductPartNumber;
                            lock (_objLocker)
                            {
                                _mapProductByLibrary[sCode] = objModelProduct2;
                            }
                            return objModelProduct2;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Appends all products of the library to the caller's list through the owning location. An
        /// unknown library leaves the list unchanged.
        /// </summary>
        public static void GetAllProductsLibary(string sLibraryNumber, ref List<IPRODUCT> lstProducts)
        {
            ILIBRARY objLibrary = SearchLibraryInAllLocations(sLibraryNumber);
            if (objLibrary == null)
            {
                return;
            }

            ModelLocation objModelLocation = GetLocation(objLibrary.Location);
            objModelLocation.Manager.ProductServices.LoadAllProducts(lstProducts, objLibrary);
        }

        /// <summary>
        /// Finds a typical by number. The typical service takes the typical number first and the
        /// author number last.
        /// </summary>
        public static ModelLibraryTypical SearchTypical(string sAuthorNumber, string sLibraryNumber, string sTypicalNumber)
        {
            ILIBRARY objLibrary = ServiceCache.SearchLibraryInAllLocations(sLibraryNumber);
            if (objLibrary == null)
            {
                return null;
            }

            ModelLocation objModelLocation = GetLocation(objLibrary.Location);
            ILIBRARY_TYPICAL objTypical = objModelLocation.Manager.LibraryTypicalServices.GetTypical(sTypicalNumber, sLibraryNumber, sAuthorNumber);
            if (objTypical == null)
            {
                return null;
            }

            return new ModelLibraryTypical(objTypical as IEDITABLE_TYPICAL, objLibrary);
        }

        /// <summary>
        /// Finds a typical by name. Unlike SearchTypical, the service here takes the author, then
        /// the library, then the name.
        /// </summary>
        public static ModelLibraryTypical GetTypical(string sAuthorNumber, string sLibraryNumber, string sTypicalName)
        {
            ILIBRARY objLibrary = ServiceCache.SearchLibraryInAllLocations(sLibraryNumber);
            if (objLibrary == null)
            {
                return null;
            }

            ModelLocation objModelLocation = GetLocation(objLibrary.Location);
            ILIBRARY_TYPICAL objTypical = objModelLocation.Manager.LibraryTypicalServices.GetTypicalByName(sAuthorNumber, sLibraryNumber, sTypicalName);
            if (objTypical == null)
            {
                return null;
            }

            return new ModelLibraryTypical(objTypical as IEDITABLE_TYPICAL, objLibrary);
        }

        /// <summary>
        /// True only when a path could be resolved and a file exists at it. The path comes from
        /// GetFullFilenameForGraphic, which hands a downloader for the graphic to the product
        /// services.
        /// </summary>
        public static bool CheckGraphicFilename(AModelProductGraphic objGraphic)
        {
            if (objGraphic == null)
            {
                return false;
            }

            string sFullFilename = GetFullFilenameForGraphic(objGraphic);
            return (!string.IsNullOrEmpty(sFullFilename)) && PELRIMEX.Core.Utils.IOLongPaths.ZlpIOHelper.FileExists(sFullFilename);
        }

        /// <summary>
        /// Gets the stored graphic that the model refers to and delegates to the overload below.
        /// </summary>
        public static string GetFullFilenameForGraphic(AModelProductGraphic objGraphic)
        {
            IPRODUCT_GRAPHIC objGraph = objGraphic.GetAssociatedGraphic();
            return GetFullFilenameForGraphic(objGraphic, objGraph);
        }

        /// <summary>
        /// Asks the owning product's location for the file's full path, passing a ProductDownloader
        /// for the graphic. Any exception is logged with the graphic's display name and type, and
        /// null is returned.
        /// </summary>
        public static string GetFullFilenameForGraphic(AModelProductGraphic objGraphic, IPRODUCT_GRAPHIC objProductGraphic)
        {
            if (objGraphic == null)
            {
                return null;
            }

            try
            {
                ProductDownloader objProductManualDownloader = new ProductDownloader(objProductGraphic, true);
                string sFileFullPath = objGraphic.ProductOwner.Location.Manager.ProductServices.GetGraphicFileFullPath(objProductGraphic, objProductManualDownloader);
                return sFileFullPath;
            }
            catch (Exception objException)
            {
                ServiceLogger.LogMessage(string.Format("*** ERROR trying to get the filename or download the graphic {0} ({1}). See details below.", objGraphic.FilenameDisplay, objGraphic.GraphicType));
                ServiceLogger.LogError(objException);
                return null;
            }
        }

        /// <summary>
        /// Builds author_library_part from the product's library and author, for example A1_L1_P9.
        /// The format matches the string overload, so both overload sets share entries.
        /// </summary>
        private static string GetThumbnailKey(IPRODUCT objProduct)
        {
            return string.Format("{0}_{1}_{2}", objProduct.Library.Author.Number, objProduct.Library.Number, objProduct.PartNumber);
        }

        /// <summary>
        /// Requires a stored entry that is not null.
        /// </summary>
        public static bool HasDefaultThumbnail(IPRODUCT objProduct)
        {
            string sKey = GetThumbnailKey(objProduct);
            return _mapProductDefaultThumbnail.ContainsKey(sKey) && _mapProductDefaultThumbnail[sKey] != null;
        }

        public static byte[] GetDefaultThumbnail(IPRODUCT objProduct)
        {
            if (!HasDefaultThumbnail(objProduct))
            {
                return null;
            }

            string sKey = GetThumbnailKey(objProduct);
            return _mapProductDefaultThumbnail[sKey];
        }

        /// <summary>
        /// Same author_library_part format as the product overload above.
        /// </summary>
        private static string GetThumbnailKey(string sAuthorNumber, string sLibraryNumber, string sNumber)
        {
            return string.Format("{0}_{1}_{2}", sAuthorNumber, sLibraryNumber, sNumber);
        }

        public static bool HasDefaultThumbnail(string sAuthorNumber, string sLibraryNumber, string sNumber)
        {
            string sKey = GetThumbnailKey(sAuthorNumber, sLibraryNumber, sNumber);
            return _mapProductDefaultThumbnail.ContainsKey(sKey) && _mapProductDefaultThumbnail[sKey] != null;
        }

        public static byte[] GetDefaultThumbnail(string sAuthorNumber, string sLibraryNumber, string sNumber)
        {
            if (!HasDefaultThumbnail(sAuthorNumber, sLibraryNumber, sNumber))
            {
                return null;
            }

            string sKey = GetThumbnailKey(sAuthorNumber, sLibraryNumber, sNumber);
            return _mapProductDefaultThumbnail[sKey];
        }

        /// <summary>
        /// A null product or null bytes are ignored, so these methods never store a null entry.
        /// </summary>
        public static void UpdateDefaultThumbnail(IPRODUCT objProduct, byte[] arrThumbnail)
        {
            if (objProduct == null || arrThumbnail == null)
            {
                return;
            }

            string sKey = GetThumbnailKey(objProduct);
            lock (_objLocker)
            {
                _mapProductDefaultThumbnail[sKey] = arrThumbnail;
            }
        }

        public static void UpdateDefaultThumbnail(string sAuthorNumber, string sLibraryNumber, string sNumber, byte[] arrThumbnail)
        {
            // Any empty key part, or null bytes, skips the update.
            if (string.IsNullOrEmpty(sAuthorNumber) || string.IsNullOrEmpty(sLibraryNumber) || string.IsNullOrEmpty(sNumber) || arrThumbnail == null)
            {
                return;
            }

            string sKey = GetThumbnailKey(sAuthorNumber, sLibraryNumber, sNumber);
            lock (_objLocker)
            {
                _mapProductDefaultThumbnail[sKey] = arrThumbnail;
            }
        }

        /// <summary>
        ///   Gets the product graphic render cache list.
        /// </summary>
        /// <param name="sLibraryNumber"> Library number to fetch the associated thumbnail path. </param>
        /// <param name="sPartNumber"> Product Part Number to fetch its thumbnail path. </param>
        /// <param name="sOptionsPartNumber"> Options part number to fetch the product thumbnail paths. </param>
        /// <returns> The paths of the cached renders, or null if there are none or they are too old. </returns>
        public static List<string> GetGraphicThumbnailCacheList(string sLibraryNumber, string sPartNumber, string sOptionsPartNumber)
        {
            // The product must resolve through the two-argument SearchProduct; its author and
            // library numbers then give the render folder.
            ModelProduct objModelProduct = SearchProduct(sLibraryNumber, sPartNumber);
            if (objModelProduct == null)
            {
                return null;
            }

            // Removes characters that are invalid in file names or paths from the options number,
            // so options A/B become AB. SetGraphicThumbnailCacheList cleans the same way, so
            // written names match this search.
            string sInvalidCharacters = new string(Path.GetInvalidFileNameChars()) + new string(Path.GetInvalidPathChars());
            var objRegex = new Regex($"[{Regex.Escape(sInvalidCharacters)}]");
            var sCleanedFileName = objRegex.Replace(sOptionsPartNumber, "");

            string sRenderFolderPath = ProductServices.GetGraphicRenderRootFolder(objModelProduct.Author.Number, objModelProduct.Library.Number);

            var objDirectoryInfo = new PELRIMEX.Core.Utils.IOLongPaths.ZlpDirectoryInfo(sRenderFolderPath);
            if (!objDirectoryInfo.Exists)
            {
                return null;
            }

            // Builds the pattern part_options_*.png, for example P9_AB_*.png; subfolders of the
            // render folder are searched as well.
            string sSearchPattern = $"{sPartNumber}_{sCleanedFileName}_*.png";
            var arrFiles = objDirectoryInfo.GetFiles(sSearchPattern, SearchOption.AllDirectories);
            if (arrFiles == null || arrFiles.Length == 0)
            {
                return null;
            }

            // One stale file invalidates the whole set: null is returned instead of a partial
            // list.
            foreach (PELRIMEX.Core.Utils.IOLongPaths.ZlpFileInfo objFileInfo in arrFiles)
            {
                if ((DateTime.Now - objFileInfo.CreationTime).Days > CONST_I_RENDER_CACHE_TIMEOUT)
                {
                    return null;
                }
            }

            List<string> lstRenderPaths = new List<string>();
            arrFiles.ToList().ForEach(objFile =>
            {
                lstRenderPaths.Add(objFile.FullName);
            });
            return lstRenderPaths;
        }

        /// <summary>
        ///   Sets the product graphic render thumbnail in the cache folder for further reference.
        /// </summary>
        /// <param name="sLibraryNumber"> Library Number to fetch the library unique number. </param>
        /// <param name="sPartNumber"> Part Number to fetch the model Product for cache path reference. </param>
        /// <param name="sOptionsPartNumber"> The Options Part Number. </param>
        /// <param name="lstRenders"> The List of Renders. </param>
        public static void SetGraphicThumbnailCacheList(string sLibraryNumber, string sPartNumber, string sOptionsPartNumber, List<byte[]> lstRenders)
        {
            ModelProduct objModelProduct = SearchProduct(sLibraryNumber, sPartNumber);
            if (objModelProduct == null)
            {
                return;
            }

            // This cleaning must stay identical to GetGraphicThumbnailCacheList so that the files
            // written here match its search pattern.
            string sInvalidCharacters = new string(Path.GetInvalidFileNameChars()) + new string(Path.GetInvalidPathChars());
            var objRegex = new Regex($"[{Regex.Escape(sInvalidCharacters)}]");
            var sCleanedFileName = objRegex.Replace(sOptionsPartNumber, "");

            string sRenderFolderPath = ProductServices.GetGraphicRenderRootFolder(objModelProduct.Author.Number, objModelProduct.Library.Number);
            if (!PELRIMEX.Core.Utils.IOLongPaths.ZlpIOHelper.DirectoryExists(sRenderFolderPath))
            {
                PELRIMEX.Core.Utils.IOLongPaths.ZlpIOHelper.CreateDirectory(sRenderFolderPath);
            }

            // Each render gets its list index as a suffix; for part P9, options AB and two
            // renders, the files are P9_AB_0.png and P9_AB_1.png. Files with those names are
            // overwritten.
            for (int nTestRenderIndex = 0; nTestRenderIndex < lstRenders.Count; nTestRenderIndex++)
            {
                var renderBytes = lstRenders[nTestRenderIndex];
                string sThumbnailFilename = PELRIMEX.Core.Utils.IOLongPaths.ZlpPathHelper.Combine(sRenderFolderPath, $"{sPartNumber}_{sCleanedFileName}_{nTestRenderIndex}.png");

                // A failed write is logged, and the loop goes on with the next render.
                try
                {
                    File.WriteAllBytes(sThumbnailFilename, renderBytes);

                    // Both path entries are rewritten after each successful write, so after the
                    // loop they point to the last render written.
                    string sId = $"{sLibraryNumber}{sPartNumber}";
                    lock (_objLocker)
                    {
                        _mapProductThumbnailPath[sId] = sThumbnailFilename;
                    }

                    sId = $"{sLibraryNumber}{sPartNumber}{sCleanedFileName}";
                    lock (_objLocker)
                    {
                        _mapProductThumbnailPath[sId] = sThumbnailFilename;
                    }
                }
                catch (Exception objException)
                {
                    ServiceLogger.LogMessage(string.Format("**** ERROR trying to save the render result to the render cache {0}. See details below.", sRenderFolderPath));
                    ServiceLogger.LogError(objException);
                }
            }
        }

        /// <summary>
        /// Checks the path cache first, then the render cache list, taking its entry at
        /// CONST_I_RENDER_DEFAULT_INDEX. Otherwise it falls back to the product's own thumbnail
        /// through the two-argument overload. Only non-empty results are cached.
        /// </summary>
        public static string GetGraphicThumbnailPath(string sLibraryNumber, string sPartNumber, string sSelectedOptionsNumber)
        {
            string sId = $"{sLibraryNumber}{sPartNumber}{sSelectedOptionsNumber}";

            // If the path is already stored, just return it.
            if (_mapProductThumbnailPath.ContainsKey(sId))
            {
                return _mapProductThumbnailPath[sId];
            }

            // Fetching the render cache list
            List<string> lstRenderCaches = GetGraphicThumbnailCacheList(sLibraryNumber, sPartNumber, sSelectedOptionsNumber);
            string sThumbnailPath = string.Empty;
            if (lstRenderCaches == null || lstRenderCaches.Count == 0)
            {
                sThumbnailPath = GetGraphicThumbnailPath(sLibraryNumber, sPartNumber);
            }
            else
            {
                sThumbnailPath = lstRenderCaches[CONST_I_RENDER_DEFAULT_INDEX];
            }

            // Returning the updated cache path
            if (!string.IsNullOrEmpty(sThumbnailPath))
            {
                lock (_objLocker)
                {
                    _mapProductThumbnailPath[sId] = sThumbnailPath;
                }
            }

            return sThumbnailPath;
        }

        /// <summary>
        /// Refreshes the product's thumbnail and returns its ThumbnailPath. An unknown product
        /// gives an empty string, and an empty path is returned but not cached.
        /// </summary>
        public static string GetGraphicThumbnailPath(string sLibraryNumber, string sPartNumber)
        {
            string sId = string.Format("{0}{1}", sLibraryNumber, sPartNumber);

            // If the path is already stored, just return it.
            if (_mapProductThumbnailPath.ContainsKey(sId))
            {
                return _mapProductThumbnailPath[sId];
            }

            // Searching the product and force getting its thumbnail
            ModelProduct objModelProduct = SearchProduct(sLibraryNumber, sPartNumber);
            if (objModelProduct == null)
            {
                return string.Empty;
            }

            objModelProduct.RefreshThumbnail();

            // Returning the updated cache path
            if (!string.IsNullOrEmpty(objModelProduct.ThumbnailPath))
            {
                lock (_objLocker) 
                {
                    _mapProductThumbnailPath[sId] = objModelProduct.ThumbnailPath;
                }
            }

            return objModelProduct.ThumbnailPath;
        }

        #endregion

        #region Utils

        /// <summary>
        /// Returns the stored option number for a finish display number in the given group, or an
        /// empty string when none resolves.
        /// </summary>
        public static string GetFinishNumber(string sLibraryNumber, string sProductPartNumber, int iPosition, string sFinishDisplayNumber)
        {
            // A null property display number never equals an option's display number, so a found
            // finish comes back with an empty property.
            string[] arrNumbers = GetFinishAndPropertyNumber(sLibraryNumber, sProductPartNumber, iPosition, sFinishDisplayNumber, null);
            if (arrNumbers != null && arrNumbers.Length >= 1)
            {
                return arrNumbers[0];
            }
            return string.Empty;
        }

        /// <summary>
        /// Maps display numbers to stored option numbers; iPosition picks the option group of the
        /// product's rule. Among the options whose display number matches the finish, the first
        /// whose sub-group holds the property display number returns both numbers. If none does,
        /// the first finish's number comes back with an empty string. A missing product, rule,
        /// group or finish gives null.
        /// </summary>
        public static string[] GetFinishAndPropertyNumber(string sLibraryNumber, string sProductPartNumber, int iPosition, string sFinishDisplayNumber, string sFinishPropertyDisplayNumber)
        {
            // Loading the library product
            ModelProduct modelProduct = SearchProduct(sLibraryNumber, sProductPartNumber);
            if (modelProduct == null)
            {
                return null;
            }

            IOPTION_RULE objOptionRule = modelProduct.Rule;
            if (objOptionRule == null)
            {
                return null;
            }
            // Rejects positions past the last group; for a rule with 3 groups, positions 0 to 2
            // pass.
            if (iPosition >= objOptionRule.Groups.Count)
            {
                return null;
            }

            IEnumerable<IOPTION> lstOptions = objOptionRule.Groups[iPosition].Options.Where(objIOption => objIOption.DisplayNumber.Equals(sFinishDisplayNumber, StringComparison.InvariantCultureIgnoreCase));
            if (lstOptions == null || lstOptions.Count() == 0)
            {
                return null;
            }

            foreach (IOPTION objDBFinish in lstOptions)
            {
                IOPTION_GROUP objIOptionGroup = objDBFinish.SubGroup;
                if (objIOptionGroup != null)
                {
                    IEnumerable<IOPTION> lstOptionsProps = objIOptionGroup.Options.Where(objIOption => objIOption.DisplayNumber.Equals(sFinishPropertyDisplayNumber, StringComparison.InvariantCultureIgnoreCase));
                    if (lstOptionsProps.Count() != 0)
                    {
                        IOPTION objOption = lstOptionsProps.First();
                        if (objOption != null)
                        {
                            return new string[] { objDBFinish.Number, objOption.Number };
                        }
                    }
                }
            }

            return new string[] { lstOptions.First().Number, string.Empty};
        }

        #endregion

        #region Authors
        #region Public Methods
        /// <summary>
        /// Only empties the online author list and detaches its handlers; reloading is done by
        /// LoadAuthors or LoadAuthorsByPlatform.
        /// </summary>
        public static void RefreshAuthors()
        {
            AuthorCleanUp();
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Clears the online authors and refills them from the web service's author list; a null
        /// reply leaves the list empty.
        /// </summary>
        public static void LoadAuthors()
        {
            AuthorCleanUp();

            ContentCommunityAuthor[] arrAuthor = ServiceWeb.GetAuthors();
            if (arrAuthor == null)
            {
                return;
            }

            FillAuthorList(arrAuthor);
        }

        /// <summary>
        /// Same as LoadAuthors, using the platform-filtered author list from the web service.
        /// </summary>
        public static void LoadAuthorsByPlatform()
        {
            AuthorCleanUp();

            ContentCommunityAuthor[] arrAuthor = ServiceWeb.GetAuthorsByPlatform();

            if (arrAuthor == null)
            {
                return;
            }

            FillAuthorList(arrAuthor);
        }

        /// <summary>
        /// Runs on the dispatcher because the list is bound to the UI. Handlers are removed before
        /// Clear, so dropped authors no longer raise AuthorPropertyChanged.
        /// </summary>
        private static void AuthorCleanUp()
        {
            ServiceMain.Invoke(new VoidDelegate(() =>
            {
                _lstOnlineAuthors.ToList().ForEach(objItem => 
                {
                    objItem.PropertyChanged -= objModelAuthor_PropertyChanged;
                });

                _lstOnlineAuthors.Clear();
            }));
        }

        /// <summary>
        /// On the dispatcher, adds one model per author in name order, subscribes each to the relay
        /// handler and calls ControlHelper.DoEvents after each add. At the end it queues the
        /// authors for thumbnail loading.
        /// </summary>
        private static void FillAuthorList(ContentCommunityAuthor[] arrAuthor)
        {
            ServiceMain.Invoke(new VoidDelegate(() =>
            {
                foreach (ContentCommunityAuthor objContentAuthor in arrAuthor.OrderBy(arrItem => arrItem.Name))
                {
                    ModelOnlineAuthor objModelAuthor = new ModelOnlineAuthor(objContentAuthor);
                    objModelAuthor.PropertyChanged += new PropertyChangedEventHandler(objModelAuthor_PropertyChanged);
                    _lstOnlineAuthors.Add(objModelAuthor);
                    ControlHelper.DoEvents();
                }

                // Queues the whole list, so any author still present from an earlier fill is
                // queued again.
                ModelOnlineThumbnailManager.Current.AddToQueue(_lstOnlineAuthors.Cast<IModelThumbnailAncestor>().ToList());
            }));
        }

        /// <summary>
        /// Forwards an author's change to AuthorPropertyChanged with the author as sender; nothing
        /// is raised when there are no subscribers.
        /// </summary>
        private static void objModelAuthor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (AuthorPropertyChanged != null)
            {
                AuthorPropertyChanged(sender, e);
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Raised for property changes of any author held in OnlineAuthors.
        /// </summary>
        public static event PropertyChangedEventHandler AuthorPropertyChanged;
        #endregion

        #region Properties
        /// <summary>
        /// Returns the same collection instance that the load methods fill and the UI binds to.
        /// </summary>
        public static ObservableCollection<ModelOnlineAuthor> OnlineAuthors
        {
            get { return _lstOnlineAuthors; }
        }
        #endregion
        #endregion

        #region Render Cache
        /// <summary>
        /// True when any online author reports libraries being installed; an empty list gives
        /// false.
        /// </summary>
        public static bool IsInstallingLibraries
        {
            get
            {
                if (_lstOnlineAuthors == null) {
                    return false;
                }

                return _lstOnlineAuthors.Any(objAuthor => objAuthor.HasLibrariesInstalling);
            }
        }
        #endregion Render Cache
        #region Private fields
        /// <summary>
        /// Although declared down here, this static field initializer runs when the class is
        /// initialized, before any member reads the field.
        /// </summary>
        private static ObservableCollection<ModelOnlineAuthor> _lstOnlineAuthors = new ObservableCollection<ModelOnlineAuthor>();
        #endregion
        #region Public methods
        /// <summary>
        /// Appends, one category after another, the library's products that match that category and
        /// the diameter.
        /// </summary>
        public static void FillProductsFromCategoryAndDiameter(List<ModelProduct> lstProducts, List<Category> lstCategories, int iOffset, int iPageSize, ModelLibrary modelLibrary, double diameter)
        {
            foreach (Category objCategory in lstCategories)
            {
                lstProducts.AddRange(modelLibrary.GetProductsFromCategoryAndDiameter( objCategory, diameter));
            }
        }
        /// <summary>
        /// Converts the identifier with Category.FromIdentifier and then searches every library of
        /// the main location.
        /// </summary>
        public static void FillProductsFromCategory(List<ModelProduct> lstProducts, string sCategory)
        {
            FillProductsFromCategory(lstProducts, Category.FromIdentifier(sCategory));
        }

        /// <summary>
        /// Only the main location's authors and libraries are searched; the results are appended to
        /// the caller's list.
        /// </summary>
        public static void FillProductsFromCategory(List<ModelProduct> lstProducts, Category objCategory)
        {
            foreach (ModelAuthor objAuthor in MainLocation.Authors)
            {
                foreach (ModelLibrary objLibrary in objAuthor.Libraries)
                {
                    FillProductsFromCategory(objLibrary, lstProducts, objCategory);
                }
            }
        }

        /// <summary>
        /// Appends the library's products for the category to the caller's list.
        /// </summary>
        public static void FillProductsFromCategory(ModelLibrary objLibrary, List<ModelProduct> lstProducts, Category objCategory)
        {
            foreach (ModelProduct modelProduct in objLibrary.GetProductsFromCategory(objCategory))
            { 
                lstProducts.Add(modelProduct);
            }
        }

        /// <summary>
        /// Appends, one category after another, the library's products for each category.
        /// </summary>
        public static void FillProductsFromCategory(List<ModelProduct> lstProducts, List<Category> lstCategories, int iOffset, int iPageSize, ModelLibrary objLibrary)
        {
            foreach (Category objCategory in lstCategories)
            {
                lstProducts.AddRange(objLibrary.GetProductsFromCategory( objCategory));
            }
        }

        /// <summary>
        /// Wraps the single category in a list and delegates.
        /// </summary>
        public static void FillTypicalsFromCategory(List<ModelLibraryTypical> lstTypicals, Category objCategory)
        {
            List<Category> lstCategories = new List<Category>();
            lstCategories.Add(objCategory);
            FillTypicalsFromCategory(lstTypicals, lstCategories);
        }

        /// <summary>
        /// Wraps the single category in a list and delegates to the paged overload.
        /// </summary>
        public static void FillTypicalsFromCategory(List<ModelLibraryTypical> lstTypicals, Category objCategory, int offset, int pageSize)
        {
            List<Category> lstCategories = new List<Category>();
            lstCategories.Add(objCategory);
            FillTypicalsFromCategory(lstTypicals, lstCategories, offset, pageSize);
        }

        /// <summary>
        /// Reduces the categories to their identifiers, which the typical service takes.
        /// </summary>
        public static void FillTypicalsFromCategory(List<ModelLibraryTypical> lstTypicals, List<Category> lstCategories)
        {
            List<string> lstCategoryIdentifiers = new List<string>();
            lstCategories.ForEach(objItem =>
            {
                lstCategoryIdentifiers.Add(objItem.Identifier);
            });
            
            FillTypicalsFromCategory(lstTypicals, lstCategoryIdentifiers);
        }

        public static void FillTypicalsFromCategory(List<ModelLibraryTypical> lstTypicals, List<Category> lstCategories, int iOffset, int iPageSize)
        {
            List<string> lstCategoryIdentifiers = new List<string>();
            lstCategories.ForEach(objItem =>
            {
                lstCategoryIdentifiers.Add(objItem.Identifier);
            });

            FillTypicalsFromCategory(lstTypicals, lstCategoryIdentifiers, iOffset, iPageSize);
        }

        /// <summary>
        /// Loads typicals for each library of each main-location author and appends them unsorted.
        /// </summary>
        public static void FillTypicalsFromCategory(List<ModelLibraryTypical> lstTypicals, List<string> lstCategories)
        {
            foreach (ModelAuthor objAuthor in MainLocation.Authors)
            {
                foreach (ModelLibrary objLibrary in objAuthor.Libraries)
                {
                    FillTypicalsFromCategory(objLibrary.Library, lstTypicals, lstCategories);
                }
            }
        }

    

        /// <summary>
        /// Collects every matching typical from the main location first, then sorts by Description
        /// and keeps one page. Offset 20 with page size 10 gives the 21st to 30th typicals, which
        /// are appended to the caller's list.
        /// </summary>
        public static void FillTypicalsFromCategory(List<ModelLibraryTypical> lstTypicals, List<string> lstCategories, int iOffset, int iPageSize)
        {
            List<ModelLibraryTypical> lstRealTypicals = new List<ModelLibraryTypical>();
            foreach (ModelAuthor objAuthor in MainLocation.Authors)
            {
                foreach (ModelLibrary objLibrary in objAuthor.Libraries)
                {
                    FillTypicalsFromCategory(objLibrary.Library, lstRealTypicals, lstCategories);
                }
            }

            var result = lstRealTypicals.OrderBy(objItem => objItem.Description).Skip(iOffset).Take(iPageSize);
            foreach (ModelLibraryTypical objTypical in result)
            { 
                lstTypicals.Add(objTypical);
            }
        }

        /// <summary>
        /// Always goes through the main location's typical service, whatever location the library
        /// belongs to. The loaded typicals are cast to ModelLibraryTypical and appended.
        /// </summary>
        public static void FillTypicalsFromCategory(ILIBRARY objLibrary, List<ModelLibraryTypical> lstTypicals, List<string> lstCategories)
        {
            List<IEDITABLE_TYPICAL> lstEditableTypicals = new List<IEDITABLE_TYPICAL>();

            MainLocation.Manager.LibraryTypicalServices.LoadTypicalsByCategories(lstEditableTypicals, objLibrary, lstCategories);

            lstTypicals.AddRange(lstEditableTypicals.Cast<ModelLibraryTypical>());
        }
        #endregion
    }
}
