/*
 * A description attribute whose constructor string is a resource key rather than display text. On
 * the first read of Description, it reads the static ResourceManager and Culture properties of the
 * given resources type by reflection and swaps the key for the looked-up string. Later reads
 * return that cached result.
 */
using System;
using System.Resources;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace ZenleRix.Interface.General.FriendlyEnumValues
{
    [AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = true)]
    public sealed class LocalizableDescriptionAttribute : DescriptionAttribute
    {
        /// <summary>
        /// This type must expose static ResourceManager and Culture properties, either public or
        /// not. InvokeMember throws if either is missing.
        /// </summary>
        readonly Type _resourcesType;
        bool _isLocalized;


        public LocalizableDescriptionAttribute(string description, Type resourcesType)
            : base(description)
        {
            this._resourcesType = resourcesType;
        }

        public override string Description
        {
            get
            {
                if (!_isLocalized)
                {
                    ResourceManager resMgr = _resourcesType.InvokeMember(
                                "ResourceManager"
                                , BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty
                                , null, null, new object[] { }) as ResourceManager;

                    CultureInfo resCulture = _resourcesType.InvokeMember(
                                    "Culture"
                                    , BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty
                                    , null, null, new object[] { }) as CultureInfo;

                    // The flag is set before the lookup, so the lookup runs at most once per
                    // attribute instance, even if it finds nothing. A later change of culture is
                    // not picked up.
                    _isLocalized = true;

                    if (resMgr != null)
                    {
                        // A null resCulture makes GetString use the current UI culture. A key
                        // missing from the resources makes Description null.
                        DescriptionValue = resMgr.GetString(DescriptionValue, resCulture);
                    }
                }

                return DescriptionValue;
            }
        }
    }
}
