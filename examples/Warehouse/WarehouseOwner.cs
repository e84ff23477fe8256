using System;
using System.Threading;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Warehouse.Client;
using PELRIMEX.Warehouse.Core;

namespace Warehouse
{
    /// <summary>
    /// The example's owner of the automatic message check, and the listener of its sends: prints what
    /// each listener call reports (the calls come on worker threads) and signs in from the settings
    /// when asked. WaitForEnd waits for the call that ends a send or a check.
    /// </summary>
    internal class WarehouseOwner : IAutoCheckerOwner, ILoginRequester, ISendMessageListener
    {
        /// <summary>
        /// Each Set releases one WaitOne and resets the event. A Set that nobody waited for
        /// therefore releases the next WaitForEnd at once.
        /// </summary>
        private readonly AutoResetEvent _objEnd = new AutoResetEvent(false);
        /// <summary>
        /// Starts empty rather than null, so it can be read even when no check has finished. It is
        /// replaced on a worker thread.
        /// </summary>
        public Message[] NewMessages = new Message[0];

        public void WaitForEnd()
        {
            // 120000 ms is 2 minutes. On timeout this only prints, and the caller carries on.
            if (!_objEnd.WaitOne(120000))
                Console.WriteLine("  nothing ended it in 2 minutes");
        }

        private static void Report(string sFormat, params object[] arrArgs)
        {
            Console.WriteLine("  " + sFormat, arrArgs);
        }

        private void End(string sFormat, params object[] arrArgs)
        {
            Report(sFormat, arrArgs);
            _objEnd.Set();
        }

        public LoginSession RequestLogin()
        {
            // May be null, which is reported as "no session".
            LoginSession objLogin = ServiceWarehouse.WarehouseLoginFromSettings();
            Report("RequestLogin: {0}", objLogin == null ? "no session" : objLogin.User.Email);
            return objLogin;
        }

        #region ISendMessageListener

        /// <summary>
        /// Every failure, and the final MessageSendFinished, calls End to release WaitForEnd. Steps
        /// and progress only Report.
        /// </summary>
        public void InvalidDestination(string sDestinationEmail) { End("InvalidDestination: the server has no user {0}", sDestinationEmail); }
        public void DocumentInitializationStarted() { Report("DocumentInitializationStarted"); }
        public void DocumentInitializationFinished(Document objDocument) { Report("DocumentInitializationFinished: document {0}", objDocument.Filename); }
        /// <summary>
        /// excError can be null, which is reported as no document.
        /// </summary>
        public void DocumentInitializationFailed(Exception excError) { End("DocumentInitializationFailed: {0}", excError == null ? "no document" : excError.Message); }
        public void UploadStarted(Document objDocument) { Report("UploadStarted"); }
        public void UploadProgressChanged(Document objDocument, int iPctUploaded) { Report("UploadProgressChanged: {0}%", iPctUploaded); }
        public void UploadFinished(Document objDocument) { Report("UploadFinished"); }
        public void UploadFailed(Document objDocument) { End("UploadFailed"); }
        public void UpdateProjectInfoStarted(Document objDocument) { Report("UpdateProjectInfoStarted"); }
        public void UpdateProjectInfoFailed(Document objDocument) { End("UpdateProjectInfoFailed"); }
        public void UpdateProjectInfoFinished(Document objDocument) { Report("UpdateProjectInfoFinished"); }
        public void MessageSendStarted(Document objDocument) { Report("MessageSendStarted"); }
        public void MessageSendFailed(Document objDocument) { End("MessageSendFailed"); }
        public void MessageSendFinished(Message objMessage) { End("MessageSendFinished: message {0} to {1}", objMessage.MessageID, objMessage.Destination.Email); }

        #endregion

        #region ICheckNewMessagesListener

        public void GetNewMessagesStarted() { Report("GetNewMessagesStarted"); }
        public void GetNewMessagesFailed() { End("GetNewMessagesFailed"); }
        /// <summary>
        /// This does not release the wait. Only DownloadMissingDocumentsFilesFinished or
        /// DownloadMissingDocumentsFilesFailed ends a check.
        /// </summary>
        public void GetNewMessagesFinished(Message[] arrNewMessages) { NewMessages = arrNewMessages; Report("GetNewMessagesFinished: {0} new message(s)", arrNewMessages.Length); }
        public void DownloadMissingDocumentsFilesStarted() { Report("DownloadMissingDocumentsFilesStarted"); }
        public void DownloadMissingDocumentsFilesFailed() { End("DownloadMissingDocumentsFilesFailed"); }
        public void DownloadMissingDocumentsFilesFinished() { End("DownloadMissingDocumentsFilesFinished"); }
        public void DownloadDocumentStarted(Document objDocument) { Report("DownloadDocumentStarted: {0}", objDocument.Filename); }
        public void DownloadDocumentProgressChanged(Document objDocument, int iPctRead) { Report("DownloadDocumentProgressChanged: {0}%", iPctRead); }
        /// <summary>
        /// A single document that fails does not end the check.
        /// </summary>
        public void DownloadDocumentFailed(Document objDocument) { Report("DownloadDocumentFailed: {0}", objDocument.Filename); }
        public void DownloadDocumentFinished(Document objDocument) { Report("DownloadDocumentFinished: {0}", objDocument.Filename); }

        #endregion

        #region IWarehouseClientListener

        /// <summary>
        /// These end the wait whether a send or a check was running.
        /// </summary>
        public void WarehouseServerNotAvailable(string sReason) { End("WarehouseServerNotAvailable: {0}", sReason); }
        public void WarehouseWrongCoreVersion() { End("WarehouseWrongCoreVersion"); }
        public void InvalidRequester() { End("InvalidRequester: no session"); }

        #endregion
    }
}
