using PELRIMEX.Core.Entities;

namespace PELRIMEX.Core.Services
{
    /// <summary>
    /// Fetches a product graphic's preview image for ProductServices.GetGraphicThumbFullPath.
    /// </summary>
    public interface IDownloadProductThumb
    {
        bool DownloadFile(IPRODUCT_GRAPHIC objGraphic, string sTargetFile);
    }
}
