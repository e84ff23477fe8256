namespace PELRIMEX.Core.Services
{
    /// <summary>
    /// Fetches a library's price package for PricingServices.DownloadPricingMetadata.
    /// </summary>
    public interface ILibraryPriceMetadataDownloader : ILibraryExtendedMetadataDownloader
    {
    }
}
