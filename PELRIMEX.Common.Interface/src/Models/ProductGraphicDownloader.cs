using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Services;
using PELRIMEX.Common.Interface.Services;
namespace PELRIMEX.Common.Interface.Models
{
    /// <summary>
    /// This class is intended to handle the async download of a list of product graphics
    /// </summary>
    /// <remarks>
    /// IMPORTANT
    /// Always use the ProductServices.GetGraphicFileFullPath() method when working
    /// with the product graphics.
    /// Using this service the graphics will be downloaded if needed (not fund in the local
    /// path) or just returned the name with the path in order to display the graphic
    /// specified.
    /// </remarks>
    internal class ProductGraphicDownloader
    {
        #region Private members
        private ProductServices _objProductServices;

        private readonly object _objDownloadLocker = new object();
        private BackgroundWorker _objDownloadWorker;
        private Queue<IGRAPHIC_ANCESTOR> _lstItemsToDownload = new Queue<IGRAPHIC_ANCESTOR>();
        private int _iTotalRequestsFinished;
        private int _iTotalRequests;
        private Dictionary<string, string> _mapGraphicFilenames;
        private List<string> _lstGraphicFilenames;
        #endregion
        #region Public events
        /// <summary>
        /// Raised when the progress for the download of all the list of items change
        /// </summary>
        public event ProgressChangedHandler<ProductGraphicDownloader> AllListDownloadProgressUpdate;
        /// <summary>
        /// Raised when the progress of the download of a single item change
        /// </summary>
        public event ProgressChangedHandler<IGRAPHIC_ANCESTOR> InnerDownloadProgressUpdate;
        /// <summary>
        /// Raised when the download of a single item has failed
        /// </summary>
        public event ProgressFailedHandler<IGRAPHIC_ANCESTOR> InnerDownloadFailed;
        /// <summary>
        /// Raised when the uncompress of the file has failed
        /// </summary>
        public event ProgressFailedHandler<IGRAPHIC_ANCESTOR> InnerDecompressFailed;
        /// <summary>
        /// Raised when the progress of la uncompress of a single item change
        /// </summary>
        public event ProgressChangedHandler<IGRAPHIC_ANCESTOR> InnerDecompressProgressUpdate;
        /// <summary>
        /// Raised when the download of the list has finished
        /// </summary>
        public event ListDownloadCompletedHandler<ProductGraphicDownloader> AllListDownloadCompleted;
        #endregion

        #region Constructors
        internal ProductGraphicDownloader(ProductServices objProductServices)
        {
            _objProductServices = objProductServices;
        }
        #endregion
        #region Public methods

        /// <summary>
        /// Start the Sync download of the graphics and returns
        /// </summary>
        /// <param name="lstGraphics"></param>
        /// <returns>The list of full paths where the graphics files were stored</returns>
        public List<string> DownloadAll(IList<IGRAPHIC_ANCESTOR> lstGraphics)
        {
            DownloadAllAsync(lstGraphics);

            // DownloadAll blocks by pumping the message loop until RunWorkerCompleted resets
            // _iTotalRequests to 0 after the last item. Those completion events are raised back on
            // the calling thread, so without DoEvents here the counter would never be reset and
            // this loop would never end.
            while (_iTotalRequests != 0)
            {
                ControlHelper.DoEvents();
            }
            //Once all download finished and ended returns the list of downloaded filenames
            return _lstGraphicFilenames;
        }

        /// <summary>
        /// Start the Async download process, the result will be raising the OnListDownloadCompleted once the list is finished
        /// </summary>
        /// <param name="lstGraphics"></param>
        public void DownloadAllAsync(IList<IGRAPHIC_ANCESTOR> lstGraphics)
        {
            lock (_objDownloadLocker)
            {
                // The map is recreated only when no batch is running, so a call made while a batch
                // is still running adds to the map the worker is writing to. Keys ignore case, so
                // filenames that differ only in case share one entry.
                if (_objDownloadWorker == null)
                {
                    _mapGraphicFilenames = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
                }
                for (int i = 0; i < lstGraphics.Count; i++)
                {
                    _lstItemsToDownload.Enqueue(lstGraphics[i]);
                }
                // The total accumulates across calls so that progress weighting covers items
                // queued while a batch is running. It is only reset when the queue drains.
                _iTotalRequests += lstGraphics.Count;
                //Avoid calling for worker if a new sync is called before the async finish
                if (_objDownloadWorker == null && _lstItemsToDownload.Count > 0)
                {
                    StartWorker(_lstItemsToDownload.Dequeue());
                }
                else if (_objDownloadWorker == null)
                {
                    _lstGraphicFilenames = new List<string>();
                }
            }
        }
        #endregion

        #region Private Methods
        private void StartWorker(IGRAPHIC_ANCESTOR objItemToDownload)
        {
            if (_objDownloadWorker != null)
            {
                // Only one worker may run at a time, because the map and counters are shared with
                // no locking outside _objDownloadLocker.
                throw new Exception("Worker already started");
            }
            //Call worker
            _objDownloadWorker = new BackgroundWorker();
            _objDownloadWorker.WorkerReportsProgress = true;
            _objDownloadWorker.ProgressChanged += _objDownloadWorker_ProgressChanged;
            _objDownloadWorker.DoWork += _objDownloadWorker_DoWork;
            _objDownloadWorker.RunWorkerCompleted += _objDownloadWorker_RunWorkerCompleted;
            _objDownloadWorker.RunWorkerAsync(objItemToDownload);
        }

        void _objDownloadWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            UpdateProgress(e.ProgressPercentage);
        }

        void _objDownloadWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            DoGetGraphicFullFilename(e.Argument as IGRAPHIC_ANCESTOR);
        }

        private void DoGetGraphicFullFilename(IGRAPHIC_ANCESTOR objItemToDownload)
        {
            // A null item still gets an entry under the empty key, so the result list has one
            // empty entry for it. The loop below does not run for it.
            if (objItemToDownload == null)
            {
                if (!_mapGraphicFilenames.ContainsKey(string.Empty))
                {
                    _mapGraphicFilenames.Add(string.Empty, string.Empty);
                }
                else
                {
                    _mapGraphicFilenames[string.Empty] = string.Empty;
                }
            }
            else
            {
                // Each filename starts as an empty path. The entry stays empty unless
                // GetGraphicFileFullPath returns a non-empty path, so failed items show up as
                // empty strings in the result.
                if (!_mapGraphicFilenames.ContainsKey(objItemToDownload.Filename))
                {
                    _mapGraphicFilenames.Add(objItemToDownload.Filename, string.Empty);
                }
                else
                {
                    _mapGraphicFilenames[objItemToDownload.Filename] = string.Empty;
                }
            }

            // One worker processes the first item and then keeps taking items off the queue under
            // the lock until the queue is empty. Completion then only fires once for that whole
            // run.
            while (objItemToDownload != null)
            {
                ControlHelper.DoEvents();
                //Now download this item
                ProductDownloader objDownloader = new ProductDownloader(objItemToDownload, true);
                //Subscribe to the singel item events
                objDownloader.OnDownloadFailed += objDownloader_OnDownloadFailed;
                objDownloader.OnDownloadFinished += objDownloader_OnDownloadFinished;
                objDownloader.OnDownloadProgressChanged += objDownloader_OnDownloadProgressChanged;
                //Just in case the file needs to be decompressed
                objDownloader.OnDecompressFailed += objDownloader_OnDecompressFailed;
                objDownloader.OnDecompressFinished += objDownloader_OnDecompressFinished;
                objDownloader.OnDecompressProgressChanged += objDownloader_OnDecompressProgressChanged;
                string strGraphicFile = null;
                // The handlers are removed in finally so a throwing download does not leave this
                // instance subscribed to the downloader.
                try
                {
                    strGraphicFile = _objProductServices.GetGraphicFileFullPath(objItemToDownload, objDownloader);
                }
                finally
                {
                    //Unsubscribe from the inner downloader events
                    objDownloader.OnDownloadFailed -= objDownloader_OnDownloadFailed;
                    objDownloader.OnDownloadFinished -= objDownloader_OnDownloadFinished;
                    objDownloader.OnDownloadProgressChanged -= objDownloader_OnDownloadProgressChanged;
                    objDownloader.OnDecompressFailed -= objDownloader_OnDecompressFailed;
                    objDownloader.OnDecompressFinished -= objDownloader_OnDecompressFinished;
                    objDownloader.OnDecompressProgressChanged -= objDownloader_OnDecompressProgressChanged;
                }

                if (!string.IsNullOrEmpty(strGraphicFile))
                {
                    _mapGraphicFilenames[objItemToDownload.Filename] = strGraphicFile;
                }
                ControlHelper.DoEvents();
                // Counts the item as finished and then reports it through the worker at 0%, which
                // equals the item at 100% at the previous count. Reporting 100 after the
                // increment would count the item twice in the overall progress.
                _iTotalRequestsFinished++;
                _objDownloadWorker.ReportProgress(0);

                objItemToDownload = null;
                lock (_objDownloadLocker)
                {
                    if (_lstItemsToDownload.Count > 0)
                    {
                        objItemToDownload = _lstItemsToDownload.Dequeue();
                        if (objItemToDownload != null && !_mapGraphicFilenames.ContainsKey(objItemToDownload.Filename))
                        {
                            _mapGraphicFilenames.Add(objItemToDownload.Filename, string.Empty);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This runs when the worker loop ends or when it throws. It clears _objDownloadWorker
        /// under the lock so that a later StartWorker can create a new worker.
        /// </summary>
        void _objDownloadWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            lock (_objDownloadLocker)
            {
                _objDownloadWorker = null;
                BackgroundWorker objDownloadWorker = sender as BackgroundWorker;
                if (objDownloadWorker != null)
                {
                    objDownloadWorker.ProgressChanged -= _objDownloadWorker_ProgressChanged;
                    objDownloadWorker.DoWork -= _objDownloadWorker_DoWork;
                    objDownloadWorker.RunWorkerCompleted -= _objDownloadWorker_RunWorkerCompleted;
                }
                // An exception ends the worker loop part way through. The failing item is counted
                // as finished here because the increment in the loop was skipped, and any items
                // still queued are picked up by the new worker started below.
                if (e.Error != null)
                {
                    ServiceLogger.LogMessage("***Error trying to download one graphic from the list of graphics to download. See details below.");
                    ServiceLogger.LogError(e.Error);
                    _iTotalRequestsFinished++;
                }
                // This reports the overall progress at the current finished count, with no
                // progress for the item in flight.
                UpdateProgress(0);
                if (_lstItemsToDownload.Count > 0)
                {
                    StartWorker(_lstItemsToDownload.Dequeue());
                }
                else
                {
                    // The result is taken from the map values, one per distinct filename ignoring
                    // case, so duplicate items in the input produce a single path. Resetting
                    // _iTotalRequests to 0 is what releases the wait loop in DownloadAll.
                    _lstGraphicFilenames = _mapGraphicFilenames.Values.ToList();
                    _iTotalRequestsFinished = 0;
                    _iTotalRequests = 0;
                    if (AllListDownloadCompleted != null)
                    {
                        AllListDownloadCompleted(this, _lstGraphicFilenames);
                    }
                }
            }

        }

        private void objDownloader_OnDownloadProgressChanged(IGRAPHIC_ANCESTOR objItem, int iPctRead)
        {
            // Downloading fills the first half of the item's weight in the overall progress (0 to
            // 50), and decompressing fills the second half (50 to 100). The per-item event still
            // gets the raw 0 to 100 value.
            _objDownloadWorker.ReportProgress(iPctRead / 2);
            UpdateInnerDownloadProgress(objItem, iPctRead);
            ControlHelper.DoEvents();
        }

        private void objDownloader_OnDecompressProgressChanged(IGRAPHIC_ANCESTOR objItem, int iPctRead)
        {
            _objDownloadWorker.ReportProgress(50 + (iPctRead / 2));
            UpdateInnerDecompressProgress(objItem, iPctRead);
            ControlHelper.DoEvents();
        }

        private void objDownloader_OnDecompressFinished(IGRAPHIC_ANCESTOR objItem)
        {
            UpdateInnerDecompressProgress(objItem, 100);
        }

        private void objDownloader_OnDownloadFinished(IGRAPHIC_ANCESTOR objItem)
        {
            UpdateInnerDownloadProgress(objItem, 100);
        }

        /// <summary>
        /// A failure is logged and passed on as an event but does not stop the batch. The item
        /// simply keeps an empty path.
        /// </summary>
        private void objDownloader_OnDownloadFailed(IGRAPHIC_ANCESTOR objItem, Exception excError)
        {
            //Just log the error
            ServiceLogger.LogMessage(string.Format("***ERROR downloading graphic for the item {0}. See details below.", objItem.Filename));
            ServiceLogger.LogError(excError);
            if (InnerDownloadFailed != null)
            {
                InnerDownloadFailed(objItem, excError);
            }
        }

        private void objDownloader_OnDecompressFailed(IGRAPHIC_ANCESTOR objItem, Exception excError)
        {
            //Just log the error
            ServiceLogger.LogMessage(string.Format("***ERROR decompressing graphic for the item {0}. See details below.", objItem.Filename));
            ServiceLogger.LogError(excError);
            if (InnerDecompressFailed != null)
            {
                InnerDecompressFailed(objItem, excError);
            }
        }

        /// <summary>
        /// See what is the overall progress of the list of downloaded graphics
        /// The overall progress will be calculated taking in account the total progress of each item
        /// from 0 to 100% so a 25% will means the item is in middle of the download process.
        /// </summary>
        /// <param name="iItemProgressPct"></param>
        private void UpdateProgress(int iItemProgressPct)
        {
            // Nothing is reported while no requests are pending, which also prevents a division by
            // zero.
            if (AllListDownloadProgressUpdate != null && _iTotalRequests > 0)
            {
                double dItemWeightPct = 100d / _iTotalRequests;
                double dItemProgress = iItemProgressPct / 100d;
                // Each item weighs 100 / total requests, and finished items count in full. For 4
                // requests, 1 finished and the current item at 50%: 25 * 1 + 0.5 * 25 = 37.5,
                // which rounds away from zero to 38.
                double dTotalProgressPct = Math.Round(dItemWeightPct * _iTotalRequestsFinished + dItemProgress * dItemWeightPct, 0, MidpointRounding.AwayFromZero);
                // The result is clamped to 100 because the finished count can go past the total,
                // for example when a failed worker has already been counted.
                AllListDownloadProgressUpdate(this, Math.Min(100, (int)dTotalProgressPct));
            }
        }

        private void UpdateInnerDownloadProgress(IGRAPHIC_ANCESTOR objProductGraphic, int iPctRead)
        {
            if (InnerDownloadProgressUpdate != null)
            {
                InnerDownloadProgressUpdate(objProductGraphic, iPctRead);
            }
        }
        private void UpdateInnerDecompressProgress(IGRAPHIC_ANCESTOR objProductGraphic, int iPctRead)
        {
            if (InnerDecompressProgressUpdate != null)
            {
                InnerDecompressProgressUpdate(objProductGraphic, iPctRead);
            }
        }
        #endregion

    }
}
