/*
 * Downloads missing thumbnails in the background for a list of items, with at most four downloads
 * at once. AddToQueue stops any run in progress, keeps the new list and starts a main
 * BackgroundWorker. That worker queues every item whose thumbnail is not yet valid, then hands
 * items one by one to short-lived sub-workers while fewer than four are running. Each sub-worker
 * fetches the item's ThumbnailUrl with WebClient and stores the bytes on the thumbnail, or assigns
 * an image from FailedUri if the fetch throws. The queue object is also the lock shared by Stop
 * and the main worker.
 */
using System;
using System.Windows.Media.Imaging;
using System.Collections.Generic;
using System.ComponentModel;
using PELRIMEX.Common.Interface.Models;
using System.Threading;

namespace PELRIMEX.Common.Interface.Models
{
    public class ModelOnlineThumbnailManager
    {
        #region Static fields
        private const int CONST_I_MAX_PROCESSOR = 4;
        /// <summary>
        /// Single shared instance, reached through Current; the private constructor keeps other
        /// code from creating more.
        /// </summary>
        private static ModelOnlineThumbnailManager _objModelThumbnailManager;
        #endregion

        #region Fields
        private IEnumerable<IModelThumbnailAncestor> _lstModelThumbnailAncestor;

        private BackgroundWorker _objMainWorker;
        private Queue<IModelThumbnailAncestor> _lstSubWorkers;
        /// <summary>
        /// Number of running sub-workers. It is incremented before a sub-worker starts and
        /// decremented in its completion handler, always through Interlocked.
        /// </summary>
        private int _iProcessingQuantity;
        #endregion

        #region Constructors
        static ModelOnlineThumbnailManager()
        {
            _objModelThumbnailManager = new ModelOnlineThumbnailManager();
        }

        private ModelOnlineThumbnailManager()
        {
            _lstSubWorkers = new Queue<IModelThumbnailAncestor>();
        }

        ~ModelOnlineThumbnailManager()
        {
            Stop();
            _lstModelThumbnailAncestor = null;
        }
        #endregion

        #region Properties
        public static ModelOnlineThumbnailManager Current
        {
            get { return _objModelThumbnailManager; }
        }
        #endregion

        #region Public method
        public void AddToQueue(IEnumerable<IModelThumbnailAncestor> lstItems)
        {
            // Stopping first makes a new list replace the previous one: the old run's queued items
            // are cleared and its main worker is detached. Downloads already handed to sub-workers
            // keep running.
            Stop();
            _lstModelThumbnailAncestor = lstItems;

            Start();
        }

        public void Stop()
        {
            // Acts only while a run is busy and not already cancelling; otherwise the field is
            // left as is and the following Start overwrites it.
            if (_objMainWorker != null && IsActive())
            {
                _objMainWorker.CancelAsync();
                lock (_lstSubWorkers)
                {
                    // Emptying the queue under the lock ends the main worker's loop at its next
                    // count check, even before it notices the cancellation flag.
                    _lstSubWorkers.Clear();
                }
                _objMainWorker.DoWork -= DownloadWorker_DoWork;
                _objMainWorker.RunWorkerCompleted -= _objMainWorker_RunWorkerCompleted;
                _objMainWorker = null;
            }
        }
        #endregion

        #region Private Methods
        private bool IsActive()
        {
            return _objMainWorker != null && _objMainWorker.IsBusy && !_objMainWorker.CancellationPending;
        }

        private void Start()
        {
            _objMainWorker = new BackgroundWorker();
            _objMainWorker.WorkerSupportsCancellation = true;
            _objMainWorker.DoWork += DownloadWorker_DoWork;
            _objMainWorker.RunWorkerCompleted += _objMainWorker_RunWorkerCompleted;
            _objMainWorker.RunWorkerAsync();
        }


        private void _objMainWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // When Stop has already set the field to null, it has also already removed these
            // handlers.
            if (_objMainWorker != null)
            {
                _objMainWorker.DoWork -= DownloadWorker_DoWork;
                _objMainWorker.RunWorkerCompleted -= _objMainWorker_RunWorkerCompleted;
            }
        }

        private void DownloadSubWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // This handler runs even when DoWork threw, because BackgroundWorker reports that
            // exception through e.Error, so the slot is always freed for the main loop.
            Interlocked.Decrement(ref _iProcessingQuantity);
            var objWorker = (BackgroundWorker) sender;
            if (objWorker != null)
            {
                objWorker.DoWork -= DownloadSubWorker_DoWork;
                objWorker.RunWorkerCompleted -= DownloadSubWorker_RunWorkerCompleted;
            }
        }

        private void DownloadWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            var objWorker = sender as BackgroundWorker;

            lock (_lstSubWorkers)
            {
                // A cancellation requested before the lock was taken ends the run without queuing
                // anything.
                if (objWorker.CancellationPending)
                {
                    return;
                }

                foreach (var objItem in _lstModelThumbnailAncestor)
                {
                    // Items whose thumbnail already holds an image are skipped, so calling again
                    // with the same list downloads only what is still missing.
                    if (!objItem.Thumbnail.IsValid()) _lstSubWorkers.Enqueue(objItem);
                }
            }

            // Cancellation is checked before queuing and again after the whole list has been queued.
            if (objWorker.CancellationPending)
            {
                return;
            }

            while (_lstSubWorkers.Count > 0)
            {
                // Example: with 10 items queued, four sub-workers start at once. The fifth starts
                // only after a completion handler decrements the counter; until then this loop
                // polls every 10 ms.
                if (_iProcessingQuantity < CONST_I_MAX_PROCESSOR)
                {
                    IModelThumbnailAncestor objItem;
                    lock (_lstSubWorkers)
                    {
                        // The count is checked again under the lock because Stop may have cleared
                        // the queue after the unlocked while test.
                        if (objWorker.CancellationPending || _lstSubWorkers.Count == 0)
                        {
                            return;
                        }
                        objItem = _lstSubWorkers.Dequeue();
                    }

                    Interlocked.Increment(ref _iProcessingQuantity);
                    
                    var objSubWorker = new BackgroundWorker();
                    objSubWorker.WorkerSupportsCancellation = true;
                    objSubWorker.DoWork += DownloadSubWorker_DoWork;
                    objSubWorker.RunWorkerCompleted += DownloadSubWorker_RunWorkerCompleted;
                    // The item travels as the worker argument and comes back in
                    // DownloadSubWorker_DoWork through e.Argument.
                    objSubWorker.RunWorkerAsync(objItem);
                }
                else
                {
                    Thread.Sleep(10);

                    if (objWorker.CancellationPending)
                    {
                        return;
                    }
                }
            }
        }

        private void DownloadSubWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            var objItem = e.Argument as IModelThumbnailAncestor;
            DoDownloadThumbnailOnline(objItem);
        }

        private void DoDownloadThumbnailOnline(IModelThumbnailAncestor objItem)
        {
            using (var wc = new System.Net.WebClient())
            {
                try
                {
                    // DownloadData blocks this sub-worker thread until the whole response arrives;
                    // network or HTTP errors throw and lead to the fallback image below.
                    var arrThumb = wc.DownloadData(objItem.ThumbnailUrl);

                    if (arrThumb != null)
                    {
                        // Decoding runs here on the worker thread, and LoadImage freezes the
                        // result so the UI thread can display it.
                        objItem.Thumbnail.SetArrThumbnail(arrThumb);
                    }

                }
                catch (Exception)
                {
                    var objImage = new BitmapImage();
                    objImage.BeginInit();
                    // The fallback comes from the thumbnail subclass's FailedUri and is parsed as
                    // an absolute URI.
                    objImage.UriSource = new Uri(objItem.Thumbnail.FailedUri, UriKind.Absolute);
                    objImage.CacheOption = BitmapCacheOption.Default;
                    // IgnoreImageCache loads the resource again instead of reusing a cached
                    // instance, and Freeze lets the image be used outside this worker thread.
                    objImage.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                    objImage.EndInit();
                    objImage.Freeze();
                    objItem.Thumbnail.Image = objImage;
                }
            }
        }
        #endregion
    }
}
