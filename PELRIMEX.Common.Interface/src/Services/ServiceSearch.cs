using PELRIMEX.Common.Interface.PELRIMEXSearchLibraryService;
using PELRIMEX.Common.Interface.Models;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Entities.Search;
using PELRIMEX.Core.Entities.Search.Criterias;
using PELRIMEX.Core.Entities.Search.Fields;
using PELRIMEX.Core.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Collections.ObjectModel;

namespace PELRIMEX.Common.Interface.Services
{
    /// <summary>
    /// This class represents the Service Search.
    /// </summary>
    public static class ServiceSearch
    {
        #region Events

        /// <summary>
        /// This event is called when the search is running online.
        /// </summary>
        public static event EventHandler OnSearchOnlineRunning;

        /// <summary>
        /// This event is called when the search is completed online.
        /// </summary>
        public static event RunWorkerCompletedEventHandler OnSearchOnlineCompleted;

        /// <summary>
        /// This event is called when one online library has changed some property.
        /// </summary>
        public static event PropertyChangedEventHandler OnOnlineLibrariesPropertyChanged;

        /// <summary>
        /// This event is called when the search is running offline.
        /// </summary>
        public static event EventHandler OnSearchOfflineRunning;

        /// <summary>
        /// This event is called when the search is completed offline.
        /// </summary>
        public static event EventHandler OnSearchOfflineCompleted;

        /// <summary>
        /// This event is called when one offline search result has changed some property.
        /// </summary>
        public static event PropertyChangedEventHandler OnOfflineSearchResultPropertyChanged;

        #endregion

        #region Fields

        #region Search Online

        /// <summary>
        /// This field holds the worker for the online search.
        /// </summary>
        private static BackgroundWorker _objOnlineSearchWorker = null;

        /// <summary>
        /// This field holds the search result of all libraries found online.
        /// </summary>
        private static ObservableCollection<ModelOnlineLibrarySearchResult> _lstSearchResultsOnlineLibraries = new ObservableCollection<ModelOnlineLibrarySearchResult>();

        /// <summary>
        /// This field holds the products founded online.
        /// </summary>
        private static ObservableCollection<ModelOnlineProductGraphic> _lstSearchResultsOnlineProductGraphics = new ObservableCollection<ModelOnlineProductGraphic>();

        #endregion

        #region Search Offline

        /// <summary>
        /// This field holds the worker for the offline search.
        /// </summary>
        private static BackgroundWorker _objOfflineSearchWorker = null;

        /// <summary>
        /// This field holds the item founded offline.
        /// </summary>
        private static ObservableCollection<ModelOfflineProductGraphic> _lstOfflineSearchResults = new ObservableCollection<ModelOfflineProductGraphic>();

        /// <summary>
        /// This field holds the conditions for the last offline search.
        /// </summary>
        private static IList<SearchCondition> _lstConditions = null;

        /// <summary>
        /// This field holds the offline search result for the last search.
        /// </summary>
        private static ISearch _objSearch = null;

        /// <summary>
        /// This field holds the helper for retrieving the previous created self.OfflineSearchResult by using as key the Product or Typical identification.
        /// </summary>
        private static Dictionary<string, ModelOfflineSearchResult> _mapOfflineSearchResultHelper = null;

        /// <summary>
        /// This field holds the lock that keeps one offline search at a time building the results.
        /// </summary>
        private static readonly object _objOfflineSearchLock = new object();

        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// This method initialize the Service.
        /// </summary>
        internal static void Initialize()
        {
            // This worker is local and never cancelled. Its completed handler unsubscribes both
            // handlers, so nothing else keeps a reference to it once it finishes.
            BackgroundWorker objMissingIndexes = new BackgroundWorker();
            objMissingIndexes.DoWork += objMissingIndexes_DoWork;
            objMissingIndexes.RunWorkerCompleted += objMissingIndexes_RunWorkerCompleted;
            objMissingIndexes.RunWorkerAsync();
        }

        /// <summary>
        /// This method dispose all resources used by this service.
        /// </summary>
        internal static void Dispose()
        {
            // Only the online state is reset here. The offline results, conditions and search are
            // left as they are.
            _objOnlineSearchWorker = null;
            _lstSearchResultsOnlineLibraries.Clear();
            _lstSearchResultsOnlineProductGraphics.Clear();
        }

        /// <summary>
        /// This method is called to generate the missing indexes.
        /// </summary>
        private static void objMissingIndexes_DoWork(object sender, DoWorkEventArgs e)
        {
            // ToList takes a snapshot of the available locations before indexing starts. An
            // exception in any location ends the loop for the remaining ones, and the error
            // surfaces in the completed handler through e.Error.
            ServiceCache.Locations.Where(objL => objL.IsAvailable).ToList().ForEach(objLocation =>
            {
                objLocation.Location.Manager.SearchServices.GenerateMissingIndexes();
            });
        }

        /// <summary>
        /// This method is called when generate the missing indexes ends.
        /// </summary>
        private static void objMissingIndexes_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The worker is recovered from sender because it was created as a local in Initialize
            // and no field holds it.
            BackgroundWorker objWorker = (BackgroundWorker)sender;
            objWorker.DoWork -= objMissingIndexes_DoWork;
            objWorker.RunWorkerCompleted -= objMissingIndexes_RunWorkerCompleted;

            // An indexing failure is only logged, so start-up carries on with whatever indexes
            // already exist.
            if (e.Error != null)
            {
                ServiceLogger.LogMessage("***ERROR trying to generate the missing indexes for all libraries in all locations. See details below.");
                ServiceLogger.LogError(e.Error);
            }
        }

        #endregion

        #region Methods - Online

        /// <summary>
        /// This method search online for a keyword.
        /// </summary>
        public static void SearchOnline(string sSearchCriteria, DisplayGraphicType enumDisplayGraphicType)
        {
            //Stop the search.
            StopSearchOnline();

            // Cancellation is cooperative, so the previous worker may still be running when this
            // new one starts. A fresh instance is created instead of reusing the old one.
            _objOnlineSearchWorker = new BackgroundWorker();
            _objOnlineSearchWorker.WorkerSupportsCancellation = true;
            _objOnlineSearchWorker.WorkerReportsProgress = true;
            _objOnlineSearchWorker.DoWork += objOnlineSearchWorker_DoWork;
            _objOnlineSearchWorker.ProgressChanged += objOnlineSearchWorker_ProgressChanged;
            _objOnlineSearchWorker.RunWorkerCompleted += objOnlineSearchWorker_RunWorkerCompleted;
            // The worker itself travels in the argument so DoWork checks cancellation on the
            // instance that started it. The static field may already point at a newer worker by
            // then. The order here is worker, criteria, filter, and it must match the indexes read
            // in objOnlineSearchWorker_DoWork.
            _objOnlineSearchWorker.RunWorkerAsync(new object[] { _objOnlineSearchWorker, sSearchCriteria, GetGraphicFilter(enumDisplayGraphicType) });
        }

        /// <summary>
        /// This method stop the current search.
        /// </summary>
        public static void StopSearchOnline()
        {
            // CancelAsync only sets CancellationPending. The running search stops at its next
            // check, not immediately.
            if (_objOnlineSearchWorker != null && _objOnlineSearchWorker.IsBusy)
            {
                _objOnlineSearchWorker.CancelAsync();
            }
        }

        /// <summary>
        /// This method do the job of searching online.
        /// </summary>
        private static void objOnlineSearchWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            object[] arrParameters = e.Argument as object[];
            // Indexes 0, 1 and 2 follow the array built in SearchOnline. The boolean becomes
            // e.Result: false when cancelled or when no libraries came back.
            e.Result = DoSearchOnline(arrParameters[0] as BackgroundWorker, arrParameters[1].ToString(), (SearchGraphicFilter)arrParameters[2]);
        }

        /// <summary>
        /// This method knows how to search online.
        /// </summary>
        private static bool DoSearchOnline(BackgroundWorker objCurrentWorker, string sSearchCriteria, SearchGraphicFilter enumSearchGraphicFilter)
        {
            bool bResult = false;

            // The collections are bound to the UI, so they are cleared on the UI thread through
            // ServiceMain.Invoke.
            ServiceMain.Invoke(() => 
                                   {
                                       _lstSearchResultsOnlineLibraries.Clear();
                                       _lstSearchResultsOnlineProductGraphics.Clear();
                                   });
            if (objCurrentWorker.CancellationPending)
            {
                return false;
            }
            objCurrentWorker.ReportProgress(0);
            
            //Search all libraries.
            SearchResult[] arrLibraries = ServiceWeb.SearchAllLibrariesWithUser(sSearchCriteria, enumSearchGraphicFilter);
            // A null reply from the web service ends the search with false, and the collections
            // are left empty.
            if (arrLibraries == null)
            {
                return false;
            }
            if (objCurrentWorker.CancellationPending)
            {
                return false;
            }
            objCurrentWorker.ReportProgress(0);

            //Add the libraries.
            ServiceMain.Invoke(() =>
                                   {
                                       // This loop and the graphics loop below run on the UI
                                       // thread inside Invoke. Libraries are added in name order.
                                       foreach (SearchResult objLibraries in arrLibraries.OrderBy(objLibraries => objLibraries.Library.Name))
                                       {
                                           if (objCurrentWorker.CancellationPending)
                                           {
                                               // This return only leaves the lambda, so bResult
                                               // stays false and the method returns false.
                                               return;
                                           }                                           
                                           objCurrentWorker.ReportProgress(0);

                                           // Private libraries are never listed in the online
                                           // results.
                                           if (!objLibraries.Library.IsPrivate)
                                           {
                                               ModelOnlineLibrarySearchResult objResult = new ModelOnlineLibrarySearchResult(objLibraries);
                                               objResult.PropertyChanged += objLibrary_PropertyChanged;
                                               _lstSearchResultsOnlineLibraries.Add(objResult);
                                           }
                                       }

                                       if (objCurrentWorker.CancellationPending)
                                       {
                                           return;
                                       }                                       
                                       objCurrentWorker.ReportProgress(0);

                                       //Load the product's graphics.
                                       foreach (ModelOnlineLibrarySearchResult objModelOnlineLibrarySearchResult in _lstSearchResultsOnlineLibraries)
                                       {
                                           foreach (ModelOnlineProduct objModelOnlineProduct in objModelOnlineLibrarySearchResult.Products)
                                           {
                                               if (objCurrentWorker.CancellationPending)
                                               {
                                                   return;
                                               }
                                               objCurrentWorker.ReportProgress(0);

                                               // Each graphic is added only when every bit of its
                                               // flag is set in the filter and the product actually
                                               // has that graphic. For example, a filter built from
                                               // DWG2D3D without RFA holds DWG2D and DWG3D, so it
                                               // adds the separate 2D and 3D drawings but not the
                                               // combined one.
                                               if ((enumSearchGraphicFilter & SearchGraphicFilter.DWG2D) == SearchGraphicFilter.DWG2D && objModelOnlineProduct.DWG2D != null)
                                               {
                                                   _lstSearchResultsOnlineProductGraphics.Add(objModelOnlineProduct.DWG2D);
                                               }

                                               if ((enumSearchGraphicFilter & SearchGraphicFilter.DWG3D) == SearchGraphicFilter.DWG3D && objModelOnlineProduct.DWG3D != null)
                                               {
                                                   _lstSearchResultsOnlineProductGraphics.Add(objModelOnlineProduct.DWG3D);
                                               }

                                               if ((enumSearchGraphicFilter & SearchGraphicFilter.DWG2D3D) == SearchGraphicFilter.DWG2D3D && objModelOnlineProduct.DWG2D3D != null)
                                               {
                                                   _lstSearchResultsOnlineProductGraphics.Add(objModelOnlineProduct.DWG2D3D);
                                               }

                                               if ((enumSearchGraphicFilter & SearchGraphicFilter.RFA) == SearchGraphicFilter.RFA && objModelOnlineProduct.RFA != null)
                                               {
                                                   _lstSearchResultsOnlineProductGraphics.Add(objModelOnlineProduct.RFA);
                                               }

                                               if ((enumSearchGraphicFilter & SearchGraphicFilter.RVT) == SearchGraphicFilter.RVT && objModelOnlineProduct.RVT != null)
                                               {
                                                   _lstSearchResultsOnlineProductGraphics.Add(objModelOnlineProduct.RVT);
                                               }

                                               // This pumps pending messages so the UI stays
                                               // responsive during the long loop on the UI thread.
                                               // It also lets a cancel request be processed between
                                               // products.
                                               ControlHelper.DoEvents();
                                           }
                                       }
                                       // This is reached only when neither loop was cancelled.
                                       bResult = true;
                                   });

            return bResult;
        }

        /// <summary>
        /// This method is called when the search's online progress changed.
        /// </summary>
        private static void objOnlineSearchWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Progress is always reported as 0, so subscribers can treat it only as an activity
            // signal, not as a percentage.
            if (OnSearchOnlineRunning != null)
            {
                OnSearchOnlineRunning(sender, e);
            }
        }

        /// <summary>
        /// This method is called when the search online is completed.
        /// </summary>
        private static void objOnlineSearchWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The handlers are detached so the discarded worker holds no reference to these static
            // methods.
            BackgroundWorker objWorker = sender as BackgroundWorker;
            if (objWorker != null)
            {
                objWorker.DoWork -= objOnlineSearchWorker_DoWork;
                objWorker.ProgressChanged -= objOnlineSearchWorker_ProgressChanged;
                objWorker.RunWorkerCompleted -= objOnlineSearchWorker_RunWorkerCompleted;
            }

            if (e.Error != null)
            {
                ServiceLogger.LogMessage("***ERROR trying to search online. See details below.");
                ServiceLogger.LogError(e.Error);
            }

            // Completion is raised even after an error or a cancellation. Subscribers must inspect
            // e.Error, e.Cancelled or e.Result themselves.
            if (OnSearchOnlineCompleted != null)
            {
                OnSearchOnlineCompleted(sender, e);
            }
        }

        /// <summary>
        /// This method get the graphic filter.
        /// </summary>
        public static SearchGraphicFilter GetGraphicFilter(DisplayGraphicType enumDisplayGraphicType)
        {
            // All maps straight to SearchAll before any individual flag is examined.
            if (enumDisplayGraphicType == DisplayGraphicType.All)
            {
                return SearchGraphicFilter.SearchAll;
            }

            // Any is tested as a mask, so Any combined with other flags still returns SearchAny
            // and the other flags are ignored.
            if ((enumDisplayGraphicType & DisplayGraphicType.Any) == DisplayGraphicType.Any)
            {
                return SearchGraphicFilter.Any;
            }

            SearchGraphicFilter enumSearchGraphicFilter = SearchGraphicFilter.None;
            if ((enumDisplayGraphicType & DisplayGraphicType.DWG2D) == DisplayGraphicType.DWG2D)
            {
                enumSearchGraphicFilter = enumSearchGraphicFilter | SearchGraphicFilter.DWG2D;
            }

            if ((enumDisplayGraphicType & DisplayGraphicType.DWG3D) == DisplayGraphicType.DWG3D)
            {
                enumSearchGraphicFilter = enumSearchGraphicFilter | SearchGraphicFilter.DWG3D;
            }

            if ((enumDisplayGraphicType & DisplayGraphicType.RFA) == DisplayGraphicType.RFA)
            {
                enumSearchGraphicFilter = enumSearchGraphicFilter | SearchGraphicFilter.RFA;
            }

            if ((enumDisplayGraphicType & DisplayGraphicType.RVT) == DisplayGraphicType.RVT)
            {
                enumSearchGraphicFilter = enumSearchGraphicFilter | SearchGraphicFilter.RVT;
            }

            // The combined 2D/3D choice is kept as DWG2D3D only when RFA is also chosen. Otherwise
            // it is widened into separate 2D and 3D flags. For example, DWG2D3D|RFA gives
            // RFA|DWG2D3D, while DWG2D3D alone gives DWG2D|DWG3D.
            if ((enumDisplayGraphicType & DisplayGraphicType.DWG2D3D) == DisplayGraphicType.DWG2D3D)
            {
                if ((enumDisplayGraphicType & DisplayGraphicType.RFA) == DisplayGraphicType.RFA)
                {
                    enumSearchGraphicFilter = enumSearchGraphicFilter | SearchGraphicFilter.DWG2D3D;
                }
                else
                {
                    enumSearchGraphicFilter = enumSearchGraphicFilter | SearchGraphicFilter.DWG2D | SearchGraphicFilter.DWG3D;
                }
            }

            // Typicals are included only when this flag is set, and SetupOfflineSearchResult
            // relies on that.
            if ((enumDisplayGraphicType & DisplayGraphicType.Typical) == DisplayGraphicType.Typical)
            {
                enumSearchGraphicFilter = enumSearchGraphicFilter | SearchGraphicFilter.Typical;
            }

            return enumSearchGraphicFilter;
        }

        /// <summary>
        /// This method is raised when a online library has changed some property.
        /// </summary>
        private static void objLibrary_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Property changes from every listed online library are forwarded through this single
            // static event.
            if (OnOnlineLibrariesPropertyChanged != null)
            {
                OnOnlineLibrariesPropertyChanged(sender, e);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// This method holds the online search result of all libraries found online.
        /// </summary>
        public static ObservableCollection<ModelOnlineLibrarySearchResult> SearchResultsOnlineLibraries
        {
            get
            {
                return _lstSearchResultsOnlineLibraries;
            }
        }

        /// <summary>
        /// This property holds the online search result of all product graphisc found online.
        /// </summary>
        public static ObservableCollection<ModelOnlineProductGraphic> SearchResultOnlineProductGraphics
        {
            get
            {
                return _lstSearchResultsOnlineProductGraphics;
            }
        }

        #endregion

        #region Methods - Offline

        /// <summary>
        /// This method search offline for a keyword.
        /// </summary>
        public static void SearchOffline(ViewModelLocation objLocation, ViewModelAuthor objAuthor, ViewModelLibrary objLibrary, string sSearchCriteria, ProductSearchContextType enumSearchContextType, DisplayGraphicType enumDisplayGraphicType)
        {
            //Stop the search.
            StopSearchOffline();

            _objOfflineSearchWorker = new BackgroundWorker();
            _objOfflineSearchWorker.WorkerSupportsCancellation = true;
            _objOfflineSearchWorker.WorkerReportsProgress = true;
            _objOfflineSearchWorker.DoWork += objOfflineSearchWorker_DoWork;
            _objOfflineSearchWorker.ProgressChanged += objOfflineSearchWorker_ProgressChanged;
            _objOfflineSearchWorker.RunWorkerCompleted += objOfflineSearchWorker_RunWorkerCompleted;
            _objOfflineSearchWorker.RunWorkerAsync(new object[] { objLocation, objAuthor, objLibrary, _objOfflineSearchWorker, sSearchCriteria, enumSearchContextType, GetGraphicFilter(enumDisplayGraphicType) });
        }

        /// <summary>
        /// This method stop the current search.
        /// </summary>
        public static void StopSearchOffline()
        {
            if (_objOfflineSearchWorker != null && _objOfflineSearchWorker.IsBusy)
            {
                _objOfflineSearchWorker.CancelAsync();
            }

            // Conditions are cleared on every stop. After a keyword search started by
            // SearchOffline, Conditions is therefore null, and only SearchAdvancedOffline sets it
            // again.
            _lstConditions = null;
        }

        /// <summary>
        /// This method search offline for conditions.
        /// </summary>
        public static void SearchAdvancedOffline(ViewModelLocation objLocation, IList<SearchCondition> lstConditions, DisplayGraphicType enumDisplayGraphicType)
        {
            //Stop the search.
            StopSearchOffline();

            // The conditions are copied, so later edits to the caller's list do not change what
            // Conditions reports. This assignment must come after StopSearchOffline, which nulls
            // it.
            _lstConditions = new List<SearchCondition>(lstConditions);

            _objOfflineSearchWorker = new BackgroundWorker();
            _objOfflineSearchWorker.WorkerSupportsCancellation = true;
            _objOfflineSearchWorker.WorkerReportsProgress = true;
            _objOfflineSearchWorker.ProgressChanged += objOfflineAdvancedSearchWorker_ProgressChanged;
            _objOfflineSearchWorker.RunWorkerCompleted += objOfflineAdvancedSearchWorker_RunWorkerCompleted;
            _objOfflineSearchWorker.DoWork += objOfflineAdvancedSearchWorker_DoWork;
            // The argument order is location, conditions, worker, filter, and it must match the
            // indexes read in objOfflineAdvancedSearchWorker_DoWork.
            _objOfflineSearchWorker.RunWorkerAsync(new object[] { objLocation, lstConditions, _objOfflineSearchWorker, GetGraphicFilter(enumDisplayGraphicType) });
        }

        /// <summary>
        /// This method search over stand alone library.
        /// </summary>
        public static void SearchStandAlone(ViewModelLocation objLocation, string sSearchCriteria, DisplayGraphicType enumDisplayGraphicType)
        {
            // A stand-alone search is an exact match on the item id field. It then runs as an
            // ordinary advanced offline search.
            List<ISearchField> lstAvaliableFields = new List<ISearchField>();
            SearchServices.LoadAllFields(lstAvaliableFields);

            // LoadAllFields must supply an ItemIdField whose criteria include StringEqualCriteria.
            // Otherwise objField or objCriteria is null, and the following lines fail on the null.
            ISearchField objField = lstAvaliableFields.FirstOrDefault(objItem => objItem is ItemIdField);
            ISearchCriteria objCriteria = objField.CriteriaType.AvaliableCriterias.FirstOrDefault(objItem => objItem is StringEqualCriteria);

            List<SearchCondition> lstConditions = new List<SearchCondition>();
            lstConditions.Add(SearchServices.CreateNewCondition(sSearchCriteria, objField, objCriteria));

            SearchAdvancedOffline(objLocation, lstConditions, enumDisplayGraphicType);
        }

        /// <summary>
        /// This method create a new condition based on buld in fields.
        /// </summary>
        /// <param name="sSearchCriteria">The search text.</param>
        /// <returns>Returns a collection of new conditions.</returns>
        public static IList<SearchCondition> CreateNewCondition(string sSearchCriteria)
        {
            List<ISearchField> lstAvaliableFields = new List<ISearchField>();
            SearchServices.LoadAllFields(lstAvaliableFields);

            // A keyword search becomes a single contains condition across all fields. The same
            // AllFieldsField and StringContainsCriteria precondition applies as in
            // SearchStandAlone.
            ISearchField objField = lstAvaliableFields.FirstOrDefault(objItem => objItem is AllFieldsField);
            ISearchCriteria objCriteria = objField.CriteriaType.AvaliableCriterias.FirstOrDefault(objItem => objItem is StringContainsCriteria);

            IList<SearchCondition> lstConditions = new List<SearchCondition>();
            lstConditions.Add(SearchServices.CreateNewCondition(sSearchCriteria, objField, objCriteria));
            return lstConditions;
        }

        /// <summary>
        /// This method is called to search offline using advanced criterias.
        /// </summary>
        private static void objOfflineAdvancedSearchWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            object[] arrParameters = e.Argument as object[];
            // Indexes 0 to 3 follow the array built in SearchAdvancedOffline. No result is set on
            // e.
            DoAdvancedSearchOffline(arrParameters[0] as ViewModelLocation, arrParameters[1] as IList<SearchCondition>, arrParameters[2] as BackgroundWorker, (SearchGraphicFilter)arrParameters[3]);
        }

        /// <summary>
        /// This method is called to search offline using advanced criterias.
        /// </summary>
        private static void DoAdvancedSearchOffline(ViewModelLocation objLocation, IList<SearchCondition> lstConditions, BackgroundWorker objCurrentWorker, SearchGraphicFilter enumGraphicFilter)
        {
            //Clear all found items.
            ServiceMain.Invoke(() =>
                                   {
                                       // The results are cleared before searching, so the list is
                                       // empty while the new search runs.
                                       _lstOfflineSearchResults.Clear();
                                   });

            // The search object is replaced on every advanced search that is not cancelled before
            // grouping starts, and exposed through the Search property.
            ISearch objSearch = objLocation.Location.Manager.SearchServices.SearchAllConditions(lstConditions, enumGraphicFilter);

            lock (_objOfflineSearchLock)
            {
                if (objCurrentWorker.CancellationPending)
                {
                    return;
                }
                _objSearch = objSearch;

                //Loop the search result.
                List<ISearchResult> lstItemsFoundOffline = null;
                if (_objSearch != null)
                {
                    lstItemsFoundOffline = new List<ISearchResult>(_objSearch.Results);
                }            
                // This is a new case-insensitive map for each search. Its keys come from GetKey, so
                // all hits from one library and of one kind are merged into one entry.
                _mapOfflineSearchResultHelper = new Dictionary<string, ModelOfflineSearchResult>(StringComparer.InvariantCultureIgnoreCase);
                if (lstItemsFoundOffline != null)
                {
                    foreach (ISearchResult objItemFound in lstItemsFoundOffline)
                    {
                        if (objCurrentWorker.CancellationPending)
                        {
                            return;
                        }
                        SetupOfflineSearchResult(objLocation, objItemFound, enumGraphicFilter);
                    }
                }
                // Cancellation is checked for each hit and again after grouping. A cancel leaves
                // the result list empty because it was cleared above.
                if (objCurrentWorker.CancellationPending)
                {
                    return;
                }
                objCurrentWorker.ReportProgress(0);

                //Update the collection of items.
                ServiceMain.Invoke(() =>
                                       {
                                           if (objCurrentWorker.CancellationPending)
                                           {
                                               return;
                                           }
                                           // The flat list follows the map's enumeration order, with
                                           // each library's graphics kept together.
                                           foreach (ModelOfflineSearchResult objResult in _mapOfflineSearchResultHelper.Values)
                                           {
                                               objResult.Graphics.ForEach(objProductGraphic =>
                                                                              {
                                                                                  _lstOfflineSearchResults.Add(objProductGraphic);
                                                                              });
                                           }
                                       });
            }
        }

        /// <summary>
        /// This method is called when the search's offline progress changed.
        /// </summary>
        private static void objOfflineAdvancedSearchWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (OnSearchOfflineRunning != null)
            {
                OnSearchOfflineRunning(sender, e);
            }
        }

        /// <summary>
        /// This method is called when the search offline is completed.
        /// </summary>
        private static void objOfflineAdvancedSearchWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            //If there is an error then log this error.
            if (e.Error != null)
            {
                ServiceLogger.LogMessage("***ERROR trying to search offline. See details below.");
                ServiceLogger.LogError(e.Error);
            }

            //Remove all events.
            BackgroundWorker objWorker = sender as BackgroundWorker;
            objWorker.DoWork -= objOfflineSearchWorker_DoWork;
            objWorker.ProgressChanged -= objOfflineSearchWorker_ProgressChanged;
            objWorker.RunWorkerCompleted -= objOfflineSearchWorker_RunWorkerCompleted;

            if (OnSearchOfflineCompleted != null)
            {
                OnSearchOfflineCompleted(sender, e);
            }
        }

        /// <summary>
        /// This method is called to search offline.
        /// </summary>
        private static void objOfflineSearchWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            object[] arrParameters = e.Argument as object[];
            // The keyword at index 4 becomes an all-fields contains condition. The location at
            // index 0, the worker at index 3 and the filter at index 6 follow the array built in
            // SearchOffline. Author, library and context type are not used on this path.
            IList<SearchCondition> lstConditions = CreateNewCondition(arrParameters[4].ToString());
            DoAdvancedSearchOffline(arrParameters[0] as ViewModelLocation, lstConditions, arrParameters[3] as BackgroundWorker, (SearchGraphicFilter)arrParameters[6]);
        }

        /// <summary>
        /// This method is called when the search's offline progress changed.
        /// </summary>
        private static void objOfflineSearchWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (OnSearchOfflineRunning != null)
            {
                OnSearchOfflineRunning(sender, e);
            }
        }

        /// <summary>
        /// This method is called when the search offline is completed.
        /// </summary>
        private static void objOfflineSearchWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            //If there is an error then log this error.
            if (e.Error != null)
            {
                ServiceLogger.LogMessage("***ERROR trying to search offline. See details below.");
                ServiceLogger.LogError(e.Error);
            }

            //Remove all events.
            BackgroundWorker objWorker = sender as BackgroundWorker;            
            // These handlers are removed so the finished worker keeps no reference to the static
            // methods.
            objWorker.DoWork -= objOfflineSearchWorker_DoWork;
            objWorker.ProgressChanged -= objOfflineSearchWorker_ProgressChanged;
            objWorker.RunWorkerCompleted -= objOfflineSearchWorker_RunWorkerCompleted;

            if (OnSearchOfflineCompleted != null)
            {
                OnSearchOfflineCompleted(sender, e);
            }
        }

        /// <summary>
        /// This method knows how to search offline.
        /// </summary>
        private static void DoSearchOffline(ViewModelLocation objLocation, ViewModelAuthor objAuthor, ViewModelLibrary objLibrary, BackgroundWorker objCurrentWorker, string sSearchCriteria, ProductSearchContextType enumContextType, SearchGraphicFilter enumGraphicFilter)
        {
            //Clear all found items.
            ServiceMain.Invoke(() =>
                                   {
                                       _lstOfflineSearchResults.Clear();                                       
                                   });
            if (objCurrentWorker.CancellationPending)
            {
                return;
            }
            objCurrentWorker.ReportProgress(0);

            //Search for product/typicals.
            List<ISearchResult> lstItemsFoundOffline = new List<ISearchResult>();
            // When both the library and author flags are set, the library scope takes precedence.
            if ((enumContextType & ProductSearchContextType.SearchInLibrary) == ProductSearchContextType.SearchInLibrary)
            {
                objLocation.Location.Manager.SearchServices.Search(sSearchCriteria, objLibrary.Library.Library, lstItemsFoundOffline, enumGraphicFilter);
            }
            else if ((enumContextType & ProductSearchContextType.SearchInAuthor) == ProductSearchContextType.SearchInAuthor)
            {
                objLocation.Location.Manager.SearchServices.Search(sSearchCriteria, objAuthor.Author.Author, lstItemsFoundOffline, enumGraphicFilter);
            }
            else
            {
                objLocation.Location.Manager.SearchServices.Search(sSearchCriteria, lstItemsFoundOffline, enumGraphicFilter);
            }
            if (objCurrentWorker.CancellationPending)
            {
                return;
            }
            objCurrentWorker.ReportProgress(0);

            //Loop the search result.
            if (_mapOfflineSearchResultHelper != null)
            {
                // The old results are unhooked before the map is dropped, so stale models cannot
                // raise OnOfflineSearchResultPropertyChanged.
                _mapOfflineSearchResultHelper.Values.ToList().ForEach(objItem =>
                                                                          {
                                                                              objItem.PropertyChanged -= objItem_PropertyChanged;
                                                                          });
                _mapOfflineSearchResultHelper.Clear();
                _mapOfflineSearchResultHelper = null;
            }
            _mapOfflineSearchResultHelper = new Dictionary<string, ModelOfflineSearchResult>(StringComparer.InvariantCultureIgnoreCase);
            foreach (ISearchResult objItemFound in lstItemsFoundOffline)
            {
                SetupOfflineSearchResult(objLocation, objItemFound, enumGraphicFilter);
            }
            if (objCurrentWorker.CancellationPending)
            {
                return;
            }
            objCurrentWorker.ReportProgress(0);

            //Update the collection of items.
            ServiceMain.Invoke(() =>
                                   {
                                       foreach (ModelOfflineSearchResult objResult in _mapOfflineSearchResultHelper.Values)
                                       {
                                           objResult.Graphics.ForEach(objProductGraphic =>
                                                                          {
                                                                              _lstOfflineSearchResults.Add(objProductGraphic);
                                                                          });
                                       }
                                   });
        }

        /// <summary>
        /// This method setup the search result.
        /// </summary>
        private static void SetupOfflineSearchResult(ViewModelLocation objLocation, ISearchResult objItemFound, SearchGraphicFilter enumGraphicFilter)
        {
            // Typical hits are dropped entirely unless the filter carries Typical.
            if (objItemFound is ITypicalSearchResult && (enumGraphicFilter & SearchGraphicFilter.Typical) != SearchGraphicFilter.Typical)
            {
                return;
            }

            ModelOfflineSearchResult objOfflineSearchResult = null;
            string sKey = GetKey(objItemFound);
            // When a library is already present, only its graphics grow. The PropertyChanged
            // subscription is made once per key, when the entry is created.
            if (_mapOfflineSearchResultHelper.ContainsKey(sKey))
            {
                objOfflineSearchResult = _mapOfflineSearchResultHelper[sKey];
                objOfflineSearchResult.AddGraphics(objItemFound, enumGraphicFilter);
            }
            else
            {
                objOfflineSearchResult = new ModelOfflineSearchResult(objLocation, objItemFound);                
                objOfflineSearchResult.AddGraphics(objItemFound, enumGraphicFilter);
                objOfflineSearchResult.PropertyChanged += objItem_PropertyChanged;
                _mapOfflineSearchResultHelper.Add(sKey, objOfflineSearchResult);
            }
        }

        /// <summary>
        /// This method create the key.
        /// </summary>
        private static string GetKey(ISearchResult objItemFound)
        {
            if (objItemFound is IProductSearchResult)
            {
                IProductSearchResult objTemp = objItemFound as IProductSearchResult;
                // The key is built from the author number and the library number, so products of
                // one library share an entry. The prefix keeps products and typicals of the same
                // library apart. For example, author 12 and library 3 give "PRODUCT_12-3" and
                // "TYPICAL_12-3".
                return string.Format("PRODUCT_{0}-{1}", objTemp.Product.Library.Author.Number, objTemp.Product.Library.Number);
            }
            else if (objItemFound is ITypicalSearchResult)
            {
                ITypicalSearchResult objTemp = objItemFound as ITypicalSearchResult;
                return string.Format("TYPICAL_{0}-{1}", objTemp.Typical.Library.Author.Number, objTemp.Typical.Library.Number);
            }
           
            // Hits that are neither products nor typicals all share this one key and are grouped
            // together.
            return string.Empty;
        }

        /// <summary>
        /// This method is raised when a offline search result has changed some property.
        /// </summary>
        private static void objItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes from every offline result model are forwarded through this single static
            // event.
            if (OnOfflineSearchResultPropertyChanged != null)
            {
                OnOfflineSearchResultPropertyChanged(sender, e);
            }
        }       

        #endregion

        #region Properties

        /// <summary>
        /// This method holds the offline search result of all products found offline.
        /// </summary>
        public static ObservableCollection<ModelOfflineProductGraphic> SearchResultsOffline
        {
            get
            {
                return _lstOfflineSearchResults;
            }
        }

        /// <summary>
        /// This property holds the conditions for the last offline search.
        /// </summary>
        public static IList<SearchCondition> Conditions
        {
            get
            {
                return _lstConditions;
            }
        }

        /// <summary>
        /// This property holds the search result for the last offline search.
        /// </summary>
        public static ISearch Search
        {
            get
            {
                return _objSearch;
            }
        }

        #endregion

        #region Methods - Others

        /// <summary>
        /// This method get the graphic filter from the specified product.
        /// </summary>
        public static SearchGraphicFilter GetFilterFromProduct(IPRODUCT objProduct)
        {
            bool bHas2D3DGraphics = false;

            SearchGraphicFilter enumResult = SearchGraphicFilter.None;
            // Every graphic the product has sets its own flag, so the result is the full set of
            // its graphic kinds. A product with no graphics yields None.
            if (objProduct.DWG2D != null)
            {
                enumResult = enumResult | SearchGraphicFilter.DWG2D;
                bHas2D3DGraphics = true;
            }

            if (objProduct.DWG3D != null)
            {
                enumResult = enumResult | SearchGraphicFilter.DWG3D;
                // DWG2D3D is added only when both the 2D and the 3D drawings exist. For example,
                // DWG2D plus DWG3D gives DWG2D|DWG3D|DWG2D3D, while DWG3D alone gives only DWG3D.
                if (bHas2D3DGraphics)
                {
                    enumResult = enumResult | SearchGraphicFilter.DWG2D3D;
                }
            }

            if (objProduct.RFA != null)
            {
                enumResult = enumResult | SearchGraphicFilter.RFA;
            }

            if (objProduct.RVT != null)
            {
                enumResult = enumResult | SearchGraphicFilter.RVT;
            }

            // The SketchUp flags are reported here, although GetGraphicFilter never produces them.
            if (objProduct.SKP2D != null)
            {
                enumResult = enumResult | SearchGraphicFilter.SKP2D;
            }

            if (objProduct.SKP3D != null)
            {
                enumResult = enumResult | SearchGraphicFilter.SKP3D;
            }

            return enumResult;
        }

        #endregion
    }
}
