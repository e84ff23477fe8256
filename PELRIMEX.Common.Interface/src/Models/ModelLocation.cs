/*
 * Wraps one storage location for the UI: it exposes the location's identity and access flags,
 * builds author models sorted by name and their view models on first read, and marks authors
 * read-only by creating or deleting a marker file under each author's root folder. For available,
 * writable locations, construction subscribes to static ServiceCache and ServiceSearch change
 * events through weakly held handlers. Those events drive HasLibrariesInstalling and, once an
 * install finishes, add the author and its libraries to both lists and expand the matching tree
 * nodes. Clear drops the cached lists so the next read reloads them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Collections.ObjectModel;
using PELRIMEX.Common.Interface.Classes;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Common.Interface.Properties;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Services;
using PELRIMEX.Core.Utils.IOLongPaths;

namespace PELRIMEX.Common.Interface.Models
{
    #region ModelLocation
    /// <summary>
    /// Change notifications raised through the inherited FirePropertyChanged are what
    /// ViewModelLocation listens to when it relays properties and rebuilds its tree children.
    /// </summary>
    public class ModelLocation : AModelAncestor
    {
        #region Inner Constants
        /// <summary>
        /// Marker file name: an author counts as read-only exactly when this file exists in the
        /// folder that ServiceManager.GetAuthorRootLocation returns for that author.
        /// </summary>
        private const string CONST_S_AUTHOR_READONLY_FILE = "readonly.chk";
        /// <summary>
        /// Relative folders combined with the location path. Construction creates the inbox and
        /// template folders for writable locations, while the old inbox folder is only exposed
        /// through GetExtensionOLDInboxFolder.
        /// </summary>
        private const string CONST_S_EXTENSION_INBOX_FOLDER = @"Inbox\CoCrXPackages";
        private const string CONST_S_EXTENSION_OLD_INBOX_FOLDER = @"ContentControllerEx\Inbox";
        private const string CONST_S_EXTENSION_TEMPLATE_FOLDER = @"ContentControllerEx\Templates";
        #endregion

        #region Inner Attributes
        private ILOCATION _objLocation;
        private LocationManager _objLocationManager;
        /// <summary>
        /// Cached lists where null means not yet loaded or dropped by Clear; the matching property
        /// getter loads them on the next read.
        /// </summary>
        private ObservableCollection<ModelAuthor> _lstAuthorsModel;
        private ObservableCollection<ViewModelAuthor> _lstAuthorsViewModel;
        private ObservableCollection<ViewModelRootSharedFolder> _objRootSharedFolder;
        /// <summary>
        /// A single flag rather than a count: an install start sets it and a finish clears it.
        /// </summary>
        private bool _bHasLibrariesInstalling;
        /// <summary>
        /// Serializes AddAuthor's insertions with LoadAuthorsModel's replacement of
        /// _lstAuthorsModel.
        /// </summary>
        private object _objLock = new object();
        /// <summary>
        /// Handlers attached to the static ServiceCache and ServiceSearch events. They hold this
        /// instance only weakly, so a discarded model can be collected and its finalizer can run.
        /// </summary>
        private System.ComponentModel.PropertyChangedEventHandler _evAuthorPropertyChanged;
        private System.ComponentModel.PropertyChangedEventHandler _evOnlineLibrariesPropertyChanged;
        #endregion

        #region '  Constructors  '
        /// <summary>
        /// The location is stored before initialization because InializeAttributes reads
        /// IsAvailable and IsReadOnly from it.
        /// </summary>
        public ModelLocation(ILOCATION objLocation)
        {
            _objLocation = objLocation;

            InializeAttributes();
        }

        /// <summary>
        /// Repeats the IsAvailable and IsReadOnly tests that gated the subscription in
        /// InializeAttributes, then removes the two stored handlers.
        /// </summary>
        ~ModelLocation()
        {
            if (!IsAvailable) return;

            if (!IsReadOnly)
            {
                ServiceCache.AuthorPropertyChanged -= _evAuthorPropertyChanged;
                ServiceSearch.OnOnlineLibrariesPropertyChanged -= _evOnlineLibrariesPropertyChanged;
            }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Null when the location was unavailable at construction, because InializeAttributes
        /// returns before fetching it.
        /// </summary>
        public LocationManager Manager
        {
            get { return _objLocationManager; }
        }
        public ILOCATION Location
        {
            get { return _objLocation; }
        }
        public string Name { get { return GetName(); } }
        public string Number { get { return _objLocation.Number; } }
        public bool IsAvailable { get { return _objLocation.IsAvailable; } }
        /// <summary>
        /// Any access value other than LocationAccess.ReadWrite counts as read-only.
        /// </summary>
        public bool IsReadOnly { get { return !(_objLocation.Access == LocationAccess.ReadWrite); } }
        /// <summary>
        /// Always false for read-only locations, which never subscribe to the install events that
        /// set the flag.
        /// </summary>
        public bool HasLibrariesInstalling
        {
            get 
            {
                if (IsReadOnly) return false;
                return _bHasLibrariesInstalling;
            }
        }
        public string Path { get { return _objLocation.Path; } }
        public ObservableCollection<ModelAuthor> Authors { get { return GetAuthorsModel(); } }
        public ObservableCollection<ViewModelAuthor> AuthorsViewModel { get { return GetAuthorsViewModel(); } }
        public ObservableCollection<ViewModelRootSharedFolder> RootSharedFolder { get { return GetRootSharedFolderModel(); } }
        #endregion

        #region Public Methods
        /// <summary>
        /// Drops the three cached lists without raising notifications; the next read of Authors,
        /// AuthorsViewModel or RootSharedFolder rebuilds them from the author services.
        /// </summary>
        public void Clear()
        {
            _lstAuthorsModel = null;
            _lstAuthorsViewModel = null;
            _objRootSharedFolder = null;
        }

        /// <summary>
        /// Skips an author whose Number already exists under a case-insensitive comparison, e.g.
        /// "a12" when "A12" is present. Reading Authors first also forces the model list to load,
        /// so _lstAuthorsModel is set before the lock unless that load failed.
        /// </summary>
        public void AddAuthor(ModelAuthor objAuthor)
        {
            if (Authors.Any(objItem => objItem.Number.Equals(objAuthor.Number, StringComparison.InvariantCultureIgnoreCase))) return;

            lock (_objLock)
            {
                _lstAuthorsModel.Add(objAuthor);

                // Parent for the new author's view model, looked up in ServiceCache by this
                // location's Number.
                ViewModelLocation objLocation = ServiceCache.GetLocationViewModel(Number);
                // Reading the _lstAuthorsViewModel field directly bypasses the lazy load. If it was
                // never loaded, the later lazy load picks up the new author from the model list.
                if (_lstAuthorsViewModel != null) _lstAuthorsViewModel.Add(new ViewModelAuthor(objLocation, objAuthor));
            }
        }

        /// <summary>
        /// Returns the first author whose Number matches case-insensitively, or null when none
        /// does.
        /// </summary>
        public ModelAuthor GetAuthor(string sAuthorNumber)
        {
            IEnumerable<ModelAuthor> enumAuthors = Authors.Where(objAuthor => objAuthor.Number.Equals(sAuthorNumber, StringComparison.InvariantCultureIgnoreCase));
            if (enumAuthors.Count() > 0) return enumAuthors.First();
            return null;
        }

        /// <summary>
        /// Same case-insensitive lookup, run over the view-model list, which is loaded on first
        /// read.
        /// </summary>
        public ViewModelAuthor GetAuthorViewModel(string sNumber)
        {
            IEnumerable<ViewModelAuthor> enumAuthors = AuthorsViewModel.Where(objViewAuthor => objViewAuthor.Number.Equals(sNumber, StringComparison.InvariantCultureIgnoreCase));
            if (enumAuthors.Count() > 0) return enumAuthors.First();
            return null;
        }

        /// <summary>
        /// Resolves the library's author in this location first; it returns null when that author
        /// is not loaded here, and otherwise the author model finds the library by its Number.
        /// </summary>
        public ModelLibrary GetLibrary(ILIBRARY objLibrary)
        {
            ModelAuthor objAuthor = GetAuthor(objLibrary.Author.Number);
            if (objAuthor == null) return null;
            return objAuthor.GetLibrary(objLibrary.Number);
        }

        public ViewModelLibrary GetLibraryViewModel(ILIBRARY objLibrary)
        {
            ModelAuthor objAuthor = GetAuthor(objLibrary.Author.Number);
            if (objAuthor == null) return null;
            return objAuthor.GetLibraryViewModel(objLibrary.Number);
        }

        /// <summary>
        /// This overload derives the author root from the author object alone, while the string
        /// overload combines this location with the author number.
        /// </summary>
        public bool CheckIsAuthorReadOnly(IAUTHOR objAuthor)
        {
            string sReadOnlyFile = this.GetAuthorReadOnlyFile(objAuthor);

            return ZlpIOHelper.FileExists(sReadOnlyFile);
        }

        public bool CheckIsAuthorReadOnly(string sAuthorNumber)
        {
            string sReadOnlyFile = this.GetAuthorReadOnlyFile(sAuthorNumber);

            return ZlpIOHelper.FileExists(sReadOnlyFile);
        }

        /// <summary>
        /// Does nothing if the marker already exists. A creation failure is logged and swallowed,
        /// so the caller gets no exception.
        /// </summary>
        public void SetAuthorAsReadOnly(string sAuthorNumber)
        {
            if (CheckIsAuthorReadOnly(sAuthorNumber)) return;

            try
            {
                string sReadOnlyFile = this.GetAuthorReadOnlyFile(sAuthorNumber);
                // The stream is opened only to create the zero-length marker and is released by
                // the using block.
                using (FileStream objStream = File.Create(sReadOnlyFile))
                {
                    objStream.Close();
                }
            }
            catch (Exception exc)
            {
                ServiceLogger.LogMessage(string.Format("*** ERROR trying to create the read-only file {0} for the author {1}, location {2} ({3}). See details below.", CONST_S_AUTHOR_READONLY_FILE, sAuthorNumber, this.Name, this.Path));    
                ServiceLogger.LogError(exc);
            }
        }

        /// <summary>
        /// Inverse of SetAuthorAsReadOnly: it deletes the marker only when present, and delete
        /// errors are logged and swallowed.
        /// </summary>
        public void SetAuthorAsReadWrite(string sAuthorNumber)
        {
            if (!CheckIsAuthorReadOnly(sAuthorNumber)) return;

            try
            {
                string sReadOnlyFile = this.GetAuthorReadOnlyFile(sAuthorNumber);
                ZlpIOHelper.DeleteFile(sReadOnlyFile);
            }
            catch (Exception exc)
            {
                ServiceLogger.LogMessage(string.Format("*** ERROR trying to delete the read-only file {0} for the author {1}, location {2} ({3}). See details below.", CONST_S_AUTHOR_READONLY_FILE, sAuthorNumber, this.Name, this.Path));
                ServiceLogger.LogError(exc);
            }
        }

        /// <summary>
        /// Path of the inbox folder inside the location; for example, a location at D:\Lib gives
        /// D:\Lib\Inbox\CoCrXPackages.
        /// </summary>
        public string GetExtensionInboxFolder()
        {
            return ZlpPathHelper.Combine(_objLocation.Path, CONST_S_EXTENSION_INBOX_FOLDER);
        }

        public string GetExtensionOLDInboxFolder()
        {
            return ZlpPathHelper.Combine(_objLocation.Path, CONST_S_EXTENSION_OLD_INBOX_FOLDER);
        }

        public string GetExtensionTemplateFolder()
        {
            return ZlpPathHelper.Combine(_objLocation.Path, CONST_S_EXTENSION_TEMPLATE_FOLDER);
        }
        #endregion

        #region Inner Methods
        /// <summary>
        /// Does nothing for an unavailable location, which leaves Manager null. For writable
        /// locations it subscribes to the static events and makes sure the inbox and template
        /// folders exist; read-only locations get neither.
        /// </summary>
        private void InializeAttributes()
        {
            if (!this.IsAvailable) return;

            _objLocationManager = ServiceManager.Current.GetManager(_objLocation);

            if (!IsReadOnly)
            {
                // A direct handler on the static events would hold this instance through a strong
                // delegate reference. Each lambda instead reaches the target through the weak
                // reference, and once the target has been collected it unsubscribes itself on the
                // next event.
                WeakReference objWeakThis = new WeakReference(this);
                // Declared before assignment so that each lambda can refer to itself when it
                // removes itself.
                System.ComponentModel.PropertyChangedEventHandler evAuthor = null, evLibraries = null;
                evAuthor = (sender, e) =>
                {
                    ModelLocation objTarget = objWeakThis.Target as ModelLocation;
                    if (objTarget != null)
                        objTarget.ModelOnlineAuthor_AuthorPropertyChanged(sender, e);
                    else
                        ServiceCache.AuthorPropertyChanged -= evAuthor;
                };
                evLibraries = (sender, e) =>
                {
                    ModelLocation objTarget = objWeakThis.Target as ModelLocation;
                    if (objTarget != null)
                        objTarget.ServiceSearch_OnOnlineLibrariesPropertyChanged(sender, e);
                    else
                        ServiceSearch.OnOnlineLibrariesPropertyChanged -= evLibraries;
                };
                // Stored in fields so that the finalizer removes the same delegate instances that
                // were added.
                _evAuthorPropertyChanged = evAuthor;
                _evOnlineLibrariesPropertyChanged = evLibraries;
                ServiceCache.AuthorPropertyChanged += _evAuthorPropertyChanged;
                ServiceSearch.OnOnlineLibrariesPropertyChanged += _evOnlineLibrariesPropertyChanged;

                string sInboxFolder = GetExtensionInboxFolder();
                string sTemplateFolder = GetExtensionTemplateFolder();

                // Only missing folders are created; existing folders and their contents are left
                // as they are.
                if (!ZlpIOHelper.DirectoryExists(sInboxFolder))
                    ZlpIOHelper.CreateDirectory(sInboxFolder);
                if (!ZlpIOHelper.DirectoryExists(sTemplateFolder))
                    ZlpIOHelper.CreateDirectory(sTemplateFolder);
            }
        }

        /// <summary>
        /// Builds the author root from this location and the number, so it also works for authors
        /// that are not loaded as models.
        /// </summary>
        private string GetAuthorReadOnlyFile(string sAuthorNumber)
        {
            return ZlpPathHelper.Combine(ServiceManager.GetAuthorRootLocation(this.Location, sAuthorNumber), CONST_S_AUTHOR_READONLY_FILE);
        }

        private string GetAuthorReadOnlyFile(IAUTHOR objAuthor)
        {
            return ZlpPathHelper.Combine(ServiceManager.GetAuthorRootLocation(objAuthor), CONST_S_AUTHOR_READONLY_FILE);
        }

        private ObservableCollection<ModelAuthor> GetAuthorsModel()
        {
            if (_lstAuthorsModel == null) LoadAuthorsModel();
            return _lstAuthorsModel;
        }

        /// <summary>
        /// Fills a temporary list through the author services. On failure it logs the error (only
        /// while the location is available) and returns with _lstAuthorsModel still null, so
        /// Authors yields null and the next read tries the load again.
        /// </summary>
        private void LoadAuthorsModel()
        {
            List<IAUTHOR> lstAuthors = new List<IAUTHOR>();
            try
            {
                Manager.AuthorServices.LoadAuthors(lstAuthors);
            }
            catch (Exception exc)
            {
                if (IsAvailable) ServiceLogger.LogError(exc);
                return;
            }

            lock (_objLock)
            {
                // The list is replaced inside the same lock that AddAuthor holds, so an insertion
                // cannot interleave with the rebuild.
                _lstAuthorsModel = new ObservableCollection<ModelAuthor>();

                // Authors are sorted by the Name property.
                foreach (IAUTHOR objAuthor in lstAuthors.OrderBy(objItem => objItem.Name))
                {
                    // Authors added later by AddAuthor or by an install are appended at the end,
                    // so only this initial load is in Name order.
                    _lstAuthorsModel.Add(new ModelAuthor(this, objAuthor));
                }
            }
        }

        private ObservableCollection<ViewModelAuthor> GetAuthorsViewModel()
        {
            if (_lstAuthorsViewModel == null) LoadAuthorsViewModel();
            return _lstAuthorsViewModel;
        }

        /// <summary>
        /// Builds one ViewModelAuthor per author model, in the same order, all with the location
        /// view model from ServiceCache as parent. Reading Authors here loads the model list first
        /// if needed, and ToList takes a snapshot before iterating.
        /// </summary>
        private void LoadAuthorsViewModel()
        {
            ViewModelLocation objParent = ServiceCache.GetLocationViewModel(Number);

            _lstAuthorsViewModel = new ObservableCollection<ViewModelAuthor>();
            Authors.ToList().ForEach(delegate(ModelAuthor objAuthor)
            {
                _lstAuthorsViewModel.Add(new ViewModelAuthor(objParent, objAuthor));
            });
        }

        private ObservableCollection<ViewModelRootSharedFolder> GetRootSharedFolderModel()
        {
            if (_objRootSharedFolder == null) LoadRootSharedFolderModel();
            return _objRootSharedFolder;
        }

        /// <summary>
        /// The shared-folder list holds a single root entry for this location.
        /// </summary>
        private void LoadRootSharedFolderModel()
        {
            ViewModelLocation objParent = Services.ServiceCache.GetLocationViewModel(Number);

            _objRootSharedFolder = new ObservableCollection<ViewModelRootSharedFolder>();
            _objRootSharedFolder.Add(new ViewModelRootSharedFolder(objParent));
        }

        /// <summary>
        /// An unavailable location shows its name through the resource format string instead of the
        /// plain name.
        /// </summary>
        private string GetName()
        {
            if (!IsAvailable) return string.Format(Properties.Resources.ModelLocation_UnavailableLocationFormat, _objLocation.Name);
            return _objLocation.Name;
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// The handler does not check which location the sending author belongs to; a
        /// HasLibrariesInstalling change sets the flag and notifies listeners.
        /// </summary>
        private void ModelOnlineAuthor_AuthorPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("HasLibrariesInstalling", StringComparison.InvariantCultureIgnoreCase))
            {
                this._bHasLibrariesInstalling = true;
                this.FirePropertyChanged("HasLibrariesInstalling");
            }

            // On JustInstalledLibraries the sender is treated as a ModelOnlineAuthor; its new
            // libraries are merged before the flag is cleared and notified.
            if (e.PropertyName.Equals("JustInstalledLibraries", StringComparison.InvariantCultureIgnoreCase))
            {
                AddJustInstalledLibraries(sender as ModelOnlineAuthor);
                this._bHasLibrariesInstalling = false;
                this.FirePropertyChanged("HasLibrariesInstalling");
            }
        }

        /// <summary>
        /// An install start is detected when CurrentLibraryStatus becomes Installing; the finish is
        /// detected from JustInstalled, which merges the search result's library and clears the
        /// flag.
        /// </summary>
        private void ServiceSearch_OnOnlineLibrariesPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("CurrentLibraryStatus", StringComparison.InvariantCultureIgnoreCase))
            {
                ModelOnlineLibrarySearchResult objModel = sender as ModelOnlineLibrarySearchResult;
                if (objModel.Library.CurrentLibraryStatus == LibraryStatus.Installing)
                {
                    this._bHasLibrariesInstalling = true;
                    this.FirePropertyChanged("HasLibrariesInstalling");
                }
            }
            
            if (e.PropertyName.Equals("JustInstalled", StringComparison.InvariantCultureIgnoreCase))
            {
                AddJustInstalledLibraries(sender as ModelOnlineLibrarySearchResult);
                this._bHasLibrariesInstalling = false;
                this.FirePropertyChanged("HasLibrariesInstalling");
            }
        }

        /// <summary>
        /// Proceeds only if ServiceCache holds an available view model with this location's Number.
        /// It then expands that node and finds or creates the author model and view model, raising
        /// Authors or AuthorsViewModel when it creates one. Finally it expands the author node and
        /// hands the library to the author model.
        /// </summary>
        private void AddJustInstalledLibraries(ModelOnlineLibrarySearchResult objModelOnlineLibrary)
        {
            IEnumerable<ViewModelLocation> enumLocations = ServiceCache.Locations.Where(objLocation => objLocation.Number.Equals(this.Number, StringComparison.InvariantCultureIgnoreCase) && objLocation.IsAvailable);
            if (enumLocations.Count() == 0) return;

            ViewModelLocation objViewLocation = enumLocations.First();
            objViewLocation.IsExpanded = true;

            // These queries are deferred, so Count and First evaluate them against the lists as
            // they stand at that moment.
            IEnumerable<ModelAuthor> enumAuthors = Authors.Where(objAuthor => objAuthor.Number.Equals(objModelOnlineLibrary.Author.Number, StringComparison.InvariantCultureIgnoreCase));
            IEnumerable<ViewModelAuthor> enumViewAuthors = AuthorsViewModel.Where(objAuthor => objAuthor.Number.Equals(objModelOnlineLibrary.Author.Number, StringComparison.InvariantCultureIgnoreCase));

            ModelAuthor objModelAuthor = null;
            if (enumAuthors.Count() == 0)
            {
                objModelAuthor = new ModelAuthor(this, this.Manager.AuthorServices.GetAuthor(objModelOnlineLibrary.Author.Number));
                Authors.Add(objModelAuthor);
                FirePropertyChanged("Authors");
            }
            else
            {
                objModelAuthor = enumAuthors.First();
            }

            ViewModelLocation objViewParentReference = ServiceCache.GetLocationViewModel(Number);
            ViewModelAuthor objViewModelAuthor = null;
            if (enumViewAuthors.Count() == 0)
            {
                objViewModelAuthor = new ViewModelAuthor(objViewParentReference, objModelAuthor);
                AuthorsViewModel.Add(objViewModelAuthor);
                // Raising AuthorsViewModel makes ViewModelLocation rebuild its tree children,
                // which brings the new author node into the tree.
                FirePropertyChanged("AuthorsViewModel");
            }
            else
            {
                objViewModelAuthor = enumViewAuthors.First();
            }

            objViewModelAuthor.IsExpanded = true;

            objModelAuthor.AddJustInstalledLibraries(objModelOnlineLibrary.Library);
        }

        /// <summary>
        /// Same sequence as the overload above, keyed by the online author's Number, and it passes
        /// all of that author's JustInstalledLibraries at once.
        /// </summary>
        private void AddJustInstalledLibraries(ModelOnlineAuthor objModelOnlineAuthor)
        {
            IEnumerable<ViewModelLocation> enumLocations = ServiceCache.Locations.Where(objLocation => objLocation.Number.Equals(this.Number, StringComparison.InvariantCultureIgnoreCase) && objLocation.IsAvailable);
            if (enumLocations.Count() == 0) return;

            ViewModelLocation objViewLocation = enumLocations.First();
            objViewLocation.IsExpanded = true;

            IEnumerable<ModelAuthor> enumAuthors = Authors.Where(objAuthor => objAuthor.Number.Equals(objModelOnlineAuthor.Number, StringComparison.InvariantCultureIgnoreCase));
            IEnumerable<ViewModelAuthor> enumViewAuthors = AuthorsViewModel.Where(objAuthor => objAuthor.Number.Equals(objModelOnlineAuthor.Number, StringComparison.InvariantCultureIgnoreCase));

            ModelAuthor objModelAuthor = null;
            if (enumAuthors.Count() == 0)
            {
                objModelAuthor = new ModelAuthor(this, this.Manager.AuthorServices.GetAuthor(objModelOnlineAuthor.Number));
                Authors.Add(objModelAuthor);
                FirePropertyChanged("Authors");
            }
            else
            {
                objModelAuthor = enumAuthors.First();
            }

            ViewModelLocation objViewParentReference = ServiceCache.GetLocationViewModel(Number);
            ViewModelAuthor objViewModelAuthor = null;
            if (enumViewAuthors.Count() == 0)
            {
                objViewModelAuthor = new ViewModelAuthor(objViewParentReference, objModelAuthor);
                AuthorsViewModel.Add(objViewModelAuthor);
                FirePropertyChanged("AuthorsViewModel");
            }
            else
            {
                objViewModelAuthor = enumViewAuthors.First();
            }

            objViewModelAuthor.IsExpanded = true;

            objModelAuthor.AddJustInstalledLibraries(objModelOnlineAuthor.JustInstalledLibraries);
        }
        #endregion
    }
    #endregion
}
