using System;
using PririNor.Database;
using PelreNor.Basics.Entities;
using PelreNor.WebLogging.Entities;

namespace PelreNor.WebLogging.Services
{
    public static class WebSessionServices
    {
        private const string CONST_S_COMMAND_UPDATE_OWNER = "OFCSP_WEB_SESSION_UPDATE_OWNER";

        /// <summary>
        /// Makes the session key's owner the owner of the web session (stored on first use) and
        /// returns the session as stored.
        /// </summary>
        public static WebSession UpdateOwner(string sCode, string sServiceKey, OFCSessionKey objOwner)
        {
            GSIDatabaseCommand objCommand = WebLoggingServices.Database.GetCommand();
            objCommand.StartCommand(CONST_S_COMMAND_UPDATE_OWNER);
            objCommand.AddParameter("sCD_SESSION", sCode);
            objCommand.AddParameter("sCD_SERVICE_KEY", sServiceKey);
            objCommand.AddParameter("iID_USER_OWNER", objOwner.GetIDOwner());
            objCommand.AddParameter("dtCHANGED", DateTime.Now);
            try
            {
                objCommand.Open();
                // The result of Read is not checked. With no row, both fields read as null and
                // AsInteger turns them into 0.
                objCommand.Read();
                // The owner comes from the returned row, not from objOwner, so the caller sees
                // whichever owner the procedure kept.
                return new WebSession(objCommand.FieldByName("ID").AsInteger, sCode, sServiceKey, objCommand.FieldByName("ID_USER_OWNER").AsInteger);
            }
            finally
            {
                objCommand.Close();
            }
        }
    }
}
