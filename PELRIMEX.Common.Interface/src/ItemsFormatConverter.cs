using System;
using System.Windows.Data;
using PELRIMEX.Common.Interface.Properties;

namespace PELRIMEX.Common.Interface
{
    /// <summary>
    /// Convert integer number to a string format
    /// </summary>
    public class ItemsFormatConverter : System.Windows.Data.IValueConverter
    {
        private string _sNoItemsText = Resources.ItemsFormatConverter_NoItemsText;
        private string _sOneItemText = Resources.ItemsFormatConverter_OneItemText;
        private string _sManyItemTextFormat = Resources.ItemsFormatConverter_ManyItemsTextFormat;

        /// <summary>
        /// Text to return when there is no item
        /// </summary>
        public string NoItemsText
        {
            get { return _sNoItemsText; }
            set { _sNoItemsText = value; }
        }

        /// <summary>
        /// Text to return when there is one item
        /// </summary>
        public string OneItemText
        {
            get { return _sOneItemText; }
            set { _sOneItemText = value; }
        }

        /// <summary>
        /// Text format when there more than one item. Value must be {0}.
        /// </summary>
        public string ManyItemTextFormat
        {
            get { return _sManyItemTextFormat; }
            set { _sManyItemTextFormat = value; }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Going through ToString accepts any value that prints as an integer. Text that is not
            // numeric throws FormatException.
            int iCount = int.Parse(value.ToString());
            // Counts other than 0 and 1, including negatives, use the many-items format.
            switch (iCount)
            {
                case 0:
                    return _sNoItemsText;
                case 1:
                    return _sOneItemText;
                default:
                    // The format receives the count as argument {0}. For example, "{0} items" with
                    // 7 gives "7 items".
                    return String.Format(_sManyItemTextFormat, iCount);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
