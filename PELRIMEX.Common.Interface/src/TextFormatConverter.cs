/*
 * Turns bound values into their ToString text for WPF bindings, one way only.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace PELRIMEX.Common.Interface
{
    public class TextFormatConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            // Ignores targetType, parameter and culture. A null value yields null.
            return value == null ? null : value.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            // Bindings that write back to their source, such as TwoWay ones, get
            // NotSupportedException here, so this converter suits display-only bindings.
            throw new NotSupportedException();
        }
    }
}
