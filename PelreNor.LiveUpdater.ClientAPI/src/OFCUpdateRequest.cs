using System;
using System.ComponentModel;
using System.IO;
using PelreNor.Utilities;
using PelreNor.Utilities.Packager;

namespace PelreNor.LiveUpdater.ClientAPI
{
    /// <summary>
    /// Provides communication between client APIs and LiveUpdater service
    /// </summary>
    public class OFCUpdateRequest
    {
        /// <summary>
        /// Shared by every request, so only one download and one install can run at a time across
        /// all instances.
        /// </summary>
        private static OFCInstallerBackgroundWorker _objInstallWorker;
        private static OFCGetPackageBackgroundWorker _objWorker;

        /// <summary>
        /// Request install update event arguments
        /// </summary>
        public class InstallEventArgs : EventArgs
        {
            /// <summary>
            /// Null when the install runs synchronously through InstallPackage, in which case
            /// progress calls do nothing and cancellation always reads false.
            /// </summary>
            private readonly BackgroundWorker _objEventInstallWorker;
            private readonly OFCUpdateRequest _objRequest;

            internal InstallEventArgs(BackgroundWorker objWorker, OFCUpdateRequest objRequest)
            {
                Handled = false;
                _objRequest = objRequest;
                _objEventInstallWorker = objWorker;
            }

            /// <summary>
            /// Updates install package progress
            /// </summary>
            /// <param name="sStepTitle">set to null if install step does not change</param>
            /// <param name="iProgressPct">current progress percentage</param>
            public void UpdateInstallPackage(string sStepTitle, int iProgressPct)
            {
                if (_objEventInstallWorker != null)
                {
                    // The step title travels as UserState and is read back as a string in the
                    // install ProgressChanged handler.
                    _objEventInstallWorker.ReportProgress(iProgressPct, sStepTitle);
                }
            }

            /// <summary>
            /// Updates install package progress
            /// </summary>
            /// <param name="iProgressPct">current progress percentage</param>
            public void UpdateInstallPackage(int iProgressPct)
            {
                if (_objEventInstallWorker != null)
                {
                    _objEventInstallWorker.ReportProgress(iProgressPct);
                }
            }

            /// <summary>
            /// Returns if installation was handled according to user expectation
            /// </summary>
            public bool Handled { get; set; }

            /// <summary>
            /// Gets the current update request for install
            /// </summary>
            public OFCUpdateRequest Request
            {
                get { return _objRequest; }
            }

            /// <summary>
            /// Gets install process cancellation status.
            /// </summary>
            public bool CancellationPending
            {
                get
                {
                    if (_objEventInstallWorker == null)
                    {
                        return false;
                    }
                    return _objEventInstallWorker.CancellationPending;
                }
            }
        }

        /// <summary>
        /// Set Handled according to user expectation
        /// </summary>
        public delegate void OFCRequestInstallHandler(InstallEventArgs objArgs);

        /// <summary>
        /// Called when download is completed
        /// 
        /// </summary>
        public delegate void OFCUpdateRequestDownloadCompletedEventHandler(OFCUpdateRequest objSender);

        /// <summary>
        /// Called when download fails
        /// 
        /// </summary>
        /// <param name="objSender">sender</param>
        /// <param name="excError">Exception with download error information</param>
        public delegate void OFCUpdateRequestDownloadFailedEventHandler(OFCUpdateRequest objSender, Exception excError);

        /// <summary>
        /// Called when download progress changes
        /// 
        /// </summary>
        /// <param name="objSender">sender</param>
        /// <param name="iProgressPct">Progress percentage</param>
        public delegate void OFCUpdateRequestDownloadProgressChangedEventHandler(
            OFCUpdateRequest objSender, int iProgressPct);

        /// <summary>
        /// Called when request is finished
        /// </summary>
        public delegate void OFCUpdateRequestFinishedEventHandler(OFCUpdateRequest objSender);

        /// <summary>
        /// Called when install Package is completed
        /// </summary>
        public delegate void OFCUpdateRequestInstallPackageCompletedEventHandler(OFCUpdateRequest objSender);

        /// <summary>
        /// Called when install Package fails
        /// </summary>
        /// <param name="objSender">sender</param>
        /// <param name="excError">Exception with install error information</param>
        public delegate void OFCUpdateRequestInstallPackageFailedEventHandler(OFCUpdateRequest objSender, Exception excError);

        /// <summary>
        /// Called when install Package progress changes
        /// </summary>
        /// <param name="objSender">sender</param>
        /// <param name="sStepTitle">current install step title</param>
        /// <param name="iProgressPct">current install progress percentage</param>
        public delegate void OFCUpdateRequestInstallPackageProgressChangedEventHandler(
            OFCUpdateRequest objSender, string sStepTitle, int iProgressPct);

        /// <summary>
        ///     Raised when all update packages are downloaded.
        /// </summary>
        public event OFCUpdateRequestFinishedEventHandler OnRequestFinished;

        /// <summary>
        ///     Raised when all download is completed.
        /// </summary>
        public event OFCUpdateRequestDownloadCompletedEventHandler OnDownloadCompleted;

        /// <summary>
        ///     Raised when update progress changes.
        /// </summary>
        public event OFCUpdateRequestDownloadProgressChangedEventHandler OnDownloadProgressChanged;

        /// <summary>
        ///     Raised when an error occurs in download package.
        /// </summary>
        public event OFCUpdateRequestDownloadFailedEventHandler OnDownloadFailed;

        /// <summary>
        ///     Raised when Install Package is completed.
        /// </summary>
        public event OFCUpdateRequestInstallPackageCompletedEventHandler OnInstallPackageCompleted;

        /// <summary>
        ///     Raised when Install Package progress changes.
        /// </summary>
        public event OFCUpdateRequestInstallPackageProgressChangedEventHandler OnInstallPackageProgressChanged;

        /// <summary>
        ///     Raised when an error occurs in install package.
        /// </summary>
        public event OFCUpdateRequestInstallPackageFailedEventHandler OnInstallPackageFailed;

        /// <summary>
        ///     User call back to handle install package request. This event is raised before
        /// installing package. Callback must set Handled to true if the installation was handled or user wants to 
        /// cancel the installation.
        /// </summary>
        public event OFCRequestInstallHandler OnRequestInstall;

        private readonly string _sUpdateLocalPath;
        private readonly string _sUpdateLocalSubFolder;
        private readonly BRAVAFENLiveUpdaterServiceInfo _objServiceInfo;
        private readonly BRAVAFENLiveUpdaterProductInfo _objProductInfo;
        private readonly BRAVAFENRequestFtpInfo _objFtpInfo;
        private readonly BRAVAFENRequestHttpInfo _objHttpInfo;
        private readonly OFCPckgHeader _objUpdateHeader;

        private OFCUpdateRequestStatus _tpStatus;

        private OFCPckg _objResultPackage;
        private bool _bRequestFinished;

        private OFCUserProductUpdateEligibilityResult _objUpdateEligibilityResult;

        private string _sInstallStep;
        private string _sDeserializationPath;
        private bool _bExtracted;
        /// <summary>
        /// Minus one means nothing has been reported yet, so the first report of 0 is still raised.
        /// Install progress reuses this field.
        /// </summary>
        private int _iDownloadProgress = -1;

        /// <summary>
        /// Constructor
        /// </summary>
        public OFCUpdateRequest(BRAVAFENLiveUpdaterServiceInfo objServiceInfo, BRAVAFENLiveUpdaterProductInfo objProductInfo,
            OFCPckgHeader objUpdateHeader, string sUpdateLocalPath, BRAVAFENRequestFtpInfo objFtpInfo,
            BRAVAFENRequestHttpInfo objHttpInfo, string sUpdateSubFolder)
        {
            _objServiceInfo = objServiceInfo;
            _objProductInfo = objProductInfo;
            _objFtpInfo = objFtpInfo;
            _objHttpInfo = objHttpInfo;
            _tpStatus = OFCUpdateRequestStatus.Created;
            _sUpdateLocalPath = sUpdateLocalPath;
            _objUpdateHeader = objUpdateHeader;
            _objResultPackage = null;
            _sUpdateLocalSubFolder = sUpdateSubFolder;
        }

        private static void StartDownload(OFCUpdateRequest objUpdateRequest, int iProgressReportStepPct)
        {
            CheckWorkerAvailability(objUpdateRequest._objServiceInfo);
            DoDownload(iProgressReportStepPct, objUpdateRequest);
        }

        private static void CancelDownload(OFCUpdateRequest objUpdateRequest)
        {
            try
            {
                // A null worker means no download was ever started or it has already completed, so
                // cancelling is then a no-op.
                _objWorker.CancelAsync();                
            }
// ReSharper disable EmptyGeneralCatchClause
            catch (NullReferenceException )
// ReSharper restore EmptyGeneralCatchClause
            {
                
            }
        }

        private static void DoDownload(int iProgressReportStepPct, OFCUpdateRequest objUpdateRequest)
        {
            // The request is stored on the shared worker so the static handlers can route events
            // back to the right instance.
            _objWorker.UpdateRequest = objUpdateRequest;
            _objWorker.ProgressReportStepPct = iProgressReportStepPct;
            // The argument order (full size, product info, FTP info, HTTP info) must match what
            // the download worker unpacks.
            _objWorker.RunWorkerAsync(new object[] 
            {
                objUpdateRequest.UpdateHeader.GetFullSize(),
                objUpdateRequest._objProductInfo, objUpdateRequest._objFtpInfo,
                objUpdateRequest._objHttpInfo
            });
        }

        private static void CheckWorkerAvailability(BRAVAFENLiveUpdaterServiceInfo objServiceInfo)
        {
            try
            {
                // A busy worker throws a plain Exception that escapes to the caller. Only a null
                // worker is caught here, and that creates a new one.
                if (_objWorker.IsBusy)
                {
                    throw new Exception();
                }
            }
            catch (NullReferenceException )
            {
                // The worker is created with the service info of the first request that needs it
                // and is reused until a run completes and clears it.
                _objWorker = new OFCGetPackageBackgroundWorker(objServiceInfo);
                _objWorker.RunWorkerCompleted += _objWorker_RunWorkerCompleted;
                _objWorker.ProgressChanged += _objWorker_ProgressChanged;
                _objWorker.WorkerReportsProgress = true;
                _objWorker.WorkerSupportsCancellation = true;
            }
        }

        private static void _objWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (_objWorker == null || _objWorker.UpdateRequest == null)
            {
                return;
            }

            // Any UserState other than InProgress, or none at all, is treated as a completed
            // download.
            if (e.UserState != null && (OFCUpdateDownloadProgressState) e.UserState ==
                OFCUpdateDownloadProgressState.InProgress)
            {
                // 100 percent is reported as download completion rather than as progress, so
                // listeners never see a progress event of 100.
                if (e.ProgressPercentage < 100)
                {
                    _objWorker.UpdateRequest.CallDownloadProgressChanged(e.ProgressPercentage);
                }
                else
                {
                    _objWorker.UpdateRequest.CallDownloadCompleted();
                }
            }
            else
            {
                _objWorker.UpdateRequest.CallDownloadCompleted();
            }
        }

        private static void _objWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The field is cleared before callbacks run so that a handler can start a new download
            // without hitting the busy check.
            if (_objWorker != null && !_objWorker.CancellationPending && !e.Cancelled && e.Error == null)
            {
                OFCPckg objResultPackage = _objWorker.Result;

                OFCUpdateRequest objUpdateRequest = _objWorker.UpdateRequest;

                _objWorker = null;

                objUpdateRequest.CallRequestFinished(objResultPackage);
            }
            else
            {
                // After a cancellation nothing is raised and the field is kept, so a later start
                // reuses the idle worker.
                if (!e.Cancelled && !_objWorker.CancellationPending )
                {
                    OFCUpdateRequest objUpdateRequest = _objWorker.UpdateRequest;
                    _objWorker = null;

                    if (e.Error != null)
                    {
                        objUpdateRequest.CallDownloadFailed(e.Error);
                    }
                    else
                    {
                        objUpdateRequest.CallDownloadFailed(new Exception("Unexpected download error"));
                    }
                }
            }
        }

        private static void StartInstall(OFCUpdateRequest objUpdateRequest)
        {
            CheckInstallWorkerAvailability();
            DoInstall(objUpdateRequest);
        }

        private static void CancelInstall(OFCUpdateRequest objUpdateRequest)
        {
            try
            {
                _objInstallWorker.CancelAsync();
            }
// ReSharper disable EmptyGeneralCatchClause
            catch (NullReferenceException )
// ReSharper restore EmptyGeneralCatchClause
            {

            }
        }

        private static void DoInstall(OFCUpdateRequest objUpdateRequest)
        {
            _objInstallWorker.UpdateRequest = objUpdateRequest;

            // The request is passed as the DoWork argument, and DoWork acts only when its status
            // is Finished.
            _objInstallWorker.RunWorkerAsync(objUpdateRequest);
        }

        private static void CheckInstallWorkerAvailability()
        {
            try
            {
                if (_objInstallWorker.IsBusy)
                {
                    throw new Exception();
                }
            }
            catch (NullReferenceException)
            {
                _objInstallWorker = new OFCInstallerBackgroundWorker();
                _objInstallWorker.RunWorkerCompleted += _objInstallWorker_RunWorkerCompleted;
                _objInstallWorker.ProgressChanged += _objInstallWorker_ProgressChanged;
                _objInstallWorker.DoWork += _objInstallWorker_DoWork;
                _objInstallWorker.WorkerReportsProgress = true;
                _objInstallWorker.WorkerSupportsCancellation = true;
            }
        }

        private static void _objInstallWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Read once: without a UI thread the completion, which clears the field, runs beside this.
            OFCInstallerBackgroundWorker objInstallWorker = _objInstallWorker;
            if (objInstallWorker == null || objInstallWorker.UpdateRequest == null)
            {
                return;
            }

            if (e.UserState != null)
            {
                objInstallWorker.UpdateRequest.CallInstallProgressChanged((string)e.UserState, e.ProgressPercentage);
            }
            else
            {
                objInstallWorker.UpdateRequest.CallInstallProgressChanged(null, e.ProgressPercentage);
            }
        }

        private static void _objInstallWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The package is disposed whatever the outcome, and its path is kept first so
            // temporary files can still be deleted afterwards.
            if (_objInstallWorker.UpdateRequest != null)
            {
                _objInstallWorker.UpdateRequest.DisposeResultPackage();
            }

            if (_objInstallWorker != null && !_objInstallWorker.CancellationPending && !e.Cancelled && e.Error == null)
            {
                OFCUpdateRequest objUpdateRequest = _objInstallWorker.UpdateRequest;
                _objInstallWorker = null;

                // When extraction did not happen, for example because a handler set Handled, the
                // temporary files are removed here. After an extraction they are left.
                if (!objUpdateRequest._bExtracted)
                {
                    objUpdateRequest.ClearTempFiles();
                }

                objUpdateRequest.CallInstallCompleted();
            }
            else
            {
                // Cancellation and completion without an error raise no event. Only a real error
                // cleans up and raises failure.
                if (!e.Cancelled && !_objInstallWorker.CancellationPending && e.Error != null)
                {
                    OFCUpdateRequest objUpdateRequest = _objInstallWorker.UpdateRequest;
                    _objInstallWorker = null;
                    objUpdateRequest.ClearTempFiles();
                    objUpdateRequest.CallInstallFailed(e.Error);
                }
            }
        }

        private static void _objInstallWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker objWorker = (BackgroundWorker)sender;

            OFCUpdateRequest objUpdateRequest = (OFCUpdateRequest)e.Argument;

            // A request whose download has not finished installs nothing and still completes
            // successfully.
            if (objUpdateRequest.Status == OFCUpdateRequestStatus.Finished)
            {
                InstallEventArgs objArgs = new InstallEventArgs(objWorker, objUpdateRequest);
                if (objUpdateRequest.OnRequestInstall != null)
                {
                    // The callback runs on the worker thread and may call UpdateInstallPackage or
                    // CancelAsync through the arguments.
                    objUpdateRequest.OnRequestInstall(objArgs);

                    if (objArgs.CancellationPending)
                    {
                        e.Cancel = true;
                        return;
                    }
                }

                // Handled set to true skips the extraction, but 100 percent is still reported.
                if (!objArgs.Handled)
                {
                    // A null step title at 0 and again at 100 means the step is unchanged. The
                    // first null after a titled step resets the progress tracking.
                    objWorker.ReportProgress(0, null);
                    objUpdateRequest.ExtractToLocalPath();
                }

                objWorker.ReportProgress(100, null);
            }
        }

        /// <summary>
        /// Gets info of the package to be updated
        /// </summary>
        public OFCPckgHeader UpdateHeader
        {
            get { return _objUpdateHeader; }
        }

        /// <summary>
        /// Gets Webservice URL
        /// </summary>
        public string ServiceURL
        {
            get
            {
                return _objServiceInfo.ServiceUrl;
            }
        }

        /// <summary>
        /// Gets request status
        /// </summary>
        public OFCUpdateRequestStatus Status
        {
            get { return _tpStatus; }
        }

        /// <summary>
        /// Returns if the request was finished and the results are available
        /// </summary>
        public bool IsRequestFinished
        {
            get
            {
                return _bRequestFinished;
            }
        }

        /// <summary>
        /// Gets local path where to deserialize the update pckg.
        /// </summary>
        public string UpdateLocalPath
        {
            get
            {
                return _sUpdateLocalPath;
            }
        }

        /// <summary>
        /// Gets the optional target local path subfolder.
        /// The final path is UpdateLocalPath\UpdateLocalSubFolder
        /// </summary>
        public string UpdateLocalSubFolder
        {
            get
            {
                return _sUpdateLocalSubFolder;
            }
        }

        #region Download

        /// <summary>
        /// Starts package download
        /// </summary>
        /// <param name="iProgressReportStepPct">Download progress report step percentage</param>
        public void StartDownload(int iProgressReportStepPct)
        {
            // The status becomes Connecting before the busy check, so it changes even when
            // StartDownload throws because a download is already running.
            _tpStatus = OFCUpdateRequestStatus.Connecting;
 
            StartDownload(this, iProgressReportStepPct);
        }

        /// <summary>
        /// Cancels the download
        /// </summary>
        public void CancelDownload()
        {
            _tpStatus = OFCUpdateRequestStatus.Cancelling;
 
            CancelDownload(this);

            // Cancelled is set right after CancelAsync returns, without waiting for the worker to
            // stop. From then on, progress events are suppressed.
            _tpStatus = OFCUpdateRequestStatus.Cancelled;
        }

        #endregion

        #region Install

        /// <summary>
        /// Install the package in a non blocking way. This operation must not be called from a UI thread
        /// </summary>
        public void InstallPackageAsync()
        {
            StartInstall(this);
        }

        /// <summary>
        /// Install operation. This operation will extract the package to local path.
        /// The local path must be already defined in UpdateLocalPath property.
        /// </summary>
        public void InstallPackage() 
        {
            // Nothing happens unless the download has finished. Unlike the async path, no progress
            // events are raised here.
            if (Status == OFCUpdateRequestStatus.Finished)
            {
                InstallEventArgs objArgs = new InstallEventArgs(null, this);

                if (OnRequestInstall != null)
                {
                    OnRequestInstall(objArgs);
                }

                if (!objArgs.Handled)
                {
                    ExtractToLocalPath();
                }

                CallInstallCompleted();
            }
        }

        /// <summary>
        /// Extract the package to local path. This method clears the package used for updating.
        ///  Calling this method will raise the necessary update events (OnInstallPackageProgressChanged
        ///  OnInstallPackageCompleted OnInstallPackageFailed).
        /// </summary>
        public void ExtractToLocalPath()
        {
            OFCPckg objResultPckg = GetResultPackage();

            // Copying is skipped when the package was already deserialized into the target path.
            if (objResultPckg.GetDeserializedPath() != _sUpdateLocalPath)
            {
                OFCPackager.SavePackageToDirectory(objResultPckg, _sUpdateLocalPath);
            }

            // This is set before disposal, so an exception thrown by Dispose is swallowed and
            // still counts as extracted.
            _bExtracted = true;

            try
            {
                objResultPckg.Dispose();
            }
                // ReSharper disable EmptyGeneralCatchClause
            catch
                // ReSharper restore EmptyGeneralCatchClause
            {

            }
        }

        /// <summary>
        /// Cancels the package install operation.
        ///  Calling this method will not raise the relative update events.
        /// </summary>
        public void CancelInstall()
        {
            _tpStatus = OFCUpdateRequestStatus.Cancelling;
 
            CancelInstall(this);

            _tpStatus = OFCUpdateRequestStatus.Cancelled;
        }

        #endregion

        /// <summary>
        /// Gets the required product update eligibility. 
        /// </summary>
        /// <returns>json data with eligibility requirements</returns>
        public OFCUserProductUpdateEligibilityResult GetUpdateEligibility()
        {
            // The first result is cached for the life of the request. Later calls do not contact
            // the service again.
            if (_objUpdateEligibilityResult == null)
            {
                OFCDynamicService objService = new OFCDynamicService(_objServiceInfo);
                _objUpdateEligibilityResult = objService.GetUserProductUpdateEligibility(_objProductInfo);
            }
            return _objUpdateEligibilityResult;
        }

        #region Internal methods

        /// <summary>
        /// Gets the result package
        /// </summary>
        public OFCPckg GetResultPackage()
        {
            return _objResultPackage;
        }

        private void DisposeResultPackage()
        {
            try
            {
                // If the package is null, the exception is swallowed and the previous path is
                // kept.
                _sDeserializationPath = _objResultPackage.GetDeserializedPath();
                _objResultPackage.Dispose();
            }
// ReSharper disable EmptyGeneralCatchClause
            catch
// ReSharper restore EmptyGeneralCatchClause
            {
            }
        }

        private void ClearTempFiles()
        {
            if (_sDeserializationPath != null)
            {
                try
                {
                    if (Directory.Exists(_sDeserializationPath))
                    {
                        Directory.Delete(_sDeserializationPath, true);
                    }
                }
                    // ReSharper disable EmptyGeneralCatchClause
                catch
                    // ReSharper restore EmptyGeneralCatchClause
                {
                }
            }

            // The product GUID folder under the system temp path is also removed. Unlike the first
            // deletion, a failure here is not caught.
            string sDeserializationPath = Path.Combine(Path.GetTempPath(), _objProductInfo.ProductGUID);

            if (Directory.Exists(sDeserializationPath))
            {
                Directory.Delete(sDeserializationPath, true);
            }
        }

        private void CallRequestFinished(OFCPckg objResult)
        {
            _bRequestFinished = true;
            _tpStatus = OFCUpdateRequestStatus.Finished;
            try
            {
                _objResultPackage = objResult;
                // A missing subscriber raises NullReferenceException, which is ignored. Exceptions
                // of that type thrown by handlers are also swallowed.
                OnRequestFinished(this);
            }
// ReSharper disable EmptyGeneralCatchClause
            catch (NullReferenceException)
// ReSharper restore EmptyGeneralCatchClause
            {
            }
        }

        
        private void CallDownloadCompleted()
        {
            // Completion can be signalled by both a 100 percent report and a non-progress state,
            // so only the first signal is raised.
            if (_tpStatus == OFCUpdateRequestStatus.Downloaded ||
                _tpStatus == OFCUpdateRequestStatus.Finished ||
                _tpStatus == OFCUpdateRequestStatus.DownloadFailed)
            {
                return;
            }

            _tpStatus = OFCUpdateRequestStatus.Downloaded;
            if (OnDownloadCompleted != null)
            {
                OnDownloadCompleted(this);
            }
        }

        private void CallDownloadFailed(Exception excError)
        {
            if (_tpStatus == OFCUpdateRequestStatus.DownloadFailed)
            {
                return;
            }

            _tpStatus = OFCUpdateRequestStatus.DownloadFailed;
            if (OnDownloadFailed != null)
            {
                OnDownloadFailed(this, excError);
            }
        }

        private void CallDownloadProgressChanged(int iProgressPct)
        {
            if (_tpStatus == OFCUpdateRequestStatus.Cancelled ||
                _tpStatus == OFCUpdateRequestStatus.Cancelling ||
                _tpStatus == OFCUpdateRequestStatus.DownloadFailed)
            {
                return;
            }

            if (iProgressPct != _iDownloadProgress)
            {
                _iDownloadProgress = iProgressPct;
            }
            else
            {
                return;
            }

            _tpStatus = OFCUpdateRequestStatus.Downloading;
            if (OnDownloadProgressChanged != null)
            {
                OnDownloadProgressChanged(this, iProgressPct);
            }
        }

        private void CallInstallProgressChanged(string sStepTitle, int iProgressPct)
        {
            if (_tpStatus == OFCUpdateRequestStatus.Cancelled ||
                _tpStatus == OFCUpdateRequestStatus.Cancelling ||
                _tpStatus == OFCUpdateRequestStatus.InstallationFailed)
            {
                return;
            }

            // A change of step always raises an event and resets the tracked percentage. Within a
            // step, a repeated percentage is dropped.
            if (sStepTitle != _sInstallStep)
            {
                _sInstallStep = sStepTitle;
                _iDownloadProgress = -1;
            }
            else
            {
                if (iProgressPct != _iDownloadProgress)
                {
                    _iDownloadProgress = iProgressPct;
                }
                else
                {
                    return;
                }
            }

            if (OnInstallPackageProgressChanged != null)
            {
                OnInstallPackageProgressChanged(this, sStepTitle, iProgressPct);
            }
        }

        private void CallInstallCompleted()
        {
            if (_tpStatus == OFCUpdateRequestStatus.Cancelled ||
                _tpStatus == OFCUpdateRequestStatus.Cancelling ||
                _tpStatus == OFCUpdateRequestStatus.InstallationFailed)
            {
                return;
            }

            // Completion always sets SystemUpdated, even if the install did nothing because the
            // status was not Finished.
            _tpStatus = OFCUpdateRequestStatus.SystemUpdated;
            if (OnInstallPackageCompleted != null)
            {
                OnInstallPackageCompleted(this);
            }
        }

        private void CallInstallFailed(Exception excError)
        {
            _tpStatus = OFCUpdateRequestStatus.InstallationFailed;
            if (OnInstallPackageFailed != null)
            {
                OnInstallPackageFailed(this, excError);
            }
        }

        #endregion
    }
}
