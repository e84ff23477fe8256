/*
 * Static entry point for settings. One shared DAO, set by either InitializeDatabase overload,
 * serves every GetResourceValue and SetResourceValue call, and a later initialization replaces it.
 */
using PririNor.Database;


namespace PelreNor.Basics.SettingsManager
{
    public class OFCSettingsManager
    {
        //=====================
        //  ATTRIBUTES
        //=====================

        private static OFCISettingsManagerDAO _objSettingsDAO;


        //=====================
        //  METHODS
        //=====================

        public static void InitializeDatabase(GSIDatabase objDatabase)
        {
            // Wraps the database in the default DAO, which uses the built-in procedure names.
            _objSettingsDAO = new OFCDefaultSettingsManagerDAO(objDatabase);
        }

        public static void InitializeDatabase(OFCISettingsManagerDAO objSettingsDAO)
        {
            _objSettingsDAO = objSettingsDAO;
        }

        public static string GetResourceValue(string sKey)
        {
            // Until an InitializeDatabase overload has run, the field is null and this call throws
            // NullReferenceException.
            return(_objSettingsDAO.GetValue(sKey));
        }

        public static void SetResourceValue(string sKey, string sValue)
        {
            _objSettingsDAO.SetValue(sKey, sValue);
        }
    }
}
