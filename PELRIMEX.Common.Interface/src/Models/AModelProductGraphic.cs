/*
 * Provides the shared view-model behaviour for one graphic of a product or typical: relaying owner
 * properties, recording selection, resolving product families, and above all getting a thumbnail
 * and full graphic files while reporting progress through property-change notifications. A
 * thumbnail is produced on a BackgroundWorker that tries sources in order: the cache, the
 * product's first generic image, an up-to-date thumb file, a thumbnail built from a local source
 * graphic, and finally a download. Downloads for the same thumb path are shared across instances
 * through a static map guarded by a static lock. One instance hands the downloader to the services
 * and the others poll until it ends. Full graphic files are fetched synchronously under the same
 * lock, and subclasses supply the associated graphic and the file details.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.Windows;
using PELRIMEX.Common.Interface.Classes;
using PELRIMEX.Common.Interface.DataSources;
using PELRIMEX.Common.Interface.Models.Metro;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Services;
using PELRIMEX.Core.Utils.IOLongPaths;
using PELRIMEX.IO.File.Data;
using System.Windows.Forms;

namespace PELRIMEX.Common.Interface.Models
{
    public abstract class AModelProductGraphic : AModelAncestor
    {
        #region Statics

        /// <summary>
        /// Shared by every instance and keyed by the thumb's full path, compared without regard to
        /// case, so two graphics that resolve to the same path share one downloader.
        /// </summary>
        private static Dictionary<string, ProductThumbDownloader> _mapProductThumbDownloaders = new Dictionary<string, ProductThumbDownloader>(StringComparer.InvariantCultureIgnoreCase);
        /// <summary>
        /// Static lock that serialises access to the downloader map and, in
        /// LoadFullFilenameForGraphics, whole graphic downloads across all instances.
        /// </summary>
        private static object _objDownloadLocker = new object();

        /// <summary>
        /// The owner location's product services map the graphic to its thumb file path, and that
        /// path is the map key.
        /// </summary>
        private static string GetProductThumbDownloaderKey(ModelProduct objProduct, IPRODUCT_GRAPHIC objProductGraphic)
        {
            return objProduct.Location.Manager.ProductServices.GetGraphicThumbFullPath(objProductGraphic);
        }

        /// <summary>
        /// True only when the key is present and its value is non-null. The dictionary is not
        /// locked here, and every call made from this class happens while _objDownloadLocker is
        /// held.
        /// </summary>
        public static bool HasProductThumbDownloader(ModelProduct objProduct, IPRODUCT_GRAPHIC objProductGraphic)
        {
            string sKey = GetProductThumbDownloaderKey(objProduct, objProductGraphic);
            return _mapProductThumbDownloaders.ContainsKey(sKey) && (_mapProductThumbDownloaders[sKey] != null);
        }

        /// <summary>
        /// Returns null instead of throwing when no live downloader is registered; the key is
        /// computed a second time after the check.
        /// </summary>
        public static ProductThumbDownloader GetProductThumbDownloader(ModelProduct objProduct, IPRODUCT_GRAPHIC objProductGraphic)
        {
            if (!HasProductThumbDownloader(objProduct, objProductGraphic))
            {
                return null;
            }

            string sKey = GetProductThumbDownloaderKey(objProduct, objProductGraphic);
            return _mapProductThumbDownloaders[sKey];
        }

        /// <summary>
        /// Adds or replaces the entry for the graphic's thumb path. A null downloader leaves a key
        /// that HasProductThumbDownloader still reports as absent.
        /// </summary>
        public static void UpdateProductThumbDownloader(ModelProduct objProduct, IPRODUCT_GRAPHIC objProductGraphic, ProductThumbDownloader objDownloader)
        {
            string sKey = GetProductThumbDownloaderKey(objProduct, objProductGraphic);
            _mapProductThumbDownloaders[sKey] = objDownloader;
        }

        /// <summary>
        /// Removing the entry lets the next request create a fresh downloader, and it ends the wait
        /// of any worker polling for this path.
        /// </summary>
        public static void ClearProductThumbDownloader(ModelProduct objProduct, IPRODUCT_GRAPHIC objProductGraphic)
        {
            if (!HasProductThumbDownloader(objProduct, objProductGraphic))
            {
                return;
            }

            string sKey = GetProductThumbDownloaderKey(objProduct, objProductGraphic);
            _mapProductThumbDownloaders[sKey] = null;
            _mapProductThumbDownloaders.Remove(sKey);
        }

        #endregion Statics

        #region Constants

        private const string CONST_S_STARTING = "Starting download...";

        /// <summary>
        /// The {0} in each format receives a percentage; for example, 40 gives "Thumbnail: 40%
        /// downloaded".
        /// </summary>
        private const string CONST_S_THUMBDOWNLOAD_STATUS = "Thumbnail: {0}% downloaded";
        private const string CONST_S_THUMBDECOMPRESS_STATUS = "Thumbnail: {0}% decompressed";

        private const string CONST_S_GRAPHICDOWNLOAD_STATUS = "Graphic: {0}% downloaded";
        private const string CONST_S_GRAPHICDECOMPRESS_STATUS = "Graphic: {0}% decompressed";

        private const string CONST_S_DONE = "Done";

        #endregion Constants

        #region Members

        protected ModelProduct _objProductOwner = null;

        protected bool _bIsSelected = false;

        /// <summary>
        /// Null means the thumbnail has not been looked for yet, and CheckThumbnail starts a load
        /// only in that state.
        /// </summary>
        protected bool? _bHasThumbnail = null;
        /// <summary>
        /// Written on the worker thread and by the downloader's finish handler, and read by
        /// bindings through Thumbnail.
        /// </summary>
        protected byte[] _arrThumbnail = null;
        /// <summary>
        /// Non-null while a thumbnail load runs, which stops LoadThumbnailAsync from starting a
        /// second one; it is cleared on completion.
        /// </summary>
        private BackgroundWorker _objDownloadThumbnailWorker = null;
        private int _iThumbnailDownloadPercent = 0;
        private string _sThumbnailDownloadStatus = null;
        protected ProductThumbDownloader.Phase _enumThumbnailDownloadPhase = ProductThumbDownloader.Phase.None;
        protected string _sGraphicFileName = null;
        private int _iGraphicDownloadPercent = 0;
        private string _sGraphicDownloadStatus = null;
        protected ProductDownloader.Phase _enumGraphicDownloadPhase = ProductDownloader.Phase.None;
        /// <summary>
        /// Shared downloader this instance listens to. DoWork's wait loop keeps running until
        /// ClearDownloader sets it to null.
        /// </summary>
        private ProductThumbDownloader _objDownloader = null;
        /// <summary>
        /// Kept so ClearDownloader can rebuild the map key after the download ends.
        /// </summary>
        private IPRODUCT_GRAPHIC _objDownloaderGraphic = null;

        #endregion Members

        #region Constructors

        /// <summary>
        /// Subscribes to the owner so that IsFavorite changes on the product are relayed to
        /// bindings on this graphic.
        /// </summary>
        public AModelProductGraphic(ModelProduct objProductOwner) : base()
        {
            _objProductOwner = objProductOwner;
            _objProductOwner.PropertyChanged += new PropertyChangedEventHandler(objProductOwner_PropertyChanged);

            InitializeAttributes();
        }

        private void InitializeAttributes()
        {
            _bIsSelected = false;

            _bHasThumbnail = null;
            _arrThumbnail = null;
            _enumThumbnailDownloadPhase = ProductThumbDownloader.Phase.None;
            _sGraphicFileName = null;
            _enumGraphicDownloadPhase = ProductDownloader.Phase.None;
        }

        private void objProductOwner_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The owner's property name is compared without regard to case, and no other owner
            // property is relayed.
            if (e.PropertyName.Equals("IsFavorite", StringComparison.InvariantCultureIgnoreCase))
            {
                FirePropertyChanged("IsFavorite");
            }
        }

        #endregion Constructors

        #region Properties

        public ModelProduct ProductOwner { get { return _objProductOwner; } }

        public bool IsProduct { get { return ProductOwner.IsProduct; } }

        public bool IsTypical { get { return ProductOwner.IsTypical; } }

        public string PartNumber { get { return _objProductOwner.PartNumber; } }

        public string Description { get { return _objProductOwner.Description; } }

        public IAUTHOR Author { get { return _objProductOwner.Author; } }

        public ILIBRARY Library { get { return _objProductOwner.Library; } }

        public abstract bool Is3D { get; }

        public bool IsSelected
        {
            get { return _bIsSelected; }
            // SetIsSelected runs only on an actual change, so repeated sets raise no notification
            // and write no registry values.
            set { if (_bIsSelected != value) { SetIsSelected(value); } }
        }

        public bool IsFavorite
        {
            get { return _objProductOwner.IsFavorite; }
            set { _objProductOwner.IsFavorite = value; }
        }

        public string FilenameDisplay
        {
            get { return GetFilenameDisplay(); }
        }

        public long Filesize
        {
            get { return GetFileSize(); }
        }

        public string FilesizeFormatted
        {
            get { return BytesFormatter.FormatBytes(Filesize); }
        }

        public DateTime FiledateUTC
        {
            get { return GetFileDateUTC(); }
        }

        public string GraphicType
        {
            get { return GetGraphicType(); }
        }

        /// <summary>
        /// Reading this getter can start a background thumbnail load; see CheckThumbnail.
        /// </summary>
        public bool HasThumbnail
        {
            get { return CheckThumbnail(); }
        }

        public byte[] Thumbnail
        {
            get { return _arrThumbnail; }
        }

        public int ThumbnailDownloadPercent
        {
            get { return _iThumbnailDownloadPercent; }
        }

        public string ThumbnailDownloadStatus
        {
            get { return _sThumbnailDownloadStatus; }
        }

        public ProductThumbDownloader.Phase ThumbnailDownloadPhase
        {
            get { return _enumThumbnailDownloadPhase; }
        }

        public int GraphicDownloadPercent
        {
            get { return _iGraphicDownloadPercent; }
        }

        public string GraphicDownloadStatus
        {
            get { return _sGraphicDownloadStatus; }
        }

        public ProductDownloader.Phase GraphicDownloadPhase
        {
            get { return _enumGraphicDownloadPhase; }
        }

        #endregion Properties

        #region Setters

        /// <summary>
        /// Deselection only notifies. Selection also records the owner's location, author, library,
        /// classification and part number, plus the display filename, as the last selection.
        /// </summary>
        private void SetIsSelected(bool bValue)
        {
            _bIsSelected = bValue;
            FirePropertyChanged("IsSelected");

            // Update Registry Settings
            if (!bValue) { return; }
            ServiceRegistryCommon.SetLastSelectedLocation(_objProductOwner.Location.Number);
            ServiceRegistryCommon.SetLastSelectedAuthor(_objProductOwner.Author.Number);
            ServiceRegistryCommon.SetLastSelectedLibrary(_objProductOwner.Library.Number);
            ServiceRegistryCommon.SetLastSelectedProductClassification(_objProductOwner.ModelClassification.Number);
            ServiceRegistryCommon.SetLastSelectedProductPartNumber(PartNumber);
            ServiceRegistryCommon.SetLastSelectedProductGraphic(FilenameDisplay);
        }

        #endregion Setters

        #region Product Family

        public IPRODUCT_FAMILY GetProductFamily()
        {
            return _objProductOwner.Location.Manager.ProductServices.GetFamilyByProdPartNumber(Library, _objProductOwner.Product);
        }

        /// <summary>
        /// With no family the list holds only the owner's product. Otherwise each part number in
        /// the family is looked up in the owner's library and unresolved ones are skipped, so the
        /// list can come back empty.
        /// </summary>
        public List<IPRODUCT> GetAllProductsSharingThisFamily()
        {
            List<IPRODUCT> lstProducts = new List<IPRODUCT>();

            IPRODUCT_FAMILY objFamily = GetProductFamily();
            if (objFamily == null)
            {
                lstProducts.Add(_objProductOwner.Product);
                return lstProducts;
            }

            ILIBRARY objLibrary = _objProductOwner.Library;
            ProductServices objProductServices = _objProductOwner.Location.Manager.ProductServices;
            foreach (string sProductPartNumber in objFamily.GetProducts())
            {
                IPRODUCT objProduct = objProductServices.GetProduct(sProductPartNumber, objLibrary);
                if (objProduct == null) { continue; }
                lstProducts.Add(objProduct);
            }

            return lstProducts;
        }

        #endregion Product Family

        #region Category Checking

        protected abstract bool DoCheckGraphicFilename();

        public bool CheckGraphicFilename()
        {
            return DoCheckGraphicFilename();
        }

        #endregion Category Checking

        #region Cloud DBS Update

        public void TryLoggingContentUseAsync(string sSourceIdentifier)
        {
            // Typicals are never logged. The item is built on the calling thread and the insert is
            // queued in the background; a failure is logged with the item's text, and the end
            // action does nothing.
            if (IsTypical) { return; }
            IMetroItem objItem = MetroItemFactory.CreateItem(ProductOwner);

            Action objActionBegin = () =>
            {
                PELRIMEX.Common.Interface.DataSources.MetroDataManager.Current.LogItemInsert(objItem, sSourceIdentifier);
            };

            Action objActionEnd = () =>
            {
                // Nothing to do...
            };

            Action<Exception> objActionError = (excError) =>
                {
                    ServiceLogger.LogMessage(
                        "Error while logging insert of item: " + objItem.ToString());
                    ServiceLogger.LogError(excError);
                };
            
            ThreadUtils.QueueAndInBackground(objActionBegin, objActionEnd, objActionError);
        }

        #endregion Cloud DBS Update

        #region Single Thumbnail Downloads

        /// <summary>
        /// Starts from the owner's conversion and overrides Is3D with this graphic's own value, so
        /// the result describes this graphic rather than the product.
        /// </summary>
        public PELRIMEXProduct ToPELRIMEXProduct()
        {
            PELRIMEXProduct objPELRIMEXProduct = _objProductOwner.ToPELRIMEXProduct();
            objPELRIMEXProduct.Is3D = Is3D;
            return objPELRIMEXProduct;
        }

        /// <summary>
        /// LoadThumbnailAsync sets _bHasThumbnail to false before it returns, so the first call
        /// normally answers false. The real answer arrives with the HasThumbnail notification
        /// raised when the worker completes.
        /// </summary>
        public bool CheckThumbnail()
        {
            if (!_bHasThumbnail.HasValue)
            {
                LoadThumbnailAsync();
            }

            return _bHasThumbnail.Value;
        }

        /// <summary>
        /// Replaces the in-memory bytes and notifies. The bytes are also written over the thumb
        /// file only for a product with an associated graphic, so a typical keeps the change in
        /// memory. Write errors are not caught.
        /// </summary>
        public void UpdateThumbnail(byte[] arrThumbnail)
        {
            _arrThumbnail = arrThumbnail;
            FirePropertyChanged("Thumbnail");

            if (!IsProduct) { return; }
            IPRODUCT_GRAPHIC objGraphic = GetAssociatedGraphic();
            if (objGraphic == null) { return; }
            string sThumbnailSavePath = _objProductOwner.Location.Manager.ProductServices.GetGraphicThumbFullPath(objGraphic);
            UpdateBytes(sThumbnailSavePath, _arrThumbnail);
        }

        /// <summary>
        /// _bHasThumbnail is set to false even when a load is already running, which stops
        /// CheckThumbnail from starting another one. Phase, percent and status are reset and
        /// announced before the worker starts, so bindings show the starting text at once.
        /// </summary>
        public void LoadThumbnailAsync()
        {
            _bHasThumbnail = false;

            if (_objDownloadThumbnailWorker != null)
            {
                return;
            }

            _objDownloadThumbnailWorker = new BackgroundWorker();
            _objDownloadThumbnailWorker.WorkerReportsProgress = true;
            _objDownloadThumbnailWorker.DoWork += new DoWorkEventHandler(objDownloadThumbnailWorker_DoWork);
            _objDownloadThumbnailWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(objDownloadThumbnailWorker_RunWorkerCompleted);
            _objDownloadThumbnailWorker.ProgressChanged += new ProgressChangedEventHandler(objDownloadThumbnailWorker_ProgressChanged);

            _enumThumbnailDownloadPhase = ProductThumbDownloader.Phase.Starting;
            _iThumbnailDownloadPercent = 0;
            _sThumbnailDownloadStatus = CONST_S_STARTING;
            FirePropertyChanged("ThumbnailDownloadPhase");
            FirePropertyChanged("ThumbnailDownloadPercent");
            FirePropertyChanged("ThumbnailDownloadStatus");

            _objDownloadThumbnailWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on a pool thread and stops at the first source that yields bytes. The finally block
        /// then marks the thumbnail present and, for products, caches it, so a null or empty result
        /// leaves HasThumbnail false.
        /// </summary>
        private void objDownloadThumbnailWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            _arrThumbnail = null;
            _bHasThumbnail = false;

            try
            {
                if (IsProduct)
                {
                    // A cached thumbnail for the product ends the search before any file is read.
                    if (ServiceCache.HasDefaultThumbnail(ProductOwner.Product))
                    {
                        _arrThumbnail = ServiceCache.GetDefaultThumbnail(ProductOwner.Product);
                        return;
                    }

                    string sImagePath, sFullImagePath;
                    // A. Default Product Images
                    if (ProductOwner.Images.Count > 0)
                    {
                        // Only the product's first generic image is tried. If it can't be read or
                        // is empty, the search moves on to the graphics.
                        sImagePath = ProductOwner.Product.Images[0];
                        sFullImagePath = ProductServices.GetGenericImageFullPath(_objProductOwner.Library, sImagePath);
                        if (!string.IsNullOrEmpty(sFullImagePath))
                        {
                            _arrThumbnail = ReadAllBytes(sFullImagePath);
                            if (_arrThumbnail != null && _arrThumbnail.Length > 0) { return; }
                        }
                    }

                    // B. Parse Thumbnail
                    IPRODUCT_GRAPHIC objGraphic = null;
                    // The first graphic type present wins, in the order RFA, SKP 3D, SKP 2D, DWG
                    // 3D, DWG 2D, RVT. With none of them there is no thumbnail.
                    if (_objProductOwner.HasGraphicRFA)
                    {
                        objGraphic = _objProductOwner.GraphicRFA.GetAssociatedGraphic();
                    }
                    else if (_objProductOwner.HasGraphicSKP3D)
                    {
                        objGraphic = _objProductOwner.GraphicSKP3D.GetAssociatedGraphic();
                    }
                    else if (_objProductOwner.HasGraphicSKP2D)
                    {
                        objGraphic = _objProductOwner.GraphicSKP2D.GetAssociatedGraphic();
                    }
                    else if (_objProductOwner.HasGraphicDWG3D)
                    {
                        objGraphic = _objProductOwner.GraphicDWG3D.GetAssociatedGraphic();
                    }
                    else if (_objProductOwner.HasGraphicDWG2D)
                    {
                        objGraphic = _objProductOwner.GraphicDWG2D.GetAssociatedGraphic();
                    }
                    else if (_objProductOwner.HasGraphicRVT)
                    {
                        objGraphic = _objProductOwner.GraphicRVT.GetAssociatedGraphic();
                    }

                    if (objGraphic == null) { return; }

                    // A stored thumb file that the services report as current is read directly. If
                    // that read fails, the result stays null and no download is tried.
                    if (_objProductOwner.Location.Manager.ProductServices.IsGraphicThumbUpToDate(objGraphic))
                    {
                        string sGraphicThumbnailSavePath = _objProductOwner.Location.Manager.ProductServices.GetGraphicThumbFullPath(objGraphic);
                        _arrThumbnail = ReadAllBytes(sGraphicThumbnailSavePath);
                        return;
                    }

                    // Otherwise a thumbnail is built from the source graphic, if that file is in
                    // the current location's library graphics folder, and saved through
                    // SetGraphicThumbnail.
                    string sLibraryGraphicsFolder = ServiceManager.GetCurrentLocationLibraryGraphicsPath(_objProductOwner.Library);
                    string sSourceGraphicFilepath = ZlpPathHelper.Combine(sLibraryGraphicsFolder, objGraphic.Filename);

                    if (ZlpIOHelper.FileExists(sSourceGraphicFilepath))
                    {
                        _arrThumbnail = ThumbnailCreator.GetThumbnail(sSourceGraphicFilepath);
                        if (_arrThumbnail != null && _arrThumbnail.Length > 0)
                        {
                            _objProductOwner.Location.Manager.ProductServices.SetGraphicThumbnail(objGraphic, _arrThumbnail);
                            return;
                        }
                    }

                    // Neither local route produced bytes, so the code falls back to a download
                    // shared with any other instance asking for the same thumb path.
                    _objDownloader = null;
                    _objDownloaderGraphic = objGraphic;

                    // We need to lock so we don't create two downloaders for the same thumbnail at the same time, which leads to a crash!!
                    bool bIsDownloaderCreator = false;
                    lock (_objDownloadLocker)
                    {
                        if (HasProductThumbDownloader(_objProductOwner, objGraphic))
                        {
                            _objDownloader = GetProductThumbDownloader(_objProductOwner, objGraphic);
                        }
                        else
                        {
                            // This instance registers the new downloader and becomes the only one
                            // that hands it to the services below.
                            _objDownloader = new ProductThumbDownloader(objGraphic);
                            UpdateProductThumbDownloader(_objProductOwner, objGraphic, _objDownloader);
                            bIsDownloaderCreator = true;
                        }

                        // Creators and waiters both subscribe inside the lock, so a waiter only
                        // attaches while the downloader is still registered.
                        _objDownloader.OnDownloadProgressChanged += new ProgressChangedHandler<IPRODUCT_GRAPHIC>(objDownloader_OnDownloadProgressChanged);
                        _objDownloader.OnDownloadFailed += new ProgressFailedHandler<IPRODUCT_GRAPHIC>(objDownloader_OnDownloadFailed);
                        _objDownloader.OnDecompressProgressChanged += new ProgressChangedHandler<IPRODUCT_GRAPHIC>(objDownloader_OnDecompressProgressChanged);
                        _objDownloader.OnDecompressFailed += new ProgressFailedHandler<IPRODUCT_GRAPHIC>(objDownloader_OnDecompressFailed);
                        _objDownloader.OnDecompressFinished += new ProgressFinishedHandler<IPRODUCT_GRAPHIC>(objDownloader_OnDecompressFinished);
                    }
                    
                    if (bIsDownloaderCreator)
                    {
                        // Only the creator passes the downloader to this overload, and its return
                        // value is not used. The creator does not poll; its bytes are set by
                        // objDownloader_OnDecompressFinished.
                        _objProductOwner.Location.Manager.ProductServices.GetGraphicThumbFullPath(objGraphic, _objDownloader);
                    }
                    else
                    {
                        // Waiters poll every 10 ms. The loop ends when this instance's own finish
                        // or failure handler clears _objDownloader, or when the shared entry
                        // disappears.
                        while (_objDownloader != null)
                        {
                            System.Threading.Thread.Sleep(10);
                            // A finish raised just before this worker subscribed is not heard; the
                            // creator's handler then removes the shared entry, which ends the wait
                            // as well, and the bytes are read from the downloaded file below.
                            lock (_objDownloadLocker)
                            {
                                if (!HasProductThumbDownloader(_objProductOwner, objGraphic))
                                {
                                    break;
                                }
                            }
                        }
                        // If no handler supplied bytes, the thumb file at the graphic's path is
                        // read; if that file is absent, the result stays null.
                        if (_arrThumbnail == null || _arrThumbnail.Length == 0)
                        {
                            _arrThumbnail = ReadAllBytes(_objProductOwner.Location.Manager.ProductServices.GetGraphicThumbFullPath(objGraphic));
                        }
                    }
                }
                else if (IsTypical)
                {
                    // Typicals take their thumbnail from the typical record and never download.
                    _arrThumbnail = ProductOwner.Typical.Thumbnail.AsArray();
                }
            }
            finally
            {
                if ((_arrThumbnail != null) && (_arrThumbnail.Length > 0))
                {
                    _bHasThumbnail = true;
                    if (IsProduct) { ServiceCache.UpdateDefaultThumbnail(ProductOwner.Product, _arrThumbnail); }
                }
            }
        }

        /// <summary>
        /// Reads the downloader's target file, detaches every handler this instance added, and
        /// clears the shared entry. That clearing stops waiting workers from polling and lets the
        /// next request start a new download.
        /// </summary>
        private void objDownloader_OnDecompressFinished(IPRODUCT_GRAPHIC objItem)
        {
            // Should be out final image
            string sFilenameToLoad = _objDownloader.DownloadTargetFile;
            _arrThumbnail = ReadAllBytes(sFilenameToLoad);

            _objDownloader.OnDownloadProgressChanged -= new ProgressChangedHandler<IPRODUCT_GRAPHIC>(objDownloader_OnDownloadProgressChanged);
            _objDownloader.OnDownloadFailed -= new ProgressFailedHandler<IPRODUCT_GRAPHIC>(objDownloader_OnDownloadFailed);
            _objDownloader.OnDecompressProgressChanged -= new ProgressChangedHandler<IPRODUCT_GRAPHIC>(objDownloader_OnDecompressProgressChanged);
            _objDownloader.OnDecompressFailed -= new ProgressFailedHandler<IPRODUCT_GRAPHIC>(objDownloader_OnDecompressFailed);
            _objDownloader.OnDecompressFinished -= new ProgressFinishedHandler<IPRODUCT_GRAPHIC>(objDownloader_OnDecompressFinished);
            ClearDownloader();
        }

        /// <summary>
        /// Setting _objDownloader to null ends this instance's wait loop. The map entry is removed
        /// under the lock using the stored graphic, because the key is derived from it.
        /// </summary>
        private void ClearDownloader()
        {
            _objDownloader = null;
            lock (_objDownloadLocker)
            {
                ClearProductThumbDownloader(_objProductOwner, _objDownloaderGraphic);
            }
        }

        #region Pseudo IOHelper

        /// <summary>
        /// Returns null both for a missing file and for any read error, so callers treat a failed
        /// read the same as having no thumbnail.
        /// </summary>
        private static byte[] ReadAllBytes(string sFilepath)
        {
            try
            {
                if (ZlpIOHelper.FileExists(sFilepath))
                {
                    return File.ReadAllBytes(sFilepath);
                }

                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Overwrites any existing file, and exceptions reach the caller.
        /// </summary>
        private static void UpdateBytes(string sFilepath, byte[] arrThumbnail)
        {
            File.WriteAllBytes(sFilepath, arrThumbnail);
        }

        #endregion Pseudo Helper IO

        /// <summary>
        /// Logs the graphic's filename and the exception, then clears the shared downloader so that
        /// polling workers stop.
        /// </summary>
        private void objDownloader_OnDownloadFailed(IPRODUCT_GRAPHIC objItem, Exception excError)
        {
            ServiceLogger.LogMessage("***ERROR downloading thumbnail for the item " + objItem.Filename + ". See details below.");
            ServiceLogger.LogError(excError);
            ClearDownloader();
        }

        /// <summary>
        /// Handled the same way as a download failure, with a decompress message.
        /// </summary>
        private void objDownloader_OnDecompressFailed(IPRODUCT_GRAPHIC objItem, Exception excError)
        {
            ServiceLogger.LogMessage("***ERROR decompressing thumbnail for the item " + objItem.Filename + ". See details below.");
            ServiceLogger.LogError(excError);
            ClearDownloader();
        }

        /// <summary>
        /// The phase is stored before reporting because ProgressChanged picks its status format
        /// from this field. BackgroundWorker raises that event through the synchronization context
        /// captured when the worker started.
        /// </summary>
        private void objDownloader_OnDownloadProgressChanged(IPRODUCT_GRAPHIC objItem, int iPctRead)
        {
            _enumThumbnailDownloadPhase = ProductThumbDownloader.Phase.Downloading;
            _objDownloadThumbnailWorker.ReportProgress(iPctRead);
        }

        private void objDownloader_OnDecompressProgressChanged(IPRODUCT_GRAPHIC objItem, int iPctRead)
        {
            _enumThumbnailDownloadPhase = ProductThumbDownloader.Phase.Decompressing;
            _objDownloadThumbnailWorker.ReportProgress(iPctRead);
        }

        /// <summary>
        /// Percent is always updated, but the status text changes only in Downloading or
        /// Decompressing; for example, Decompressing at 40 gives "Thumbnail: 40% decompressed".
        /// </summary>
        private void objDownloadThumbnailWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            _iThumbnailDownloadPercent = e.ProgressPercentage;

            switch (_enumThumbnailDownloadPhase)
            {
                case ProductThumbDownloader.Phase.Downloading:
                    _sThumbnailDownloadStatus = string.Format(CONST_S_THUMBDOWNLOAD_STATUS, _iThumbnailDownloadPercent);
                    break;
                case ProductThumbDownloader.Phase.Decompressing:
                    _sThumbnailDownloadStatus = string.Format(CONST_S_THUMBDECOMPRESS_STATUS, _iThumbnailDownloadPercent);
                    break;
            }

            FirePropertyChanged("ThumbnailDownloadPhase");
            FirePropertyChanged("ThumbnailDownloadPercent");
            FirePropertyChanged("ThumbnailDownloadStatus");
        }

        /// <summary>
        /// Clearing the field lets a later LoadThumbnailAsync start a new worker. By now
        /// _bHasThumbnail has a value, so a binding that reads HasThumbnail does not start another
        /// load. The progress fields are then forced to 100 and Done whatever the outcome.
        /// </summary>
        private void objDownloadThumbnailWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            BackgroundWorker objSender = sender as BackgroundWorker;

            _objDownloadThumbnailWorker = null;
            if (objSender != null)
            {
                objSender.DoWork -= new DoWorkEventHandler(objDownloadThumbnailWorker_DoWork);
                objSender.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(objDownloadThumbnailWorker_RunWorkerCompleted);
                objSender.ProgressChanged -= new ProgressChangedEventHandler(objDownloadThumbnailWorker_ProgressChanged);
            }

            FirePropertyChanged("HasThumbnail");
            FirePropertyChanged("Thumbnail");

            _iThumbnailDownloadPercent = 100;
            _sThumbnailDownloadStatus = CONST_S_DONE;
            _enumThumbnailDownloadPhase = ProductThumbDownloader.Phase.Done;
            FirePropertyChanged("ThumbnailDownloadPercent");
            FirePropertyChanged("ThumbnailDownloadStatus");
            FirePropertyChanged("ThumbnailDownloadPhase");
        }

        #endregion Single Thumbnail Downloads

        #region Multiple Thumbnail Downloads

        /// <summary>
        /// Wraps the one graphic in a list and returns null when the download yields no paths.
        /// </summary>
        protected string LoadFullFilenameForGraphic(IPRODUCT_GRAPHIC objGraphic)
        {
            List<IGRAPHIC_ANCESTOR> lstGraphics = new List<IGRAPHIC_ANCESTOR>();
            lstGraphics.Add(objGraphic);
            List<string> lstGraphicPaths = LoadFullFilenameForGraphics(lstGraphics);
            if (lstGraphicPaths == null || lstGraphicPaths.Count == 0) { return null; }

            return lstGraphicPaths[0];
        }

        /// <summary>
        /// Runs synchronously under the static lock, so it waits for, and holds up, downloader-map
        /// access in every instance. ControlHelper.DoEvents follows each batch of notifications
        /// here and in the handlers.
        /// </summary>
        protected List<string> LoadFullFilenameForGraphics(IList<IGRAPHIC_ANCESTOR> lstGraphics)
        {
            List<string> lstResults = null;
            lock (_objDownloadLocker)
            {
                _enumGraphicDownloadPhase = ProductDownloader.Phase.Starting;
                _iGraphicDownloadPercent = 0;
                _sGraphicDownloadStatus = CONST_S_STARTING;
                FirePropertyChanged("GraphicDownloadPhase");
                FirePropertyChanged("GraphicDownloadPercent");
                FirePropertyChanged("GraphicDownloadStatus");
                ControlHelper.DoEvents();

                ProductGraphicDownloader objGraphicDownloader = new ProductGraphicDownloader(_objProductOwner.Location.Manager.ProductServices);
                try
                {
                    objGraphicDownloader.AllListDownloadProgressUpdate += new ProgressChangedHandler<ProductGraphicDownloader>(objGraphicDownloader_AllListDownloadProgressUpdate);
                    objGraphicDownloader.InnerDownloadProgressUpdate += new ProgressChangedHandler<IGRAPHIC_ANCESTOR>(objGraphicDownloader_InnerDownloadProgressUpdate);
                    objGraphicDownloader.InnerDecompressProgressUpdate += new ProgressChangedHandler<IGRAPHIC_ANCESTOR>(objGraphicDownloader_InnerDecompressProgressUpdate);
                    objGraphicDownloader.AllListDownloadCompleted += new ListDownloadCompletedHandler<ProductGraphicDownloader>(objGraphicDownloader_AllListDownloadCompleted);

                    // The handlers are detached in finally even if DownloadAll throws, so none
                    // stays attached to the downloader.
                    lstResults = objGraphicDownloader.DownloadAll(lstGraphics);
                }
                finally
                {
                    objGraphicDownloader.AllListDownloadProgressUpdate -= new ProgressChangedHandler<ProductGraphicDownloader>(objGraphicDownloader_AllListDownloadProgressUpdate);
                    objGraphicDownloader.InnerDownloadProgressUpdate -= new ProgressChangedHandler<IGRAPHIC_ANCESTOR>(objGraphicDownloader_InnerDownloadProgressUpdate);
                    objGraphicDownloader.InnerDecompressProgressUpdate -= new ProgressChangedHandler<IGRAPHIC_ANCESTOR>(objGraphicDownloader_InnerDecompressProgressUpdate);
                    objGraphicDownloader.AllListDownloadCompleted -= new ListDownloadCompletedHandler<ProductGraphicDownloader>(objGraphicDownloader_AllListDownloadCompleted);
                }
            }

            return lstResults;
        }

        /// <summary>
        /// Per-file progress sets the status text and the phase, while the overall percent comes
        /// from AllListDownloadProgressUpdate. For example, 30 gives "Graphic: 30% downloaded"
        /// while the percent shows list progress.
        /// </summary>
        private void objGraphicDownloader_InnerDownloadProgressUpdate(IGRAPHIC_ANCESTOR objItem, int iPctRead)
        {
            _sGraphicDownloadStatus = string.Format(CONST_S_GRAPHICDOWNLOAD_STATUS, iPctRead);
            _enumGraphicDownloadPhase = ProductDownloader.Phase.Downloading;
            FirePropertyChanged("GraphicDownloadStatus");
            FirePropertyChanged("GraphicDownloadPhase");
            ControlHelper.DoEvents();
        }

        private void objGraphicDownloader_InnerDecompressProgressUpdate(IGRAPHIC_ANCESTOR objItem, int iPctRead)
        {
            _sGraphicDownloadStatus = string.Format(CONST_S_GRAPHICDECOMPRESS_STATUS, iPctRead);
            _enumGraphicDownloadPhase = ProductDownloader.Phase.Decompressing;
            FirePropertyChanged("GraphicDownloadStatus");
            FirePropertyChanged("GraphicDownloadPhase");
            ControlHelper.DoEvents();
        }

        private void objGraphicDownloader_AllListDownloadProgressUpdate(ProductGraphicDownloader objItem, int iPctRead)
        {
            _iGraphicDownloadPercent = iPctRead;
            FirePropertyChanged("GraphicDownloadPercent");
            ControlHelper.DoEvents();
        }

        /// <summary>
        /// Forces 100% and Done. The filename list argument is not used here; the caller takes
        /// DownloadAll's return value instead.
        /// </summary>
        private void objGraphicDownloader_AllListDownloadCompleted(ProductGraphicDownloader objDownloadParam, List<string> lstFullFilenames)
        {
            _iGraphicDownloadPercent = 100;
            _sGraphicDownloadStatus = CONST_S_DONE;
            _enumGraphicDownloadPhase = ProductDownloader.Phase.Done;
            FirePropertyChanged("GraphicDownloadPercent");
            FirePropertyChanged("GraphicDownloadStatus");
            FirePropertyChanged("GraphicDownloadPhase");

            // Also update the thumbnail so its download retains it status
            FirePropertyChanged("HasThumbnail");
            FirePropertyChanged("Thumbnail");

            ControlHelper.DoEvents();
        }

        #endregion Multiple Thumbnail Downloads

        #region Graphic Interface

        /// <summary>
        /// Subclasses supply the display name, size, date, type and associated graphic behind the
        /// public properties above. A null associated graphic makes UpdateThumbnail save nothing to
        /// disk.
        /// </summary>
        protected abstract string GetFilenameDisplay();

        protected abstract long GetFileSize();

        protected abstract DateTime GetFileDateUTC();

        protected abstract string GetGraphicType();

        public abstract IPRODUCT_GRAPHIC GetAssociatedGraphic();

        #endregion Graphic Interface
    }
}
