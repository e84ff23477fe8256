/*
 * Internal callbacks an uploader raises, carrying the whole send context, so the receiver can go
 * on with the send after the upload. The failure callback has no service key but adds the relative
 * path and the exception.
 */
using System;
using PELRIMEX.Warehouse.Client.PELRIMEXWarehouseWS;
using PELRIMEX.Warehouse.Core;



namespace PELRIMEX.Warehouse.Client
{
    interface IUploadListener
    {
        void UploadFinished(string sServiceKey, string sSenderSessionKey, string sDestinationEmail, string sTitle, string sMessage, Document objProject, string sProjectFile);
        void UploadFailed(string sSenderSessionKey, string sDestinationEmail, string sTitle, string sMessage, Document objProject, string sProjectFile, string sRelativePath, Exception excError);
        void UploadProgressChanged(Document objProject, int iPctRead);
        void LogPossibleExpectedError(Exception excError);
    }
}
