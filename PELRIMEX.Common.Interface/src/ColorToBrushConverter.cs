using System;
using System.Windows.Data;
using System.Windows.Media;

namespace PELRIMEX.Common.Interface
{
    /// <summary>
    /// Convert System.Drawing.Color to System.Windows.Media.Brush
    /// </summary>
    public class ColorToBrushConverter : System.Windows.Data.IValueConverter
    {
        //Take the object / color from the source binding (wpf) and convert it to a media brush
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The unboxing cast throws if the bound value is not a System.Drawing.Color, including
            // null.
            var brushColor = (System.Drawing.Color) value;
            var mediaColor = System.Windows.Media.Color.FromArgb(brushColor.A, brushColor.R, brushColor.G, brushColor.B);
            return new SolidColorBrush(mediaColor);
        }

        //This is for 2 way binding (unlikely in most cases)
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Works only for a SolidColorBrush; any other brush type makes the cast throw.
            var brushColor = (SolidColorBrush)value;
            System.Drawing.Color mediaColor =
                System.Drawing.Color.FromArgb(brushColor.Color.A, brushColor.Color.R, brushColor.Color.G, brushColor.Color.B);
            return mediaColor;
        }
    }
}
