/*
 * Shows the image in grey while it is disabled. The static constructor attaches a change callback
 * to IsEnabled for this type. On disabling, the callback replaces Source with a greyscale
 * conversion of a bitmap reloaded from the source's URI, and masks it with that colour bitmap. On
 * enabling, it restores the bitmap the conversion wraps and removes the mask.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace PELRIMEX.Common.Interface
{
    /// <summary>
    /// Simple extension to the Image class in order automatically apply a greyscale ant opacity mask when disabled.
    /// </summary>
    public class AutoGreyableImage : Image
    {
        static AutoGreyableImage()
        {
            IsEnabledProperty.OverrideMetadata(typeof(AutoGreyableImage), new FrameworkPropertyMetadata(true, OnAutoGreyScaleImageIsEnabledPropertyChanged));
        }

        private static void OnAutoGreyScaleImageIsEnabledPropertyChanged(DependencyObject source,
                                                                         DependencyPropertyChangedEventArgs args)
        {
            AutoGreyableImage AutoGreyableImage = source as AutoGreyableImage;
            bool bIsEnabled = System.Convert.ToBoolean(args.NewValue);

            if (AutoGreyableImage != null)
            {
                if (!bIsEnabled)
                {
                    if (AutoGreyableImage.Source == null)
                        return;
                    // The same reloaded bitmap feeds both the grey conversion and the opacity
                    // mask. Gray32Float carries no alpha channel, so the mask keeps transparent
                    // areas of the picture transparent.
                    BitmapImage objOriginalBitmap = new BitmapImage(new System.Uri(AutoGreyableImage.Source.ToString()));
                    //Apply a greyscale
                    AutoGreyableImage.Source = new FormatConvertedBitmap(
                        objOriginalBitmap,
                        PixelFormats.Gray32Float,
                        null,
                        0
                        );

                    //Use the original image as opacity mask
                    AutoGreyableImage.OpacityMask = new ImageBrush(objOriginalBitmap);
                }
                else
                {
                    // Only a FormatConvertedBitmap is unwrapped back to its inner bitmap; any
                    // other Source is left as it is.
                    FormatConvertedBitmap objConvertedBitmap = AutoGreyableImage.Source as FormatConvertedBitmap;
                    if (objConvertedBitmap != null)
                        AutoGreyableImage.Source = objConvertedBitmap.Source;
                    AutoGreyableImage.OpacityMask = null;
                }
            }
        }
    }
}
