/*
 * Uploads a document file to the server by trying up to three transports in turn: a streamed
 * web-service call, then FTP, then HTTP PUT. UploadDocumentAsync packs the request into an
 * UploadInfo and makes the web-service call on the caller's thread. Any exception there starts an
 * FTP upload on a DocumentBackgroundWorker, and an FTP failure logs the error and starts an HTTP
 * upload with the same UploadInfo. A rejected web-service reply or an HTTP failure reports
 * UploadFailed to the listener, while success on any path reports UploadFinished. Both uploaders
 * share one pattern: a worker map keyed by DocumentID, a chunked copy loop that counts bytes in
 * UploadInfo.TotalWrite, and completion handlers that unhook the worker before raising their own
 * events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.IO;
using PELRIMEX.Warehouse.Core;
using PELRIMEX.Warehouse.Client.PELRIMEXWarehouseWS;
using System.ServiceModel;

namespace PELRIMEX.Warehouse.Client
{
    /// <summary>
    /// Holds one client per transport and forwards every outcome to a single listener; the
    /// uploaders are created once in the constructor and reused for every document.
    /// </summary>
    class DocumentUploader
    {
        #region UploadWorkers

        /// <summary>
        /// Web-service client built from the endpoint address; UploadUsingWS calls it directly, so
        /// the call blocks whichever thread called UploadDocumentAsync.
        /// </summary>
        private PELRIMEXWarehouseWS.WarehouseClient _objWarehouseWS;

        /// <summary>
        /// A FTP client used to upload files.
        /// </summary>
        private FTPUploader _objFTPUploader;

        /// <summary>
        /// A HTTP uploader to handle timeouts for large uploads.
        /// </summary>
        private HTTPUploader _objHTTPUploader;

        #endregion

        /// <summary>
        /// Receives progress, finish, failure and logged errors from all three paths; it is used
        /// without a null check, so a null listener throws on the first callback.
        /// </summary>
        private IUploadListener _objMainListener;

        /// <summary>
        /// Main class that will handle all upload threads automatically.
        /// </summary>
        public DocumentUploader(string sFTPServer, string sFTPUser, string sFTPPass,
                                 string sHTTPServer, string sHTTPUser, string sHTTPPass,
                                 string sWSEndpointAddress,
                                 IUploadListener objMainListener)
        {
            WSHttpBinding binding = new WSHttpBinding();
            // The client comes from a factory that is given only the endpoint address.
            _objWarehouseWS = WarehouseWS.GetWarehouseWS(sWSEndpointAddress);            

            _objMainListener = objMainListener;

            // Initialize all the uploaders

            _objHTTPUploader = new HTTPUploader(sHTTPServer, sHTTPUser, sHTTPPass);
            // HTTP is the last fallback, so its failure handler is the one that reports
            // UploadFailed to the listener.
            _objHTTPUploader.OnUploadFailed +=new UploadFailed(_objHTTPUploader_OnUploadFailed);
            _objHTTPUploader.OnUploadProgressChanged +=new UploadProgressChanged(_objHTTPUploader_OnUploadProgressChanged);
            _objHTTPUploader.OnUploadFinished +=new UploadFinished(_objHTTPUploader_OnUploadFinished);

            _objFTPUploader = new FTPUploader(sFTPServer, sFTPUser, sFTPPass);
            // FTP failures are not reported to the listener as failures; their handler passes the
            // same UploadInfo on to HTTP.
            _objFTPUploader.OnUploadFailed +=new UploadFailed(_objFTPUploader_OnUploadFailed);
            _objFTPUploader.OnUploadProgressChanged +=new UploadProgressChanged(_objFTPUploader_OnUploadProgressChanged);
            _objFTPUploader.OnUploadFinished += new UploadFinished(_objFTPUploader_OnUploadFinished);
        }
        
        /// <summary>
        /// Raised after the HTTP worker completes without an exception; passes the UploadInfo
        /// fields through unchanged, leaving out RelativePath and TotalWrite.
        /// </summary>
        private void _objHTTPUploader_OnUploadFinished(UploadInfo objUploadInfo)
        {
            _objMainListener.UploadFinished(objUploadInfo.ServiceKey, objUploadInfo.SenderSessionKey, objUploadInfo.DestinationEmail, objUploadInfo.Title, objUploadInfo.Message, objUploadInfo.Document, objUploadInfo.DocumentFile);
        }
        
        /// <summary>
        /// iPctRead is the truncated percentage computed in DoUpload; for example, 4096 of 10000
        /// bytes gives 40.
        /// </summary>
        private void _objHTTPUploader_OnUploadProgressChanged(UploadInfo objUploadInfo, int iPctRead)
        {
            _objMainListener.UploadProgressChanged(objUploadInfo.Document, iPctRead);
        }
        
        /// <summary>
        /// Final failure: the error is logged first, then reported together with every request
        /// field, including RelativePath.
        /// </summary>
        private void _objHTTPUploader_OnUploadFailed(UploadInfo objUploadInfo, Exception excError)
        {
            _objMainListener.LogPossibleExpectedError(excError);
            _objMainListener.UploadFailed(objUploadInfo.SenderSessionKey, objUploadInfo.DestinationEmail, objUploadInfo.Title, objUploadInfo.Message, objUploadInfo.Document, objUploadInfo.DocumentFile, objUploadInfo.RelativePath, excError);
        }
        
        /// <summary>
        /// Raised after the FTP worker completes without an exception; reports the same fields as
        /// the HTTP success handler.
        /// </summary>
        private void _objFTPUploader_OnUploadFinished(UploadInfo objUploadInfo)
        {
            _objMainListener.UploadFinished(objUploadInfo.ServiceKey, objUploadInfo.SenderSessionKey, objUploadInfo.DestinationEmail, objUploadInfo.Title, objUploadInfo.Message, objUploadInfo.Document, objUploadInfo.DocumentFile);
        }
        
        /// <summary>
        /// Progress from the FTP attempt; if FTP later fails, the HTTP attempt goes on reporting
        /// progress for the same Document.
        /// </summary>
        private void _objFTPUploader_OnUploadProgressChanged(UploadInfo objUploadInfo, int iPctRead)
        {
            _objMainListener.UploadProgressChanged(objUploadInfo.Document, iPctRead);
        }
        
        /// <summary>
        /// Logs the FTP error and falls back to HTTP instead of notifying UploadFailed; the
        /// UploadInfo keeps the TotalWrite that FTP reached.
        /// </summary>
        private void _objFTPUploader_OnUploadFailed(UploadInfo objUploadInfo, Exception excError)
        {
            _objMainListener.LogPossibleExpectedError(excError);
            UploadUsingHTTP(objUploadInfo);
        }


        /// <summary>
        /// The first attempt runs synchronously inside this call, and only the FTP and HTTP
        /// fallbacks run on background workers. The method returns before those fallbacks finish,
        /// so their results arrive only through the listener.
        /// </summary>
        public void UploadDocumentAsync(string sServiceKey, string sSenderSessionKey, string sDestinationEmail, string sTitle, string sMessage, Document objDocument, string sDocumentFile, string sRelativePath)
        {
            UploadInfo objUploadInfo = new UploadInfo(sServiceKey, sSenderSessionKey, sDestinationEmail, sTitle, sMessage, objDocument, sDocumentFile, sRelativePath);

            UploadUsingWS(objUploadInfo);
        }

        /// <summary>
        /// Returns immediately; the result arrives later through the FTP uploader's events, which
        /// the constructor wired to the handlers above.
        /// </summary>
        void UploadUsingFTP(UploadInfo objUploadInfo)
        {
            // Delegate to threaded uploader
            _objFTPUploader.Upload(objUploadInfo);
        }

        /// <summary>
        /// Returns immediately; success, progress or the final failure arrive through the HTTP
        /// uploader's events.
        /// </summary>
        void UploadUsingHTTP(UploadInfo objUploadInfo)
        {
            // Delegate to threaded uploader
            _objHTTPUploader.Upload(objUploadInfo);
        }
        
        /// <summary>
        /// Opens the file and streams it to the service together with the document ID and both
        /// keys. Any exception sends the upload to FTP, whether it comes from opening the file,
        /// from the call itself or from a null reply. A reply that is not the success token is
        /// reported as a failure with no fallback.
        /// </summary>
        void UploadUsingWS(UploadInfo objUploadInfo)
        {
            try
            {
                string sResult = "";
                // The using block disposes the stream after the call returns, so the service call
                // must finish reading it before this block ends.
                using (FileStream fileStream = new FileStream(objUploadInfo.DocumentFile, FileMode.Open, FileAccess.Read))
                {
                    sResult = _objWarehouseWS.UploadDocumentFileByStream(objUploadInfo.Document.DocumentID, objUploadInfo.SenderSessionKey, objUploadInfo.ServiceKey, fileStream);
                }

                // The comparison ignores case, so any casing of the token counts as success.
                if (sResult.Equals("WHST_DocumentUploaded", StringComparison.InvariantCultureIgnoreCase))
                {
                    _objMainListener.UploadFinished(objUploadInfo.ServiceKey, objUploadInfo.SenderSessionKey, objUploadInfo.DestinationEmail, objUploadInfo.Title, objUploadInfo.Message, objUploadInfo.Document, objUploadInfo.DocumentFile);
                }
                else
                {
                    // The reply text becomes the exception message, so the listener sees what the
                    // service returned.
                    _objMainListener.UploadFailed(objUploadInfo.SenderSessionKey, objUploadInfo.DestinationEmail, objUploadInfo.Title, objUploadInfo.Message, objUploadInfo.Document, objUploadInfo.DocumentFile, objUploadInfo.RelativePath, new Exception(sResult));
                }
            }
            catch
            {
                // The caught exception is neither passed on nor logged; FTP starts with the same
                // UploadInfo.
                UploadUsingFTP(objUploadInfo);
            }
        }
        
        /// <summary>
        /// Represents all the information necessary to complete an upload.
        /// </summary>
        private class UploadInfo
        {
            /// <summary>
            /// Every value except TotalWrite is fixed here. TotalWrite starts at 0 and is the only
            /// state the workers change.
            /// </summary>
            public UploadInfo(string sServiceKey, string sSenderSessionKey, string sDestinationEmail, string sTitle, string sMessage, Document objDocument, string sDocumentFile, string sRelativePath)
            {
                ServiceKey = sServiceKey;
                SenderSessionKey = sSenderSessionKey;
                DestinationEmail = sDestinationEmail;
                Title = sTitle;
                Message = sMessage;
                Document = objDocument;
                DocumentFile = sDocumentFile;
                RelativePath = sRelativePath;
                TotalWrite = 0;
            }

            public string ServiceKey
            {
                get;
                private set;
            }

            public string SenderSessionKey
            {
                get;
                private set;
            }

            public string DestinationEmail
            {
                get;
                private set;
            }

            public string Title
            {
                get;
                private set;
            }

            public string Message
            {
                get;
                private set;
            }

            public Document Document
            {
                get;
                private set;
            }

            public string DocumentFile
            {
                get;
                private set;
            }

            public string RelativePath
            {
                get;
                private set;
            }

            /// <summary>
            /// Bytes sent so far, shared by every attempt made with this instance. The FTP uploader
            /// uses a value above 0 to choose append over store, and both uploaders compute
            /// progress from it.
            /// </summary>
            public Int64 TotalWrite
            {
                get;
                set;
            }
        }

        #region FTPUploader

        /// <summary>
        /// Runs each FTP upload on its own DocumentBackgroundWorker and turns the worker's events
        /// into UploadInfo-based events.
        /// </summary>
        class FTPUploader
        {
            /// <summary>
            /// Bytes per read and write; at 2048, a 1 MB file takes 512 passes through the loop and
            /// sends as many progress reports.
            /// </summary>
            private const int CONST_I_BUFFER_SIZE = 2048;

            /// <summary>
            /// Event raised when an upload finished.
            /// </summary>
            public event UploadFinished OnUploadFinished;

            /// <summary>
            /// Event raised when an upload failed.
            /// </summary>
            public event UploadFailed OnUploadFailed;

            /// <summary>
            /// Event raised when the upload progress has changed.
            /// </summary>
            public event UploadProgressChanged OnUploadProgressChanged;

            /// <summary>
            /// The FTP server URL. 
            /// </summary>
            string _sServer;

            /// <summary>
            /// The login username.
            /// </summary>
            string _sUser;

            /// <summary>
            /// The login password.
            /// </summary>
            string _sPassword;

            /// <summary>
            /// Dictionary mapping a project to its worker.
            /// </summary>
            Dictionary<string, DocumentBackgroundWorker> _mapWorkersByProjectID;

            /// <summary>
            /// Constructor.
            /// </summary>
            public FTPUploader(string sServer, string sUser, string sPassword)
            {
                // Keys are DocumentIDs compared without regard to case, so IDs that differ only in
                // case share one entry.
                _mapWorkersByProjectID = new Dictionary<string, DocumentBackgroundWorker>(StringComparer.InvariantCultureIgnoreCase);

                _sServer = sServer;
                _sUser = sUser;
                _sPassword = sPassword;
            }

            /// <summary>
            /// Performs an FTP upload of a given project on a separate thread.
            /// </summary>
            public void Upload(UploadInfo objUploadInfo)
            {
                // Start worker thread which performs actual FTP upload
                DocumentBackgroundWorker worker = new DocumentBackgroundWorker(objUploadInfo);
                // A second upload with the same DocumentID overwrites this entry, and the first
                // worker's completion then removes the newer entry.
                _mapWorkersByProjectID[objUploadInfo.Document.DocumentID] = worker;

                worker.WorkerReportsProgress = true;
                worker.WorkerSupportsCancellation = true;
                worker.DoWork +=new DoWorkEventHandler(_objUploader_DoWork);
                worker.ProgressChanged += new ProgressChangedEventHandler(_objUploader_ProgressChanged);
                worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_objUploader_RunWorkerCompleted);

                // The UploadInfo goes in as the DoWork argument, and the worker also keeps it in
                // Info for the completion handler.
                worker.RunWorkerAsync(objUploadInfo);
            }

            /// <summary>
            /// What to do when we are uploading.
            /// </summary>
            private void _objUploader_DoWork(object sender, DoWorkEventArgs e)
            {
                // Runs on a thread-pool thread; an exception thrown by DoUpload ends up in
                // RunWorkerCompleted's e.Error.
                DoUpload(sender as BackgroundWorker, (UploadInfo)e.Argument);
            }
            
            /// <summary>
            /// What to do when the background worker reports back that it has done a step.
            /// </summary>
            private void _objUploader_ProgressChanged(object sender, ProgressChangedEventArgs e)
            {
                // Notify listeners
                if (OnUploadProgressChanged != null)
                {
                    // UserState is the UploadInfo passed to ReportProgress. BackgroundWorker
                    // raises this event through the synchronization context captured by
                    // RunWorkerAsync, so with a UI context the listeners run on that thread.
                    OnUploadProgressChanged((UploadInfo)e.UserState, e.ProgressPercentage);
                }
            }

            /// <summary>
            /// Unhooks the three handlers so the worker no longer refers back to this uploader,
            /// drops it from the map, then raises finished or failed according to e.Error.
            /// </summary>
            private void _objUploader_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
            {
                // Remove event handling
                BackgroundWorker worker = sender as BackgroundWorker;
                // Removing a newly created delegate works because delegate equality compares
                // target and method.
                worker.DoWork -= new DoWorkEventHandler(_objUploader_DoWork);
                worker.ProgressChanged -= new ProgressChangedEventHandler(_objUploader_ProgressChanged);
                worker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(_objUploader_RunWorkerCompleted);

                // Remove from map
                DocumentBackgroundWorker myWorker = (DocumentBackgroundWorker)sender;
                // Info is read from the worker because DoWork never sets e.Result.
                UploadInfo objUploadInfo = myWorker.Info;
                _mapWorkersByProjectID.Remove(objUploadInfo.Document.DocumentID);

                // Notify listeners
                if (e.Error == null)
                {
                    if (OnUploadFinished != null)
                    {                        
                        // Any run that ends without an exception counts as finished, including one
                        // stopped by cancellation, since DoWork never sets e.Cancel.
                        OnUploadFinished(objUploadInfo);                        
                    }
                }
                else
                {
                    if (OnUploadFailed != null)
                    {
                        OnUploadFailed(objUploadInfo, e.Error);
                    }
                }
            }

            /// <summary>
            /// Cancel an upload in progress (and that was started with "upload"-method).
            /// </summary>
            public void CancelUpload(Document objProject)
            {
                // Only requests cancellation; the worker stops after its current chunk. Because
                // the entry is removed here, the completion handler's Remove later finds nothing.
                if (_mapWorkersByProjectID.ContainsKey(objProject.DocumentID))
                {
                    _mapWorkersByProjectID[objProject.DocumentID].CancelAsync();
                    _mapWorkersByProjectID.Remove(objProject.DocumentID);
                }
            }

            /// <summary>
            /// Uploads given project to configured FTP dropzone.
            /// </summary>
            private void DoUpload(BackgroundWorker objWorker, UploadInfo objUploadInfo)
            {
                // Declared outside the try so finally can close whatever was opened before a
                // failure.
                FtpWebRequest request = null;
                Stream rs = null;
                FileStream fs = null;

                // RelativePath is resolved against the server URL by standard URI rules. A base
                // ending in /drop/ plus a/b.pdf yields .../drop/a/b.pdf, but without the trailing
                // slash the segment drop is replaced, giving .../a/b.pdf.
                try
                {
                    // Build FILE URI
                    Uri fileUri = new Uri(new Uri(_sServer), objUploadInfo.RelativePath);

                    fs = new FileStream(objUploadInfo.DocumentFile, FileMode.Open, FileAccess.Read);
                    // The size is read from the file system, not from the open stream; it sets
                    // ContentLength and the progress denominator.
                    long iSize = new FileInfo(objUploadInfo.DocumentFile).Length;

                    // First report uses bytes already counted: with TotalWrite 4096 and a
                    // 10000-byte file this is 40.96, cast down to 40.
                    double progress = ((double)objUploadInfo.TotalWrite / (double)iSize) * 100.0;
                    objWorker.ReportProgress((int)progress, objUploadInfo);

                    request = (FtpWebRequest)WebRequest.Create(fileUri);

                    // Use proper method (Append or Overwrite)
                    if (objUploadInfo.TotalWrite > 0)
                    {
                        // Append is chosen whenever an earlier attempt on this UploadInfo already
                        // counted bytes; a fresh upload uses store.
                        request.Method = "APPE";
                    }
                    else
                    {
                        request.Method = "STOR";
                    }

                    // Configure request with login and file size
                    request.Credentials = new NetworkCredential(_sUser, _sPassword);
                    request.ContentLength = iSize;

                    // Initialize buffer for upload
                    byte[] buffer = new byte[CONST_I_BUFFER_SIZE];

                    // Perform upload
                    rs = request.GetRequestStream();
                    // Read returns 0 only at end of file, which ends the loop; a short read just
                    // sends fewer bytes.
                    int iBytes = fs.Read(buffer, 0, CONST_I_BUFFER_SIZE);
                    while (iBytes != 0)
                    {
                        // Write to server                        
                        rs.Write(buffer, 0, iBytes);
                        // Counted before the cancellation check, so the last chunk written is
                        // included even when the loop breaks.
                        objUploadInfo.TotalWrite += iBytes;

                        // Abort loop when cancelled
                        if (objWorker.CancellationPending)
                        {
                            // After a break, the code below still closes the request stream and
                            // waits for the server's response.
                            break;
                        }

                        // Recomputed after each chunk; the last chunk gives 100 before the final
                        // report below sends 100 again.
                        progress = ((double)objUploadInfo.TotalWrite / (double)iSize) * 100.0;
                        objWorker.ReportProgress((int)progress, objUploadInfo);

                        // Read next block
                        iBytes = fs.Read(buffer, 0, CONST_I_BUFFER_SIZE);
                    }

                    // Close streams...
                    rs.Close();

                    // Waiting for the response turns server-side errors into exceptions here,
                    // which reach e.Error and start the HTTP fallback.
                    FtpWebResponse response = (FtpWebResponse)request.GetResponse();
                    response.Close();
                }
                finally
                {
                    // A full collection and a wait for finalizers run on every exit, before the
                    // streams are closed.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    
                    // Closing here covers exceptions thrown before the explicit close in the try
                    // block.
                    if (fs != null)
                    {
                        fs.Close();
                    }

                    if (rs != null)
                    {
                        rs.Close();
                    }
                }

                // Skipped after cancellation so a stopped upload does not show 100; when an
                // exception is thrown, this line is not reached.
                if (!objWorker.CancellationPending)
                {
                    objWorker.ReportProgress(100, objUploadInfo);
                }
            }
        }

        #endregion

        #region HTTPUploader

        /// <summary>
        /// Follows the same worker and event pattern as FTPUploader, but sends the file in one HTTP
        /// PUT set up for long transfers.
        /// </summary>
        class HTTPUploader
        {
            private const int CONST_I_BUFFER_SIZE = 2048;

            /// <summary>
            /// In milliseconds, so 200000 is 200 seconds; used for the request timeout, the stream
            /// read/write timeout and the connection idle time.
            /// </summary>
            private const int CONST_I_TIMEOUT = 200000;

            /// <summary>
            /// The HTTP server URL. 
            /// </summary>
            string _sServer;

            /// <summary>
            /// The login username.
            /// </summary>
            string _sUser;

            /// <summary>
            /// The login password.
            /// </summary>
            string _sPassword;

            /// <summary>
            /// Dictionary mapping a project to its worker.
            /// </summary>
            Dictionary<string, DocumentBackgroundWorker> _mapWorkersByProjectID;

            /// <summary>
            /// Event raised when an upload finished.
            /// </summary>
            public event UploadFinished OnUploadFinished;

            /// <summary>
            /// Event raised when an upload failed.
            /// </summary>
            public event UploadFailed OnUploadFailed;

            /// <summary>
            /// Event raised when the upload progress has changed.
            /// </summary>
            public event UploadProgressChanged OnUploadProgressChanged;

            /// <summary>
            /// Constructor.
            /// </summary>
            public HTTPUploader(string sServer, string sUser, string sPassword)
            {
                // DocumentIDs are compared without regard to case, as in the FTP uploader.
                _mapWorkersByProjectID = new Dictionary<string, DocumentBackgroundWorker>(StringComparer.InvariantCultureIgnoreCase);

                _sServer = sServer;
                _sUser = sUser;
                _sPassword = sPassword;
            }

            /// <summary>
            /// Performs an HTTP upload of a given project on a separate thread.
            /// </summary>
            public void Upload(UploadInfo objUploadInfo)
            {
                // Start worker thread which performs actual upload
                DocumentBackgroundWorker worker = new DocumentBackgroundWorker(objUploadInfo);
                // Uploads with the same DocumentID overwrite each other's entry here.
                _mapWorkersByProjectID[objUploadInfo.Document.DocumentID] = worker;

                worker.WorkerReportsProgress = true;
                worker.WorkerSupportsCancellation = true;
                worker.DoWork += new DoWorkEventHandler(_objUploader_DoWork);
                worker.ProgressChanged += new ProgressChangedEventHandler(_objUploader_ProgressChanged);
                worker.RunWorkerCompleted +=new RunWorkerCompletedEventHandler(_objUploader_RunWorkerCompleted);                

                worker.RunWorkerAsync(objUploadInfo);
            }

            /// <summary>
            /// What to do when we are uploading.
            /// </summary>
            void _objUploader_DoWork(object sender, DoWorkEventArgs e)
            {
                // An exception from DoUpload is captured by BackgroundWorker into e.Error.
                DoUpload(sender as BackgroundWorker, (UploadInfo)e.Argument);
            }

            /// <summary>
            /// What to do when the background worker reports back that it has done a step.
            /// </summary>
            void _objUploader_ProgressChanged(object sender, ProgressChangedEventArgs e)
            {
                // Notify listeners
                if (OnUploadProgressChanged != null)
                {
                    // Raised through the context captured when RunWorkerAsync was called.
                    OnUploadProgressChanged((UploadInfo)e.UserState, e.ProgressPercentage);
                }
            }

            /// <summary>
            /// On error this is the end of the fallback chain: DocumentUploader reports
            /// UploadFailed to the listener.
            /// </summary>
            void _objUploader_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
            {
                // Remove event handling
                BackgroundWorker worker = sender as BackgroundWorker;
                worker.DoWork -= new DoWorkEventHandler(_objUploader_DoWork);
                worker.ProgressChanged -= new ProgressChangedEventHandler(_objUploader_ProgressChanged);
                worker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(_objUploader_RunWorkerCompleted);

                // Remove from map
                DocumentBackgroundWorker myWorker = (DocumentBackgroundWorker)sender;
                UploadInfo objUploadInfo = myWorker.Info;
                // Removes by DocumentID, which may be the entry of a newer upload with the same
                // ID.
                _mapWorkersByProjectID.Remove(objUploadInfo.Document.DocumentID);

                // Notify listeners
                if (e.Error == null)
                {
                    if (OnUploadFinished != null)
                    {
                        // Reached whenever no exception was thrown, whether or not cancellation
                        // was requested.
                        OnUploadFinished(objUploadInfo);                        
                    }
                }
                else
                {
                    if (OnUploadFailed != null)
                    {
                        OnUploadFailed(objUploadInfo, e.Error);
                    }
                }
            }

            /// <summary>
            /// Cancel an upload in progress (and that was started with "upload"-method).
            /// </summary>
            public void CancelUpload(Document objProject)
            {
                // Only requests cancellation; the loop notices it after its current chunk.
                if (_mapWorkersByProjectID.ContainsKey(objProject.DocumentID))
                {
                    _mapWorkersByProjectID[objProject.DocumentID].CancelAsync();
                    _mapWorkersByProjectID.Remove(objProject.DocumentID);
                }
            }

            /// <summary>
            /// Uploads given project to configured HTTP dropzone.
            /// </summary>
            void DoUpload(BackgroundWorker objWorker, UploadInfo objUploadInfo)
            {
                // Declared outside the try so finally can close whatever was opened before a
                // failure.
                HttpWebRequest request = null;
                Stream rs = null;
                FileStream fs = null;

                // The URI is built by the same base-plus-relative resolution as in the FTP
                // uploader, so a trailing slash on the server URL matters.
                try
                {
                    // Build FILE URI
                    Uri fileUri = new Uri(new Uri(_sServer), objUploadInfo.RelativePath);

                    fs = new FileStream(objUploadInfo.DocumentFile, FileMode.Open, FileAccess.Read);
                    long iSize = new FileInfo(objUploadInfo.DocumentFile).Length;

                    // TotalWrite is not reset, so bytes counted by an earlier FTP attempt on the
                    // same UploadInfo are included in this figure and in every later one.
                    double progress = ((double)objUploadInfo.TotalWrite / (double)iSize) * 100.0;
                    objWorker.ReportProgress((int)progress, objUploadInfo);

                    request = (HttpWebRequest)WebRequest.Create(fileUri);
                    // Disabling keep-alive closes the connection after the response instead of
                    // returning it to the pool.
                    request.KeepAlive = false;
                    request.Method = "PUT";                                        
                    request.Timeout = CONST_I_TIMEOUT;
                    request.ReadWriteTimeout = CONST_I_TIMEOUT;
                    // The body is sent without first waiting for a 100 Continue reply.
                    request.ServicePoint.Expect100Continue = false;
                    request.ServicePoint.MaxIdleTime = CONST_I_TIMEOUT;
                    // A value of -1 means the service point never retires a connection because of
                    // its age.
                    request.ServicePoint.ConnectionLeaseTimeout = -1;

                    // Configure request with login and file size
                    request.Credentials = new NetworkCredential(_sUser, _sPassword);
                    // Must be set before GetRequestStream; writing more bytes than this throws,
                    // and closing the stream after writing fewer throws as well.
                    request.ContentLength = iSize;

                    // Initialize buffer for upload
                    byte[] buffer = new byte[CONST_I_BUFFER_SIZE];

                    // Perform upload
                    rs = request.GetRequestStream();
                    // Read returns 0 only at end of file, which ends the loop.
                    int iBytes = fs.Read(buffer, 0, CONST_I_BUFFER_SIZE);
                    while (iBytes != 0)
                    {
                        // Write to server                        
                        rs.Write(buffer, 0, iBytes);                        
                        // Added before the cancellation check, so the chunk just written is always
                        // counted.
                        objUploadInfo.TotalWrite += iBytes;

                        // Abort loop when cancelled
                        if (objWorker.CancellationPending)
                        {
                            // A break leaves fewer bytes written than ContentLength, so the stream
                            // close that follows throws and the run ends with an error.
                            break;
                        }

                        progress = ((double)objUploadInfo.TotalWrite / (double)iSize) * 100.0;
                        objWorker.ReportProgress((int)progress, objUploadInfo);

                        // Read next block
                        iBytes = fs.Read(buffer, 0, CONST_I_BUFFER_SIZE);
                    }

                    // Close streams                                        
                    rs.Close();

                    // GetResponse throws a WebException on an error status code, which becomes
                    // e.Error and reaches the listener as UploadFailed.
                    HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                    response.Close();
                }
                finally
                {
                    // A full collection and a wait for finalizers run on every exit, before the
                    // streams are closed.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();

                    if (fs != null)
                    {
                        fs.Close();
                    }

                    if (rs != null)
                    {
                        rs.Close();
                    }
                }

                // Skipped after cancellation, and not reached at all when an exception was thrown.
                if (!objWorker.CancellationPending)
                {
                    objWorker.ReportProgress(100, objUploadInfo);
                }
            }
        }
        #endregion

        /// <summary>
        /// A BackgroundWorker that carries its UploadInfo, so the completion handlers can find the
        /// request and its map key from the sender alone.
        /// </summary>
        private class DocumentBackgroundWorker : BackgroundWorker
        {
            private UploadInfo _objInfo;

            public DocumentBackgroundWorker(UploadInfo objInfo)
            {
                // The reference is stored as given, so TotalWrite updates made through the DoWork
                // argument are seen through Info too.
                _objInfo = objInfo;
            }

            public UploadInfo Info
            {
                get { return _objInfo; }
            }
        }  
      
        /// <summary>
        /// Delegate indicating that a upload failed (the second argument is an exception indicating
        /// the error reason.
        /// </summary>
        delegate void UploadFailed(UploadInfo objUploadInfo, Exception excError);

        /// <summary>
        /// Delegate indicating that a upload finished.
        /// </summary>
        delegate void UploadFinished(UploadInfo objUploadInfo);
        
        /// <summary>
        /// Delegate indicating that a upload has progressed further.
        /// </summary>
        delegate void UploadProgressChanged(UploadInfo objUploadInfo, int iPctRead);
    }
}
