/*
 * Pairs a session key string with the warehouse user it belongs to; both are set once here and
 * exposed only through read-only properties.
 */
namespace PELRIMEX.Warehouse.Client
{
    public class LoginSession
    {
        private string _sKey;
        private PELRIMEX.Warehouse.Core.WarehouseUser _objUser;

        /// <summary>
        /// Neither argument is checked, so nulls are stored and returned unchanged.
        /// </summary>
        public LoginSession(string sKey, PELRIMEX.Warehouse.Core.WarehouseUser objUser)
        {
            _sKey = sKey;
            _objUser = objUser;
        }

        public string Key
        {
            get { return _sKey; }
        }

        public PELRIMEX.Warehouse.Core.WarehouseUser User
        {
            get { return _objUser; }
        }
    }
}
