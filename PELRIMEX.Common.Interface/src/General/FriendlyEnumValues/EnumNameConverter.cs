/*
 * Turns enum values into display text for WPF bindings by reading the DescriptionAttribute on the
 * enum member. EnumNameConverter handles a single value, FlagEnumNameConverter splits a combined
 * flags value and joins its members' descriptions, and neither converts back.
 * LocalizableDescriptionAttribute derives from DescriptionAttribute and treats its text as a key
 * into a resources class, replacing it with the localized string on first read, so both converters
 * show localized text through the same Description property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Data;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Reflection;

namespace PELRIMEX.Common.Interface.General.FriendlyEnumValues
{
    /// <summary>
    /// The converter can work either from enum or bits. 
    /// </summary>
    [ValueConversion(typeof(Object), typeof(String))]
    public class EnumNameConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return this.Convert(value);
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException("Cant convert back");
        }

        /// <summary>
        /// Null gives an empty string. Otherwise ToString is looked up as a field of the value's
        /// type, so a member declared as [Description("Dark red")] DarkRed yields "Dark red". With
        /// no matching field or no Description, including a combined flags value whose ToString is
        /// "A, B", the ToString text is returned.
        /// </summary>
        public string Convert(Object value)
        {
            string name = String.Empty;

            if (value != null)
            {
                //get string
                name = value.ToString();

                //get FieldInfo
                System.Reflection.FieldInfo fieldInfo = value.GetType().GetField(name);

                //get Friendly name attribute
                if (fieldInfo != null)
                {
                    DescriptionAttribute[] attrs = (DescriptionAttribute[])fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);

                    if ((attrs != null) && (attrs.Length > 0))
                        name = attrs[0].Description;
                }

            }

            return name;
        }
    }

    /// <summary>
    /// This flag enum concerns of bits value only
    /// </summary>
    [ValueConversion(typeof(Object), typeof(String))]
    public class FlagEnumNameConverter : IValueConverter
    {

        public Object Convert(Object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string name = string.Empty;

            if (value != null)
            {
                //the value is passed as a string array. Each string contains an enum name (but we make sure)
                string[] sBreakDown = value.ToString().Replace(" ", "").Split(',');

                // ToString of a flags value lists member names separated by ", ", so removing
                // spaces and splitting turns "Read, Write" into "Read" and "Write", each looked up
                // as a field of the enum type.
                foreach (string sSingleName in sBreakDown)
                {
                    //do the same we did in the code above
                    FieldInfo fieldInfo = value.GetType().GetField(sSingleName);

                    //get Friendly name attribute
                    if (fieldInfo != null)
                    {
                        DescriptionAttribute[] attrs = (DescriptionAttribute[])fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);

                        // Members without a Description add nothing, unlike EnumNameConverter's
                        // fallback; with descriptions "Can read" and "Can write" the text builds
                        // up as "Can read, Can write, ".
                        if ((attrs != null) && (attrs.Length > 0))
                            name += attrs[0].Description + ", "; //we use a comma separator (will be removed later)

                    }
                }

                // Dropping the last two characters removes the trailing ", ", giving "Can read,
                // Can write"; when no member had a description, the result stays empty.
                if (name.Length >= 2)
                    name = name.Remove(name.Length - 2);
            }

            return name;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException("Cant convert back");
        }
    }


    /// <summary>
    /// A custom attribute enabling localization.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = true)]
    public sealed class LocalizableDescriptionAttribute : DescriptionAttribute
    {
        /// <summary>
        /// The type of the resources class holding the localized texts.
        /// </summary>
        readonly Type _resourcesType;

        public LocalizableDescriptionAttribute(string description, Type resourcesType)
            : base(description)
        {
            this._resourcesType = resourcesType;
        }


        private bool _isLocalized;
        public override string Description
        {
            get
            {
                // On the first read, the resources class's static ResourceManager and Culture
                // properties, public or not, are fetched by reflection, and the stored description
                // is used as the resource key.
                if (!this._isLocalized)
                {
                    System.Resources.ResourceManager resourceManager = this._resourcesType.InvokeMember("ResourceManager", System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, null, new Object[] { }) as System.Resources.ResourceManager;
                    System.Globalization.CultureInfo cultureInfo = this._resourcesType.InvokeMember("Culture", System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, null, new Object[] { }) as System.Globalization.CultureInfo;

                    // The flag is set once both reflection calls succeed, so later reads return
                    // the stored text without another lookup and do not follow a later culture
                    // change.
                    this._isLocalized = true;

                    if (resourceManager != null)
                    {
                        this.DescriptionValue = resourceManager.GetString(this.DescriptionValue, cultureInfo);
                    }
                }
                return this.DescriptionValue;
            }
        }
    }
}
