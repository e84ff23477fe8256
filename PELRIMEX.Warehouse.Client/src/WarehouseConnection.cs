/*
 * Joins the warehouse SOAP service with a document uploader and downloader, so that a
 * WarehouseClient can run messaging and file transfers through one object. Most public methods
 * pass straight through to the SOAP client. Upload and download first ask the service for the
 * document's relative file location and then hand the work to the uploader or downloader. Those
 * call back into this class through IUploadListener and IDownloadListener. This class marks the
 * document as uploaded or downloaded on the service and then passes the result on to the
 * WarehouseClient. Only the availability and version checks retry after a CommunicationException.
 */
using System;
using System.ServiceModel;
using PELRIMEX.Warehouse.Client.PELRIMEXWarehouseWS;
using PELRIMEX.Warehouse.Core;

namespace PELRIMEX.Warehouse.Client
{
    class WarehouseConnection: IUploadListener, IDownloadListener
    {
        /// <summary>
        /// The owner that receives every forwarded transfer callback and error log from this class.
        /// </summary>
        WarehouseClient _objClient;
        DocumentUploader _objUploader;
        DocumentDownloader _objDownloader;

        private PELRIMEXWarehouseWS.WarehouseClient _objSoapWS;

        public WarehouseConnection(
            WarehouseClient objClient,
            string sWSEndpointAddress, 
            string sFTPServer, 
            string sFTPUser, 
            string sFTPPass,
            string sHTTPServer,
            string sHTTPUser, 
            string sHTTPPass)
        {
            _objSoapWS = WarehouseWS.GetWarehouseWS(sWSEndpointAddress);

            // Passing this makes the uploader and downloader report back through the listener
            // methods below. Both get the same FTP, HTTP and endpoint settings.
            _objUploader = new DocumentUploader(sFTPServer, sFTPUser, sFTPPass, sHTTPServer, sHTTPUser, sHTTPPass, sWSEndpointAddress, this);
            _objDownloader = new DocumentDownloader(sFTPServer, sFTPUser, sFTPPass, sHTTPServer, sHTTPUser, sHTTPPass, sWSEndpointAddress, this);
            _objClient = objClient;
        }

        #region Public Methods

        /// <summary>
        /// Returns the service's reply, or the exception message on failure, so callers always get
        /// a string and cannot tell success from failure by its type.
        /// </summary>
        public string CheckServerAvailability()
        {
            try
            {
                return _objSoapWS.CheckServerAvailability();
            }
            catch (CommunicationException)
            {
                // A CommunicationException gets one retry. If the retry also fails, with any
                // exception, that error is logged and its message returned.
                try
                {
                    return _objSoapWS.CheckServerAvailability();
                }
                catch (Exception excError)
                {
                    _objClient.LogError(excError);
                    return excError.Message;
                }
            }
            catch (Exception excError)
            {
                _objClient.LogError(excError);
                return excError.Message;
            }
        }

        /// <summary>
        /// Unlike CheckServerAvailability, nothing is logged here. Errors other than
        /// CommunicationException, and any error on the retry, go on to the caller.
        /// </summary>
        public string GetMinimumRequiredCoreVersion()
        {
            try
            {
                return _objSoapWS.GetMinimumRequiredCoreVersion();
            }
            catch (CommunicationException)
            {
                return _objSoapWS.GetMinimumRequiredCoreVersion();
            }
        }
        public Document CreateDocument(string sServiceKey, string sSenderSessionKey, string sMessageID, DocumentType objType)
        {
            // The service takes the document type as its integer value.
            return _objSoapWS.CreateDocument(sServiceKey, sSenderSessionKey, sMessageID, (int)objType);
        }

        public Message CreateMessage(string sServiceKey, string sSenderSessionKey, string sDestinationEmail, string sTitle, string sMessage)
        {
            return _objSoapWS.CreateMessage(sServiceKey, sSenderSessionKey, sDestinationEmail, sTitle, sMessage);
        }

        public string UpdateDocumentInfo(string sServiceKey, string sSenderSessionKey, Document objDocument)
        {
            // Only the document ID is sent to the service; the other fields of objDocument are
            // not.
            return _objSoapWS.UpdateDocumentInfo(sServiceKey, sSenderSessionKey, objDocument.DocumentID); 
        }

        public void UploadDocumentAsync(string sServiceKey, string sSenderSessionKey, string sDestinationEmail, string sTitle, string sMessage, Document objDocument, string sDocumentFile)
        {
            // The service works out where the file goes before the transfer starts. If this lookup
            // throws, the uploader is never called.
            string sRelativePath = _objSoapWS.GetDocumentFileRelativeLocation(sServiceKey, sSenderSessionKey, objDocument.DocumentID);
            _objUploader.UploadDocumentAsync(sServiceKey, sSenderSessionKey, sDestinationEmail, sTitle, sMessage, objDocument, sDocumentFile, sRelativePath);
        }

        public void DownloadDocumentAsync(WarehouseClient.DocumentDownloadInfo objInfo)
        {
            // The same location lookup as for uploads, using the service and session keys stored
            // in the download info.
            string sRelativePath = _objSoapWS.GetDocumentFileRelativeLocation(objInfo.ServiceKey, objInfo.SessionKey, objInfo.Document.DocumentID);
            _objDownloader.DownloadProjectAsync(objInfo, sRelativePath);
        }

        public Message[] GetNewMessages(string sServiceKey, string sSessionKey, DateTime dtLastCheckDate)
        {
            return _objSoapWS.GetNewMessages(sServiceKey, sSessionKey, dtLastCheckDate);
        }
        
        public bool IsWarehouseUser(string sServiceKey, string sSessionKey)
        {
            return _objSoapWS.IsWarehouseUser(sServiceKey, sSessionKey);
        }

        public void RemoveMessage(string sServiceKey, string sSessionKey, string sMessageID)
        {
            _objSoapWS.RemoveMessage(sServiceKey, sSessionKey, sMessageID);
        }
        #endregion

        #region IUploadListener Interface
        /// <summary>
        /// The body is empty, so errors routed here, including failures to mark a document as
        /// uploaded or downloaded, are dropped without logging.
        /// </summary>
        public void LogPossibleExpectedError(Exception excError)
        {
        }

        #region Uploader
        /// <summary>
        /// Marks the document as uploaded on the service and then tells the client. A failure to
        /// mark is swallowed, so the client still hears that the upload finished.
        /// </summary>
        public void UploadFinished(string sServiceKey, string sSenderSessionKey, string sDestinationEmail, string sTitle, string sMessage, Document objProject, string sProjectFile)
        {
            try
            {
                _objSoapWS.MarkDocumentAsUploaded(sServiceKey, sSenderSessionKey, objProject.DocumentID);
            }
            catch (Exception excError)
            {
                LogPossibleExpectedError(excError);
            }
            _objClient.UploadFinished(sServiceKey, sSenderSessionKey, sDestinationEmail, sTitle, sMessage, objProject, sProjectFile);
        }

        /// <summary>
        /// sRelativePath stops here. The client gets the rest of the send context and the
        /// exception.
        /// </summary>
        public void UploadFailed(string sSenderSessionKey, string sDestinationEmail, string sTitle, string sMessage, Document objProject, string sProjectFile, string sRelativePath, Exception excError)
        {
            _objClient.UploadFailed(sSenderSessionKey, sDestinationEmail, sTitle, sMessage, objProject, sProjectFile, excError);
        }

        public void UploadProgressChanged(Document objProject, int iPctRead)
        {
            _objClient.UploadProgressChanged(objProject, iPctRead);
        }
        #endregion

        #region Downloader
        /// <summary>
        /// Works like UploadFinished: marks the document as downloaded, ignores any error from that
        /// call, then passes the download info to the client.
        /// </summary>
        public void DownloadFinished(WarehouseClient.DocumentDownloadInfo objInfo)
        {
            try
            {
                _objSoapWS.MarkDocumentAsDownloaded(objInfo.ServiceKey, objInfo.SessionKey, objInfo.Document.DocumentID);
            }
            catch (Exception excError)
            {
                LogPossibleExpectedError(excError);
            }
            _objClient.DownloadFinished(objInfo);
        }

        public void DownloadFailed(WarehouseClient.DocumentDownloadInfo objInfo, Exception excError)
        {
            _objClient.DownloadFailed(objInfo, excError);
        }

        public void DownloadProgressChanged(Document objDocument, int iPctRead)
        {
            _objClient.DownloadProgressChanged(objDocument, iPctRead);
        }
        #endregion

        #endregion
    }
}
