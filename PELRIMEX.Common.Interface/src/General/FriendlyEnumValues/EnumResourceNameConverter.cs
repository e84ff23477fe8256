/*
 * Turns an enum value into display text for WPF bindings. It finds the enum member whose name
 * matches the value and prefers the Description of a LocalizableDescriptionAttribute on that
 * member, falling back to the member name.
 */
using System;
using System.Windows.Data;
using System.Reflection;

namespace PELRIMEX.Common.Interface.General.FriendlyEnumValues
{
    
    [ValueConversion(typeof(object), typeof(string))]
    public class EnumResourceNameConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                // The lookup is by name, so a value whose ToString is not a single field name
                // gives a null field and ends in the empty string. A combined flags value such as
                // "A, B" or an undefined number such as "5" are examples.
                FieldInfo field = value.GetType().GetField(value.ToString());
                if (field != null)
                {
                    LocalizableDescriptionAttribute[] attribs =
                        (LocalizableDescriptionAttribute[])field.GetCustomAttributes(typeof(LocalizableDescriptionAttribute), false);
                    // Only the first attribute is read. A member with no attribute, or with an
                    // empty description, returns its own name, so a member Copper gives "Copper".
                    if (attribs.Length <= 0 || string.IsNullOrEmpty(attribs[0].Description))
                    {
                        return value.ToString();
                    }
                    else
                    {
                        return attribs[0].Description;
                    }
                }
            }

            // A null value and a value with no matching field both end here.
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            throw new Exception("Cant convert back");
        }

        #endregion
    }
}
