using System;
using System.Collections.Generic;
using System.Threading;
using PELRIMEX.Warehouse.Core;

namespace PELRIMEX.Warehouse.Client.Tests
{
    /// <summary>
    /// Listens to every client event (they arrive on worker threads) and keeps them in arrival order
    /// as "Name" or "Name:argument".
    /// </summary>
    public class Recorder : ICheckNewMessagesListener, ISendMessageListener, IWarehouseClientListener, IRemoveMessageListener
    {
        /// <summary>
        /// Listeners are called on worker threads, so every access to the list takes its lock.
        /// </summary>
        private readonly List<string> _lstEvents = new List<string>();
        /// <summary>
        /// Holds the payload of the last such event; read it only after WaitFor has seen the
        /// matching event.
        /// </summary>
        public Message[] NewMessages;
        public Message SentMessage;

        /// <summary>
        /// Registers once per listener interface. A recorder made later sees only the events raised
        /// from then on.
        /// </summary>
        public Recorder(WarehouseClient objClient)
        {
            objClient.AddListener((ICheckNewMessagesListener)this);
            objClient.AddListener((ISendMessageListener)this);
            objClient.AddListener((IWarehouseClientListener)this);
            objClient.AddListener((IRemoveMessageListener)this);
        }

        public List<string> Events
        {
            // Gives a copy taken under the lock, so callers can enumerate it while events keep
            // arriving.
            get { lock (_lstEvents) return new List<string>(_lstEvents); }
        }

        /// <summary>
        /// Waits for the first of the given events and gives its name.
        /// </summary>
        public string WaitFor(params string[] arrNames)
        {
            // 600 rounds of 50 ms give about 30 s. Only the part before ':' is compared, so
            // "DownloadDocumentFinished:12" answers "DownloadDocumentFinished". Events recorded
            // before the call count too, and the earliest match wins.
            for (int i = 0; i < 600; i++)
            {
                foreach (string sEvent in Events)
                    if (Array.IndexOf(arrNames, sEvent.Split(':')[0]) >= 0)
                        return sEvent.Split(':')[0];
                Thread.Sleep(50);
            }
            // Lists everything received, so a timeout shows where the flow stopped.
            throw new TimeoutException(string.Join(", ", arrNames) + " did not come; events: " + string.Join(", ", Events));
        }

        private void Add(string sEvent)
        {
            lock (_lstEvents)
                _lstEvents.Add(sEvent);
        }

        public void GetNewMessagesStarted() { Add("GetNewMessagesStarted"); }
        public void GetNewMessagesFailed() { Add("GetNewMessagesFailed"); }
        public void GetNewMessagesFinished(Message[] arrNewMessages) { NewMessages = arrNewMessages; Add("GetNewMessagesFinished"); }
        public void DownloadMissingDocumentsFilesStarted() { Add("DownloadMissingDocumentsFilesStarted"); }
        public void DownloadMissingDocumentsFilesFailed() { Add("DownloadMissingDocumentsFilesFailed"); }
        public void DownloadMissingDocumentsFilesFinished() { Add("DownloadMissingDocumentsFilesFinished"); }
        public void DownloadDocumentStarted(Document objDocument) { Add("DownloadDocumentStarted:" + objDocument.DocumentID); }
        /// <summary>
        /// Keyed by percentage and not by document, so progress events of different downloads look
        /// alike.
        /// </summary>
        public void DownloadDocumentProgressChanged(Document objDocument, int iPctRead) { Add("DownloadDocumentProgressChanged:" + iPctRead); }
        public void DownloadDocumentFailed(Document objDocument) { Add("DownloadDocumentFailed:" + objDocument.DocumentID); }
        public void DownloadDocumentFinished(Document objDocument) { Add("DownloadDocumentFinished:" + objDocument.DocumentID); }

        public void InvalidDestination(string sDestinationEmail) { Add("InvalidDestination:" + sDestinationEmail); }
        public void DocumentInitializationStarted() { Add("DocumentInitializationStarted"); }
        public void DocumentInitializationFinished(Document objDocument) { Add("DocumentInitializationFinished:" + objDocument.DocumentID); }
        public void DocumentInitializationFailed(Exception excError) { Add("DocumentInitializationFailed"); }
        public void UploadStarted(Document objDocument) { Add("UploadStarted"); }
        public void UploadProgressChanged(Document objDocument, int iPctUploaded) { Add("UploadProgressChanged:" + iPctUploaded); }
        public void UploadFinished(Document objDocument) { Add("UploadFinished"); }
        public void UploadFailed(Document objDocument) { Add("UploadFailed"); }
        public void UpdateProjectInfoStarted(Document objDocument) { Add("UpdateProjectInfoStarted"); }
        public void UpdateProjectInfoFailed(Document objDocument) { Add("UpdateProjectInfoFailed"); }
        public void UpdateProjectInfoFinished(Document objDocument) { Add("UpdateProjectInfoFinished"); }
        public void MessageSendStarted(Document objDocument) { Add("MessageSendStarted"); }
        public void MessageSendFailed(Document objDocument) { Add("MessageSendFailed"); }
        public void MessageSendFinished(Message objMessage) { SentMessage = objMessage; Add("MessageSendFinished"); }

        public void WarehouseServerNotAvailable(string sReason) { Add("WarehouseServerNotAvailable"); }
        public void WarehouseWrongCoreVersion() { Add("WarehouseWrongCoreVersion"); }
        public void InvalidRequester() { Add("InvalidRequester"); }

        public void RemoveMessageStarted(Message objMessage) { Add("RemoveMessageStarted"); }
        public void RemoveMessageFailed(Message objMessage) { Add("RemoveMessageFailed"); }
        public void RemoveMessageFinished(Message objMessage) { Add("RemoveMessageFinished:" + objMessage.MessageID); }
    }
}
