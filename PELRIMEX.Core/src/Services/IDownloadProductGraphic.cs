using System;

using PELRIMEX.Core.Entities;

namespace PELRIMEX.Core.Services
{
    /// <summary>
    /// Fetches a product's graphic file into the local cache for ProductServices.GetGraphicFileFullPath.
    /// </summary>
    public interface IDownloadProductGraphic
    {
        bool DownloadFile(IGRAPHIC_ANCESTOR objGraphic, string sTargetFile);

        /// <summary>
        /// The error of the last failed download.
        /// </summary>
        Exception GetLastError();
    }
}
