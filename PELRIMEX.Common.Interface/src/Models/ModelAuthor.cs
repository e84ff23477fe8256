/*
 * Wraps one author record for a location and lazily builds two parallel collections from it:
 * library models fetched through the location manager's library services and sorted by name, and
 * tree view models built one per library model under the author's tree node. Both collections are
 * filled on first read of Libraries or LibrariesViewModel and dropped by Clear, so the next read
 * reloads them from the service. Newly installed libraries are merged into both collections, or
 * their existing view model is refreshed, and are then flagged as just installed and selected. A
 * case-insensitive map keyed by library number tracks libraries queued for update, and its size is
 * published as LibraryUpdateCount.
 */
using PELRIMEX.Common.Interface.PELRIMEXLibraryService;
using PELRIMEX.Common.Interface.PELRIMEXRenderService;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Core.Entities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Controls;

namespace PELRIMEX.Common.Interface.Models
{
    public class ModelAuthor : AModelAncestor
    {
        #region ATTRIBUTES

        private ModelLocation _objLocation;
        private IAUTHOR _objAuthor;
        /// <summary>
        /// Null until the first read of Libraries and reset to null by Clear; always read through
        /// the property so the lazy load runs.
        /// </summary>
        private ObservableCollection<ModelLibrary> _lstLibrariesModel;
        /// <summary>
        /// Built from the library models, so the first read also triggers loading Libraries if that
        /// is still null.
        /// </summary>
        private ObservableCollection<ViewModelLibrary> _lstLibrariesViewModel;
        /// <summary>
        /// Keyed by library number ignoring case, so queuing the same library twice keeps one entry
        /// and LibraryUpdateCount counts distinct numbers.
        /// </summary>
        private Dictionary<string, ILIBRARY> _mapLibrariesToUpdate;

        #endregion

        #region BUILDERS

        /// <summary>
        /// Nothing is loaded here; the service is not queried until a library collection is first
        /// read.
        /// </summary>
        public ModelAuthor(ModelLocation objLocation, IAUTHOR objAuthor)
        {
            _objLocation = objLocation;
            _objAuthor = objAuthor;
            InitializeAttributes();
        }

        #endregion

        #region PRIVATE METHODS

        /// <summary>
        /// Initialize all global variables
        /// </summary>
        private void InitializeAttributes()
        {
            // The case-insensitive comparer makes "a1" and "A1" the same queued library.
            _mapLibrariesToUpdate = new Dictionary<string, ILIBRARY>(StringComparer.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// The load runs only while the field is null, so after Clear the next read queries the
        /// library services again.
        /// </summary>
        private ObservableCollection<ModelLibrary> GetLibrariesModel()
        {
            if (_lstLibrariesModel == null)
            {
                LoadLibrariesModel();
            }
            return _lstLibrariesModel;
        }

        private ObservableCollection<ViewModelLibrary> GetLibrariesViewModel()
        {
            if (_lstLibrariesViewModel == null)
            {
                LoadLibrariesViewModel();
            }
            return _lstLibrariesViewModel;
        }

        #endregion

        #region PUBLIC METHODS

        public void Refresh()
        {

        }

        /// <summary>
        /// Drops both cached collections without raising change notifications; nothing is reloaded
        /// until Libraries or LibrariesViewModel is read again.
        /// </summary>
        public void Clear()
        {
            _lstLibrariesModel = null;
            _lstLibrariesViewModel = null;
        }

        /// <summary>
        /// The service fills the passed list for this author, and the result is sorted by Name
        /// before wrapping, so the tree lists libraries alphabetically. A direct call replaces the
        /// collection instance without a change notification.
        /// </summary>
        public void LoadLibrariesModel()
        {
            List<ILIBRARY> lstLibraries = new List<ILIBRARY>();
            _objLocation.Manager.LibraryServices.LoadLibraries(lstLibraries, _objAuthor);
            _lstLibrariesModel = new ObservableCollection<ModelLibrary>();
            lstLibraries.OrderBy(objItem => objItem.Name).ToList().ForEach(objLibrary =>
            {
                _lstLibrariesModel.Add(new ModelLibrary(this, objLibrary));
            });
        }

        /// <summary>
        /// The author's tree node is looked up on the location to serve as parent of each library
        /// view model; reading Libraries here loads the models first when needed, so the view
        /// models keep the same name order.
        /// </summary>
        public void LoadLibrariesViewModel()
        {
            ViewModelAuthor objParent = _objLocation.GetAuthorViewModel(Number);
            _lstLibrariesViewModel = new ObservableCollection<ViewModelLibrary>();
            Libraries.ToList().ForEach(objLibrary =>
            {
                _lstLibrariesViewModel.Add(new ViewModelLibrary(objParent, objLibrary));
            });
        }

        /// <summary>
        /// Each installed library is handled on its own by the single-library overload, in input
        /// order.
        /// </summary>
        public void AddJustInstalledLibraries(IEnumerable<ModelOnlineLibrary> lstJustInstalledLibraries)
        {
            foreach (ModelOnlineLibrary objLibrary in lstJustInstalledLibraries)
            {
                AddJustInstalledLibraries(objLibrary);
            }
        }

        /// <summary>
        /// Matches by library number ignoring case. When no model exists yet, the library is
        /// fetched from the service for this author, wrapped in a model and a view model, appended
        /// to the end of both collections rather than in name order, and both property changes are
        /// raised. When one exists, its view model is refreshed instead. In both branches the view
        /// model ends up flagged as just installed, collapsed and selected.
        /// </summary>
        public void AddJustInstalledLibraries(ModelOnlineLibrary objInstalledLibrary)
        {
            IEnumerable<ModelLibrary> lstAddedLibraries = Libraries.Where(objLibrary =>
            {
                return (objLibrary.Number.Equals(objInstalledLibrary.Number, StringComparison.InvariantCultureIgnoreCase));
            });
            ViewModelLibrary objViewModelLibrary = null;
            if (lstAddedLibraries.Count() == 0)
            {
                ViewModelAuthor objParent = _objLocation.GetAuthorViewModel(Number);
                ModelLibrary objModelLibrary = new ModelLibrary(this, _objLocation.Manager.LibraryServices.GetLibrary(objInstalledLibrary.Number, _objAuthor));
                objViewModelLibrary = new ViewModelLibrary(objParent, objModelLibrary);
                LibrariesViewModel.Add(objViewModelLibrary);
                Libraries.Add(objModelLibrary);

                // The LibrariesViewModel notification is what makes ViewModelAuthor rebuild its
                // tree children from the updated list.
                FirePropertyChanged("Libraries");
                FirePropertyChanged("LibrariesViewModel");
            }
            else
            {
                objViewModelLibrary = GetLibraryViewModel(objInstalledLibrary.Number);
                objViewModelLibrary.Refresh();
            }
            objViewModelLibrary.JustInstalled = true;
            objViewModelLibrary.IsExpanded = false;
            objViewModelLibrary.IsSelected = true;
        }

        /// <summary>
        /// Returns the first model whose number matches ignoring case, or null when none does; the
        /// read of Libraries may trigger the lazy load.
        /// </summary>
        public ModelLibrary GetLibrary(string sLibraryNumber)
        {
            IEnumerable<ModelLibrary> lstLibraries = Libraries.Where(objLibrary =>
            {
                return objLibrary.Number.Equals(sLibraryNumber, StringComparison.InvariantCultureIgnoreCase);
            });
            if (lstLibraries.Count() > 0)
            {
                return lstLibraries.First();
            }
            return null;
        }

        /// <summary>
        /// Gets the library view model based in the library number
        /// </summary>
        /// <param name="sNumber"></param>
        /// <returns></returns>
        public ViewModelLibrary GetLibraryViewModel(string sNumber)
        {
            IEnumerable<ViewModelLibrary> lstLibraries = LibrariesViewModel.Where(objLibrary =>
            {
                return objLibrary.Number.Equals(sNumber, StringComparison.InvariantCultureIgnoreCase);
            });
            if (lstLibraries.Count() > 0)
            {
                return lstLibraries.First();
            }
            return null;
        }

        /// <summary>
        /// Add a new library to be updated.
        /// Because of updating cache and other stuff, when the user
        /// select more than one library to be updated we use this
        /// control to verify libraries to be updated.
        /// </summary>
        /// <param name="objLibrary"></param>
        public void AddLibraryToUpdate(ILIBRARY objLibrary)
        {
            if (_mapLibrariesToUpdate.ContainsKey(objLibrary.Number) == false)
            {
                _mapLibrariesToUpdate.Add(objLibrary.Number, objLibrary);
            }
            FirePropertyChanged("LibraryUpdateCount");
        }

        /// <summary>
        /// Remove one library that this author needs to update
        /// </summary>
        /// <param name="objLibrary"></param>
        public void RemoveLibraryToUpdate(ILIBRARY objLibrary)
        {
            // Removing a number that is not queued changes nothing apart from the notification
            // that follows.
            if (_mapLibrariesToUpdate.ContainsKey(objLibrary.Number))
            {
                _mapLibrariesToUpdate.Remove(objLibrary.Number);
            }
            FirePropertyChanged("LibraryUpdateCount");
        }

        /// <summary>
        /// Verifies if the author has the specified plumbing property in one 
        /// of its libraries.
        /// </summary>
        /// <param name="sPropertyId"></param>
        /// <returns></returns>
        public bool HasPlumbingLibrary(string sPropertyId)
        {
            if (Libraries == null)
            {
                return false;
            }
            IEXTENDED_PROPERTY_VALUE objProperty = null;
            foreach (ModelLibrary objLibrary in Libraries)
            {
                if (objLibrary.Library.GenericExtendedProperties.Contains(sPropertyId))
                {
                    objProperty = objLibrary.Library.GenericExtendedProperties.GetMapExtendedPropertyValues()[sPropertyId];
                    bool bParsed;
                    if (Boolean.TryParse(objProperty.Value.ToString(), out bParsed) && bParsed)
                    {
                        break;
                    }
                }
            }
            if (objProperty == null)
            {
                return false;
            }
            bool bValue = false;
            string sValue = objProperty.Value.ToString();
            Boolean.TryParse(sValue, out bValue);

            // The field is already loaded here because Libraries was read above.
            IEnumerable<ModelLibrary> lstLibraries = _lstLibrariesModel.Where(lib =>
            {
                return lib.Library.GenericExtendedProperties.Contains(sPropertyId) && bValue != false;
            });
            return (lstLibraries.Count() > 0);
        }

        #endregion

        #region PROPERTIES

        /// <summary>
        /// Gets the location object
        /// </summary>
        public ModelLocation Location
        {
            get
            {
                return _objLocation;
            }
        }

        /// <summary>
        /// Gets the author object
        /// </summary>
        public IAUTHOR Author
        {
            get
            {
                return _objAuthor;
            }
        }

        /// <summary>
        /// Gets the full path where the author is located
        /// </summary>
        public string Path
        {
            get
            {
                // The author folder is the location path joined with the author number, so a
                // location path Lib and number A01 give Lib\A01 on Windows.
                return System.IO.Path.Combine(Location.Path, Number);
            }
        }

        /// <summary>
        /// Gets the author's manufacturer code
        /// </summary>
        public string ManufacturerCode
        {
            get
            {
                return _objAuthor.ManufacturerCode;
            }
        }

        /// <summary>
        /// Gets the author's number
        /// </summary>
        public string Number
        {
            get
            {
                return _objAuthor.Number;
            }
        }

        /// <summary>
        /// Gets the authors name
        /// </summary>
        public string Name
        {
            get
            {
                return _objAuthor.Name;
            }
        }

        /// <summary>
        /// Gets the libraries available
        /// </summary>
        public ObservableCollection<ModelLibrary> Libraries
        {
            get
            {
                return GetLibrariesModel();
            }
        }

        public ObservableCollection<ViewModelLibrary> LibrariesViewModel
        {
            get
            {
                return GetLibrariesViewModel();
            }
        }

        /// <summary>
        /// Gets the number of libraries in the update list.
        /// This property is used to update the user interface
        /// </summary>
        public int LibraryUpdateCount
        {
            get
            {
                return _mapLibrariesToUpdate.Count;
            }
        }

        #endregion
    }
}
