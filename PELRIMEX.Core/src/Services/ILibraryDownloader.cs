using PELRIMEX.Core.Entities;

namespace PELRIMEX.Core.Services
{
    /// <summary>
    /// Fetches a library's metadata into a location for LibraryServices.DownloadLibrary.
    /// </summary>
    public interface ILibraryDownloader
    {
        bool DownloadLibraryMetadata(ILOCATION objTargetLocation, string sAuthorNumber, string sLibraryNumber, string sTargetLibraryMetadataPath);
    }
}
