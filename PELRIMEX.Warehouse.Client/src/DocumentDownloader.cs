using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace PELRIMEX.Warehouse.Client
{
    internal class DocumentDownloader
    {
        /// <summary>
        /// These delegates carry worker results from the protocol downloaders back to this class,
        /// which translates them for the listener.
        /// </summary>
        private delegate void DownloadFailed(DownloadInfo objDownloadInfo, Exception excError);
        private delegate void DownloadFinished(DownloadInfo objDownloadInfo);
        private delegate void DownloadProgressChanged(DownloadInfo objDownloadInfo, int iPctRead);

        /// <summary>
        /// Per-download state shared by every fallback attempt. The document info holds the target
        /// file path and the web service keys.
        /// </summary>
        private class DownloadInfo
        {
            public WarehouseClient.DocumentDownloadInfo _objDocumentInfo;
            public string _sRelativePath;
            public long _lTotalRead;
        }
        /// <summary>
        /// A BackgroundWorker that carries its DownloadInfo, so the completion handler can find the
        /// download without relying on e.Result.
        /// </summary>
        private class DownloaderBackgroundWorker : BackgroundWorker
        {
            private DownloadInfo _objInfo;

            public DownloaderBackgroundWorker(DownloadInfo objInfo)
            {
                _objInfo = objInfo;
            }

            public DownloadInfo Info
            {
                get
                {
                    return _objInfo;
                }
            }
        }

        /// <summary>
        /// Maps a byte position to a percentage report and suppresses repeats.
        /// </summary>
        private interface ProgressStrategy
        {
            void DoReportProgress(DownloaderBackgroundWorker objOwner, int iCurrentDownloadPosition);
        }

        private class SmallPackageProgressStrategy : ProgressStrategy
        {
            private int _iStepQuantity;
            private int _iLastPosition;

            public SmallPackageProgressStrategy(int iTotal)
            {
                _iLastPosition = 0;
                // For 100 bytes or fewer, each byte is worth floor(100/total) percent. Example: 40
                // bytes gives 2 per byte, so a full read reports 80. The closing
                // ReportProgress(100) covers the gap.
                _iStepQuantity = (int)Math.Floor((double)100 / iTotal);
            }

            #region ProgressStrategy Members

            public void DoReportProgress(DownloaderBackgroundWorker objOwner, int iTotalRead)
            {
                // A report goes out only when the position moves forward, so repeated calls with
                // the same total stay silent.
                if (iTotalRead > _iLastPosition)
                {
                    objOwner.ReportProgress(iTotalRead * _iStepQuantity, objOwner.Info);
                    _iLastPosition = iTotalRead;
                }
            }

            #endregion
        }
        private class LargePackageProgressStrategy : ProgressStrategy
        {
            private int _iStepQuantity;
            private int _iLastPositionPct;

            public LargePackageProgressStrategy(int iTotal)
            {
                // Ceiling keeps the step at 1 or more for any total above 100. GetStrategy only
                // picks this class for those totals.
                _iStepQuantity = (int)Math.Ceiling((double)iTotal / 100);
                _iLastPositionPct = 0;
            }

            #region ProgressStrategy Members

            public void DoReportProgress(DownloaderBackgroundWorker objOwner, int iCurrentDownloadPosition)
            {
                // Example: 250000 bytes gives a step of 2500, and position 125000 reports 50. A
                // report goes out only when the percentage grows, which caps it at about 100
                // calls.
                int iReportPosition = iCurrentDownloadPosition / _iStepQuantity;

                if (iReportPosition > _iLastPositionPct)
                {
                    objOwner.ReportProgress(iReportPosition, objOwner.Info);
                    _iLastPositionPct = iReportPosition;
                }
            }

            #endregion
        }

        private class FTPDownloader
        {
            public event DownloadFinished OnDownloadFinished;
            public event DownloadFailed OnDownloadFailed;
            public event DownloadProgressChanged OnDownloadProgressChanged;

            private string _sServer;
            private string _sUser;
            private string _sPassword;

            private const int CONST_I_BUFFER_SIZE = 2048;

            private Dictionary<string, DownloaderBackgroundWorker> _mapWorkersByProjectID;

            public FTPDownloader(string sServer, string sUser, string sPassword)
            {
                _mapWorkersByProjectID = new Dictionary<string, DownloaderBackgroundWorker>(StringComparer.InvariantCultureIgnoreCase);
                _sServer = sServer;
                _sUser = sUser;
                _sPassword = sPassword;
            }

            /// <summary>
            /// BackgroundWorker raises ProgressChanged and RunWorkerCompleted through the context
            /// captured when RunWorkerAsync is called. The events below follow that context.
            /// </summary>
            public void Download(DownloadInfo objDownloadInfo)
            {
                DownloaderBackgroundWorker objDownloader = new DownloaderBackgroundWorker(objDownloadInfo);

                // Keys are document IDs compared case-insensitively. Starting the same ID
                // again replaces the entry, and cancelling then reaches only the newest worker.
                _mapWorkersByProjectID[objDownloadInfo._objDocumentInfo.Document.DocumentID] = objDownloader;
                objDownloader.WorkerReportsProgress = true;
                objDownloader.WorkerSupportsCancellation = true;
                objDownloader.DoWork += new DoWorkEventHandler(_objDownloader_DoWork);
                objDownloader.ProgressChanged += new ProgressChangedEventHandler(_objDownloader_ProgressChanged);
                objDownloader.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_objDownloader_RunWorkerCompleted);
                objDownloader.RunWorkerAsync(objDownloadInfo);
            }

            #region Background Worker Event Handlers
            private void _objDownloader_DoWork(object sender, DoWorkEventArgs e)
            {
                DoDownload((DownloaderBackgroundWorker)sender,
                    (DownloadInfo)e.Argument);
                e.Cancel = ((DownloaderBackgroundWorker)sender).CancellationPending;
            }
            private void _objDownloader_ProgressChanged(object sender, ProgressChangedEventArgs e)
            {
                if (OnDownloadProgressChanged != null)
                {
                    OnDownloadProgressChanged((DownloadInfo)e.UserState, e.ProgressPercentage);
                }
            }
            /// <summary>
            /// Completion is reported only on a clean finish. A cancelled worker raises neither the
            /// finished nor the failed event, so the listener hears nothing for it.
            /// </summary>
            private void _objDownloader_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
            {
                DownloadInfo objDownloadInfo = ((DownloaderBackgroundWorker)sender).Info;

                // This also runs after CancelDownload has already removed the key. Removing a
                // missing key is a no-op in Dictionary.
                _mapWorkersByProjectID.Remove(objDownloadInfo._objDocumentInfo.Document.DocumentID);

                if (e.Error == null)
                {
                    if (!e.Cancelled)
                    {
                        if (OnDownloadFinished != null)
                        {
                            OnDownloadFinished.Invoke(objDownloadInfo);
                        }
                    }
                }
                else
                {
                    if (OnDownloadFailed != null)
                    {
                        OnDownloadFailed.Invoke(objDownloadInfo, e.Error);
                    }
                }
            }
            #endregion

            /// <summary>
            /// The worker stops at its next loop check, not at once. The entry is dropped now, so a
            /// later Download with the same ID can register a new worker.
            /// </summary>
            public void CancelDownload(Core.Document objProject)
            {
                if (_mapWorkersByProjectID.ContainsKey(objProject.DocumentID))
                {
                    _mapWorkersByProjectID[objProject.DocumentID].CancelAsync();
                    _mapWorkersByProjectID.Remove(objProject.DocumentID);
                }
            }

            private void DoDownload(DownloaderBackgroundWorker objWorker, DownloadInfo objDownloadInfo)
            {
                FtpWebRequest objFTPrequest = null;
                FileStream objWriteStream = null;
                try
                {
                    Uri objRequestURI = new Uri(new Uri(_sServer), objDownloadInfo._sRelativePath);
                    NetworkCredential objFTPCredentials = new NetworkCredential(_sUser, _sPassword);

                    //first we read the file size through another FTP connection
                    long iFileSize = GetContentLengthThroughFtp(objRequestURI, objFTPCredentials);
                    // Both strategies work on int, so the long size is narrowed here and in the
                    // length comparisons below.
                    ProgressStrategy objProgressStrategy = GetStrategy((int)iFileSize);

                    objFTPrequest = (FtpWebRequest)WebRequest.Create(objRequestURI);
                    objFTPrequest.Method = WebRequestMethods.Ftp.DownloadFile;
                    objFTPrequest.UseBinary = true;
                    objFTPrequest.Credentials = objFTPCredentials;
                    
                    FileInfo objFileToDownloadInfo = new FileInfo(objWorker.Info._objDocumentInfo.DocumentFile);
                    int iInitialOffset = 0;

                    // Only a missing file or a length mismatch triggers a transfer. An equal
                    // length counts as already downloaded and goes straight to 100 percent.
                    if (!objFileToDownloadInfo.Exists || iFileSize != (int)objFileToDownloadInfo.Length)
                    {
                        if (objFileToDownloadInfo.Exists)
                        {
                            //if the project exists but is not totally downloaded, download the missing part
                            objFTPrequest.ContentOffset = objFileToDownloadInfo.Length;
                            // Progress restarts from the bytes already on disk, so a resumed file
                            // does not jump back to zero.
                            iInitialOffset = (int)objFileToDownloadInfo.Length;
                            objWriteStream = new FileStream(objWorker.Info._objDocumentInfo.DocumentFile, FileMode.Append, FileAccess.Write);
                            objProgressStrategy.DoReportProgress(objWorker, iInitialOffset);
                        }
                        else
                        {
                            objWriteStream = new FileStream(objWorker.Info._objDocumentInfo.DocumentFile, FileMode.Create, FileAccess.Write);
                            objWorker.ReportProgress(0, objWorker.Info);
                        }

                        FtpWebResponse objResponse = (FtpWebResponse)objFTPrequest.GetResponse();
                        Stream objReadStream = objResponse.GetResponseStream();

                        // The buffer is capped at the bytes still missing. Example: 5000 remote
                        // and 4000 local gives 1000, and a fresh file gives 2048. The last check
                        // below compares against this same value.
                        int iBufferSize = Math.Min(CONST_I_BUFFER_SIZE, (int)iFileSize - iInitialOffset);
                        int iReadCount;
                        byte[] arrBuffer = new byte[iBufferSize];
                        iReadCount = objReadStream.Read(arrBuffer, 0, iBufferSize);
                        int iTotalRead = iReadCount + iInitialOffset;

                        while (iReadCount > 0 && !objWorker.CancellationPending)
                        {
                            objWriteStream.Write(arrBuffer, 0, iReadCount);
                            // Read next iteration
                            DoReadRemoteStream(
                                objReadStream,
                                iBufferSize,
                                arrBuffer,
                                ref iReadCount,
                                ref iTotalRead
                            );
                            objProgressStrategy.DoReportProgress(objWorker, iTotalRead);
                        }

                        objReadStream.Close(); //close this, since we won't use it anymore
                        objResponse.Close();

                        if (objWorker.CancellationPending)
                        {
                            return; //if user cancels, we skip size checking
                        }

                        // A transfer that ends with fewer bytes than one buffer is rejected as a
                        // likely connection or proxy error. Example: a fresh 5000 byte file uses a
                        // 2048 byte buffer, so an empty or 100 byte result throws.
                        if (iTotalRead < iBufferSize)
                        {
                            throw new Exception(string.Format(
                                "File does not meet the minimum size requirement.\n" +
                                "Please check whether there is a connection or proxy error. " +
                                "Test details (totalread < buffersize): TotalRead: {0}; BufferSize: {1}",
                                iTotalRead, iBufferSize
                            ));
                        }
                    }

                    objWorker.ReportProgress(100, objWorker.Info);
                }
                finally
                {
                    if (objWriteStream != null)
                    {
                        objWriteStream.Close();
                    }
                }
            }

            private long GetContentLengthThroughFtp(Uri objRequestURI, ICredentials objFTPCredentials)
            {
                FtpWebRequest objFTPrequest = null;
                FtpWebResponse objResponse = null;

                try
                {
                    objFTPrequest = (FtpWebRequest)WebRequest.Create(objRequestURI);
                    objFTPrequest.Method = WebRequestMethods.Ftp.GetFileSize;
                    // The size query bypasses any proxy, but the download request below uses the
                    // default proxy settings.
                    objFTPrequest.Proxy = null;
                    objFTPrequest.UseBinary = true;
                    objFTPrequest.Credentials = objFTPCredentials;

                    objResponse = (FtpWebResponse)objFTPrequest.GetResponse();
                    long iFileSize = objResponse.ContentLength;

                    return iFileSize;
                }
                finally
                {
                    if (objResponse != null)
                    {
                        objResponse.Close();
                    }
                }
            }

            private void DoReadRemoteStream(
                Stream objRemoteStream,
                int iBufferSize,
                byte[] arrBuffer,
                ref int iReadCount,
                ref int iTotalRead
             )
            {
                iReadCount = objRemoteStream.Read(arrBuffer, 0, iBufferSize);
                iTotalRead += iReadCount;
            }

            /// <summary>
            /// Above 100 bytes, progress is reported in whole-percent steps of the byte count. At
            /// 100 or fewer, each byte maps to a fixed percentage.
            /// </summary>
            private static ProgressStrategy GetStrategy(int iTotal)
            {
                if (iTotal > 100)
                {
                    return new LargePackageProgressStrategy(iTotal);
                }
                else
                {
                    return new SmallPackageProgressStrategy(iTotal);
                }
            }
        }

        private class HTTPDownloader
        {
            public event DownloadFinished OnDownloadFinished;
            public event DownloadFailed OnDownloadFailed;
            public event DownloadProgressChanged OnDownloadProgressChanged;

            private string _sServer;
            private string _sUser;
            private string _sPassword;

            private const int CONST_I_BUFFER_SIZE = 2048;

            private Dictionary<string, DownloaderBackgroundWorker> _mapWorkersByProjectID;

            public HTTPDownloader(string sServer, string sUser, string sPassword)
            {
                _mapWorkersByProjectID = new Dictionary<string, DownloaderBackgroundWorker>(StringComparer.InvariantCultureIgnoreCase);
                _sServer = sServer;
                _sUser = sUser;
                _sPassword = sPassword;
            }

            public void Download(DownloadInfo objDownloadInfo)
            {
                DownloaderBackgroundWorker objDownloader = new DownloaderBackgroundWorker(objDownloadInfo);

                _mapWorkersByProjectID[objDownloadInfo._objDocumentInfo.Document.DocumentID] = objDownloader;
                objDownloader.WorkerReportsProgress = true;
                objDownloader.WorkerSupportsCancellation = true;
                objDownloader.DoWork += new DoWorkEventHandler(objDownloader_DoWork);
                objDownloader.ProgressChanged += new ProgressChangedEventHandler(objDownloader_ProgressChanged);
                objDownloader.RunWorkerCompleted += new RunWorkerCompletedEventHandler(objDownloader_RunWorkerCompleted);
                objDownloader.RunWorkerAsync(objDownloadInfo);
            }

            #region Background Worker Event Handlers
            private void objDownloader_DoWork(object sender, DoWorkEventArgs e)
            {
                DoDownload((DownloaderBackgroundWorker)sender,
                    (DownloadInfo)e.Argument);
                e.Cancel = ((DownloaderBackgroundWorker)sender).CancellationPending;
            }
            private void objDownloader_ProgressChanged(object sender, ProgressChangedEventArgs e)
            {
                if (OnDownloadProgressChanged != null)
                {
                    OnDownloadProgressChanged((DownloadInfo)e.UserState, e.ProgressPercentage);
                }
            }
            private void objDownloader_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
            {
                DownloadInfo objDownloadInfo = ((DownloaderBackgroundWorker)sender).Info;

                _mapWorkersByProjectID.Remove(objDownloadInfo._objDocumentInfo.Document.DocumentID);

                if (e.Error == null)
                {
                    if (!e.Cancelled)
                    {
                        if (OnDownloadFinished != null)
                        {
                            OnDownloadFinished.Invoke(objDownloadInfo);
                        }
                    }
                }
                else
                {
                    if (OnDownloadFailed != null)
                    {
                        OnDownloadFailed.Invoke(objDownloadInfo, e.Error);
                    }
                }
            }
            #endregion

            public void CancelDownload(Core.Document objProject)
            {
                if (_mapWorkersByProjectID.ContainsKey(objProject.DocumentID))
                {
                    _mapWorkersByProjectID[objProject.DocumentID].CancelAsync();
                    _mapWorkersByProjectID.Remove(objProject.DocumentID);
                }
            }

            private void DoDownload(DownloaderBackgroundWorker objWorker, DownloadInfo objDownloadInfo)
            {
                HttpWebRequest objHTTPrequest = null;
                FileStream objWriteStream = null;
                try
                {
                    int iTotalRead = 0;
                    int iBufferSize = 0;

                    Uri objRequestURI = new Uri(new Uri(_sServer), objDownloadInfo._sRelativePath);
                    NetworkCredential objHTTPCredentials = new NetworkCredential(_sUser, _sPassword);

                    //first we read the file size through another HTTP connection
                    long iFileSize = GetContentLengthThroughHttp(objRequestURI, objHTTPCredentials);
                    ProgressStrategy objProgressStrategy = GetStrategy((int)iFileSize);
                    

                    //outer loop in case of corrupted download for any network/proxy reason
                    while (true)
                    {
                        objHTTPrequest = (HttpWebRequest)WebRequest.Create(objRequestURI);
                        objHTTPrequest.Credentials = objHTTPCredentials;

                        FileInfo objFileToDownloadInfo = new FileInfo(objDownloadInfo._objDocumentInfo.DocumentFile);
                        int iInitialOffset = 0;

                        if (objFileToDownloadInfo.Exists)
                        {
                            // When the local length already equals the remote size, nothing is
                            // requested. Progress 100 is still reported after the loop.
                            if (iFileSize == (int)objFileToDownloadInfo.Length)
                            {
                                //the file is already complete, nothing left to download
                                break;
                            }
                        }

                        if (objFileToDownloadInfo.Exists)
                        {
                            //if the project file exists but is not totally downloaded, download the missing part
                            objHTTPrequest.AddRange((int)objFileToDownloadInfo.Length);
                            iInitialOffset = (int)objFileToDownloadInfo.Length;
                            objWriteStream = new FileStream(objDownloadInfo._objDocumentInfo.DocumentFile, FileMode.Append, FileAccess.Write);
                            objProgressStrategy.DoReportProgress(objWorker, iInitialOffset);
                        }
                        else
                        {
                            objWriteStream = new FileStream(objDownloadInfo._objDocumentInfo.DocumentFile, FileMode.Create, FileAccess.Write);
                            objWorker.ReportProgress(0, objWorker.Info);
                        }

                        HttpWebResponse objResponse = (HttpWebResponse)objHTTPrequest.GetResponse();
                        if (iInitialOffset > 0 && objResponse.StatusCode != HttpStatusCode.PartialContent)
                        {
                            //the server sent the whole file, so the local copy is rewritten from the start
                            objWriteStream.Close();
                            objWriteStream = new FileStream(objDownloadInfo._objDocumentInfo.DocumentFile, FileMode.Create, FileAccess.Write);
                            iInitialOffset = 0;
                        }
                        Stream objReadStream = objResponse.GetResponseStream();

                        // The buffer never exceeds the bytes still missing. Example: size 5000
                        // with 4000 on disk gives a 1000 byte buffer; a fresh file of that size
                        // gives 2048.
                        iBufferSize = Math.Min(CONST_I_BUFFER_SIZE, (int)iFileSize - iInitialOffset);
                        byte[] arrBuffer = new byte[iBufferSize];
                        int iReadCount = objReadStream.Read(arrBuffer, 0, iBufferSize);
                        iTotalRead = iReadCount + iInitialOffset;

                        try
                        {
                            while (iReadCount > 0 && !objWorker.CancellationPending)
                            {
                                objWriteStream.Write(arrBuffer, 0, iReadCount);
                                // Read next iteration
                                DoReadRemoteStream(
                                    objReadStream,
                                    iBufferSize,
                                    arrBuffer,
                                    ref iReadCount,
                                    ref iTotalRead
                                );
                                objProgressStrategy.DoReportProgress(objWorker, iTotalRead);
                            }
                        }
                        catch (Exception)
                        {
                           //if a strange exception occurs here, it must be due corrupted download
                           //we must restart the entire file downloading process
                            objReadStream.Close(); //close read stream
                            objResponse.Close();
                            objWriteStream.Close();
                            // This retries only while the last pass made the file on disk grow;
                            // otherwise the exception is passed on to the caller.
                            if (new FileInfo(objDownloadInfo._objDocumentInfo.DocumentFile).Length <= (objFileToDownloadInfo.Exists ? objFileToDownloadInfo.Length : 0))
                            {
                                throw;
                            }
                            continue;
                        }
                        
                        objReadStream.Close(); //close this, since we won't use it anymore
                        objResponse.Close();
                    
                        // Without a 206 status the server sent the whole body, so the loop ends
                        // even when fewer bytes than iFileSize arrived. With a 206, another pass
                        // is needed only while the total is still short of iFileSize.
                        bool bAllDataRetrieved = (objResponse.StatusCode != HttpStatusCode.PartialContent) || (iTotalRead >= iFileSize);
                        if (objWorker.CancellationPending || bAllDataRetrieved)
                        {
                            break;
                        }
                        // Closing here lets the next pass reopen the file in Append mode and
                        // resume from its new length with a fresh Range request.
                        if (objWriteStream != null)
                        {
                            objWriteStream.Close();
                        }
                    }

                    if (objWorker.CancellationPending)
                    {
                        return; //if user cancels, we skip size checking
                    }
                    
                    // Same minimum size rule as the FTP path. iTotalRead counts the resumed offset
                    // too, so a resumed file passes when its total on disk reaches the buffer
                    // size.
                    if (iTotalRead < iBufferSize)
                    {
                        throw new Exception(string.Format(
                            "File does not meet the minimum size requirement.\n" +
                            "Please check whether there is a connection or proxy error. " +
                            "Test details (totalread < buffersize): TotalRead: {0}; BufferSize: {1}",
                            iTotalRead, iBufferSize
                        ));
                    }
                    
                    objWorker.ReportProgress(100, objWorker.Info);
                }
                finally
                {
                    if (objWriteStream != null)
                    {
                        objWriteStream.Close();
                    }
                }
            }

            private long GetContentLengthThroughHttp(Uri objRequestURI, ICredentials objHttpCredentials)
            {
                HttpWebRequest objHTTPrequest = null;
                HttpWebResponse objResponse = null;

                try
                {
                    objHTTPrequest = (HttpWebRequest)WebRequest.Create(objRequestURI);
                    objHTTPrequest.Credentials = objHttpCredentials;
                    
                    objResponse = (HttpWebResponse)objHTTPrequest.GetResponse();
                    // The size probe is a plain GET. Only the headers are used, and the response
                    // is closed in the finally block.
                    return GetRealContentLenghtFromHttpResponse(objResponse);

                }
                finally
                {
                    if (objResponse != null)
                    {
                        objResponse.Close();
                    }
                }
            }
            private long GetRealContentLenghtFromHttpResponse(HttpWebResponse objHttpResponse)
            {
                // A 206 reply carries the length of the returned part only, so the full size has
                // to come from Content-Range.
                if (objHttpResponse.StatusCode == HttpStatusCode.PartialContent)
                {
                    //this case, we have to parse the real content length from response headers
                    string sContentRange = objHttpResponse.Headers[HttpResponseHeader.ContentRange];
                    // Content-Range has the form "bytes start-end/total". Example: "bytes
                    // 0-1023/5000" yields 5000.
                    string sFileSize = sContentRange.Substring(sContentRange.LastIndexOf("/") + 1);
                    long iFileSize;
                    long.TryParse(sFileSize, out iFileSize);
                    // If the text after the slash cannot be parsed, TryParse leaves 0, and the
                    // header length of this response is used instead.
                    if (iFileSize != 0)
                    {
                        return iFileSize;
                    }
                    else
                    {
                        return objHttpResponse.ContentLength;
                    }
                }
                else
                {
                    //this case, we have no other choice but to believe on Content Length HTTP provider
                    return objHttpResponse.ContentLength;
                }
            }

            private void DoReadRemoteStream(
                Stream objRemoteStream,
                int iBufferSize,
                byte[] arrBuffer,
                ref int iReadCount,
                ref int iTotalRead
             )
            {
                iReadCount = objRemoteStream.Read(arrBuffer, 0, iBufferSize);
                iTotalRead += iReadCount;
            }

            private static ProgressStrategy GetStrategy(int iTotal)
            {
                if (iTotal > 100)
                {
                    return new LargePackageProgressStrategy(iTotal);
                }
                else
                {
                    return new SmallPackageProgressStrategy(iTotal);
                }
            }
        }

        private PELRIMEXWarehouseWS.WarehouseClient _objWarehouseWS;
        private FTPDownloader _objFTPDownloader;
        private HTTPDownloader _objHTTPDownloader;
        private IDownloadListener _objMainListener;

        public DocumentDownloader(string sFTPServer, string sFTPUser, string sFTPPass, string sHTTPServer, string sHTTPUser, string sHTTPPass,
            string sWSEndpointAddress, IDownloadListener objMainListener)
        {
            _objWarehouseWS = WarehouseWS.GetWarehouseWS(sWSEndpointAddress);
            _objMainListener = objMainListener;
            _objFTPDownloader = new FTPDownloader(sFTPServer, sFTPUser, sFTPPass);
            _objFTPDownloader.OnDownloadFailed += new DownloadFailed(_objFTPDownloader_OnDownloadFailed);
            _objFTPDownloader.OnDownloadProgressChanged += new DownloadProgressChanged(_objFTPDownloader_OnDownloadProgressChanged);
            _objFTPDownloader.OnDownloadFinished += new DownloadFinished(_objFTPDownloader_OnDownloadFinished);
            _objHTTPDownloader = new HTTPDownloader(sHTTPServer, sHTTPUser, sHTTPPass);
            _objHTTPDownloader.OnDownloadFailed += new DownloadFailed(_objHTTPDownloader_OnDownloadFailed);
            _objHTTPDownloader.OnDownloadProgressChanged += new DownloadProgressChanged(_objHTTPDownloader_OnDownloadProgressChanged);
            _objHTTPDownloader.OnDownloadFinished += new DownloadFinished(_objHTTPDownloader_OnDownloadFinished);
        }

        #region FTP downloader events
        void _objFTPDownloader_OnDownloadFinished(DownloadInfo objDownloadInfo)
        {
            _objMainListener.DownloadFinished(objDownloadInfo._objDocumentInfo);
        }
        void _objFTPDownloader_OnDownloadProgressChanged(DownloadInfo objDownloadInfo, int iPctRead)
        {
            _objMainListener.DownloadProgressChanged(objDownloadInfo._objDocumentInfo.Document, iPctRead);
        }
        /// <summary>
        /// An FTP failure is logged and the same DownloadInfo is handed to HTTP. Any partial file
        /// left on disk is resumed there.
        /// </summary>
        void _objFTPDownloader_OnDownloadFailed(DownloadInfo objDownloadInfo, Exception excError)
        {
            _objMainListener.LogPossibleExpectedError(excError); //usually FTP is closed, so we must download using HTTP 
            DownloadUsingHTTP(objDownloadInfo);
        }
        #endregion
        #region HTTP downloader events
        private void _objHTTPDownloader_OnDownloadFinished(DownloadInfo objDownloadInfo)
        {
            _objMainListener.DownloadFinished(objDownloadInfo._objDocumentInfo);
        }
        private void _objHTTPDownloader_OnDownloadProgressChanged(DownloadInfo objDownloadInfo, int iPctRead)
        {
            _objMainListener.DownloadProgressChanged(objDownloadInfo._objDocumentInfo.Document, iPctRead);
        }
        /// <summary>
        /// HTTP is the last network attempt before the web service, which fetches the whole file in
        /// one call from this completion handler.
        /// </summary>
        private void _objHTTPDownloader_OnDownloadFailed(DownloadInfo objDownloadInfo, Exception excError)
        {
            _objMainListener.LogPossibleExpectedError(excError); //usually HTTP is closed, so we must download using Web Service
            DownloadUsingWS(objDownloadInfo); //Web Service download
        }
        #endregion

        /// <summary>
        /// Every download starts with FTP. Failures chain on to HTTP and then to the web service,
        /// so the listener gets one finished or failed call per document unless it is cancelled.
        /// </summary>
        public void DownloadProjectAsync(WarehouseClient.DocumentDownloadInfo objProjectInfo, string sRelativePath)
        {
            DownloadInfo objInfo = new DownloadInfo();
            objInfo._objDocumentInfo = objProjectInfo;
            objInfo._sRelativePath = sRelativePath;
            DownloadUsingFTP(objInfo);
        }

        private void DownloadUsingFTP(DownloadInfo objDownloadInfo)
        {
            _objFTPDownloader.Download(objDownloadInfo);
        }
        private void DownloadUsingHTTP(DownloadInfo objDownloadInfo)
        {
            _objHTTPDownloader.Download(objDownloadInfo);
        }

        /// <summary>
        /// This runs synchronously and overwrites the local file completely. A null result and any
        /// exception both go to the listener as failures.
        /// </summary>
        private void DownloadUsingWS(DownloadInfo objDownloadInfo)
        {
            try
            {
                byte[] arrFileBytes = _objWarehouseWS.GetDocumentFile(
                    objDownloadInfo._objDocumentInfo.ServiceKey, objDownloadInfo._objDocumentInfo.SessionKey, objDownloadInfo._objDocumentInfo.Document.DocumentID);
                if (arrFileBytes != null)
                {
                    File.WriteAllBytes(objDownloadInfo._objDocumentInfo.DocumentFile, arrFileBytes);
                    _objMainListener.DownloadFinished(objDownloadInfo._objDocumentInfo);
                }
                else
                {
                    _objMainListener.DownloadFailed(objDownloadInfo._objDocumentInfo, new Exception("Error downloading project file"));
                }
            }
            catch (Exception excError)
            {
                _objMainListener.DownloadFailed(objDownloadInfo._objDocumentInfo, excError);
            }
        }
    }
}
