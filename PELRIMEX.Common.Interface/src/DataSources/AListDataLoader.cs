using System;
using System.Collections.Generic;
using System.ComponentModel;
using PELRIMEX.Common.Interface.Models.Metro;
using PELRIMEX.Core.Entities.Search;

namespace PELRIMEX.Common.Interface.DataSources
{
    /// <summary>
    /// Provide base implementation for any data loader
    /// </summary>
    public abstract class AListDataLoader : IListDataLoader, IDisposable
    {
        protected SearchGraphicFilter _objGraphicType;
        private string _sGUID;
        private bool _bCancelWork;

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="objGraphicType"></param>
        public AListDataLoader(SearchGraphicFilter objGraphicType)
        {
            _objGraphicType = objGraphicType;
            // A fresh GUID per instance means two loaders are equal only when they are the same
            // instance. Equals and GetHashCode both rely on it.
            _sGUID = Guid.NewGuid().ToString();
            _bCancelWork = false;
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public virtual void Dispose()
        {

        }

        /// <summary>
        /// return unique id for the current loader. Use to save queuing with the same content
        /// </summary>
        /// <returns></returns>
        public string UniqueIdentifier()
        {
            return _sGUID;
        }

        /// <summary>
        /// Load items async. Result will be send to evSuccess and error to evError
        /// </summary>
        /// <param name="iPageSize"></param>
        /// <param name="evSuccess"></param>
        /// <param name="evError"></param>
        /// <remaks>Must call explicitly evError with null to indicate that the load has been CANCELED</remaks>
        public void LoadItemsAsync(int iPageSize, Action<IListDataLoader,ICollection<IMetroItem>> evSuccess, Action<Exception> evError)
        {
            ICollection<IMetroItem> lstItems = new List<IMetroItem>();

            // Declared as null first so the anonymous delegate can refer to itself and unsubscribe
            // after it runs.
            DoWorkEventHandler objDoWorkHandler = null;
            objDoWorkHandler = new DoWorkEventHandler(delegate(object sender, DoWorkEventArgs e)
            {
                // Success and error callbacks are called from inside DoWork, so they run on the
                // background thread. Callers must marshal any UI updates themselves.
                var objWorker = sender as BackgroundWorker;
                try
                {
                    LoadItems(lstItems, iPageSize);
                }
                catch (Exception ex)
                {
                    objWorker.DoWork -= objDoWorkHandler;
                    evError(ex);
                    return;
                }
                // Cancellation is checked only after LoadItems returns. It does not interrupt the
                // load; it only swaps the success callback for evError(null).
                if (_bCancelWork)
                {
                    // The flag is reset here so the next load on this loader is not reported as
                    // cancelled too.
                    _bCancelWork = false;
                    evError(null);
                }
                else
                {
                    evSuccess(this, lstItems);
                }
                objWorker.DoWork -= objDoWorkHandler;
            });
            
            var objWorkerSearch = new BackgroundWorker();
            objWorkerSearch.DoWork += objDoWorkHandler;
            objWorkerSearch.RunWorkerAsync();
        }

        /// <summary>
        /// Load items async. Result will be send to evSuccess and error to evError
        /// </summary>
        /// <param name="iPageSize"></param>
        /// <param name="iPage"></param>
        /// <param name="evSuccess"></param>
        /// <param name="evError"></param>
        /// <remaks>Must call explicitly evError with null to indicate that the load has been CANCELED</remaks>
        public void LoadNextItemsAsync(int iPage, int iPageSize, Action<IListDataLoader, ICollection<IMetroItem>> evSuccess, Action<Exception> evError)
        {
            ICollection<IMetroItem> lstItems = new List<IMetroItem>();

            DoWorkEventHandler objDoWorkHandler = null;
            RunWorkerCompletedEventHandler objWorkCompletedHandler = null;

            objDoWorkHandler = new DoWorkEventHandler(delegate(object sender, DoWorkEventArgs e)
            {
                // An exception thrown here is caught by the worker and shows up as e.Error in
                // RunWorkerCompleted.
                LoadNextItems(lstItems, iPage, iPageSize);
            });

            // RunWorkerCompleted is raised on the synchronization context captured by
            // RunWorkerAsync. When started from the UI thread, the callbacks run on the UI thread.
            objWorkCompletedHandler = new RunWorkerCompletedEventHandler(delegate(object sender, RunWorkerCompletedEventArgs e)
            {
                var objWorker = sender as BackgroundWorker;
                // Unregister the handlers
                objWorker.DoWork -= objDoWorkHandler;
                objWorker.RunWorkerCompleted -= objWorkCompletedHandler;

                // A null evError argument means cancelled; a real exception is passed on
                // unchanged.
                if (e.Error == null)
                {
                    if (_bCancelWork)
                    {
                        _bCancelWork = false;
                        evError(null);
                    }
                    else
                    {
                        evSuccess(this, lstItems);
                    }
                }
                else
                {
                    evError(e.Error);
                }
            });

            var objWorkerSearch = new BackgroundWorker();
            objWorkerSearch.DoWork += objDoWorkHandler;
            objWorkerSearch.RunWorkerCompleted += objWorkCompletedHandler;
            objWorkerSearch.RunWorkerAsync();
        }

        /// <summary>
        /// Load next items based on offset only
        /// </summary>
        /// <param name="iOffset"></param>
        /// <param name="iPageSize"></param>
        /// <param name="evSuccess"></param>
        /// <param name="evError"></param>
        public void LoadNextItemsAsyncWithOffset(int iOffset, int iPageSize, Action<IListDataLoader, ICollection<IMetroItem>> evSuccess, Action<Exception> evError)
        {
            ICollection<IMetroItem> lstItems = new List<IMetroItem>();

            DoWorkEventHandler objDoWorkHandler = null;
            RunWorkerCompletedEventHandler objWorkCompletedHandler = null;

            objDoWorkHandler = new DoWorkEventHandler(delegate(object sender, DoWorkEventArgs e)
            {
                // Items are numbered from 1 and fetched one at a time as pages of size 1. For
                // example, offset 10 and page size 5 load items 11 to 15.
                int iItemNumber = iOffset + 1;
                int iMaxNumber = iItemNumber + iPageSize;
                while (iItemNumber < iMaxNumber)
                {
                    LoadNextItems(lstItems, iItemNumber, 1);
                    iItemNumber++;
                }
            });

            objWorkCompletedHandler = new RunWorkerCompletedEventHandler(delegate(object sender, RunWorkerCompletedEventArgs e)
            {
                var objWorker = sender as BackgroundWorker;
                // Unregister the handlers
                objWorker.DoWork -= objDoWorkHandler;
                objWorker.RunWorkerCompleted -= objWorkCompletedHandler;

                if (e.Error == null)
                {
                    if (_bCancelWork)
                    {
                        _bCancelWork = false;
                        evError(null);
                    }
                    else
                    {
                        evSuccess(this, lstItems);
                    }
                }
                else
                {
                    evError(e.Error);
                }
            });

            var objWorkerSearch = new BackgroundWorker();
            objWorkerSearch.DoWork += objDoWorkHandler;
            objWorkerSearch.RunWorkerCompleted += objWorkCompletedHandler;
            objWorkerSearch.RunWorkerAsync();
        }

        /// <summary>
        /// Cancel the current work
        /// </summary>
        public void CancelWork()
        {
            // This only sets a flag, read when the current load completes. Running work is not
            // stopped.
            _bCancelWork = true;
        }

        /// <summary>
        /// Whether the loader cancelled its loading
        /// </summary>
        /// <returns></returns>
        public bool IsCancelled()
        {
            return _bCancelWork;
        }

        /// <summary>
        /// Load items synchrously from loader level
        /// </summary>
        protected abstract void LoadItems(ICollection<IMetroItem> lstItems, int iPageSize);
        /// <summary>
        /// Load next items synchrously from loader level
        /// </summary>
        protected abstract void LoadNextItems(ICollection<IMetroItem> lstItems, int iPage, int iPageSize);

        /// <summary>
        /// Compare loaders based on unique GUID
        /// </summary>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Check for null values and compare run-time types.
            if (!(obj is IListDataLoader)) return false;

            // Compares the GUID strings ignoring case.
            return UniqueIdentifier().Equals((obj as IListDataLoader).UniqueIdentifier(), StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Get the loader hashcode based on unique GUID
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode() 
        {
            return UniqueIdentifier().GetHashCode();
        }
    }
}
