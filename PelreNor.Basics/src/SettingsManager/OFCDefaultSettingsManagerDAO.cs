/*
 * Reads and writes string settings by key through two stored procedures on a GSIDatabase. The
 * nested configuration class holds the names of the procedures, parameters and result field. Its
 * default constructor fills these with built-in names, and the other constructor takes custom
 * ones; the DAO only reads them through getters. GetValue and SetValue each get a fresh command,
 * start it with a procedure name and add parameters, then open, read and close it. Any failure
 * inside that sequence becomes OFCDatabaseConnectionErrorException.
 */
using PririNor.Database;
using PelreNor.Exception;

namespace PelreNor.Basics.SettingsManager
{
    public class OFCDefaultSettingsManagerDAO : OFCISettingsManagerDAO
    {
        //===============================
        //  ATTRIBUTES
        //===============================

        private GSIDatabase _objCurrentDatabase;
        /// <summary>
        /// Supplies the procedure, parameter and field names for both methods; it is set once in a
        /// constructor and never replaced.
        /// </summary>
        private OFCDefaultSettingsManagerDAOConfiguration _objConfifuration;


        //===============================
        //  CONSTRUCTOR
        //===============================

        public OFCDefaultSettingsManagerDAO(GSIDatabase objDatabase)
        {
            _objCurrentDatabase = objDatabase;
            // The one-argument form uses the built-in names of the default configuration.
            _objConfifuration = new OFCDefaultSettingsManagerDAOConfiguration();
        }

        public OFCDefaultSettingsManagerDAO(GSIDatabase objDatabase, OFCDefaultSettingsManagerDAOConfiguration objConfiguration)
        {
            _objCurrentDatabase = objDatabase;
            _objConfifuration = objConfiguration;
        }


        //================================
        //  METHODS
        //================================
        public class OFCDefaultSettingsManagerDAOConfiguration
        {
            //========================
            //  ATTRIBUTES
            //========================

            private static string CONST_S_PROC_GET_SETTING_BY_KEY = "OFCSP_SETTING_GET_BY_KEY";
            private static string CONST_S_PROC_SET_SETTING_BY_KEY_AND_VALUE = "OFCSP_SETTING_SET_BY_KEY_AND_VALUE";

            /// <summary>
            /// The key parameter goes to both procedures; the value parameter goes only to the set
            /// procedure.
            /// </summary>
            private static string CONST_S_PARAM_KEY = "sNM_SETTING_KEY";
            private static string CONST_S_PARAM_VALUE = "sVL_SETTING";

            /// <summary>
            /// Name of the column that GetValue reads from the first returned row.
            /// </summary>
            private static string CONST_S_FIELD_VALUE = "VL_SETTING";

            private string _sProcGetSettingByKey;
            private string _sProcSetSettingByKeyValue;
            private string _sParamKey;
            private string _sParamValue;
            private string _sFieldValue;

            public OFCDefaultSettingsManagerDAOConfiguration()
            {
                _sProcGetSettingByKey = CONST_S_PROC_GET_SETTING_BY_KEY;
                _sProcSetSettingByKeyValue = CONST_S_PROC_SET_SETTING_BY_KEY_AND_VALUE;
                _sParamKey = CONST_S_PARAM_KEY;
                _sParamValue = CONST_S_PARAM_VALUE;
                _sFieldValue = CONST_S_FIELD_VALUE;
            }

            /// <summary>
            /// Lets the DAO work against other procedure or column names; no argument is checked
            /// here.
            /// </summary>
            public OFCDefaultSettingsManagerDAOConfiguration(string sProcGetSettingByKey, string sProcSetSettingByKeyValue, string sParamKey, string sParamValue, string sFieldValue)
            {
                _sProcGetSettingByKey = sProcGetSettingByKey;
                _sProcSetSettingByKeyValue = sProcSetSettingByKeyValue;
                _sParamKey = sParamKey;
                _sParamValue = sParamValue;
                _sFieldValue = sFieldValue;
            }

            //============================
            //  PROPERTIES
            //============================

            public string ProcGetSettingByKey
            {
                get
                {
                    return (_sProcGetSettingByKey);
                }
            }

            public string ProcSetSettingByKeyValue
            {
                get
                {
                    return (_sProcSetSettingByKeyValue);
                }
            }

            public string ParamKey
            {
                get
                {
                    return (_sParamKey);
                }
            }

            public string ParamValue
            {
                get
                {
                    return (_sParamValue);
                }
            }
            public string FieldValue
            {
                get
                {
                    return (_sFieldValue);
                }
            }
        }

        public string GetValue(string sKey)
        {

            GSIDatabaseCommand objCommand = _objCurrentDatabase.GetCommand();
            // The key parameter is added after StartCommand and before Open, so it is sent with
            // the call.
            objCommand.StartCommand(_objConfifuration.ProcGetSettingByKey);
            objCommand.AddParameter(_objConfifuration.ParamKey, sKey);
            try
            {
                objCommand.Open();
                // Only the first row is read. If the procedure returns no row, control leaves the
                // try block and reaches the not-found throw below.
                if (objCommand.Read())
                {
                    return(objCommand.FieldByName(_objConfifuration.FieldValue).AsString);
                }
            }
            catch
            {
                // Any exception from Open, Read or FieldByName, including a missing column, is
                // reported as a connection error.
                throw new OFCDatabaseConnectionErrorException();
            }
            finally
            {
                // Runs on every path, including the early return, so the command is closed before
                // the value or the exception leaves.
                objCommand.Close();
            }
            // Reached only when Read found no row for the key.
            throw new OFCItemDoesNotExistsException();
        }

        public void SetValue(string sKey, string sValue)
        {
            GSIDatabaseCommand objCommand = _objCurrentDatabase.GetCommand();
            objCommand.StartCommand(_objConfifuration.ProcSetSettingByKeyValue);
            objCommand.AddParameter(_objConfifuration.ParamKey, sKey);
            objCommand.AddParameter(_objConfifuration.ParamValue, sValue);
            try
            {
                objCommand.Open();
                // Read executes the set procedure; its boolean result is not used.
                objCommand.Read();
            }
            catch
            {
                throw new OFCDatabaseConnectionErrorException();
            }
            finally
            {
                objCommand.Close();
            }
        }
    }
}
