/*
 * One-way WPF converter that returns the DescriptionAttribute text of the enum member matching the
 * value, or the empty string. LocalizableDescriptionAttribute derives from DescriptionAttribute,
 * so its localized text is returned as well.
 */
using System;
using System.Windows.Data;
using System.ComponentModel;
using System.Reflection;

namespace ZenleRix.Interface.General.FriendlyEnumValues
{
    [ValueConversion(typeof(object), typeof(string))]
    public class EnumNameConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            string description = string.Empty;
            if (value != null)
            {
                FieldInfo field = value.GetType().GetField(value.ToString());
                if (field != null)
                {
                    object[] attribs =
                        field.GetCustomAttributes(typeof(DescriptionAttribute), false);
                    // Only the first attribute is used. A member without one, a null value or an
                    // unnamed value returns "", with no fallback to the member name.
                    if (attribs != null && attribs.Length > 0)
                    {
                        description = ((DescriptionAttribute)attribs[0]).Description;
                    }
                }
            }
            return description;
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            // Conversion is one-way; any binding that writes back gets this exception.
            throw new Exception("Cant convert back");
        }

        #endregion
    }
}
