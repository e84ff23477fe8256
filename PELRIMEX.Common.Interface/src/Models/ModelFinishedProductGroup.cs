/*
 * Groups finished product configurations behind one main product and drives that product's
 * thumbnail rendering. Render first checks, once per author, library and part number, whether the
 * library exists on the web service and the model has a 3D graphic, then either reuses the
 * in-memory thumbnail cache keyed by the main product's identifier or starts a background render.
 * That render tries the local thumbnail file cache, then asks the server; a pending request is
 * polled on a second, cancellable worker, and finished server results are downloaded, pushed as
 * thumbnails into every product of the group, and stored in the in-memory and local file caches.
 * ProductRenderStatus moves between Ready, WaitingRender and RenderFailed and is announced through
 * property change events, as are the main product's own changes.
 */
using PELRIMEX.Common.Interface.Classes;
using PELRIMEX.Common.Interface.PELRIMEXLibraryService;
using PELRIMEX.Common.Interface.PELRIMEXRenderService;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Core;
using PELRIMEX.Core.FinishedProduct;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;

namespace PELRIMEX.Common.Interface.Models
{
    public class ModelFinishedProductGroup : AModelAncestor
    {
        #region ATTRIBUTES

        /// <summary>
        /// Source of every identifier, thumbnail and display value of the group; its property
        /// changes are re-raised by this group.
        /// </summary>
        private ModelFinishedProduct _objMainProduct;
        /// <summary>
        /// Holds the main product first; thumbnail clears and adds and option changes are applied
        /// to every entry.
        /// </summary>
        private List<ModelFinishedProduct> _lstProducts;
        private bool _bIsSelected;
        private ProductRenderStatusType _enumProductRenderStatus;
        /// <summary>
        /// Only the polling worker is kept; a later DoRender cancels it while busy before replacing
        /// it.
        /// </summary>
        private BackgroundWorker _objRenderWorker;

        #endregion
        #region STATIC ATTRIBUTES AND PROPERTIES

        /// <summary>
        /// Shared by all instances and keyed by the product's string identifier, so groups with the
        /// same configuration reuse the same thumbnails. Access locks on this dictionary, since it
        /// is written from background workers.
        /// </summary>
        private static Dictionary<string, List<byte[]>> _mapRenderCacheResults = new Dictionary<string, List<byte[]>>(StringComparer.InvariantCultureIgnoreCase);
        /// <summary>
        /// Caches per author number, library number and part number whether rendering is possible;
        /// an exception during the lookup is not cached, so it is tried again next time.
        /// </summary>
        private static Dictionary<string, Boolean> _mapRenderableProducts = new Dictionary<string, bool>(StringComparer.InvariantCultureIgnoreCase);
        /// <summary>
        /// Requested render size in pixels, sent to the server with each render request.
        /// </summary>
        private const int CONST_I_RENDER_WIDTH = 450;
        private const int CONST_I_RENDER_HEIGHT = 450;
        /// <summary>
        /// Property name from the main product that also means IsAllFilled may have changed.
        /// </summary>
        private const string CONST_S_CHANGED_PROPERTY = "Changed";

        #endregion

        /// <summary>
        /// Returns the stored list itself or null when the identifier has no entry.
        /// </summary>
        private static List<byte[]> GetRenderCacheResult(string sSKU)
        {
            lock (_mapRenderCacheResults)
            {
                if (_mapRenderCacheResults.ContainsKey(sSKU))
                {
                    return _mapRenderCacheResults[sSKU];
                }
                return null;
            }
        }

        /// <summary>
        /// A later result for the same identifier replaces the earlier list.
        /// </summary>
        private static void SetRenderCacheResult(string sSKU, List<byte[]> lstThumbnails)
        {
            lock (_mapRenderCacheResults)
            {
                if (_mapRenderCacheResults.ContainsKey(sSKU))
                {
                    _mapRenderCacheResults[sSKU] = lstThumbnails;
                }
                else
                {
                    _mapRenderCacheResults.Add(sSKU, lstThumbnails);
                }
            }
        }

        /// <summary>
        /// Joins location number, library number and full identifier with underscores, so location
        /// L1, library 7 and identifier X give L1_7_X.
        /// </summary>
        public static string GetKey(ModelFinishedProduct objProduct)
        {
            return string.Format(@"{0}_{1}_{2}",
                objProduct.Product.Library.Location.Number,
                objProduct.Product.Library.Number,
                objProduct.GenerateStringIdentifier(true));
        }

        #region CONSTRUCTORS

        /// <summary>
        /// Subscribing here lets bindings on the group follow the main product; the group starts
        /// selected, Ready and holding only the main product.
        /// </summary>
        public ModelFinishedProductGroup(ModelFinishedProduct objProduct)
        {
            _objMainProduct = objProduct;
            _objMainProduct.PropertyChanged += new PropertyChangedEventHandler(objMainProduct_PropertyChanged);
            InitializeAttributes();
        }

        /// <summary>
        /// Detaches from the main product's event; any exception is swallowed because an exception
        /// escaping a finalizer would end the process.
        /// </summary>
        ~ModelFinishedProductGroup()
        {
            try
            {
                _objMainProduct.PropertyChanged -= new PropertyChangedEventHandler(objMainProduct_PropertyChanged);
            }
            catch
            {

            }
        }

        #endregion

        #region PRIVATE METHODS

        private void InitializeAttributes()
        {
            _lstProducts = new List<ModelFinishedProduct>();
            _lstProducts.Add(_objMainProduct);
            _bIsSelected = true;
            _enumProductRenderStatus = ProductRenderStatusType.Ready;
        }

        #endregion

        #region EVENT HANDLERS

        /// <summary>
        /// Every change of the main product is raised again under the same name, so group
        /// properties that read from it, such as CurrentThumbnail, refresh their bindings; a
        /// Changed notice also refreshes IsAllFilled.
        /// </summary>
        private void objMainProduct_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FirePropertyChanged(e.PropertyName);
            if (e.PropertyName.Equals(CONST_S_CHANGED_PROPERTY, StringComparison.InvariantCultureIgnoreCase))
            {
                FirePropertyChanged("IsAllFilled");
            }
        }

        /// <summary>
        /// Runs DoRender off the calling thread, so the status notifications raised inside come
        /// from the worker thread.
        /// </summary>
        private void objStartRender_DoWork(object sender, DoWorkEventArgs e)
        {
            DoRender();
        }

        /// <summary>
        /// Unhooks both handlers from the finished worker. Only an exception is handled here, since
        /// DoRender sets the status itself on its other paths.
        /// </summary>
        private void objStartRender_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            BackgroundWorker objWorker = sender as BackgroundWorker;
            objWorker.DoWork -= new DoWorkEventHandler(objStartRender_DoWork);
            objWorker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(objStartRender_RunWorkerCompleted);
            if (e.Error != null)
            {
                ServiceLogger.LogError(e.Error);
                _enumProductRenderStatus = ProductRenderStatusType.RenderFailed;
                FirePropertyChanged("ProductRenderStatus");
            }
        }

        /// <summary>
        /// One status check is made before the loop and then one per second, up to 300 more, ending
        /// early when HasFinished is true or cancellation is requested. The last status read
        /// becomes the result whether or not it is finished.
        /// </summary>
        private void objRenderWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker objWorker = sender as BackgroundWorker;
            RequestResult objRenderResult = e.Argument as RequestResult;
            string sNumber = objRenderResult.Number;
            RequestResult objCurrentResult = ServiceWeb.GetRenderRequestStatus(sNumber);

            //Waits at most 5 minutes for the render to finish
            int iCount = 300;
            while (HasFinished(objCurrentResult) == false && iCount > 0)
            {
                iCount--;
                Thread.Sleep(1000);
                if (objWorker != null && objWorker.CancellationPending)
                {
                    break;
                }
                objCurrentResult = ServiceWeb.GetRenderRequestStatus(sNumber);
            }
            e.Result = objCurrentResult;
        }

        /// <summary>
        /// A worker exception or missing result is logged and marks RenderFailed. Otherwise the
        /// status returns to Ready before the cancellation check, so a cancelled poll ends Ready
        /// without applying its result. A poll that timed out with an unfinished status still
        /// reaches AddRenderResult, which logs it and marks RenderFailed.
        /// </summary>
        private void objRenderWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            BackgroundWorker objWorker = sender as BackgroundWorker;
            objWorker.DoWork -= new DoWorkEventHandler(objRenderWorker_DoWork);
            objWorker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(objRenderWorker_RunWorkerCompleted);

            RequestResult objResult = e.Error == null ? e.Result as RequestResult : null;

            if (e.Error != null || objResult == null)
            {
                if (objResult != null)
                {
                    ServiceLogger.LogMessage(
                        string.Format(@"*** ERROR trying to get the render result after a background worker has finished. The request number is {0}. The request status is {1}. See details below, if available.",
                        objResult.Number, objResult.Status));
                }
                else
                {
                    ServiceLogger.LogMessage(
                        string.Format(@"*** ERROR trying to get the render result after a background worker has finished. The RequestResult is NULL. See details below, if available."));
                }
                if (e.Error != null)
                {
                    ServiceLogger.LogError(e.Error);
                }
                _enumProductRenderStatus = ProductRenderStatusType.RenderFailed;
                FirePropertyChanged("ProductRenderStatus");
                return;
            }
            _enumProductRenderStatus = ProductRenderStatusType.Ready;
            FirePropertyChanged("ProductRenderStatus");
            if (objWorker.CancellationPending == true)
            {
                return;
            }
            AddRenderResult(objResult);
        }

        #endregion

        #region PUBLIC METHODS

        /// <summary>
        /// Added products receive later thumbnails and option changes, but only the main product
        /// drives rendering, navigation and display.
        /// </summary>
        public void AddProduct(ModelFinishedProduct objProduct)
        {
            _lstProducts.Add(objProduct);
            FirePropertyChanged("Count");
        }
        /// <summary>
        /// Sets the option at the given position on every product of the group.
        /// </summary>
        public void SetFirstSelectedOption(int iPositionIndex, FinishedSelectedOption objSelectedOption)
        {
            _lstProducts.ForEach(objItem =>
            {
                objItem.SetFistSelectedOption(iPositionIndex, objSelectedOption);
            });
        }
        /// <summary>
        /// Clears thumbnails on every product, so a new render result replaces old images instead
        /// of appending to them.
        /// </summary>
        private void ClearThumbnails()
        {
            _lstProducts.ForEach(objItem =>
            {
                objItem.ClearThumbnails();
            });
        }

        public void AddThumbnail(byte[] arrThumbnail)
        {
            _lstProducts.ForEach(objItem =>
            {
                objItem.AddThumbnail(arrThumbnail);
            });
        }

        /// <summary>
        /// Navigation moves only the main product's thumbnail, which is what CurrentThumbnail
        /// shows.
        /// </summary>
        public void NextThumbnail()
        {
            _objMainProduct.NextThumbnail();
        }

        public void PreviousThumbnail()
        {
            _objMainProduct.PreviowsThumbnail();
        }

        /// <summary>
        /// Starts the product's render process
        /// </summary>
        public void Render()
        {
            // Returns without any status change when the product cannot be rendered.
            if (IsAbleToRender() == false)
            {
                return;
            }
            string sSKU = _objMainProduct.GenerateStringIdentifier(true);
            List<byte[]> lstRenderCacheResult = GetRenderCacheResult(sSKU);
            // A missing or empty cache entry starts a background render; a non-empty one is copied
            // into all products synchronously without touching the status.
            if (lstRenderCacheResult == null || lstRenderCacheResult.Count == 0)
            {
                BackgroundWorker objDoRenderWorker = new BackgroundWorker();
                objDoRenderWorker.DoWork += new DoWorkEventHandler(objStartRender_DoWork);
                objDoRenderWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(objStartRender_RunWorkerCompleted);
                objDoRenderWorker.RunWorkerAsync();
                _enumProductRenderStatus = ProductRenderStatusType.WaitingRender;
                FirePropertyChanged("ProductRenderStatus");
            }
            else
            {
                ClearThumbnails();
                lstRenderCacheResult.ForEach(arrItem =>
                {
                    AddThumbnail(arrItem);
                });
                FirePropertyChanged("CurrentThumbnail");
            }
        }

        /// <summary>
        /// Unlike GetKey, this key uses the author number and part number. A cached answer is
        /// returned first; otherwise a library missing from the web service gives false and a
        /// present one gives whether the model has a 3D graphic.
        /// </summary>
        private bool IsAbleToRender()
        {
            string sKey = string.Format(@"{0}_{1}_{2}",
                            _objMainProduct.Product.Library.Author.Number,
                            _objMainProduct.Product.Library.Number,
                            _objMainProduct.ProductModel.PartNumber);

            if (_mapRenderableProducts.ContainsKey(sKey))
            {
                return _mapRenderableProducts[sKey];
            }
            try
            {
                ContentCommunityLibrary objLibrary = ServiceWeb.GetLibraryByNumber(_objMainProduct.Product.Library.Author.Number, _objMainProduct.Product.Library.Number);
                if (objLibrary == null)
                {
                    _mapRenderableProducts.Add(sKey, false);
                }
                else
                {
                    _mapRenderableProducts.Add(sKey, _objMainProduct.ProductModel.HasGraphicDWG3D);
                }
                return _mapRenderableProducts[sKey];
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Runs on a worker thread and always sets the status on its synchronous paths.
        /// </summary>
        private void DoRender()
        {
            //First, we try to get the local cache files
            List<string> lstLocalPaths = ServiceCache.GetGraphicThumbnailCacheList(_objMainProduct.ProductModel.Library.Number, _objMainProduct.ProductModel.PartNumber, _objMainProduct.ToString(false, false));
            // A non-null local list is applied even when empty, which leaves the in-memory cache
            // empty so the next Render tries again.
            if (lstLocalPaths != null)
            {
                AddRenderResult(lstLocalPaths);
                _enumProductRenderStatus = ProductRenderStatusType.Ready;
                FirePropertyChanged("ProductRenderStatus");
                return;
            }

            //Second, if we don't have any local cache, we request the render from the server
            RequestResult objResult = ServiceWeb.RequestRender(_objMainProduct, CONST_I_RENDER_WIDTH, CONST_I_RENDER_HEIGHT);
            if (objResult == null)
            {
                ServiceLogger.LogMessage(
                    string.Format(@"*** ERROR trying to request a render for the item {0}. The request result was NULL.",
                    _objMainProduct.GenerateStringIdentifier(true)));

                _enumProductRenderStatus = ProductRenderStatusType.RenderFailed;
                FirePropertyChanged("ProductRenderStatus");
                return;
            }
            // New and WaitingSimilar mean the server has not finished, so polling moves to a
            // cancellable worker; every other status is applied directly, where Ready succeeds,
            // Refused leaves the status unchanged and the rest fail.
            if (objResult.Status == RenderStatus.New || objResult.Status == RenderStatus.WaitingSimilar)
            {
                if (_objRenderWorker != null && _objRenderWorker.IsBusy)
                {
                    _objRenderWorker.CancelAsync();
                    _objRenderWorker = null;
                }
                _objRenderWorker = new BackgroundWorker();
                _objRenderWorker.WorkerSupportsCancellation = true;
                _objRenderWorker.DoWork += new DoWorkEventHandler(objRenderWorker_DoWork);
                _objRenderWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(objRenderWorker_RunWorkerCompleted);
                _objRenderWorker.RunWorkerAsync(objResult);
            }
            else
            {
                AddRenderResult(objResult);
                _enumProductRenderStatus = ProductRenderStatusType.Ready;
                FirePropertyChanged("ProductRenderStatus");
            }
        }

        /// <summary>
        /// Verifies if the rendering has finished.
        /// It is not if the image was renderer, but if the service
        /// has processed the rendering, had an error or anything else
        /// </summary>
        /// <param name="objResult"></param>
        /// <returns></returns>
        private bool HasFinished(RequestResult objResult)
        {
            // Null counts as unfinished, as do New, WaitingSimilar and Refused, so the poll keeps
            // waiting on them until its limit.
            bool bResult = objResult != null
                && (objResult.Status == RenderStatus.Ready
                || objResult.Status == RenderStatus.FailedStarting
                || objResult.Status == RenderStatus.FailedRequesting
                || objResult.Status == RenderStatus.FailedProcessing
                || objResult.Status == RenderStatus.FailedCaching);
            return bResult;
        }

        /// <summary>
        /// Files that cannot be read are logged and skipped, so the result may hold fewer images
        /// than paths.
        /// </summary>
        private void AddRenderResult(List<string> lstRenderPaths)
        {
            List<byte[]> lstItems = new List<byte[]>();
            foreach (string sRenderPath in lstRenderPaths)
            {
                try
                {
                    lstItems.Add(File.ReadAllBytes(sRenderPath));
                }
                catch (Exception objEx)
                {
                    ServiceLogger.LogMessage(
                        string.Format("***** ERROR trying to load the render file from the render cache: {0}", sRenderPath));
                    ServiceLogger.LogError(objEx);
                }
            }
            AddRenderResult(lstItems);
        }

        /// <summary>
        /// Replaces the thumbnails of every product, may update the model thumbnail, then stores
        /// the main product's thumbnail list under its identifier for later Render calls.
        /// </summary>
        private void AddRenderResult(List<byte[]> lstRenders)
        {
            ClearThumbnails();
            for (int i = 0; i < lstRenders.Count; i++)
            {
                AddThumbnail(lstRenders[i]);
            }
            UpdateProductMainThumbnail();
            SetRenderCacheResult(_objMainProduct.GenerateStringIdentifier(true), _objMainProduct.GetAvailableThumbnails());
            FirePropertyChanged("CurrentThumbnail");
        }

        /// <summary>
        /// Refused returns without changing the status or any thumbnails.
        /// </summary>
        private void AddRenderResult(RequestResult objResult)
        {
            if (objResult.Status == RenderStatus.Refused)
            {
                return; //do nothing
            }
            if (objResult.Status != RenderStatus.Ready)
            {
                ServiceLogger.LogMessage(
                    string.Format(@"*** ERROR trying to get the render result, the request status was not READY. The request number is {0}. The request status is {1}. There were no errors raised.",
                        objResult.Number, objResult.Status));

                _enumProductRenderStatus = ProductRenderStatusType.RenderFailed;
                FirePropertyChanged("ProductRenderStatus");
                return;
            }
            string sNumber = objResult.Number;
            // A count of zero is treated as a failure even though the request reported Ready.
            int iImageCount = ServiceWeb.GetRenderResultCount(sNumber);
            if (iImageCount == 0)
            {
                ServiceLogger.LogMessage(
                    string.Format(@"*** ERROR trying to get the render result, the number of rendered images is ZERO. The request number is {0}. The request status is {1}. There were no errors raised.",
                        objResult.Number, objResult.Status));

                _enumProductRenderStatus = ProductRenderStatusType.RenderFailed;
                FirePropertyChanged("ProductRenderStatus");
                return;
            }

            List<byte[]> lstRenders = new List<byte[]>();
            // Downloads every index from 0 to count-1; with a count of 3, images 0, 1 and 2 are
            // downloaded. A failed download adds null to the list.
            for (int i = 0; i < iImageCount; i++)
            {
                string sResultUrl = ServiceWeb.GetRenderResultUrl(sNumber, i);
                lstRenders.Add(GetImageSourceFromURI(sResultUrl));
            }
            AddRenderResult(lstRenders);

            // Written after the thumbnails are applied, so DoRender can later load these images
            // from disk without asking the server.
            ServiceCache.SetGraphicThumbnailCacheList(_objMainProduct.ProductModel.Library.Number, _objMainProduct.ProductModel.PartNumber,
                _objMainProduct.ToString(false, false), _objMainProduct.GetAvailableThumbnails());
        }

        /// <summary>
        /// Downloads and image from an URL
        /// </summary>
        /// <param name="sUri"></param>
        /// <returns></returns>
        private static byte[] GetImageSourceFromURI(string sUri)
        {
            System.Net.WebClient client = new System.Net.WebClient();
            try
            {
                return client.DownloadData(sUri);
            }
            catch (Exception objEx)
            {
                ServiceLogger.LogMessage(string.Format("*** ERROR trying to get the item render result from the address {0}. See details below.", sUri));
                ServiceLogger.LogError(objEx);
                return null;
            }
        }

        /// <summary>
        /// Updates the item thumbnail from the render
        /// </summary>
        private void UpdateProductMainThumbnail()
        {
            // The first thumbnail is pushed to the product model only when the main product has no
            // options or its first option is unset.
            if (_objMainProduct.SelectedOptions.Length == 0 || _objMainProduct.SelectedOptions[0] == null)
            {
                _objMainProduct.ProductModel.UpdateThumbnail(_objMainProduct.GetThumbnail(0));
            }
        }

        #endregion

        #region PROPERTIES

        /// <summary>
        /// Gets the product part number
        /// </summary>
        public string PartNumber
        {
            get
            {
                return _objMainProduct.Product.PartNumber;
            }
        }

        /// <summary>
        /// Gets the product description
        /// </summary>
        public string Description
        {
            get
            {
                return _objMainProduct.ProductModel.Description;
            }
        }

        /// <summary>
        /// Gets the product selected options display part number.
        /// This part number is smaller than the full part number 
        /// because it does not consider the variable options
        /// </summary>
        public string SelectedOptionsDisplayNumber
        {
            get
            {
                return _objMainProduct.SelectedOptionsDisplayNumber;
            }
        }

        /// <summary>
        /// Gets the number of products available in this group
        /// </summary>
        public int Count
        {
            get
            {
                return _lstProducts.Count;
            }
        }

        /// <summary>
        /// Gets the main product configuration of this group
        /// </summary>
        public ModelFinishedProduct MainProduct
        {
            get
            {
                return _objMainProduct;
            }
        }

        public bool HasMultipleThumbnails
        {
            get
            {
                return _objMainProduct.HasMultipleThumbnails;
            }
        }

        /// <summary>
        /// Gets the main group model thumbnail
        /// </summary>
        public byte[] CurrentThumbnail
        {
            get
            {
                return _objMainProduct.CurrentThumbnail;
            }
        }

        /// <summary>
        /// Gets the item key
        /// </summary>
        public string Key
        {
            get
            {
                return GetKey(_objMainProduct);
            }
        }

        /// <summary>
        /// Verifies if the group is selected. Used to collect only selected
        /// groups to walk through the user selected items
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _bIsSelected;
            }
            set
            {
                _bIsSelected = value;
                FirePropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Gets the rendering status
        /// </summary>
        public ProductRenderStatusType ProductRenderStatus
        {
            get
            {
                return _enumProductRenderStatus;
            }
        }

        /// <summary>
        /// Gets whether the product configuration is complete (all options
        /// or none options selected)
        /// </summary>
        public bool IsAllFilled
        {
            get
            {
                return _objMainProduct.IsAllFilled();
            }
        }

        #endregion
    }
}
