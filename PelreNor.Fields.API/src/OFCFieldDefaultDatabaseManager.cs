/*
 * Holds the database connection and the OFCIFieldConfig shared by every field entity and list. One
 * of the InitializeDatabase overloads must run before any of them is used, because Database and
 * Config stay null until then.
 */
using PririNor.Database;

namespace PelreNor.Fields.API
{
    public class OFCFieldDefaultDatabaseManager
    {
        public static void InitializeDatabase(string sConnectionString, OFCIFieldConfig objDBConfig)
        {
            // With no database type given, SQL Server is assumed.
            InitializeDatabase(sConnectionString, GSDatabaseType.SQLServer, objDBConfig);
        }
        public static void InitializeDatabase(string sConnectionString, GSDatabaseType enumDatabaseType, OFCIFieldConfig objDBConfig)
        {
            InitializeDatabase(GSDatabaseFactory.GetInstance(enumDatabaseType, sConnectionString), objDBConfig);
        }
        /// <summary>
        /// Each call replaces both shared values for all later users.
        /// </summary>
        public static void InitializeDatabase(GSIDatabase objDatabase, OFCIFieldConfig objDBConfig)
        {
            _objConfig = objDBConfig;
            _objDatabase = objDatabase;
        }

        private static GSIDatabase _objDatabase;
        internal static GSIDatabase Database
        {
            get
            {
                return _objDatabase;
            }
        }
        private static OFCIFieldConfig _objConfig;
        internal static OFCIFieldConfig Config
        {
            get
            {
                return _objConfig;
            }
        }
    }
}
