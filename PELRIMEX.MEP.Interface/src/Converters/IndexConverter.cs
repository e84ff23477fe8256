/*
 * Supplies one-based row numbers for ListView items as strings in a WPF multi-binding. Converting
 * back returns null.
 */
#region namespaces
using System;
using System.Windows.Controls;
using System.Windows.Data;
#endregion

namespace PELRIMEX.MEP.Interface.Converters
{
    public class IndexConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // values[0] is the item and values[1] its ListView. An item at index 2 gives "3", and
            // an item not in Items gives "0" because IndexOf returns -1.
            return ((values[1] as ListView).Items.IndexOf(values[0]) + 1).ToString();
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
