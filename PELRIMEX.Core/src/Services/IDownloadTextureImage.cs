using PELRIMEX.Core.Entities;

namespace PELRIMEX.Core.Services
{
    /// <summary>
    /// Fetches a texture's image for TextureServices.GetTextureImagePath.
    /// </summary>
    public interface IDownloadTextureImage
    {
        bool DownloadFile(IImageData objImage, string sTargetFile);
    }
}
