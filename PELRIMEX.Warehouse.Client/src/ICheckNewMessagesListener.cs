/*
 * Callbacks for a check for new messages, in three groups: start, failure and finish of fetching
 * the message list; the same trio for downloading missing document files as a whole; and
 * per-document events that add progress as an integer percentage.
 */
using PELRIMEX.Warehouse.Core;

namespace PELRIMEX.Warehouse.Client
{
    public interface ICheckNewMessagesListener
    {
        void GetNewMessagesStarted();
        void GetNewMessagesFailed();
        void GetNewMessagesFinished(Message[] arrNewMessages);

        void DownloadMissingDocumentsFilesStarted();
        void DownloadMissingDocumentsFilesFailed();
        void DownloadMissingDocumentsFilesFinished();
        void DownloadDocumentStarted(Document objDocument);
        void DownloadDocumentProgressChanged(Document objDocument, int iPctRead);
        void DownloadDocumentFailed(Document objDocument);
        void DownloadDocumentFinished(Document objDocument);
    }
}
