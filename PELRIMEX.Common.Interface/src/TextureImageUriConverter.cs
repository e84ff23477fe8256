using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Core.DAO.XmlDAO;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Services;

namespace PELRIMEX.Common.Interface
{
    /// <summary>
    /// Convert texture source into image. Provide caching function to improve for image already processed
    /// </summary>
    public class TextureImageUriConverter : IValueConverter
    {
        /// <summary>
        /// This cache is static, so every converter instance shares it, including subclasses. It is
        /// created with the argument 200.
        /// </summary>
        private static CacheManager<string, BitmapImage> _cacheImageByNumber =
            new CacheManager<string, BitmapImage>(200);

        private int _iTargetWidth;
        private int _iTargetHeight;

        /// <summary>
        /// Height of the image
        /// </summary>
        public int TargetHeight
        {
            get { return _iTargetHeight; }
            set { _iTargetHeight = value; }
        }

        /// <summary>
        /// With of the image
        /// </summary>
        public int TargetWidth
        {
            get { return _iTargetWidth; }
            set { _iTargetWidth = value; }
        }

        /// <summary>
        /// Image cache
        /// </summary>
        public CacheManager<string, BitmapImage> CacheImageByNumber
        {
            get { return _cacheImageByNumber; }
        }

        /// <summary>
        /// Convert a texture to a bitmap image
        /// </summary>
        public virtual object Convert(object objValue, Type targetType, object objParameter, System.Globalization.CultureInfo culture)
        {
            var objTexture = objValue as ITEXTURE;
            return GetRelativePath(objTexture);
        }

        /// <summary>
        /// Return the image of the texture, from the cache when already loaded
        /// </summary>
        protected BitmapImage GetRelativePath(ITEXTURE objTexture)
        {
            if (objTexture == null) return null;

            // The cache is keyed by texture Number only. TargetWidth and TargetHeight are not part
            // of the key, so the first image loaded for a number is reused at every size.
            if (CacheImageByNumber.Contains(objTexture.Number))
            {
                return CacheImageByNumber.GetItem(objTexture.Number);
            }
            return DoGetRelativePath(objTexture);
        }

        private BitmapImage DoGetRelativePath(ITEXTURE objTexture)
        {
            string sFilename = string.Empty;
            try
            {
                // A null Author, Image or path throws here and is handled by the catch below,
                // which falls back to the web URL, or gives no image without an Author.
                sFilename = System.IO.Path.Combine(ServiceManager.GetCurrentLocationAuthorTexturesGraphicsPath(objTexture.Author), objTexture.Image.FileName);

                // A file missing from local storage also falls back to the web URL, built with the
                // target size.
                if (!System.IO.File.Exists(sFilename))
                {
                    sFilename = ServiceWeb.GetTextureUrl(objTexture.Author.Number, objTexture.Number, string.Empty, string.Empty, TargetWidth, TargetHeight);
                }
            }
            catch (NullReferenceException)
            {
                if (objTexture.Author == null) return null;
                sFilename = ServiceWeb.GetTextureUrl(objTexture.Author.Number, objTexture.Number, string.Empty, string.Empty, TargetWidth, TargetHeight);
            }
            
            var objBitmapImage = new BitmapImage();
            objBitmapImage.BeginInit();
            // UriKind.Absolute requires both the combined local path and the web URL to be
            // absolute.
            objBitmapImage.UriSource = new Uri(sFilename, UriKind.Absolute);
            objBitmapImage.CacheOption = BitmapCacheOption.Default;
            // IgnoreImageCache bypasses the WPF image cache for this URI, so this class's own
            // cache is what avoids reloading.
            objBitmapImage.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
            // load on needed
            objBitmapImage.EndInit();
            // Update stores the image even on a miss, so the next call for this number returns the
            // same instance.
            CacheImageByNumber.Update(objTexture.Number, objBitmapImage);
            return objBitmapImage;
        }

        /// <summary>
        /// Converting back is not implemented
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
