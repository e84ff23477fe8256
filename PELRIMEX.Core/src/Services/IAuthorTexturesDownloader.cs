using PELRIMEX.Core.Entities;

namespace PELRIMEX.Core.Services
{
    /// <summary>
    /// Fetches an author's textures metadata into a location for TextureServices.DownloadTexturesMetadata.
    /// </summary>
    public interface IAuthorTexturesDownloader
    {
        bool DownloadAuthorTexturesMetadata(ILOCATION objTargetLocation, string sAuthorNumber, string sTargetAuthorTexturesMetadataPath);
    }
}
