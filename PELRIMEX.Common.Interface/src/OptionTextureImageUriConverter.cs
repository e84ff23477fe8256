using System;
using PELRIMEX.Core.Entities;

namespace PELRIMEX.Common.Interface
{
    /// <summary>
    /// Convert texture source into image. Provide caching function to improve for image already processed
    /// </summary>
    public class OptionTextureImageUriConverter : TextureImageUriConverter
    {
        /// <summary>
        /// Convert an option with a texture to a bitmap image
        /// </summary>
        public override object Convert(object objValue, Type targetType, object objParameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // A null option or a null TextureLayers throws inside the try and gives an empty
                // string.
                var objOption = objValue as IOPTION;
                if (objOption.MainTexture != null)
                {
                    // The main texture takes precedence. Otherwise the first layer with a texture
                    // is used.
                    return GetRelativePath(objOption.MainTexture);
                }

                foreach (var objLayer in objOption.TextureLayers)
                {
                    if (objLayer.Texture != null)
                    {
                        return GetRelativePath(objLayer.Texture);
                    }
                }
                // With no texture, the result is an empty string rather than an image.
                return string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }
    }
}
