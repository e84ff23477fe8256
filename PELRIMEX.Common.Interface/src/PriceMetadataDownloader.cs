using PELRIMEX.Core.Services;

namespace PELRIMEX.Common.Interface
{
    /// <summary>
    /// Fetches the price metadata archive for one library. Only the file name is set here; the
    /// download itself is handled by the base downloader.
    /// </summary>
    public class PriceMetadataDownloader : ExtendedMetadataDownloader, ILibraryPriceMetadataDownloader
    {

        #region shared stuff
        /// <summary>
        /// Every instance passes this same name to the base class.
        /// </summary>
        private const string CONST_S_LIBRARY_PRICE_METATADA_FILE = "Prices.tar.gz";
        #endregion

        /// <summary>
        /// <c>ctor</c> used to downloader library price metadata
        /// </summary>
        /// <param name="objDownloadInfo">Library that will be downloaded</param>
        public PriceMetadataDownloader(ExtendedMetadataDownloadInfo objDownloadInfo)
            : base(objDownloadInfo, CONST_S_LIBRARY_PRICE_METATADA_FILE)
        {
        }

        /// <summary>
        /// <c>ctor</c> used to downloader library price metadata
        /// </summary>
        /// <param name="objDownloadInfo">Library that will be downloaded</param>
        /// <param name="bUseSharedConnection">If this is true the downloader will use the SAME connection for ALL parallel downloading</param>
        public PriceMetadataDownloader(ExtendedMetadataDownloadInfo objDownloadInfo, bool bUseSharedConnection) 
            : base(objDownloadInfo, CONST_S_LIBRARY_PRICE_METATADA_FILE, bUseSharedConnection)
        {
        }


    }
}
