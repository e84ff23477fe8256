using System;
using System.Windows;
using System.Windows.Data;

namespace PELRIMEX.Common.Interface
{
    /// <summary>
    /// Convert value with number (value * c_IndentSize) to a thickness of margin
    /// </summary>
    public class LevelToIndentConverter : IValueConverter
    {
        /// <summary>
        /// Specify the value of horizontal left indentation for each value
        /// </summary>
        private const double c_IndentSize = 19.0;

        public object Convert(object o, Type type, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed int. For example, level 2 gives a left margin of 38.
            return new Thickness((int)o * c_IndentSize, 0, 0, 0);
        }

        public object ConvertBack(object o, Type type, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
