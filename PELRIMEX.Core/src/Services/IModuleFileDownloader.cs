using PELRIMEX.Core.Entities;

namespace PELRIMEX.Core.Services
{
    /// <summary>
    /// Fetches an author's module file for one platform for AuthorServices.
    /// </summary>
    public interface IModuleFileDownloader
    {
        bool DownloadModuleFile(ILOCATION objTargetLocation, string sAuthorNumber, string sMajorMinorBase, int iPlatformID, string sTargetModuleFullFilePath);
    }
}
