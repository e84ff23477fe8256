/*
 * Builds the default data-access manager around one database. The string-based constructors get a
 * SQL Server database from GSDatabaseFactory, and every constructor ends in Initialize. Initialize
 * shares that database with the basic and user DAO objects and registers it with the field
 * database manager. The three read-only properties expose the results.
 */
using PririNor.Database;
using PelreNor.Fields.API;


namespace MelnoNia.Core.DAO
{
    internal class OFCDefaultDAOManager : IDAOManager
    {
        private GSIDatabase _objDatabase;

        private OFCNetBasicDAOImpl _objBasicDAO;
        private OFCNetUserDAOImpl _objUserDAO;
        
        internal OFCDefaultDAOManager(string sConnectionString)
        {
            Initialize(GSDatabaseFactory.GetInstance(GSDatabaseType.SQLServer, sConnectionString));
        }

        internal OFCDefaultDAOManager(string sConnectionString, bool bMultiConnection)
        {
            Initialize(GSDatabaseFactory.GetInstance(GSDatabaseType.SQLServer, sConnectionString, bMultiConnection));
        }

        internal OFCDefaultDAOManager(GSIDatabase objSQLServerDatabase)
        {
            Initialize(objSQLServerDatabase);
        }

        private void Initialize(GSIDatabase objSQLServerDatabase)
        {
            _objDatabase = objSQLServerDatabase;
            _objBasicDAO = new OFCNetBasicDAOImpl(objSQLServerDatabase);
            _objUserDAO = new OFCNetUserDAOImpl(objSQLServerDatabase);
            // Runs on every construction, so creating another manager repeats this registration
            // with that manager's database.
            OFCFieldDefaultDatabaseManager.InitializeDatabase(_objDatabase, new PelreNorUserFieldsConfig());
        }
        #region IDAOManager Members

        public OFCINetBasicDAO BasicDAO
        {
            get { return _objBasicDAO; }
        }

        public OFCINetUserDAO UserDAO
        {
            get { return _objUserDAO; }
        }

        public GSIDatabase Database
        {
            get { return _objDatabase; }
        }

        #endregion
    }
}
