/*
 * Lets a WPF binding show whether an enum value equals the binding parameter, or, for a flags
 * enum, holds all of its bits, and writes the parameter back when the target turns true.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace PELRIMEX.Common.Interface
{
    /// <summary>
    /// Convert Enum (in value) to Boolean
    /// </summary>
    public class EnumToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value.Equals(parameter))
                {
                    return true;
                }
                if (parameter.GetType().GetCustomAttributes(typeof(FlagsAttribute), false).Length == 0)
                {
                    return false;
                }
                int iValue = System.Convert.ToInt32(value);
                int iParameter = System.Convert.ToInt32(parameter);
                // Every parameter bit must be set: value 5 with parameter 4 is true, with
                // parameter 6 it is false.
                if ((iValue & iParameter) == iParameter)
                {
                    return true;
                }
                return false;
            }
            catch (InvalidCastException)
            {
                return false;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!value.Equals(true))
            {
                // False or any other input leaves the bound source unchanged.
                return Binding.DoNothing;
            }
            return parameter;
        }
    }
}
