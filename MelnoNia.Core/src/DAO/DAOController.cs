/*
 * Holds one process-wide data-access manager that entities, lists and login code reach through
 * DefaultManager. An Initialize overload must run before that, since DefaultManager returns null
 * until then, and each later call replaces the manager for all callers.
 */
using PririNor.Database;

namespace MelnoNia.Core.DAO
{
    internal static class DAOController
    {
        private static IDAOManager _objManagerInstance;
        
        public static void Initialize(string sConnectionString)
        {
            _objManagerInstance = new OFCDefaultDAOManager(sConnectionString);
        }
        
        public static void Initialize(string sConnectionString, bool bMultiConnection)
        {
            _objManagerInstance = new OFCDefaultDAOManager(sConnectionString, bMultiConnection);
        }
        
        public static void Initialize(GSIDatabase objDatabase)
        {
            _objManagerInstance = new OFCDefaultDAOManager(objDatabase);
        }
        
        /// <summary>
        /// Uses the given manager as is, so a caller can supply its own IDAOManager.
        /// </summary>
        public static void Initialize(IDAOManager objDAOManager)
        {
            _objManagerInstance = objDAOManager;
        }
        
        internal static IDAOManager DefaultManager
        {
            get { return _objManagerInstance; }
        }
    }
}
