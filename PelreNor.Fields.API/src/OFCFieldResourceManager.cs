/*
 * Turns a name key into localized text. Each public method picks a key format from the
 * configuration, fills the name key into it with string.Format, and looks up the result for the
 * given culture through OFCGeneralResourceManager.
 */
using PelreNor.Basics.Entities;

namespace PelreNor.Fields.API
{
    internal class OFCFieldResourceManager
    {
        public static string GetFieldResourceValue(string sKey, string sCulture, OFCIFieldConfig objConfig)
        {
            return GetFieldResourceValue(sKey, objConfig.ValueFieldNameKeyFormat, sCulture);
        }

        public static string GetFieldGroupResourceValue(string sKey, string sCulture, OFCIFieldConfig objConfig)
        {
            return GetFieldResourceValue(sKey, objConfig.ValueFieldGroupNameKeyFormat, sCulture);
        }

        public static string GetFieldOptionResourceValue(string sKey, string sCulture, OFCIFieldConfig objConfig)
        {
            return GetFieldResourceValue(sKey, objConfig.ValueFieldOptionNameKeyFormat, sCulture);
        }
        
        private static string GetFieldResourceValue(string sKey, string sKeyFormat, string sCulture)
        {
            return OFCGeneralResourceManager.GetResourceValue(GetKeyFormatted(sKeyFormat, sKey), sCulture);
        }
        /// <summary>
        /// Example: format "Field_{0}" with key "Age" gives "Field_Age". A format that refers to an
        /// index above {0} throws FormatException.
        /// </summary>
        private static string GetKeyFormatted(string sKeyFormat, string sKey)
        {
            return string.Format(sKeyFormat, sKey);
        }
    }
}
