/*
 * Wraps one online search result graphic of a product, optionally paired with a 3D graphic, so a
 * view can show its size, thumbnail, favorite flag and insertion progress, and so a caller can get
 * the installed graphic. GetModelGraphic runs CheckLibrary, which either records where a matching
 * installed library lives or installs the library and waits for it. It then searches the local
 * cache for the product and graphic. Library install and graphic download progress are merged into
 * one 0–100 percent. Thumbnail and favorite state are fetched on background workers that raise
 * property notifications when they finish.
 */
using System;
using System.Linq;
using PELRIMEX.Common.Interface.Models.Metro;
using PELRIMEX.Common.Interface.DataSources;
using System.ComponentModel;
using PELRIMEX.Core.Entities;
using PELRIMEX.Common.Interface.DataSources.Online;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Core.Services;
using PELRIMEX.Common.Interface.PELRIMEXSearchLibraryService;
using PELRIMEX.Common.Interface.Properties;
using System.Windows;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using PELRIMEX.Warehouse.Client;
using System.ServiceModel;
using PELRIMEX.Core.Utils;


namespace PELRIMEX.Common.Interface.Models
{
    public class ModelOnlineProductGraphic : AModelAncestor
    {
        #region Attributes
        /// <summary>
        /// Source of Author, Library, PartNumber, Description and ProductDisplay; those properties
        /// read it directly.
        /// </summary>
        private ModelOnlineProduct _objProduct;
        /// <summary>
        /// Set only by GetModelGraphic after a successful lookup; its PropertyChanged drives
        /// SetGraphicDownloadProgress.
        /// </summary>
        private AModelProductGraphic _objModelGraphic;
        private PELRIMEX.Common.Interface.PELRIMEXSearchLibraryService.ContentCommunityGraphic _objGraphic;
        /// <summary>
        /// Non-null marks a DWG 2D/3D pair: the thumbnail then uses this graphic's filename, and
        /// GetModelGraphic returns the 3D part.
        /// </summary>
        private PELRIMEX.Common.Interface.PELRIMEXSearchLibraryService.ContentCommunityGraphic _objGraphic3D;
        /// <summary>
        /// Sum of both graphics' sizes, e.g. a 1000-byte 2D and a 3000-byte 3D graphic give 4000.
        /// </summary>
        private long _iFileSize;
        private Boolean _bIsFavorite;

        // thumbnail
        private Boolean _bThumbnailLoaded;
        /// <summary>
        /// Stays null after an error or an empty result, so HasThumbnail then reports false.
        /// </summary>
        private Byte[] _arrThumbData;

        // metadata states of the source to insert from
        private String _sLocationToInsertFrom;
        /// <summary>
        /// Filled by CheckLibrary or InstallLibrary; SetIsFavorite treats a null
        /// _sLibraryToInsertFrom as not filled yet.
        /// </summary>
        private String _sAuthorToInsertFrom;
        private String _sLibraryToInsertFrom;
        /// <summary>
        /// When true, library install takes the first half of the combined percent and graphic
        /// download the second half.
        /// </summary>
        private Boolean _bShouldConsiderLibraryInstall;
        /// <summary>
        /// Held as one delegate instance so the removal in InstallLibrary detaches exactly what was
        /// attached.
        /// </summary>
        private PropertyChangedEventHandler _evtLibraryPropertyChanged;

        // progress info
        private int _iGraphicDownloadPercent;
        private ProductDownloader.Phase _enumGraphicDownloadPhase;
        private String _sCurrentStatus;
        #endregion

        #region Constructors

        public ModelOnlineProductGraphic(ModelOnlineProduct objProduct, PELRIMEX.Common.Interface.PELRIMEXSearchLibraryService.ContentCommunityGraphic objGraphic)
        {
            _objProduct = objProduct;
            _objGraphic = objGraphic;
            _objGraphic3D = null;
            // Both constructors assign the graphics first because the file size is summed from
            // them and the favorite lookup reads _objProduct.
            InitializeAttributes();
        }

        public ModelOnlineProductGraphic(ModelOnlineProduct objProduct, PELRIMEX.Common.Interface.PELRIMEXSearchLibraryService.ContentCommunityGraphic objGraphic, PELRIMEX.Common.Interface.PELRIMEXSearchLibraryService.ContentCommunityGraphic objGraphic3D)
        {
            _objProduct = objProduct;
            _objGraphic = objGraphic;
            _objGraphic3D = objGraphic3D;
            InitializeAttributes();
        }

        private void InitializeAttributes()
        {
            _objModelGraphic = null;

            _bThumbnailLoaded = false;

            _bShouldConsiderLibraryInstall = true;

            _iGraphicDownloadPercent = 0;
            _enumGraphicDownloadPhase = ProductDownloader.Phase.None;
            _sCurrentStatus = String.Empty;

            _evtLibraryPropertyChanged = Library_PropertyChanged;

            _iFileSize = 0;
            if (_objGraphic != null) _iFileSize += _objGraphic.FileSize;
            if (_objGraphic3D != null) _iFileSize += _objGraphic3D.FileSize;

            // Starts the favorite lookup at construction; the worker reads Author, Library and
            // PartNumber through _objProduct.
            LoadIsFavoriteAsync();
        }

        private void Library_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the install progress property is forwarded; other property names are ignored.
            if (e.PropertyName.Equals("LibraryInstallProgress", StringComparison.InvariantCultureIgnoreCase))
                SetLibrayInstallProgress(Library.LibraryInstallProgress);
        }

        private void ModelGraphic_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("GraphicDownloadPercent", StringComparison.InvariantCultureIgnoreCase))
                SetGraphicDownloadProgress(_objModelGraphic.GraphicDownloadPercent);
        }

        private void SetLibrayInstallProgress(int iPercent)
        {
            _enumGraphicDownloadPhase = ProductDownloader.Phase.Downloading;
            // Maps library install onto 0–50, e.g. 60% installed gives 30, while the status text
            // shows the raw 60.
            _iGraphicDownloadPercent = iPercent / 2;
            _sCurrentStatus = String.Format (Resources.ModelOnlineProduct_InstallingLibrary, iPercent);
            
            FirePropertyChanged("GraphicDownloadPercent");
            FirePropertyChanged("GraphicDownloadPhase");
            FirePropertyChanged("CurrentStatus");
        }

        private void SetGraphicDownloadProgress(int iPercent)
        {
            _enumGraphicDownloadPhase = ProductDownloader.Phase.Downloading;

            // E.g. a 40% download gives 70 when the library was installed in this run, and 40 when
            // it already existed.
            if (_bShouldConsiderLibraryInstall)
                _iGraphicDownloadPercent = 50 + (iPercent / 2);
            else _iGraphicDownloadPercent = iPercent;

            _sCurrentStatus = String.Format(Resources.ModelOnlineProduct_DownloadingGraphic, iPercent);

            FirePropertyChanged("GraphicDownloadPercent");
            FirePropertyChanged("GraphicDownloadPhase");
            FirePropertyChanged("CurrentStatus");
        }

        /// <summary>
        /// Reached only at the end of a successful GetModelGraphic; failed lookups leave the last
        /// progress values as they were.
        /// </summary>
        private void ReportGraphicInstallFinished()
        {
            _enumGraphicDownloadPhase = ProductDownloader.Phase.Done;
            _iGraphicDownloadPercent = 100;
            _sCurrentStatus = Resources.ModelOnlineProduct_Done;

            FirePropertyChanged("GraphicDownloadPercent");
            FirePropertyChanged("GraphicDownloadPhase");
            FirePropertyChanged("CurrentStatus");
        }

        /// <summary>
        /// Fills the three insert-from fields either from an installed library or from a fresh
        /// install.
        /// </summary>
        private void CheckLibrary()
        {
            // Search the library in all locations.
            // Possibly library update is available.
            ILIBRARY objLibrary = ServiceCache.SearchLibraryInAllLocations(Library.Number);

            // Not found, install
            if (objLibrary == null)
            {
                InstallLibrary();
                return;
            }

            // Found a version that is different from the one required.
            if (!objLibrary.Version.Equals(Library.Version, StringComparison.InvariantCultureIgnoreCase))
            {
                InstallLibrary();
                return;
            }

            // Installed the require library version, update metadata states
            _bShouldConsiderLibraryInstall = false;
            _sLocationToInsertFrom = objLibrary.Location.Number;
            _sAuthorToInsertFrom = objLibrary.Author.Number;
            _sLibraryToInsertFrom = objLibrary.Number;
        }

        private void InstallLibrary()
        {
            // Subscribed before Install so its progress events are caught, and removed only after
            // WaitForInstall returns.
            Library.PropertyChanged += _evtLibraryPropertyChanged;
            _bShouldConsiderLibraryInstall = true;
            Library.Install();
            Library.WaitForInstall();
            Library.PropertyChanged -= _evtLibraryPropertyChanged;

            // After an install, the product is looked up in the main location under the online
            // author and library numbers.
            _sLocationToInsertFrom = ServiceCache.MainLocation.Number;
            _sAuthorToInsertFrom = Author.Number;
            _sLibraryToInsertFrom = Library.Number;
        }

        private void LoadThumbnailAsync()
        {
            BackgroundWorker objThumbLoader = new BackgroundWorker();
            objThumbLoader.DoWork += objThumbLoader_DoWork;
            objThumbLoader.RunWorkerCompleted += objThumbLoader_RunWorkerCompleted;

            // A 2D/3D pair takes its thumbnail from the 3D filename; the cloud server address is
            // read from the registry with a default, and its trailing slash is trimmed before the
            // public path is appended.
            if (!IsDWG2D3D)
                objThumbLoader.RunWorkerAsync (ProductServices.GetOnlineThumbFullPath(Author.Number, Library.Number, Filename, ServiceRegistryCommon.GetServerAddress(ServiceRegistryCommon.CONST_S_CLOUD_HTTP_SERVER_REG_KEY, "http://cloud.example").TrimEnd('/') + "/ContentCommunityPublic/"));
            else
                objThumbLoader.RunWorkerAsync(ProductServices.GetOnlineThumbFullPath(Author.Number, Library.Number, _objGraphic3D.Filename, ServiceRegistryCommon.GetServerAddress(ServiceRegistryCommon.CONST_S_CLOUD_HTTP_SERVER_REG_KEY, "http://cloud.example").TrimEnd('/') + "/ContentCommunityPublic/"));
        }

        void objThumbLoader_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread; the argument is read as a Uri and the raw downloaded
            // bytes become the result.
            e.Result = ServiceWeb.GetDataFromURI (e.Argument as Uri);
        }

        void objThumbLoader_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Handlers are detached so the finished worker keeps no reference to this model.
            BackgroundWorker objThumbLoader = sender as BackgroundWorker;
            objThumbLoader.DoWork -= objThumbLoader_DoWork;
            objThumbLoader.RunWorkerCompleted -= objThumbLoader_RunWorkerCompleted;

            _bThumbnailLoaded = true;     // mark as loaded if even an error happen (to avoid future reloading attempt)

            // On an error or a null result no notification is raised and the thumbnail stays empty
            // for good.
            if (e.Error == null)
            {
                if (e.Result != null)
                {
                    _arrThumbData = (Byte[]) e.Result;
                    FirePropertyChanged("HasThumbnail");
                    FirePropertyChanged("Thumbnail");
                }
            }
        }
        #endregion

        #region Public Methods

        // Returns the graphic from the installed product
        // If it not exists, installs the required library. If still not exists, reports an error and returns null.
        public AModelProductGraphic GetModelGraphic()
        {
            // Install library and refresh metadata
            CheckLibrary();

            // Search the product
            ModelProduct objModelProduct = ServiceCache.SearchProduct(_sLocationToInsertFrom, _sAuthorToInsertFrom, _sLibraryToInsertFrom, PartNumber);

            // Even after CheckLibrary may have installed the library, a missing product is logged,
            // reported in a modal message box, and null is returned.
            if (objModelProduct == null)
            {
                ServiceLogger.LogMessage(String.Format("***ERROR Trying to insert product {0} from online search. It was supposed to be in the location number {1}, library number {2}.", PartNumber, _sLocationToInsertFrom, _sLibraryToInsertFrom));
                MessageBox.Show(String.Format(Resources.ModelOnlineProduct_ProductNotFoundError, PartNumber, Library.Name), Resources.ModelOnlineProduct_ProductNotFoundErrorTitle, MessageBoxButton.OK, MessageBoxImage.Hand);
                return null;
            }

            // Returning only 3D part of 2D/3D product graphics
            if (IsDWG2D3D)
                _objModelGraphic = objModelProduct.GetDWG2D3DGraphic();
            else
                _objModelGraphic = objModelProduct.GetGraphicByFilename(Filename);

            // Same handling when the product exists but the expected graphic does not.
            if (_objModelGraphic == null)
            {
                ServiceLogger.LogMessage(String.Format("***ERROR Trying to insert product graphic {0} - {1} from online search. It was supposed to be in the location number {2}, library number {3}.", PartNumber, Filename, _sLocationToInsertFrom, _sLibraryToInsertFrom));
                MessageBox.Show(String.Format(Resources.ModelOnlineProduct_ProductNotFoundError, PartNumber, Library.Name), Resources.ModelOnlineProduct_ProductNotFoundErrorTitle, MessageBoxButton.OK, MessageBoxImage.Hand);
                return null;
            }

            // Attached so later download progress of this graphic feeds the combined percent and
            // status.
            _objModelGraphic.PropertyChanged += ModelGraphic_PropertyChanged;
            _objModelGraphic.CheckGraphicFilename();    // update graphic filename if the searched one was a "-CANCELED" version

            // Log download count for stats
            _objModelGraphic.TryLoggingContentUseAsync("OLDINSERT");

            // Report install finished
            ReportGraphicInstallFinished();

            // The same instance stays cached in _objModelGraphic.
            return _objModelGraphic;
        }


        #endregion

        #region Properties

        /// <summary>
        /// This and the next four properties forward to the wrapped product.
        /// </summary>
        public ModelOnlineAuthor Author
        {
            get { return _objProduct.Author; }
        }

        public ModelOnlineLibrary Library
        {
            get { return _objProduct.Library; }
        }

        public String PartNumber
        {
            get { return _objProduct.PartNumber; }
        }

        public String Description
        {
            get { return _objProduct.Description; }
        }

        public String ProductDisplay
        {
            get { return _objProduct.ProductDisplay; }
        }

        public Boolean IsDWG2D3D
        {
            get { return _objGraphic3D != null; }
        }

        /// <summary>
        /// Always true, so the guard in SetIsFavorite never returns early.
        /// </summary>
        public Boolean IsProduct
        {
            get { return true;  }
        }

        /// <summary>
        /// Always the first graphic's filename, even for a 2D/3D pair.
        /// </summary>
        public String Filename
        {
            get { return _objGraphic.Filename; }
        }

        public String GraphicType
        {
            // E.g. "part.dwg" gives "DWG": the extension without its dot, upper-cased.
            get { return System.IO.Path.GetExtension(Filename).Substring(1).ToUpper();  }
        }

        public String FilesizeFormatted
        {
            get { return BytesFormatter.FormatBytes(_iFileSize);  }
        }

        public Boolean HasThumbnail
        {
            get
            {
                // The first read starts a background load and returns false; the HasThumbnail
                // notification on completion prompts a re-read.
                if (!_bThumbnailLoaded)
                    LoadThumbnailAsync();

                return _arrThumbData != null;
            }
        }

        public Byte[] Thumbnail
        {
            get
            {
                if (!_bThumbnailLoaded)
                    LoadThumbnailAsync();

                return _arrThumbData;
            }
        }

        public int GraphicDownloadPercent
        {
            get { return _iGraphicDownloadPercent; }
        }

        public ProductDownloader.Phase GraphicDownloadPhase
        {
            get { return _enumGraphicDownloadPhase; }
        }

        public String CurrentStatus
        {
            get { return _sCurrentStatus; }
        }
        #endregion

        #region Is Favorite Property

        public Boolean IsFavorite
        {
            get { return _bIsFavorite; }
            set
            {
                // Setting the current value does nothing; any change is persisted through
                // SetIsFavorite.
                if (_bIsFavorite == value)
                    return;
                SetIsFavorite(value);
            }
        }

        private void LoadIsFavoriteAsync()
        {
            BackgroundWorker objWorker = new BackgroundWorker();
            objWorker.DoWork += objWorker_DoWork;
            objWorker.RunWorkerCompleted += objWorker_RunWorkerCompleted;
            objWorker.RunWorkerAsync();
        }

        private void objWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            var info = OnlineDataServices.GetItemInfo (Author.Number, Library.Number, PartNumber);
            // Only the first created item is used; the flag is written from the worker thread, and
            // the notification follows on completion.
            IMetroItem item = OnlineDataServices.CreateItems(new PELRIMEX.Common.Interface.MetroContentService.MainItem[]{info})[0];   
            _bIsFavorite = item.IsFavorite;
        }

        private void objWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            BackgroundWorker objWorker = (sender as BackgroundWorker);
            if (objWorker != null)
            {
                objWorker.DoWork -= objWorker_DoWork;
                objWorker.RunWorkerCompleted -= objWorker_RunWorkerCompleted;
            }

            // Raised whether or not the lookup succeeded.
            FirePropertyChanged("IsFavorite");
        }

        /// <summary>
        /// Relies on the insert-from fields; when GetModelGraphic has not filled them yet they are
        /// filled here through CheckLibrary before the product is searched.
        /// </summary>
        private void SetIsFavorite(bool bValue)
        {
            if (!IsProduct)
                return;

            if (_sLibraryToInsertFrom == null)
                CheckLibrary();

            // The found product is wrapped as a Metro item and its favorite state toggled before
            // the local flag is updated.
            var modelProductTypical = ServiceCache.SearchProduct(_sLocationToInsertFrom, _sAuthorToInsertFrom, _sLibraryToInsertFrom, PartNumber);
            var item = MetroDataManager.Current.CreateItem(modelProductTypical);
            MetroDataManager.Current.ToogleFavorite(item, bValue);
            _bIsFavorite = bValue;

            FirePropertyChanged("IsFavorite");
        }

        #endregion
    }
}
