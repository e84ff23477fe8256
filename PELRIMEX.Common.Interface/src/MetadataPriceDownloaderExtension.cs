/*
 * Checks with a web service that a library's price download may proceed, then starts the download
 * through the pricing service and relays the downloader's progress, finish and failure events, for
 * both downloading and decompressing, through this object's own events. DownloadExtendedMetadata
 * first calls LogLibraryPricesDownload; on refusal a warning box is shown and nothing is
 * downloaded. Otherwise one info object is built and handed to a new downloader whose six events
 * are wired to private handlers before the downloader is passed to the pricing service. Each
 * handler forwards its arguments unchanged, so callers must subscribe before calling
 * DownloadExtendedMetadata or events raised in the meantime are lost.
 */
using System;

using PELRIMEX.Common.Interface.Classes;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Core;
using PELRIMEX.Core.Entities;

namespace PELRIMEX.Common.Interface
{
    public class MetadataPriceDownloaderExtension : ILibraryDownloaderExtension
    {
        /// <summary>
        /// Returns the constant 2 regardless of state or arguments.
        /// </summary>
        public int GetAditionalSteps()
        {
            return 2;
        }

        public void DownloadExtendedMetadata(ILOCATION objLocation, string sAuthorNumber, string sAuthorName, string sLibraryNumber, string sLibraryName)
        {
            // A false result means the warning has already been shown, so the method just stops
            // without raising any event.
            if (!LogLibraryPricesDownload(sAuthorNumber, sAuthorName, sLibraryNumber, sLibraryName))
                return;

            ExtendedMetadataDownloadInfo oInfo = new ExtendedMetadataDownloadInfo(objLocation, sAuthorNumber, sLibraryNumber);

            PriceMetadataDownloader objDownloader = new PriceMetadataDownloader(oInfo, false);
            // All handlers are attached before the service call below, so events raised while that
            // call runs still reach them.
            objDownloader.OnDownloadFailed += new ProgressFailedHandler<ExtendedMetadataDownloadInfo>(objDownloader_OnDownloadFailed);
            objDownloader.OnDownloadFinished += new ProgressFinishedHandler<ExtendedMetadataDownloadInfo>(objDownloader_OnDownloadFinished);
            objDownloader.OnDownloadProgressChanged += new ProgressChangedHandler<ExtendedMetadataDownloadInfo>(objDownloader_OnDownloadProgressChanged);

            objDownloader.OnDecompressFailed += new ProgressFailedHandler<ExtendedMetadataDownloadInfo>(objDownloader_OnDecompressFailed);
            objDownloader.OnDecompressFinished += new ProgressFinishedHandler<ExtendedMetadataDownloadInfo>(objDownloader_OnDecompressFinished);
            objDownloader.OnDecompressProgressChanged += new ProgressChangedHandler<ExtendedMetadataDownloadInfo>(objDownloader_OnDecompressProgressChanged);

            // The author and library numbers are read back from the info object that the
            // downloader's events also carry.
            ServiceCache.MainLocation.Manager.PricingServices.DownloadPricingMetadata(oInfo.AuthorNumber, oInfo.LibraryNumber, objDownloader);
        }

        public event ProgressFinishedHandler<ExtendedMetadataDownloadInfo> OnDownloadFinished;
        public event ProgressFailedHandler<ExtendedMetadataDownloadInfo> OnDownloadFailed;
        public event ProgressChangedHandler<ExtendedMetadataDownloadInfo> OnDownloadProgressChanged;

        public event ProgressFinishedHandler<ExtendedMetadataDownloadInfo> OnDecompressFinished;
        public event ProgressFailedHandler<ExtendedMetadataDownloadInfo> OnDecompressFailed;
        public event ProgressChangedHandler<ExtendedMetadataDownloadInfo> OnDecompressProgressChanged;

        /// <summary>
        /// Returns true only when ServiceWeb.LogDownloadLibraryPrices reports true; otherwise the
        /// resource message gets the library name as its first argument and the author name as its
        /// second, is shown as a warning, and false is returned.
        /// </summary>
        private bool LogLibraryPricesDownload(string sAuthorNumber, string sAuthorName, string sLibraryNumber, string sLibraryName)
        {
            if (ServiceWeb.LogDownloadLibraryPrices(sAuthorNumber, sLibraryNumber))
                return true;

            TopMostMessageBox.Show(string.Format(Properties.Resources.LibraryDownloader_PricesAccessDenied, sLibraryName, sAuthorName), Properties.Resources.LibraryDownloader_AccessDeniedTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            return false;
        }

        /// <summary>
        /// Forwards the downloader's percentage as received, without scaling or clamping.
        /// </summary>
        private void objDownloader_OnDownloadProgressChanged(ExtendedMetadataDownloadInfo objItem, int iPctRead)
        {
            // roteamento de eventos
            if (OnDownloadProgressChanged != null)
            {
                OnDownloadProgressChanged(objItem, iPctRead);
            }
        }

        private void objDownloader_OnDecompressProgressChanged(ExtendedMetadataDownloadInfo objItem, int iPctRead)
        {
            // Without this null check, raising an event with no subscribers would throw a
            // NullReferenceException.
            if (OnDecompressProgressChanged != null)
            {
                OnDecompressProgressChanged(objItem, iPctRead);
            }
        }

        private void objDownloader_OnDownloadFinished(ExtendedMetadataDownloadInfo objItem)
        {
            if (this.OnDownloadFinished != null)
            {
                this.OnDownloadFinished(objItem);
            }
        }

        private void objDownloader_OnDecompressFinished(ExtendedMetadataDownloadInfo objItem)
        {
            if (this.OnDecompressFinished != null)
            {
                this.OnDecompressFinished(objItem);
            }
        }

        /// <summary>
        /// The exception is passed through as received and not rethrown, so a failure reaches
        /// callers only through OnDownloadFailed.
        /// </summary>
        private void objDownloader_OnDownloadFailed(ExtendedMetadataDownloadInfo objItem, Exception excError)
        {
            if (this.OnDownloadFailed != null)
            {
                this.OnDownloadFailed(objItem, excError);
            }
        }

        /// <summary>
        /// Decompression failures go through their own event, separate from download failures.
        /// </summary>
        private void objDownloader_OnDecompressFailed(ExtendedMetadataDownloadInfo objItem, Exception excError)
        {
            if (this.OnDecompressFailed != null)
            {
                this.OnDecompressFailed(objItem, excError);
            }
        }
    }
}
