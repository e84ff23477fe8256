/*
 * Downloads a product's update package for a background worker, trying FTP first, then HTTP, and
 * finally the web service itself, and leaves the resulting package in Result. The FTP and HTTP
 * routes both ask the service to generate the package and poll until it is ready. They then stream
 * it into a temp folder, resume from any partial file already there, and report progress through a
 * ProgressStrategy sized from the remote length. The _bFTPProcessStarted, _bHTTPProcessStarted and
 * _bFileDownloaded flags separate a failure before the transfer began, which moves on to the next
 * route, from one during or after it, which is thrown. The downloaded file is deserialized with a
 * binder that admits only package types, and falls back to wrapping the raw file as a one-file
 * package. UpdateRequest must be assigned before the worker runs, since logging and
 * deserialization read it.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.IO;
using System.Windows.Forms;

using PelreNor.Utilities.Packager;
using PelreNor.LiveUpdater.ClientAPI;
using System.Diagnostics;


namespace PelreNor.LiveUpdater.ClientAPI
{
    /// <summary>
    /// Handler signature taking a single BRAVAFENLiveUpdaterEventArgs and returning nothing.
    /// </summary>
    public delegate void BeforeUpdateHandler( BRAVAFENLiveUpdaterEventArgs objArgs );

    /// <summary>
    /// Relies on OFCUpdateBackgroundWorker for the service client (_objService), the progress step
    /// (_iProgressReportStepPct), ReportProgress and CancellationPending; ConnectToService is the
    /// entry point and Result carries the outcome.
    /// </summary>
    public class OFCGetPackageBackgroundWorker : OFCUpdateBackgroundWorker
    {
        #region Fields

        /// <summary>
        /// Supplies product name and GUID for every log line, and the local path and subfolder used
        /// when deserializing; assigned through UpdateRequest.
        /// </summary>
        protected OFCUpdateRequest _objUpdateRequest;

        /// <summary>
        /// The package handed out by Result; it stays null after a cancelled download, because the
        /// cancel paths return before it is assigned.
        /// </summary>
        protected OFCPckg _objPackageResult;

        /// <summary>
        /// Set once the FTP or HTTP route has a complete local file, just before it is
        /// deserialized; ConnectToService then rethrows an FTP failure instead of trying HTTP.
        /// </summary>
        protected bool _bFileDownloaded = false;

        #region [ Added as a simple way to detect the initial status of the file download] [29/09/2016]

        /// <summary>
        /// True from just before the FTP download request is sent until TryDownloadThroughtFtp
        /// returns; an error raised while it is true ends the download instead of falling back to
        /// another route.
        /// </summary>
        protected bool _bFTPProcessStarted = false;

        /// <summary>
        /// Same meaning as _bFTPProcessStarted, for the HTTP route and TryDownloadThroughtHttp.
        /// </summary>
        protected bool _bHTTPProcessStarted = false;

        #endregion 

        /// <summary>
        /// Package built up by AddToExtractedPackage: the first extracted file becomes the package
        /// and later ones are merged into it.
        /// </summary>
        private OFCPckg _objCurrentExtractedPackage;

        /// <summary>
        /// Reports extraction progress in AddToExtractedPackage, using
        /// _iCurrentExtractedFileProgress as the position.
        /// </summary>
        private ProgressStrategy _objCurrentExtractedProgressStrategy;

        /// <summary>
        /// Position passed to the extraction progress strategy, raised by AddToExtractedPackage.
        /// </summary>
        private int _iCurrentExtractedFileProgress;


        #endregion

        #region  Constructors

        /// <summary>
        /// Only forwards the service info to the base worker; UpdateRequest still has to be set
        /// separately.
        /// </summary>
        public OFCGetPackageBackgroundWorker( BRAVAFENLiveUpdaterServiceInfo objServiceInfo ) :
            base( objServiceInfo )
        {
        }

        #endregion


        #region  Methods
 
        /// <summary>
        /// Tries the routes in the order FTP, HTTP, web service. Each Try method returns true when
        /// its route ran and false when its arguments are absent or it failed before any bytes were
        /// requested; otherwise it throws OFCLiveUpdaterErrorDownloading. objArgs[1] holds the
        /// product info, objArgs[2] the FTP server and objArgs[3] the HTTP server.
        /// </summary>
        protected override void ConnectToService( object[] objArgs )
        {
            // Marks that HTTP was already tried inside the FTP catch block, so the HTTP attempt
            // further down is not repeated.
            bool bSerializationExceptionOccurred = false;

            #region [ Normal Download][29/09/2016]
            try
            {
                // Passing true makes a fresh download report 0% straight away.
                if (this.TryDownloadThroughtFtp(objArgs, true))
                    return;
            }
            catch (Exception exc)
            {
                 this.LogError(exc);

                 #region [ If the error occurred after the file was downloaded, rethrow it]

                 // A failure after the file was fully written, for example while deserializing it,
                 // is not a transport problem, so it is not retried over HTTP.
                 if (this._bFileDownloaded)
                 {
                     throw exc;
                 }

                 #endregion

                 #region - Tentar por HTTP [29/09/2016]

                 // From here on the later HTTP attempt is skipped whatever the one below returns;
                 // if it returns false, control reaches the web-service route.
                 bSerializationExceptionOccurred = true;

                 #endregion

                 #region - Tentar por HTTP [03/2016]

                 if (this.TryDownloadThroughtHttp(objArgs, !this._bFTPProcessStarted))
                     return;

                 #endregion
            }

            #region - Tentar por HTTP [29/09/2016]
            // Reached when FTP returned false without throwing, because objArgs[2] was absent or
            // the attempt failed before the transfer started.
            if ((bSerializationExceptionOccurred == false)
                && this.TryDownloadThroughtHttp(objArgs, !this._bFTPProcessStarted))
                return;
            #endregion

            #endregion

            // Last route: the service builds the package and returns it directly through the web
            // service instead of through a file server.
            try
            {
                this.LogMessage("Starting WS Download Process - due to errors on FTP");

                BRAVAFENLiveUpdaterProductInfo objProductInfo = (BRAVAFENLiveUpdaterProductInfo)objArgs[1];

                this.LogMessage("WS Process - StartGeneratingUserProductUpdatePackage");
                // Generation is started on a fresh service instance, while the final fetch below
                // goes through the base worker's _objService.
                this.GetNewInstance().StartGeneratingUserProductUpdatePackage(objProductInfo);

                this.LogMessage("WS Process - Waiting file generation");
                this.WaitForFileIsGenerated(objProductInfo);
                this.LogMessage("WS Process - GetUserProductUpdatePackage");
                _objPackageResult = _objService.GetUserProductUpdatePackage(objProductInfo);
            }
            catch (InvalidOperationException exc)
            {
                // An InvalidOperationException during a cancelled run is dropped and Result stays
                // unset; exceptions of other types propagate unchanged.
                if (false == this.CancellationPending)
                    throw new OFCLiveUpdaterErrorDownloading(exc);
            }
        }

        /// <summary>
        /// Each call builds a new OFCDynamicService from the same service info, so every generation
        /// request and every poll uses its own client.
        /// </summary>
        private OFCDynamicService GetNewInstance()
        {
            return new OFCDynamicService(_objService.ServiceInfo);
        }

        /// <summary>
        /// Blocks the worker thread until the service reports the package as generated, polling
        /// about every 500 ms and pumping Windows messages between polls. There is no time limit:
        /// the loop ends only on a true answer or on an exception.
        /// </summary>
        private void WaitForFileIsGenerated(BRAVAFENLiveUpdaterProductInfo objProductInfo)
        {
            bool bIsGenerated = false;

            while (false == bIsGenerated)
            {
                try
                {
                    bIsGenerated = this.GetNewInstance().IsUserProductUpdatePackageGenerated(objProductInfo);
                    System.Threading.Thread.Sleep(500);
                    System.Windows.Forms.Application.DoEvents();
                }
                catch (Exception exc)
                {
                    BRAVAFENLiveUpdaterDefaultInterface.LogError(exc);
                    // An exception is logged and treated as "generated", so the caller carries on
                    // with the download.
                    bIsGenerated = true;
                }
            }
        }

        /// <summary>
        /// Needs objArgs[3] to hold the HTTP server info; returns false without logging when it is
        /// absent or null.
        /// </summary>
        private bool TryDownloadThroughtHttp(object[] objArgs, bool bReportInitialProgress)
        {
            if (objArgs.Length < 4 || objArgs[3] == null)
                return false;
            try
            {
                LogMessage("Starting HTTP Download Process");
                DoDownloadThroughHttp(objArgs, bReportInitialProgress);
                return true;
            }
            catch (System.Web.Services.Protocols.SoapException exc)
            {
                if (exc != null && exc.Code != null)
                {
                    // A SOAP fault with this code comes from the service itself, so it ends the
                    // whole download instead of falling back to another route.
                    if (exc.Code.Name == "PelreNorException")
                    {
                        throw new OFCLiveUpdaterErrorDownloading(exc);
                    }
                }

                // Once the transfer request was sent, the failure means the download broke part
                // way, so it is thrown rather than hidden by the next route.
                if (_bHTTPProcessStarted)
                {
                    throw new OFCLiveUpdaterErrorDownloading(exc);
                }

                LogError(exc);
                LogMessage("HTTP SOAP Issue before starting actual file download");
                return false;
            }            
            catch (Exception exc)
            {
                if (_bHTTPProcessStarted)
                {
                    throw new OFCLiveUpdaterErrorDownloading(exc);
                }

                LogError(exc);
                LogMessage("HTTP Unknown Issue before starting actual file download");
                return false;
            }            
            finally
            {
                // Reset on every exit, so a later attempt starts with the flag cleared.
                this._bHTTPProcessStarted = false;
            }
        }

        /// <summary>
        /// Asks the service to generate the package and waits for it. It then downloads the package
        /// over HTTP into the temp Down folder, resuming from any partial file there, and reads the
        /// package from that file into _objPackageResult.
        /// </summary>
        private void DoDownloadThroughHttp(object[] objArgs, bool bReportInitialProgress)
        {
            this._bHTTPProcessStarted = false;

            BRAVAFENLiveUpdaterProductInfo objProductInfo = (BRAVAFENLiveUpdaterProductInfo)objArgs[1];
            BRAVAFENRequestHttpInfo objHttpFileServer = (BRAVAFENRequestHttpInfo)objArgs[3];

            string sTempFilePath = null;
            HttpWebRequest request = null;
            Stream objStreamLocalFile = null;

            try
            {

                this.LogMessage("HTTP Process - StartGeneratingUserProductUpdatePackage");
                // The returned name is used both as the file name on the HTTP server and as the
                // local file name.
                string sRemoteFileName = this.GetNewInstance().StartGeneratingUserProductUpdatePackage(objProductInfo);

                this.LogMessage("HTTP Process - Waiting file generation");
                this.WaitForFileIsGenerated(objProductInfo);

                // For ProductGUID "G" and remote name "p.pkg" the file lands in
                // <temp>\G\Down\p.pkg; the folder is created if it does not exist.
                string sTempFolderDown = Path.Combine(Path.Combine(Path.GetTempPath(),
                    objProductInfo.ProductGUID), "Down");
                sTempFilePath = Path.Combine(sTempFolderDown, sRemoteFileName);
                Directory.CreateDirectory(Path.GetDirectoryName(sTempFilePath));
                Uri requestUri = new Uri(objHttpFileServer.HttpServer + "/" + sRemoteFileName);

                NetworkCredential netCredential = new NetworkCredential(objHttpFileServer.HttpUser,
                    objHttpFileServer.HttpPass);

                int iTotalRead = 0;
                int iBufferSize = 0;

                this.LogMessage("HTTP Process - GetContentLength");
                // Total remote size in bytes; it decides whether a local file is already complete,
                // caps the read buffer and scales progress.
                long iTotal = this.GetContentLengthThroughHttp(requestUri, netCredential);

                ProgressStrategy objProgressStrategy =
                    GetStrategy((int)iTotal, _iProgressReportStepPct);

                this.LogMessage("HTTP Process - Creating HTTP request");

                // Each pass sends one GET. The loop ends on cancellation, on a complete file, or
                // after a full (non-206) response. A 206 that stopped short, or a read error,
                // leads to another pass that asks only for the bytes still missing.
                while (true)
                {
                    request = (HttpWebRequest)WebRequest.Create(requestUri);
                    request.Credentials = netCredential;

                    FileInfo objPackageFileInfo =
                                new FileInfo(sTempFilePath);

                    int iTargetOffset = 0;

                    // A local file whose length equals the remote size is reused as is, and no
                    // request is sent.
                    if (objPackageFileInfo.Exists &&
                         iTotal == objPackageFileInfo.Length)
                    {
                        this.LogMessage("HTTP Process - File already exists and the size is the same as in the server");
                        break;
                    }

                    if (objPackageFileInfo.Exists)
                    {
                        this.LogMessage("HTTP Process - Appending to existent output stream");
                        // Resumes from the current file length with a Range header: with 3000 of
                        // 5000 bytes on disk it asks for byte 3000 onward, appends it, and
                        // progress jumps to 3000 at once.
                        request.AddRange((int)objPackageFileInfo.Length);
                        iTargetOffset = (int)objPackageFileInfo.Length;
                        objStreamLocalFile = new FileStream(sTempFilePath, FileMode.Append,
                            FileAccess.Write);

                        objProgressStrategy.DoReportProgress(this, iTargetOffset);
                    }
                    else
                    {
                        this.LogMessage("HTTP Process - Creating new output stream");
                        objStreamLocalFile = new FileStream(sTempFilePath, FileMode.Create,
                            FileAccess.Write);

                        if (bReportInitialProgress)
                        {
                            ReportProgress(0, OFCUpdateDownloadProgressState.InProgress);
                            //Provide some feedback to the user at the very beginning
                        }
                    }

                    // From here on an exception is a failure of the download itself, which
                    // TryDownloadThroughtHttp rethrows instead of falling back.
                    this._bHTTPProcessStarted = true;

                    this.LogMessage("HTTP Process - Downloading file");

                    HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                    Stream objStreamPackage = response.GetResponseStream();

                    // Diagnostic logging only; an error while building the message is logged and
                    // ignored.
                    try
                    {
                        this.LogMessage(string.Format("HTTP Process - HTTPRequest.GetResponse(). Results: ContentLenght: {0}; Method: {1}; StatusCode: {2}[{3}]; StatusDescription: {4}; ProtocolVersion: {5}; ContentType: {6}; Headers: {7}",
                            response.ContentLength, response.Method, response.StatusCode, System.Enum.GetName(typeof(System.Net.HttpStatusCode), response.StatusCode), response.StatusDescription, response.ProtocolVersion, response.ContentType, GetHttpHeaders(response)));
                    }
                    catch (Exception omitExc)
                    {
                        this.LogMessage(string.Format("HTTP Process: error trying to log the GetResponse() status. Details: {0}",
                            omitExc.ToString()));
                    }


                    this.LogMessage("HTTP Process - Starting to read HTTP response");

                    //Prepare readings...
                    iBufferSize = Math.Min(2048, ((int)iTotal - iTargetOffset));
                    // The buffer holds at most 2048 bytes and never more than what remains: with
                    // 5000 in total and 4000 already on disk it is 1000.
                    byte[] u8_Buffer = new byte[iBufferSize];
                    int iReadCount = objStreamPackage.Read(u8_Buffer, 0, iBufferSize);
                    // iTotalRead counts bytes on disk including the resumed offset, so it compares
                    // directly with iTotal.
                    iTotalRead = iReadCount + iTargetOffset;


                    try
                    {
                        // Each chunk is written before the next is read, so when Read returns 0 at
                        // the end of the stream all data is already in the file.
                        while (iReadCount > 0 && !this.CancellationPending)
                        {
                            objStreamLocalFile.Write(u8_Buffer, 0, iReadCount);

                            this.DoReadRemoteStream(objStreamPackage, iBufferSize, u8_Buffer, ref iReadCount, ref iTotalRead);

                            objProgressStrategy.DoReportProgress(this, iTotalRead);
                            Application.DoEvents();
                        }
                    }
                    catch (Exception exc)
                    {
                        this.LogMessage(string.Format("HTTP Process: error in the DoReadRemoteStream loop. The system is going to retry downloading the file by requesting the response again. Details: {0}", exc.ToString()));

                        // Closing the streams puts the written bytes in the file; the next pass
                        // sees the new length and requests only the rest.
                        objStreamPackage.Close();
                        response.Close();
                        objStreamLocalFile.Close();

                        continue;
                    }

                    objStreamPackage.Close();
                    response.Close();

                    if (this.CancellationPending)
                    {
                        this.LogMessage("HTTP Process - Cancelled by user");
                        break;
                    }

                    // A 200 response carries the whole body, so once its stream is drained the
                    // file is complete.
                    if (response.StatusCode != System.Net.HttpStatusCode.PartialContent)
                    {
                        this.LogMessage("HTTP Process - Download finished");
                        break;
                    }


                    // A 206 response that brought the count up to iTotal also finishes the
                    // download.
                    if (iTotalRead >= iTotal)
                    {
                        this.LogMessage("HTTP Process - Download finished");
                        break;
                    }

                    #region Request remaining bytes if stream not read completely

                    // Closed before the next pass, which opens the file again in append mode.
                    if (objStreamLocalFile != null)
                        objStreamLocalFile.Close();

                    this.LogMessage(string.Format("HTTP Process - Current status is 206 - PartialContent. Preparing to request the remaining bytes. Bytes read so far: {0}; ContentLenght: {1}", iTotalRead, iTotal));
                    
                    Application.DoEvents();
                    
                    #endregion


                }

                // A cancelled download returns without setting _bFileDownloaded or Result; the
                // finally block still closes the partial file, which stays on disk for a later
                // resume.
                if (this.CancellationPending)
                {
                    return;
                }


                // Rejects a download that yielded less than one buffer: a 5000-byte file with
                // nothing read gives 0 < 2048. When the first pass found the file already
                // complete, both values are still 0 and the check passes.
                if (iTotalRead < iBufferSize)
                {
                    throw new Exception(String.Format("File does not meet the minimum size requirement.\nPlease check whether there is a connection or proxy error. Test details (totalread < buffersize): TotalRead: {0}; BufferSize: {1}", iTotalRead, iBufferSize));

                }

                // Set before deserializing, so a failure in GetPackage counts as a failure after
                // the download.
                _bFileDownloaded = true;
                this.ReportProgress(100);
            }
            finally
            {
                if (objStreamLocalFile != null)
                    objStreamLocalFile.Close();
            }

            this.LogMessage("HTTP Process - Getting Package");
            // Runs after the finally block has closed the local file stream.
            _objPackageResult = GetPackage(sTempFilePath);
        }

        /// <summary>
        /// Sends a plain GET only to read the response headers, then closes the response without
        /// reading its body.
        /// </summary>
        private long GetContentLengthThroughHttp(Uri objRequestURI, ICredentials objHttpCredentials)
        {
            HttpWebRequest httpWR = null;
            HttpWebResponse httpResponse = null;

            try
            {
                httpWR = (HttpWebRequest)WebRequest.Create(objRequestURI);
                httpWR.Credentials = objHttpCredentials;                
                httpResponse = (HttpWebResponse)httpWR.GetResponse();

                this.LogMessage(string.Format("HTTP Process - GetContentLengthThroughHttp() results. StatusCode: {0}; ContentLenght: {1}; Headers: {2}", httpResponse.StatusCode, httpResponse.ContentLength, GetHttpHeaders(httpResponse)));

                return this.GetRealContentLenghtFromHttpResponse(httpResponse);
            }
            finally
            {
                if (httpResponse != null)
                    httpResponse.Close();
            }
        }

        /// <summary>
        /// Returns the full file size. A 206 answer carries it after the "/" in Content-Range:
        /// "bytes 0-99/5000" gives 5000, while ContentLength there is only the 100 bytes of the
        /// part. If that part does not parse to a non-zero number, ContentLength is used.
        /// </summary>
        private long GetRealContentLenghtFromHttpResponse(HttpWebResponse objHttpResponse)
        {
            if (objHttpResponse.StatusCode == HttpStatusCode.PartialContent)
            {
                string sRange = objHttpResponse.Headers[HttpResponseHeader.ContentRange];
                string sTotalBytes = sRange.Substring(sRange.LastIndexOf("/") + 1);

                long iTotalBytes;
                long.TryParse(sTotalBytes, out iTotalBytes);

                this.LogMessage(string.Format("HTTP Process - GetContentLengthThroughHttp() returned a HTTP 206 (PartialContent) status. Proceeding to interpret the Content-Range header and return the real file size. Content-Range: {0}; sTotalBytes: {1}; iTotalBytes: {2}; ContentLenght: {3} --> if iTotalBytes == 0, then ContentLenght will be returned", sRange, sTotalBytes, iTotalBytes, objHttpResponse.ContentLength));

                if (iTotalBytes != 0)
                {
                    return iTotalBytes;
                }

                return objHttpResponse.ContentLength;
            }

            return objHttpResponse.ContentLength;
        }

        /// <summary>
        /// Joins every header as "Header[name] = value ** " into one string for the log; the result
        /// is empty when there are no headers.
        /// </summary>
        private string GetHttpHeaders(HttpWebResponse objHttpResponse)
        {
            string sHeaders = string.Empty;

            for (int iIndex = 0; iIndex < objHttpResponse.Headers.Count; iIndex++)
            {
                string sCurrentHeader = string.Format("Header[{0}] = {1} ** ", objHttpResponse.Headers.GetKey(iIndex), objHttpResponse.Headers[iIndex]);

                sHeaders = sHeaders + sCurrentHeader;
            }

            return sHeaders;
        }

        #region [ Code For FTP ]

        #region [ Complete FTP Download Procedure ][29/09/2016]

        /// <summary>
        /// Same contract as TryDownloadThroughtHttp, for the FTP server info in objArgs[2].
        /// </summary>
        private bool TryDownloadThroughtFtp(object[] objArgs, bool bReportInitialProgress)
        {
            if (objArgs.Length < 3 || objArgs[2] == null)
                return false;
            try
            {
                this.LogMessage("Starting FTP Download Process");
                DoDownloadThroughFtp(objArgs, bReportInitialProgress);
                return true;
            }
            catch (System.Web.Services.Protocols.SoapException exc)
            {
                if (exc != null && exc.Code != null)
                {
                    if (exc.Code.Name == "PelreNorException")
                    {
                        throw new OFCLiveUpdaterErrorDownloading(exc);
                    }
                }

                // The FTP transfer had already been requested, so the error is thrown rather than
                // handed to the HTTP route.
                if (this._bFTPProcessStarted)
                {
                    throw new OFCLiveUpdaterErrorDownloading(exc);
                }

                this.LogError(exc);
                this.LogMessage("FTP SOAP Issue before starting actual file download");
                return false;
            }
            catch (Exception exc)
            {
                if (this._bFTPProcessStarted)
                {
                    throw new OFCLiveUpdaterErrorDownloading(exc);
                }

                this.LogError(exc);
                this.LogMessage("FTP Unknown Issue before starting actual file download");
                return false;
            }
            finally
            {
                this._bFTPProcessStarted = false;
            }
        }

        /// <summary>
        /// Same steps as DoDownloadThroughHttp, but over FTP and with a single transfer: there is
        /// no retry pass, so a read error leaves the partial file on disk and propagates.
        /// </summary>
        private void DoDownloadThroughFtp(object[] objArgs, bool bReportInitialProgress)
        {
            this._bFTPProcessStarted = false;

            BRAVAFENLiveUpdaterProductInfo objProductInfo = (BRAVAFENLiveUpdaterProductInfo)objArgs[1];
            BRAVAFENRequestFtpInfo objPrivateFtpServer = (BRAVAFENRequestFtpInfo)objArgs[2];

            string sTempFilePath = null;
            FtpWebRequest request = null;
            Stream objStreamLocalFile = null;

            try
            {
                this.LogMessage("FTP Process - StartGeneratingUserProductUpdatePackage");
                string sRemoteFileName = this.GetNewInstance().StartGeneratingUserProductUpdatePackage(objProductInfo);

                this.LogMessage("FTP Process - Waiting file generation");
                this.WaitForFileIsGenerated(objProductInfo);

                string sTempFolderDown = Path.Combine(Path.Combine(Path.GetTempPath(),
                    objProductInfo.ProductGUID), "Down");
                sTempFilePath = Path.Combine(sTempFolderDown, sRemoteFileName);
                Directory.CreateDirectory(Path.GetDirectoryName(sTempFilePath));
                Uri requestUri = new Uri(objPrivateFtpServer.FtpServer + "/" + sRemoteFileName);

                NetworkCredential netCredential = new NetworkCredential(objPrivateFtpServer.FtpUser,
                    objPrivateFtpServer.FtpPass);
                
                int iTotalRead = 0;
                int iBufferSize = 0;

                this.LogMessage("FTP Process - GetContentLength");
                long iTotal = this.GetContentLengthThroughFtp(requestUri, netCredential);

                ProgressStrategy objProgressStrategy =
                    GetStrategy((int)iTotal, _iProgressReportStepPct);

                this.LogMessage("FTP Process - Creating FTP request");
                // Binary mode transfers the package bytes unchanged.
                request = (FtpWebRequest)WebRequest.Create(requestUri);
                request.Method = WebRequestMethods.Ftp.DownloadFile;
                request.UseBinary = true;
                request.Credentials = netCredential;
                FileInfo objPackageFileInfo =
                            new FileInfo(sTempFilePath);

                int iTargetOffset = 0;

                // A local file matching the remote size skips the transfer, but is still marked as
                // downloaded and deserialized below.
                if (!(objPackageFileInfo.Exists &&
                     iTotal == objPackageFileInfo.Length))
                {

                    if (objPackageFileInfo.Exists)
                    {
                        this.LogMessage("FTP Process - Appending to existent output stream");
                        // ContentOffset makes the server start at the current local length, so
                        // only the remaining bytes are fetched and appended.
                        request.ContentOffset = objPackageFileInfo.Length;
                        iTargetOffset = (int)objPackageFileInfo.Length;
                        objStreamLocalFile = new FileStream(sTempFilePath, FileMode.Append,
                            FileAccess.Write);

                        objProgressStrategy.DoReportProgress(this, iTargetOffset);
                    }
                    else
                    {
                        this.LogMessage("FTP Process - Creating new output stream");
                        objStreamLocalFile = new FileStream(sTempFilePath, FileMode.Create,
                            FileAccess.Write);

                        if (bReportInitialProgress)
                        {
                            ReportProgress(0, OFCUpdateDownloadProgressState.InProgress);
                            //Provide some feedback to the user at the very beginning
                        }
                    }

                    // From here on, errors count as a broken download and are thrown by
                    // TryDownloadThroughtFtp.
                    this._bFTPProcessStarted = true;

                    this.LogMessage("FTP Process - Downloading file");   
                                     
                    FtpWebResponse response = (FtpWebResponse)request.GetResponse();
                    Stream objStreamPackage = response.GetResponseStream();


                    try
                    {
                        this.LogMessage(string.Format("FTP Process - FTPRequest.GetResponse(). Results: BannerMessage: {0}; ContentLenght: {1}; ExitMessage: {2}; StatusCode: {3}[{4}]; StatusDescription: {5}; WelcomeMessage: {6}; Headers: {7}", response.BannerMessage, response.ContentLength, response.ExitMessage, response.StatusCode, System.Enum.GetName(typeof(System.Net.FtpStatusCode), response.StatusCode), response.StatusDescription, response.WelcomeMessage, GetFtpHeaders(response)));
                    }
                    catch (Exception omitExc)
                    {
                        this.LogMessage(string.Format("FTP Process: error trying to log the GetResponse() status. Details: {0}",
                            omitExc.ToString()));
                    }


                    this.LogMessage("FTP Process - Starting to read FTP response");                    

                    //Prepare readings...
                    iBufferSize = Math.Min(2048, ((int)iTotal - iTargetOffset));
                    byte[] u8_Buffer = new byte[iBufferSize];                  
                    int iReadCount = objStreamPackage.Read(u8_Buffer, 0, iBufferSize);
                    iTotalRead = iReadCount + iTargetOffset;


                    // Writes each chunk before reading the next; a Read result of 0 ends the loop
                    // at the end of the stream.
                    while (iReadCount > 0 && !this.CancellationPending)
                    {
                        objStreamLocalFile.Write(u8_Buffer, 0, iReadCount);                        
                        
                        this.DoReadRemoteStream(objStreamPackage, iBufferSize, u8_Buffer, ref iReadCount, ref iTotalRead);

                        objProgressStrategy.DoReportProgress(this, iTotalRead);
                        Application.DoEvents();
                    }

                    objStreamPackage.Close();
                    response.Close();

                    // Returning here skips _bFileDownloaded and GetPackage; the finally block
                    // closes the partial file, which stays on disk.
                    if (this.CancellationPending)
                    {
                        this.LogMessage("FTP Process - Cancelled by user");
                        return;
                    }
                    this.LogMessage("FTP Process - Download finished");

                    // Same minimum-size check as the HTTP route: fewer bytes than one buffer
                    // counts as a failed download.
                    if (iTotalRead < iBufferSize)
                    {
                        throw new Exception(String.Format("File does not meet the minimum size requirement.\nPlease check whether there is a connection or proxy error. Test details (totalread < buffersize): TotalRead: {0}; BufferSize: {1}", iTotalRead,  iBufferSize));
                    }
                }
                else
                {
                    this.LogMessage("FTP Process - File already exists and the size is the same as in the server");
                }

                _bFileDownloaded = true;
                this.ReportProgress(100);
            }
            finally
            {
                if (objStreamLocalFile != null)
                    objStreamLocalFile.Close();
            }

            this.LogMessage("FTP Process - Getting Package");
            _objPackageResult = GetPackage(sTempFilePath);
        }

        /// <summary>
        /// Asks the server for the file size with the FTP size command and bypasses any proxy for
        /// this request; the download request does not set Proxy.
        /// </summary>
        private long GetContentLengthThroughFtp(Uri objRequestURI, ICredentials objFTPCredentials)
        {
            FtpWebRequest ftpWR = null;
            FtpWebResponse ftpResponse = null;
            try
            {
                ftpWR = (FtpWebRequest)WebRequest.Create(objRequestURI);
                ftpWR.Method = WebRequestMethods.Ftp.GetFileSize;
                ftpWR.Proxy = null;
                ftpWR.UseBinary = true;
                ftpWR.Credentials = objFTPCredentials;
                ftpResponse = (FtpWebResponse)ftpWR.GetResponse();
                
                long ftpContentLenght = ftpResponse.ContentLength;

                this.LogMessage(string.Format( "FTP Process - GetContentLenghtThroughFtp results: ContentLenght: {0}; StatusCode: {1}; Headers: {2}", ftpContentLenght, ftpResponse.StatusCode, GetFtpHeaders(ftpResponse)));

                return ftpContentLenght;
            }
            finally
            {
                if( ftpResponse != null )
                    ftpResponse.Close();
            }
        }

        /// <summary>
        /// Same header dump as GetHttpHeaders, for FTP responses.
        /// </summary>
        private string GetFtpHeaders(FtpWebResponse objFTPResponse)
        {
            string sHeaders = string.Empty;

            for (int iIndex = 0; iIndex < objFTPResponse.Headers.Count; iIndex++)
            {
                string sCurrentHeader = string.Format("Header[{0}] = {1} ** ", objFTPResponse.Headers.GetKey(iIndex), objFTPResponse.Headers[iIndex]);

                sHeaders = sHeaders + sCurrentHeader;
            }

            return sHeaders;
        }


        #endregion

        #endregion

        /// <summary>
        /// Reads the next chunk into arrBuffer and adds its size to iTotalRead; an iReadCount of 0
        /// signals the end of the stream to both download loops. Errors are logged and rethrown,
        /// which in the HTTP loop starts another pass.
        /// </summary>
        private void DoReadRemoteStream( Stream objRemoteStream, int iBufferSize, byte[] arrBuffer, ref int iReadCount, ref int iTotalRead )
        {
            try
            {
                iReadCount = objRemoteStream.Read(arrBuffer, 0, iBufferSize);
                iTotalRead = iTotalRead + iReadCount;
            }
            catch (Exception exc)
            {
                this.LogMessage(string.Format("HTTP Process: error in DoReadRemoteStream. Details: {0}", exc.ToString()));
                throw exc;
            }
        }

        /// <summary>
        /// Turns the downloaded file into a package. A serialized package is read as one; a file
        /// that fails to deserialize, including one the binder refuses, is wrapped whole as a
        /// single-file package. The listed fatal errors delete the download folder, so no partial
        /// file is resumed later, and are rethrown.
        /// </summary>
        private OFCPckg GetPackage(string sTempFilePath)
        {
            try
            {
                this.LogMessage("GetPackage Process - Trying to deserialize full package");
                return Deserialize(sTempFilePath);
            }
            catch (System.ArgumentNullException exc)
            {
                CleanDownloadedFiles(sTempFilePath);
                throw exc;
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
                try
                {
                    return DoGetUpdatePackage(sTempFilePath);
                }
                catch (System.Exception exc)
                {
                    CleanDownloadedFiles(sTempFilePath);
                    throw exc;
                }
            }
            catch (System.Security.SecurityException exc)
            {
                CleanDownloadedFiles(sTempFilePath);
                throw exc;
            }
            catch (OutOfMemoryException exc)
            {
                CleanDownloadedFiles(sTempFilePath);
                throw exc;
            }
            catch (Exception exc)
            {
                // Any other error with the file still present is only logged, and the file's raw
                // bytes become the one file of a new package named after the local file.
                if (!File.Exists(sTempFilePath))
                {
                    CleanDownloadedFiles(sTempFilePath);
                    throw exc;
                }
                
                BRAVAFENLiveUpdaterDefaultInterface.LogError(exc);

                OFCPckg objPackage;

                FileStream objStreamLocalFile;
                byte[] u8_Package;

                objPackage = new OFCPckg();
                objStreamLocalFile = new FileStream(sTempFilePath,
                    FileMode.Open, FileAccess.Read);
                u8_Package = new Byte[objStreamLocalFile.Length];
                objStreamLocalFile.Read(u8_Package, 0, u8_Package.Length);
                objStreamLocalFile.Close();
                OFCPckgFile objPackageFile =
                    new OFCPckgFile(Path.GetFileName(sTempFilePath), u8_Package);
                objPackage.AddNewFile(objPackageFile);

                return objPackage;
            }
        }

        /// <summary>
        /// Wraps the whole file as the single entry of a new package, named by the file name as
        /// read through OFCFile.
        /// </summary>
        private OFCPckg DoGetUpdatePackage(string sFile)
        {
            OFCPckg objPackage = new OFCPckg();

            using (FileStream objStreamLocalFile =
                  new FileStream(sFile, FileMode.Open, FileAccess.Read))
            {
                PelreNor.Utilities.IO.OFCFile objFile = new PelreNor.Utilities.IO.OFCFile(objStreamLocalFile);
                OFCPckgFile objPackageFile = new OFCPckgFile(string.Empty);
                objPackageFile.SetFile(objFile.FileBytes, objFile.FileInfo.Name);
                objPackage.AddNewFile(objPackageFile);

            }
            return objPackage;

        }

        /// <summary>
        /// Deletes the folder holding the file, the Down folder, with everything in it; does
        /// nothing if the folder is already gone.
        /// </summary>
        private static void CleanDownloadedFiles(string sTempFilePath)
        {
            string sFolder = Path.GetDirectoryName(sTempFilePath);
            if (Directory.Exists(sFolder))
            {
                Directory.Delete(sFolder, true);
            }
        }

        /// <summary>
        /// Only the file path is used; the extracted bytes passed to the handler are ignored.
        /// </summary>
        private void objExtractor_evAfterCopyFile(string sFile, byte[] u8_ExtractMem)
        {
            AddToExtractedPackage(sFile);
        }

        /// <summary>
        /// The first file becomes the package. Each later file is deserialized, its files are moved
        /// across, and the temporary package is emptied and disposed. Progress rises by one per
        /// file and by one more per merge, so three files bring the counter to 5.
        /// </summary>
        private void AddToExtractedPackage(string sFile)
        { 

            this._objCurrentExtractedProgressStrategy.DoReportProgress(this, this._iCurrentExtractedFileProgress + 1);
            this._iCurrentExtractedFileProgress++;

            if (this._objCurrentExtractedPackage == null)
            {
                this._objCurrentExtractedPackage = Deserialize(sFile);
            }
            else
            {
                OFCPckg objCurrentPackage = null;

                objCurrentPackage = Deserialize(sFile);

                foreach (OFCPckgFile objTempFile in objCurrentPackage.ArrayCurrentFiles)
                {
                    this._objCurrentExtractedPackage.AddNewFile(objTempFile);
                }

                this._objCurrentExtractedProgressStrategy.DoReportProgress(this, this._iCurrentExtractedFileProgress + 1);
                this._iCurrentExtractedFileProgress++;

                #region Libera memória utilizada  

                // Clearing the array first means Dispose runs on an empty package, not on the
                // files now held by the accumulated one.
                objCurrentPackage.ArrayCurrentFiles = new OFCPckgFile[0];
                objCurrentPackage.Dispose();
                objCurrentPackage = null;

                #endregion

            }

            // Forces a collection after each file so the released package memory is reclaimed
            // before the next file, then pumps messages.
            System.GC.Collect();
            Application.DoEvents();

        }


        /// <summary>
        /// When the request names a local subfolder, the serializer's temp root is set to
        /// UpdateLocalPath\UpdateLocalSubFolder before reading, and the package is given the same
        /// path afterwards; with no subfolder neither happens. The file stream is closed in every
        /// case.
        /// </summary>
        private OFCPckg Deserialize(string sFile)
        {
            if (!string.IsNullOrEmpty(this._objUpdateRequest.UpdateLocalSubFolder))
            {
                OFCPckgSerializerConfiguration.SetDeserializationRootTempFolder(this.GetDeserializationPath());
            }


            FileStream objFile = new FileStream(sFile, FileMode.Open,
                FileAccess.Read);
            try
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter objFormatter =
                    new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                // The simple assembly style matches types by assembly name without version, and
                // the binder then limits which types may be created.
                objFormatter.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple;
                objFormatter.Binder = new PackageSerializationBinder();
                OFCPckg objNewPackage =
                    (OFCPckg)objFormatter.Deserialize(objFile);

                if (!string.IsNullOrEmpty(this._objUpdateRequest.UpdateLocalSubFolder))
                {
                    objNewPackage.SetDeserializedPath(Path.Combine(this._objUpdateRequest.UpdateLocalPath,
                        this._objUpdateRequest.UpdateLocalSubFolder));
                }

                return objNewPackage;

            }
            finally
            {
                objFile.Close();
            }
        }

        private string GetDeserializationPath()
        {
            return
                                        Path.Combine(this._objUpdateRequest.UpdateLocalPath,
                                        this._objUpdateRequest.UpdateLocalSubFolder);
        }

        /// <summary>
        /// Above 100 bytes progress moves in percentage steps; at 100 bytes or fewer each byte
        /// moves it by a fixed amount.
        /// </summary>
        private static ProgressStrategy GetStrategy(int iTotal, int iProgressReportStepPct)
        {
            if (iTotal > 100)
            {
                return new LargePackageProgressStrategy(iTotal, iProgressReportStepPct);
            }
            return new SmallPackageProgressStrategy(iTotal);
        }

        private void LogMessage(string sMessage)
        {
            BRAVAFENLiveUpdaterDefaultInterface.LogMessage(this._objUpdateRequest.UpdateHeader.ProductName,
                    this._objUpdateRequest.UpdateHeader.ProductGUID, sMessage);
        }

        private void LogError(Exception excError)
        {
            BRAVAFENLiveUpdaterDefaultInterface.LogError(excError);
        }
        #endregion

        #region  Properties

        /// <summary>
        /// Null until one of the routes assigns it.
        /// </summary>
        public OFCPckg Result
        {
            get { return _objPackageResult; }
        }

        /// <summary>
        /// Must be set before the worker runs, because LogMessage and Deserialize dereference it.
        /// </summary>
        public OFCUpdateRequest UpdateRequest
        {
            get { return _objUpdateRequest; }
            set { _objUpdateRequest = value; }
        }

        #endregion


        #region  Progress Report Strategies

        /// <summary>
        /// Turns a byte position into ReportProgress calls, reporting only when the value moves
        /// forward.
        /// </summary>
        private interface ProgressStrategy
        {
            void DoReportProgress(OFCGetPackageBackgroundWorker objOwner, int iCurrentDownloadPosition);
        }

        private class SmallPackageProgressStrategy : ProgressStrategy
        {
            private int _iStepQuantity;
            private int _iLastPosition;

            public SmallPackageProgressStrategy(int iTotal)
            {
                this._iLastPosition = 0;
                // Percent per byte, rounded down: 40 bytes gives 2, so 40 bytes read report 80; 30
                // bytes gives 3 and report 90 at the end.
                this._iStepQuantity = (int)Math.Floor(100.0 / (double)iTotal);
            }

            #region ProgressStrategy Members

            public void DoReportProgress(OFCGetPackageBackgroundWorker objOwner, int iTotalRead)
            {
                // Repeated or smaller positions are ignored, so the reported value only grows.
                if (iTotalRead > this._iLastPosition)
                {
                    objOwner.ReportProgress(iTotalRead * this._iStepQuantity,
                    OFCUpdateDownloadProgressState.InProgress);
                    this._iLastPosition = iTotalRead;
                }
            }
            #endregion
        }

        private class LargePackageProgressStrategy : ProgressStrategy
        {
            private int _iStepQuantity;
            private int _iLastPositionPct;

            public LargePackageProgressStrategy(int iTotal, int iProgressReportStepPct)
            {
                // Bytes per reporting step: 10000 bytes with a step of 1 gives 10000 / 100 = 100,
                // and with a step of 5 gives 10000 / 20 = 500.
                this._iStepQuantity = (int)(iTotal / (100 / iProgressReportStepPct));
                this._iLastPositionPct = 0;
            }

            #region ProgressStrategy Members

            public void DoReportProgress(OFCGetPackageBackgroundWorker objOwner, int iCurrentDownloadPosition)
            {
                // Whole steps reached: 2500 bytes with a step of 100 bytes gives 25, which is
                // passed to ReportProgress as is.
                int iPosition = iCurrentDownloadPosition / this._iStepQuantity;
                if (iPosition > this._iLastPositionPct)
                {
                    objOwner.ReportProgress(iPosition, OFCUpdateDownloadProgressState.InProgress);
                    this._iLastPositionPct = iPosition;
                }
            }

            #endregion
        }

        #endregion

        #region  Package Serialization Binder

        /// <summary>
        /// Binds the types a package is made of, ignoring their assembly version as
        /// AssemblyVersionIgnorerSerializationBinder does, and refuses any other type named in a
        /// downloaded package file before it is created.
        /// </summary>
        private sealed class PackageSerializationBinder : System.Runtime.Serialization.SerializationBinder
        {
            /// <summary>
            /// Resolves type names while ignoring assembly versions; BindToType then checks the
            /// result against the allowed types.
            /// </summary>
            private PelreNor.Utilities.Packager.AssemblyVersionIgnorerSerializationBinder _objBinder =
                new PelreNor.Utilities.Packager.AssemblyVersionIgnorerSerializationBinder();

            /// <summary>
            /// Any type other than the package, its file, the file array and OFCFileInfo, including
            /// a name that resolves to null, raises a SerializationException, which GetPackage
            /// answers by wrapping the raw file instead.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type objType = this._objBinder.BindToType(assemblyName, typeName);
                if (objType != typeof(OFCPckg) && objType != typeof(OFCPckgFile) && objType != typeof(OFCPckgFile[])
                    && objType != typeof(PelreNor.Utilities.IO.OFCFileInfo))
                {
                    throw new System.Runtime.Serialization.SerializationException("The package file holds a type that is not part of a package: " + typeName);
                }
                return objType;
            }
        }

        #endregion


    }

}
