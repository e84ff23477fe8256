/*
 * Reads the session timeout by running a stored command and taking one integer field from its
 * first row.
 */
using PririNor.Database;

namespace MelnoNia.Core.DAO
{
    internal class OFCNetUserDAOImpl : OFCINetUserDAO
    {
        private const string CONST_S_COMMAND_GET_SESSION_TIMEOUT = "OFCSP_USER_LOG_GET_TIMEOUT";
        private const string CONST_S_FIELD_TIMOUT_VALUE = "NB_SESSION_TIMEOUT";

        protected GSIDatabase _objDatabase;
        
        internal OFCNetUserDAOImpl(GSIDatabase objDatabase)
        {
            _objDatabase = objDatabase;
        }

        #region OFCINetUserDAO Members
        public int GetSessionTimeout()
        {
            GSIDatabaseCommand objCommand = _objDatabase.GetCommand();
            objCommand.StartCommand(CONST_S_COMMAND_GET_SESSION_TIMEOUT);
            try
            {
                objCommand.Open();
                // Only the first row is read, and Close in finally runs even when Open, Read or
                // the field lookup throws. OFCNETBasicSession compares the result with elapsed
                // seconds.
                objCommand.Read();
                return objCommand.FieldByName(CONST_S_FIELD_TIMOUT_VALUE).AsInteger;
            }
            finally
            {
                objCommand.Close();
            }
        }

        #endregion
    }
}
