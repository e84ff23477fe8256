//====================================================================================
// ContentFinder project
//------------------------------------------------------------------------------------
// Offline graphic view model
//====================================================================================
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using PELRIMEX.Common.Interface.Models;
using PELRIMEX.Common.Interface.DataSources;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Entities.Search;
using PELRIMEX.Core.Requirements;
using PELRIMEX.Core.Services;
using PELRIMEX.Core.Utils.IOLongPaths;
using System.Collections.ObjectModel;

namespace PELRIMEX.Common.Interface.Models
{
   /// <summary>
   /// Represents one entry of an offline search result, which is either a product graphic or a
   /// library typical depending on the constructor used, and exposes it to bindings through
   /// property change notifications. Each constructor copies the part number, description and
   /// graphic info from the search result, then InitializeAttributes derives the size text and
   /// graphic type and starts a background favourite lookup. GetModelGraphic resolves the matching
   /// cached product graphic and reports install progress through the GraphicDownload properties.
   /// Reading HasThumbnail lazily starts a BackgroundWorker that takes the thumbnail from the
   /// cache, from local files, from a server download shared between instances under a static lock,
   /// or from the typical's in-memory data. The IPRODUCT, IGRAPHIC_ANCESTOR and ILIBRARY_ITEM
   /// members forward these fields or return fixed defaults.
   /// </summary>
   public class ModelOfflineProductGraphic : AModelAncestor, IPRODUCT_GRAPHIC, IGRAPHIC_ANCESTOR, IPRODUCT, ILIBRARY_ITEM,
                                     R_RALMETEC2013_0002, R_RALMETEC2013_0003, R_RALMETEC2013_0004, R_RALMETEC2013_0005, R_RALMETEC2013_0010, R_RALMETEC2013_0011,
                                     R_RALMETEC2013_0015, R_RALMETEC2013_0016, R_RALMETEC2013_0029, R_RALMETEC2013_0030, IIDSEntity, R_RALMETEC2013_0027, R_RALMETEC2013_0028
   {
      ///////////////////////////////////////////////////////////////////////////
      #region Private constants

      private static object _objDownloadLocker = new object();

      private const string CONST_S_STARTING               = "Starting download...";
      /// <summary>
      /// The {0} placeholder receives the thumbnail percent reported by the downloader.
      /// </summary>
      private const string CONST_S_THUMBDOWNLOAD_STATUS   = "Thumbnail: {0}% downloaded";
      private const string CONST_S_THUMBDECOMPRESS_STATUS = "Thumbnail: {0}% decompressed";
      private const string CONST_S_DONE                   = "Done";


      #endregion
      ///////////////////////////////////////////////////////////////////////////


      ///////////////////////////////////////////////////////////////////////////
      #region Private Attributes

      private ModelOfflineSearchResult       _objOwner;
      /// <summary>
      /// Product and typical are mutually exclusive: the product constructors leave _objTypical
      /// null and the typical constructor leaves _objProduct null, and IsProduct and IsTypical test
      /// exactly these two fields.
      /// </summary>
      private IPRODUCT                       _objProduct;
      /// <summary>
      /// Assigned with an "as" cast, so a typical of another type leaves this null and the item
      /// then counts as neither product nor typical.
      /// </summary>
      private ModelLibraryTypical            _objTypical;
      private string                         _sPartNumber;
      private string                         _sDescription;
      private string                         _sFilename;
      /// <summary>
      /// Formatted sum of both graphics' sizes, or empty when no graphic was given.
      /// </summary>
      private string                         _sFileSize;
      private string                         _sGraphicType;
      private bool                           _bIsFavorite;
      private			IGraphicResult                _objGraphic;
      /// <summary>
      /// A non-null 3D graphic is what makes IsDWG2D3D true.
      /// </summary>
      private IGraphicResult                 _objGraphic3D;
      /// <summary>
      /// Filled by GetModelGraphic; stays null until that runs or when the lookup fails.
      /// </summary>
      private AModelProductGraphic           _objModelGraphic;
      private int                            _iGraphicDownloadPercent;
      private ProductDownloader.Phase        _enumGraphicDownloadPhase;
      private string                         _sGraphicDownloadStatus;
      /// <summary>
      /// Null means the thumbnail has never been looked up; CheckThumbnail starts the load only in
      /// that state.
      /// </summary>
      protected Nullable<Boolean>            _bHasThumbnail;
      /// <summary>
      /// Written on the thumbnail worker thread and by downloader callbacks; bindings read it after
      /// the Thumbnail notification.
      /// </summary>
      protected Byte[]                       _arrThumbnail;
      /// <summary>
      /// Non-null only while a thumbnail load is running; cleared in the worker's completion
      /// handler.
      /// </summary>
      private BackgroundWorker               _objDownloadThumbnailWorker;
      private int                            _iThumbnailDownloadPercent;
      private string                         _sThumbnailDownloadStatus;
      protected ProductThumbDownloader.Phase _enumThumbnailDownloadPhase;
      /// <summary>
      /// Downloader this item listens to; the waiting branch of the thumbnail worker polls until
      /// ClearDownloader sets it back to null.
      /// </summary>
      private ProductThumbDownloader         _objDownloader;
      private List<String>                   _lstImages;

      #endregion
      ///////////////////////////////////////////////////////////////////////////


      ///////////////////////////////////////////////////////////////////////////
      #region Constructors

      public ModelOfflineProductGraphic ( ModelOfflineSearchResult objOwner,
                                   IProductSearchResult objItem )
      {
         // Product without any graphic: filename stays empty, so GraphicType becomes the "no
         // graphic" resource text.
         _objOwner = objOwner;

         _objProduct       = objItem.Product;
         _objTypical       = null;
         _sPartNumber      = objItem.Product.PartNumber;
         _sDescription     = objItem.Product.Description;
         _sFilename        = string.Empty;
         _objGraphic       = null;
         _objGraphic3D     = null;

         InitializeAttributes();
      }

      /// <summary>
      /// objGraphic is dereferenced for its filename, so this overload needs a non-null graphic.
      /// </summary>
      public ModelOfflineProductGraphic ( ModelOfflineSearchResult objOwner,
                                   IProductSearchResult objItem,
                                   IGraphicResult objGraphic )
      {
         _objOwner = objOwner;

         _objProduct       = objItem.Product;
         _objTypical       = null;
         _sPartNumber      = objItem.Product.PartNumber;
         _sDescription     = objItem.Product.Description;
         _sFilename        = objGraphic.Filename;
         _objGraphic       = objGraphic;
         _objGraphic3D     = null;

         InitializeAttributes();
      }


      /// <summary>
      /// The filename comes from the 2D graphic when present, otherwise from the 3D one, so at
      /// least one of the two must be non-null.
      /// </summary>
      public ModelOfflineProductGraphic ( ModelOfflineSearchResult objOwner,
                                   IProductSearchResult objItem,
                                   IGraphicResult objGraphic,
                                   IGraphicResult objGraphic3D )
      {
         _objOwner = objOwner;

         _objProduct       = objItem.Product;
         _objTypical       = null;
         _sPartNumber      = objItem.Product.PartNumber;
         _sDescription     = objItem.Product.Description;
         _sFilename        = objGraphic != null ? objGraphic.Filename : objGraphic3D.Filename;
         _objGraphic       = objGraphic;
         _objGraphic3D     = objGraphic3D;

         InitializeAttributes();
      }


      /// <summary>
      /// For typicals the typical's Name stands in as the part number, and the description is read
      /// through the ITypical interface.
      /// </summary>
      public ModelOfflineProductGraphic(ModelOfflineSearchResult objOwner, ITypicalSearchResult objItem)
      {
         _objOwner         = objOwner;

         _objProduct       = null;
         _objTypical       = objItem.Typical as ModelLibraryTypical;
         _sPartNumber      = objItem.Typical.Name;
         _sDescription     = ((ITypical)objItem.Typical).Description;
         _sFilename        = string.Empty;
         _objGraphic       = null;
         _objGraphic3D     = null;

         InitializeAttributes();
      }


      /// <summary>
      /// Must run after the constructor fields are set, because the size text, graphic type and
      /// favourite lookup all derive from them.
      /// </summary>
      private void InitializeAttributes()
      {
         _objModelGraphic = null;

         _iGraphicDownloadPercent = 0;
         _enumGraphicDownloadPhase = ProductDownloader.Phase.None;
         _sGraphicDownloadStatus = string.Empty;

         _bHasThumbnail = null;
         _arrThumbnail  = null;

         _enumThumbnailDownloadPhase = ProductThumbDownloader.Phase.None;

         _lstImages = new List<String>();

         // Example: a 2D graphic of 1000 bytes and a 3D graphic of 2500 bytes give 3500, formatted
         // by BytesFormatter; with neither graphic the text is empty rather than a formatted zero.
         Int64 iFileSize = 0;
         if ( _objGraphic   != null ) iFileSize += _objGraphic.Filesize;
         if ( _objGraphic3D != null ) iFileSize += _objGraphic3D.Filesize;

         if ( _objGraphic == null && _objGraphic3D == null )
            _sFileSize = string.Empty;
         else
            _sFileSize = BytesFormatter.FormatBytes(iFileSize);

         if ( IsProduct )
         {
            // The extension's leading dot is dropped and the rest upper-cased, e.g. "part.dwg"
            // gives "DWG"; a product with no 2D graphic (including a 3D-only one) gets the
            // resource text instead.
            _sGraphicType = _objGraphic == null ?
               PELRIMEX.Common.Interface.Properties.Resources.ModelProductNoGraphicType :
               System.IO.Path.GetExtension(Filename).Substring(1).ToUpper();
         }
         else if ( IsTypical )
         {
            // Typicals all share one fixed type label regardless of filename.
            _sGraphicType = PELRIMEX.Common.Interface.Properties.Resources.ModelOfflineProduct_GraphicTypeTypical;
         }

         // Runs last so IsProduct is already answerable; for typicals it returns at once and
         // IsFavorite stays false.
         LoadIsFavoriteAsync();
      }

      #endregion
      ///////////////////////////////////////////////////////////////////////////


      ///////////////////////////////////////////////////////////////////////////
      #region Private Functions

      private void ModelGraphic_PropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         // Only the percent change is forwarded; the comparison ignores case and any other
         // property of the graphic is ignored here.
         if ( e.PropertyName.Equals("GraphicDownloadPercent", StringComparison.InvariantCultureIgnoreCase) )
            SetGraphicDownloadProgress(_objModelGraphic.GraphicDownloadPercent);
      }

      /// <summary>
      /// Any progress report forces the Downloading phase; all three notifications are raised so
      /// percent, phase and status bindings refresh together.
      /// </summary>
      private void SetGraphicDownloadProgress(int iPercent)
      {
         _enumGraphicDownloadPhase = ProductDownloader.Phase.Downloading;
         _iGraphicDownloadPercent  = iPercent;
         _sGraphicDownloadStatus   = string.Format(PELRIMEX.Common.Interface.Properties.Resources.ModelOnlineProduct_DownloadingGraphic, iPercent);
         FirePropertyChanged("GraphicDownloadPercent");
         FirePropertyChanged("GraphicDownloadPhase");
         FirePropertyChanged("GraphicDownloadStatus");
     }


      /// <summary>
      /// Sets the terminal state: phase Done, 100 percent and the done text, even when no download
      /// actually happened.
      /// </summary>
      private void ReportGraphicInstallFinished()
      {
         _enumGraphicDownloadPhase = ProductDownloader.Phase.Done;
         _iGraphicDownloadPercent  = 100;
         _sGraphicDownloadStatus   = PELRIMEX.Common.Interface.Properties.Resources.ModelOnlineProduct_Done;
         FirePropertyChanged("GraphicDownloadPercent");
         FirePropertyChanged("GraphicDownloadPhase");
         FirePropertyChanged("GraphicDownloadStatus");
      }


      /// <summary>
      /// A fresh worker per call; the favourite check runs off the calling thread and the result is
      /// announced from RunWorkerCompleted.
      /// </summary>
      private void LoadIsFavoriteAsync()
      {
         if(!IsProduct)
         {
            return;
         }
         var backgroundWorker = new BackgroundWorker();
         backgroundWorker.DoWork += objWorker_DoWork;
         backgroundWorker.RunWorkerCompleted += objWorker_RunWorkerCompleted;
         backgroundWorker.RunWorkerAsync();
      }

      private void objWorker_DoWork(object sender, DoWorkEventArgs e)
      {
         // Written on a thread-pool thread; the IsFavorite notification follows only after this
         // completes.
         _bIsFavorite = ServiceFavorite.IsLinkedToAnyFavorite(_objProduct);
      }

      private void objWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
      {
         // Unhooking both handlers drops the worker's references to this instance once the lookup
         // has finished.
         var backgroundWorker = (BackgroundWorker)sender;
         if(backgroundWorker != null)
         {
            backgroundWorker.DoWork -= objWorker_DoWork;
            backgroundWorker.RunWorkerCompleted -= objWorker_RunWorkerCompleted;
         }
         FirePropertyChanged("IsFavorite");
      }

      /// <summary>
      /// Only products can be favourites; for typicals the call returns before anything changes.
      /// </summary>
      private void SetIsFavorite(Boolean bValue)
      {
         if( !IsProduct )
         {
            return;
         }
         // ModelProductGraphic calls GetModelGraphic(false), so this performs a cache lookup and
         // also raises the graphic-finished notifications before toggling.
         MetroDataManager.Current.ToogleFavorite(MetroDataManager.Current.CreateItem(ModelProductGraphic.ProductOwner), bValue);
         _bIsFavorite = bValue;
         FirePropertyChanged("IsFavorite");
      }


      #endregion
      ///////////////////////////////////////////////////////////////////////////


      ///////////////////////////////////////////////////////////////////////////
      #region Download Functions

      public AModelProductGraphic GetModelGraphic(bool bGraphicDownload)
      {
         // Products are resolved in the cache by location, author and library numbers plus part
         // number; a miss is logged and yields null without touching progress state.
         if ( IsProduct )
         {
            ModelProduct objModelProduct = ServiceCache.SearchProduct(Location.Number, Author.Number, Library.Number, PartNumber);
            if ( objModelProduct == null )
            {
               ServiceLogger.LogMessage(("***ERROR Trying to insert product " + PartNumber + " from offline search. It was supposed to be in the location " + Location.Name + (" (" + Location.Number + "), library " + Library.Name + " (" + Library.Number + ").")));
               return null;
            }

            // Combined 2D/3D items resolve the single DWG 2D/3D graphic; others are matched by
            // this item's filename.
            if ( IsDWG2D3D )
               _objModelGraphic = objModelProduct.GetDWG2D3DGraphic();
            else
               _objModelGraphic = objModelProduct.GetGraphicByFilename(Filename);

            if ( _objModelGraphic == null )
            {
               ServiceLogger.LogMessage(("***ERROR Trying to insert product graphic " + PartNumber + " - " + Filename + " from offline search. It was supposed to be in the location " + Location.Name + (" (" + Location.Number + "), library " + Library.Name + " (" + Library.Number + ").")));
               return null;
            }

            if ( bGraphicDownload )
            {
               // Subscribing before CheckGraphicFilename lets its percent changes flow into this
               // item's progress properties; unsubscribing afterwards stops later changes on that
               // graphic from updating this item.
               _objModelGraphic.PropertyChanged += ModelGraphic_PropertyChanged;
               _objModelGraphic.CheckGraphicFilename();
               _objModelGraphic.TryLoggingContentUseAsync("OLDINSERT");
               _objModelGraphic.PropertyChanged -= ModelGraphic_PropertyChanged;
            }

            // Reached whether or not a download was requested, so every successful product
            // resolution ends in the Done state.
            ReportGraphicInstallFinished();

            return _objModelGraphic;
         }
         else if ( IsTypical )
         {
            // Typicals get a new ModelProduct and ModelProductGraphicTypical on every call, with
            // no cache lookup and no progress reports.
            ModelProduct objModelProduct = new ModelProduct(Location.Location, null, _objTypical);
            _objModelGraphic = new ModelProductGraphicTypical(objModelProduct, _objTypical);
            return _objModelGraphic;
         }

         // Reached only when the item is neither a product nor a typical.
         return null;
      }


      /// <summary>
      /// The first call starts the load and, because LoadThumbnail sets the flag to false
      /// synchronously, returns false; later reads return true only once the worker has found
      /// bytes, announced by the HasThumbnail notification at completion.
      /// </summary>
      private bool CheckThumbnail()
      {
         if ( !_bHasThumbnail.HasValue )
            LoadThumbnail();

         return _bHasThumbnail.Value;
      }


      private void LoadThumbnail()
      {
         // Set before starting the worker so repeated HasThumbnail reads do not start a second
         // load.
         _bHasThumbnail = false;

         if ( _objDownloadThumbnailWorker != null )
            throw new Exception("Worker already started");

         _objDownloadThumbnailWorker = new BackgroundWorker();
         _objDownloadThumbnailWorker.WorkerReportsProgress = true;
         _objDownloadThumbnailWorker.DoWork                += objDownloadThumbnailWorker_DoWork; 
         _objDownloadThumbnailWorker.RunWorkerCompleted    += objDownloadThumbnailWorker_RunWorkerCompleted; 
         _objDownloadThumbnailWorker.ProgressChanged       += objDownloadThumbnailWorker_ProgressChanged;
         // Progress is reset to Starting, 0 percent, before the worker begins, so bindings show
         // the start state first.
         _enumThumbnailDownloadPhase                       = ProductThumbDownloader.Phase.Starting;
         _iThumbnailDownloadPercent                        = 0;
         _sThumbnailDownloadStatus                         = CONST_S_STARTING;
         FirePropertyChanged("ThumbnailDownloadPhase");
         FirePropertyChanged("ThumbnailDownloadPercent");
         FirePropertyChanged("ThumbnailDownloadStatus");
         _objDownloadThumbnailWorker.RunWorkerAsync();
      }



      /// <summary>
      /// Runs on a thread-pool thread and tries sources in order: cached default thumbnail,
      /// up-to-date local thumbnail file, a thumbnail generated from the local graphic file, then a
      /// server download; the finally block decides the outcome whichever branch returns.
      /// </summary>
      private void objDownloadThumbnailWorker_DoWork(object sender, DoWorkEventArgs e)
      {
         _arrThumbnail = null;
         _bHasThumbnail = false;

         try
         {
            // Test if the cache already has the default thumbnail
            if ( IsProduct )
            {
               // A cache hit returns immediately; the finally block still runs and writes the same
               // bytes back to the cache.
               if ( ServiceCache.HasDefaultThumbnail(Product) )
               {
                  _arrThumbnail = ServiceCache.GetDefaultThumbnail(Product);
                  return;
               }

               // Try to find a local thumbnail
               String sFilepath = string.Empty;
               ModelProduct objModelProduct = ServiceCache.SearchProduct(Location.Number, Author.Number, Library.Number, PartNumber);
               // A product missing from the cache is logged and reported in a message box, leaving
               // no thumbnail.
               if ( objModelProduct == null )
               {
                  ServiceLogger.LogMessage(("***ERROR Trying to insert product " + PartNumber + " from offline search. It was supposed to be in the location " + Location.Name + (" (" + Location.Number + "), library " + Library.Name + " (" + Library.Number + ").")));
                  System.Windows.MessageBox.Show(string.Format(Common.Interface.Properties.Resources.ModelOfflineProduct_ProductNotFoundError, PartNumber, Library.Name), Common.Interface.Properties.Resources.ModelOfflineProduct_ProductNotFoundErrorTitle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                  return;
               }

               // This item itself is passed as the graphic whose thumbnail is checked and read.
               if ( objModelProduct.Location.Manager.ProductServices.IsGraphicThumbUpToDate(this) )
               {
                  sFilepath = objModelProduct.Location.Manager.ProductServices.GetGraphicThumbFullPath(this);
                  _arrThumbnail = ReadAllBytes(sFilepath);

                  return;
               }
               else
               {
                  // The path is built with the long-path helpers under the current location's
                  // graphics folder; if the file is absent or the generated thumbnail is empty,
                  // control falls through to the download.
                  string                 sFolderPath = ServiceManager.GetCurrentLocationLibraryGraphicsPath(objModelProduct.Library);
                  string                 sFullPath   = ZlpPathHelper.Combine(sFolderPath, Filename);
                  if ( ZlpIOHelper.FileExists(sFullPath) )
                  {
                     _arrThumbnail = ThumbnailCreator.GetThumbnail(sFullPath);
                     if ( _arrThumbnail != null && _arrThumbnail.Length > 0 )
                     {
                        // A freshly generated thumbnail is stored so the up-to-date check can
                        // succeed next time.
                        objModelProduct.Location.Manager.ProductServices.SetGraphicThumbnail(this, _arrThumbnail);
                        return;
                     }
                  }
               }

               /*** Otherwise we try to dowload from the server ***/

               _objDownloader = null;

               // Only the instance that registers a new downloader for this product and graphic
               // triggers the download; any other instance reusing the registered one just listens
               // and waits.
               bool bForceDownload = false;
               lock( _objDownloadLocker )
               {
                  if ( AModelProductGraphic.HasProductThumbDownloader(objModelProduct, this) )
                  {
                     _objDownloader = AModelProductGraphic.GetProductThumbDownloader(objModelProduct, this);
                  }
                  else
                  {
                     _objDownloader = new ProductThumbDownloader(this);
                     AModelProductGraphic.UpdateProductThumbDownloader(objModelProduct, this, _objDownloader);
                     bForceDownload = true;
                  }
               }

               // Handlers are attached after registration, so progress raised by an already
               // running downloader before this point is not seen by this item.
               _objDownloader.OnDownloadProgressChanged += objDownloader_OnDownloadProgressChanged;
               _objDownloader.OnDownloadFailed += objDownloader_OnDownloadFailed;
               _objDownloader.OnDecompressProgressChanged += objDownloader_OnDecompressProgressChanged;
               _objDownloader.OnDecompressFailed += objDownloader_OnDecompressFailed;
               _objDownloader.OnDecompressFinished += objDownloader_OnDecompressFinished;

               /*** We trigger the download only once ***/
               if(bForceDownload)
               {
                  // No wait loop follows in this branch, so _arrThumbnail is set before the
                  // finally block only if OnDecompressFinished has run by the time this call
                  // returns.
                  objModelProduct.Location.Manager.ProductServices.GetGraphicThumbFullPath(this, _objDownloader);
               }
               else
               {
                  // Wait for the download to complete
                  while(_objDownloader != null)
                  {
                     // Polls every 10 ms, blocking this worker thread, until ClearDownloader runs
                     // from the finished or failed handlers and nulls _objDownloader.
                     System.Threading.Thread.Sleep(10);
                  }
               }
            }
            else if ( IsTypical )
            {
               /*** Typicals have it in memory ***/
               _arrThumbnail = _objTypical.Thumbnail.AsArray();
            }
         }
         finally
         {
            // Only a non-empty array counts as a thumbnail; null or zero-length leaves
            // HasThumbnail false and the cache untouched.
            if ( _arrThumbnail != null && _arrThumbnail.Length > 0 )
            {
               _bHasThumbnail = true;

               if ( IsProduct )
                  ServiceCache.UpdateDefaultThumbnail(Product, _arrThumbnail);
            }
         }
      }


      private void objDownloader_OnDecompressFinished(IPRODUCT_GRAPHIC objItem)
      {
         // The downloaded file is read back; a missing or unreadable file yields null, so
         // HasThumbnail stays false.
         var sFilepath = _objDownloader.DownloadTargetFile;
         _arrThumbnail = ReadAllBytes(sFilepath);

         // All five handlers are removed before clearing, so further events from that downloader
         // no longer reach this item.
         _objDownloader.OnDownloadProgressChanged -= objDownloader_OnDownloadProgressChanged;
         _objDownloader.OnDownloadFailed -= objDownloader_OnDownloadFailed;
         _objDownloader.OnDecompressProgressChanged -= objDownloader_OnDecompressProgressChanged;
         _objDownloader.OnDecompressFailed -= objDownloader_OnDecompressFailed;
         _objDownloader.OnDecompressFinished -= objDownloader_OnDecompressFinished;

         ClearDownloader();
      }

      /// <summary>
      /// Nulling the field first releases the wait loop in the worker; the registry entry is then
      /// removed under the shared lock so a later load creates a new downloader.
      /// </summary>
      private void ClearDownloader()
      {
         _objDownloader = null;

         lock( _objDownloadLocker )
         {
            ModelProduct objModelProduct = ServiceCache.SearchProduct(Location.Number, Author.Number, Library.Number, PartNumber);
            // If the product is no longer in the cache, the registry entry is left as is.
            if ( objModelProduct != null )
            {
               AModelProductGraphic.ClearProductThumbDownloader(objModelProduct, this);
            }
         }
      }


      /// <summary>
      /// Returns null both when the file does not exist and when reading throws, since every
      /// exception is swallowed; existence is checked with the long-path helper while reading uses
      /// File.ReadAllBytes.
      /// </summary>
      private byte[] ReadAllBytes(string sFilepath)
      {
         try
         {
            if ( ZlpIOHelper.FileExists(sFilepath) )
               return File.ReadAllBytes(sFilepath);
            else
               return null;
         }
         catch
         {
            return null;
         }
      }


      /// <summary>
      /// After logging, the downloader is cleared so a waiting worker stops polling; _arrThumbnail
      /// is unchanged, so the finally block leaves HasThumbnail false.
      /// </summary>
      private void objDownloader_OnDownloadFailed(IPRODUCT_GRAPHIC objItem, Exception excError)
      {
         ServiceLogger.LogMessage(("***ERROR downloading thumbnail for the item " + objItem.Filename + ". See details below."));
         ServiceLogger.LogError(excError);

         ClearDownloader();
      }


      /// <summary>
      /// Handled like a download failure: log, then clear so the waiting worker finishes without a
      /// thumbnail.
      /// </summary>
      private void objDownloader_OnDecompressFailed(IPRODUCT_GRAPHIC objItem, Exception excError)
      {
         ServiceLogger.LogMessage(("***ERROR decompressing thumbnail for the item " + objItem.Filename + ". See details below."));
         ServiceLogger.LogError(excError);

         ClearDownloader();
      }


      private void objDownloader_OnDownloadProgressChanged(IPRODUCT_GRAPHIC objItem, int iPctRead)
      {
         // The phase is set before ReportProgress so the ProgressChanged handler formats the
         // matching status text.
         _enumThumbnailDownloadPhase = ProductThumbDownloader.Phase.Downloading;
         _objDownloadThumbnailWorker.ReportProgress(iPctRead);
      }


      private void objDownloader_OnDecompressProgressChanged(IPRODUCT_GRAPHIC objItem, int iPctRead)
      {
         // Same pattern as download progress, but with the Decompressing phase so the status reads
         // as decompression.
         _enumThumbnailDownloadPhase = ProductThumbDownloader.Phase.Decompressing;
         _objDownloadThumbnailWorker.ReportProgress(iPctRead);
      }


      private void objDownloadThumbnailWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
      {
         // Example: phase Downloading with 40 gives "Thumbnail: 40% downloaded"; in any other
         // phase the previous status text is kept while the percent still updates.
         _iThumbnailDownloadPercent = e.ProgressPercentage;

         switch ( _enumThumbnailDownloadPhase )
         {
            case ProductThumbDownloader.Phase.Downloading: _sThumbnailDownloadStatus = string.Format(CONST_S_THUMBDOWNLOAD_STATUS, _iThumbnailDownloadPercent);
                                                           break;
            case ProductThumbDownloader.Phase.Decompressing: _sThumbnailDownloadStatus = string.Format(CONST_S_THUMBDECOMPRESS_STATUS, _iThumbnailDownloadPercent);
                                                             break;
         }
         FirePropertyChanged("ThumbnailDownloadPhase");
         FirePropertyChanged("ThumbnailDownloadPercent");
         FirePropertyChanged("ThumbnailDownloadStatus");
      }


      private void objDownloadThumbnailWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
      {
         var objWorker = (BackgroundWorker)sender;
         // Clearing the worker field while _bHasThumbnail already has a value means CheckThumbnail
         // does not start another load later.
         _objDownloadThumbnailWorker = null;

         if ( objWorker != null )
         {
            objWorker.DoWork -= objDownloadThumbnailWorker_DoWork;
            objWorker.RunWorkerCompleted -= objDownloadThumbnailWorker_RunWorkerCompleted;
            objWorker.ProgressChanged -= objDownloadThumbnailWorker_ProgressChanged;
         }

         // ThumbnailProperty
         FirePropertyChanged("HasThumbnail");
         // Raised before the progress state so bindings re-read HasThumbnail, which now returns
         // the worker's result.
         FirePropertyChanged("Thumbnail");

         // ThumbnailDownloadProperty
         _iThumbnailDownloadPercent  = 100;
         // The Done state at 100 percent is set whether or not a thumbnail was found.
         _sThumbnailDownloadStatus   = CONST_S_DONE;
         _enumThumbnailDownloadPhase = ProductThumbDownloader.Phase.Done;
         FirePropertyChanged("ThumbnailDownloadPercent");
         FirePropertyChanged("ThumbnailDownloadStatus");
         FirePropertyChanged("ThumbnailDownloadPhase");
      }

      #endregion
      ///////////////////////////////////////////////////////////////////////////


      ///////////////////////////////////////////////////////////////////////////
      #region Public Properties

      public AModelProductGraphic ModelProductGraphic
      {
         get
         {
            // Each read repeats the cache lookup without downloading and raises the
            // graphic-finished notifications; it is null when the product or graphic is not found.
            return GetModelGraphic(false);
         }
      }

      public ViewModelLocation Location
      {
         get
         {
            // Location and Library come from the owning search result, so all items of one result
            // share them.
            return _objOwner.Location;
         }
      }

      public ViewModelAuthor Author
      {
         get
         {
            // Null when the library's parent is not a ViewModelAuthor.
            return _objOwner.Library.Parent as ViewModelAuthor;
         }
      }

      public ViewModelLibrary Library
      {
         get
         {
            return _objOwner.Library;
         }
      }
      

      public IPRODUCT Product
      {
         get
         {
            return _objProduct;
         }
      }

      public ModelLibraryTypical Typical
      {
         get
         {
            return _objTypical;
         }
      }

      public Boolean IsProduct
      {
         get
         {
            return _objProduct != null;
         }
      }

      public Boolean IsTypical
      {
         get
         {
            return _objTypical != null;
         }
      }

      public String PartNumber
      {
         get
         {
            return _sPartNumber;
         }
      }

      public String Description
      {
         get
         {
            return _sDescription;
         }
      }

      public String Filename
      {
         get
         {
            return _sFilename;
         }
      }

      public string FilesizeFormatted
      {
         get { return _sFileSize; }
      }

      public string GraphicType
      {
         get { return _sGraphicType; }
      }

      /// <summary>
      /// True whenever a 3D graphic was supplied, even if a 2D graphic was supplied too.
      /// </summary>
      public bool IsDWG2D3D
      {
         get { return _objGraphic3D != null; }
      }

      public int GraphicDownloadPercent
      {
         get
         {
            return _iGraphicDownloadPercent;
         }
      }

      public ProductDownloader.Phase GraphicDownloadPhase
      {
         get
         {
            return _enumGraphicDownloadPhase;
         }
      }

      public string GraphicDownloadStatus
      {
         get
         {
            return _sGraphicDownloadStatus;
         }
      }

      public bool HasThumbnail
      {
         // Reading this has a side effect: the first read starts the thumbnail worker.
         get { return CheckThumbnail(); }
      }


      public byte[] Thumbnail
      {
         // Null until the worker or a downloader callback stores bytes.
         get { return _arrThumbnail; }
      }

      public int ThumbnailDownloadPercent
      {
         get
         {
            return _iThumbnailDownloadPercent;
         }
      }

      public string ThumbnailDownloadStatus
      {
         get
         {
            return _sThumbnailDownloadStatus;
         }
      }

      public ProductThumbDownloader.Phase ThumbnailDownloadPhase
      {
         get
         {
            return _enumThumbnailDownloadPhase;
         }
      }


      public bool IsFavorite
      {
         get { return _bIsFavorite; }
         set
         {
            // Setting the current value is ignored, so no toggle or notification happens.
            if ( _bIsFavorite == value )
               return;

            SetIsFavorite(value);
         }
      }

      #endregion Public Properties
      ///////////////////////////////////////////////////////////////////////////


      #region IProductGraphic implementation

      IPRODUCT IPRODUCT_GRAPHIC.Product
      {
         // The item presents itself as its own product, backed by the IPRODUCT members below.
         get { return this; }
      }

      long IGRAPHIC_ANCESTOR.FileSize
      {
         get
         {
            // Unlike FilesizeFormatted, which sums both graphics, this returns one size: with a
            // 1000-byte 2D and a 2500-byte 3D graphic it gives 2500 while the text shows the
            // formatted 3500.
            if ( IsDWG2D3D ) return _objGraphic3D.Filesize;
            else return _objGraphic.Filesize;
         }
      }

     DateTime IGRAPHIC_ANCESTOR.FileDateUTC
     {
       // Reports the current time on every read.
       get { return DateTime.Now; }
     }

      string IGRAPHIC_ANCESTOR.Filename
      {
         get
         {
            // Prefers the 3D file here, while Filename prefers the 2D one; with both graphics the
            // two can differ.
            if ( IsDWG2D3D ) return _objGraphic3D.Filename;
            if ( _objGraphic != null ) return _objGraphic.Filename;
            return string.Empty;
         }
      }

      ILIBRARY IGRAPHIC_ANCESTOR.Library
      {
         get
         {
            // Takes the product's library unless this is a typical, then the typical's library.
            if ( !IsTypical )
               return _objProduct.Library;
            return _objTypical.Library;
         }
      }

      #endregion


      #region ILibraryItem implementation

      ILIBRARY  ILIBRARY_ITEM.Library
      {
         // Resolved through the Library chain of the owner's library view model rather than from
         // the product.
         get { return Library.Library.Library; }
      }

      public String  Identifier
      {
         get { return PartNumber; }
      }

      public String EntityType
      {
         // Every item reports the same library item type constant from ProductServices.
         get { return ProductServices.CONST_S_LIBRARY_ITEM_TYPE; }
      }

     #endregion

      #region IProduct unimplemented interface

      /// <summary>
      /// Only the library, part number and description are forwarded; the other IPRODUCT members
      /// return null, zero, the current time or Category.Default.
      /// </summary>
      ILIBRARY IPRODUCT.Library { get { return Library.Library.Library; } }
      ReadOnlyCollection<IPRODUCT_CLASSIFICATION> IPRODUCT.Classifications { get { return null; } }
      IOPTION_RULE IPRODUCT.Rule { get { return null; } }
      string IPRODUCT.PartNumber { get { return PartNumber; } }
      string IPRODUCT.Description { get { return Description; } }
      IPRODUCT IPRODUCT.MirrorProduct { get { return null; } }
      IPRODUCT_DWG IPRODUCT.DWG2D { get { return null; } }
      IPRODUCT_DWG IPRODUCT.DWG3D { get { return null; } }
      IPRODUCT_RFA IPRODUCT.RFA { get { return null; } }
      IPRODUCT_RVT IPRODUCT.RVT { get { return null; } }
      IPRODUCT_SKP IPRODUCT.SKP2D { get { return null; } }
      IPRODUCT_SKP IPRODUCT.SKP3D { get { return null; } }
      ReadOnlyCollection<ITEXTURE_LAYER> IPRODUCT.Layers { get { return null; } }
      DateTime IPRODUCT.LastModificationUTC { get { return DateTime.Now; } }
      double IPRODUCT.Width { get { return 0; } }
      double IPRODUCT.Height { get { return 0; } }
      double IPRODUCT.Length { get { return 0; } }
      double IPRODUCT.DefaultHeight { get { return 0; } }
      Category IPRODUCT.CategoryType { get { return Category.Default; } }
      IPRODUCT_EXTENDED_PROPERTIES_MANAGER IPRODUCT.ExtendedProperties { get { return null; } }
      ReadOnlyCollection<ISOCKET> IPRODUCT.Sockets { get { return null; } }

      #endregion

      #region IProductGraphic HTML specific implementation

      /// <summary>
      /// The list is created empty in InitializeAttributes and the same instance is returned on
      /// every read.
      /// </summary>
      public IList<string> Images
      {
         get { return _lstImages; }
      }

      int IPRODUCT.SearchWeight
      {
         // Offline items report a fixed search weight of 0.
         get { return 0; }
      }

      #endregion
   }
}
