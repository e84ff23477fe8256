/*
 * Internal callbacks a downloader raises: finish or failure for each download info object,
 * progress for each document, and a hook for errors that may be expected.
 */
using System;
using PELRIMEX.Warehouse.Client.PELRIMEXWarehouseWS;
using PELRIMEX.Warehouse.Core;



namespace PELRIMEX.Warehouse.Client
{
    interface IDownloadListener
    {
        void DownloadFinished(WarehouseClient.DocumentDownloadInfo objInfo);
        void DownloadFailed(WarehouseClient.DocumentDownloadInfo objInfo, Exception excError);
        void DownloadProgressChanged(Document objDocument, int iPctRead);
        void LogPossibleExpectedError(Exception excError);
    }
}
