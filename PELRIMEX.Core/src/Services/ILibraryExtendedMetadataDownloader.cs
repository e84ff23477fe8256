using PELRIMEX.Core.Entities;

namespace PELRIMEX.Core.Services
{
    /// <summary>
    /// Fetches one of a library's extended metadata packages into a location.
    /// </summary>
    public interface ILibraryExtendedMetadataDownloader
    {
        bool DownloadExtendedMetadata(ILOCATION objTargetLocation, string sAuthorNumber, string sLibraryNumber, string sTargetPath);
    }
}
