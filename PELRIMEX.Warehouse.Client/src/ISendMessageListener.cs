/*
 * Callbacks for sending a message with a document, grouped by stage: rejected destination,
 * document initialization, upload with progress, project info update, and the send itself. Only
 * the initialization failure carries an exception, and only send completion passes the resulting
 * Message instead of the document.
 */
using System;
using PELRIMEX.Warehouse.Core;

namespace PELRIMEX.Warehouse.Client
{ 
    public interface ISendMessageListener
    {
        void InvalidDestination(string sDestinationEmail);

        void DocumentInitializationStarted();
        void DocumentInitializationFinished(Document objDocument);
        void DocumentInitializationFailed(Exception excError);

        void UploadStarted(Document objDocument);
        void UploadProgressChanged(Document objDocument, int iPctUploaded);
        void UploadFinished(Document objDocument);
        void UploadFailed(Document objDocument);

        void UpdateProjectInfoStarted(Document objDocument);
        void UpdateProjectInfoFailed(Document objDocument);
        void UpdateProjectInfoFinished(Document objDocument);

        void MessageSendStarted(Document objDocument);
        void MessageSendFailed(Document objDocument);
        void MessageSendFinished(Message objMessage);
    }
}
