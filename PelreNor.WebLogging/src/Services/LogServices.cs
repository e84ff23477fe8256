using System;
using PririNor.Database;
using PelreNor.WebLogging.Entities;

namespace PelreNor.WebLogging.Services
{
    public static class LogServices
    {
        private const string CONST_S_COMMAND_LOG_INSERT = "OFCSP_WEB_SESSION_LOG_INSERT";
        private const string CONST_S_COMMAND_LAST_LOG_DATE = "OFCSP_WEB_SESSION_LOG_LAST_DATE";
        private const string CONST_S_FIELD_LOG_DATE = "DT_LOG";

        /// <summary>
        /// Logs an event of the session's owner, with the request it came in.
        /// </summary>
        public static void LogWebSessionRequest(WebSession objSession, string sEventName, string sDetails, WebRequest objRequest)
        {
            GSIDatabaseCommand objCommand = WebLoggingServices.Database.GetCommand();
            // A name with no spaces makes StartCommand treat it as a stored procedure.
            objCommand.StartCommand(CONST_S_COMMAND_LOG_INSERT);
            objCommand.AddParameter("iID_WEB_SESSION", objSession.ID);
            objCommand.AddParameter("iID_USER", objSession.OwnerID);
            objCommand.AddParameter("sNM_EVENT", sEventName);
            objCommand.AddParameter("sDS_DETAILS", sDetails);
            objCommand.AddParameter("sDS_HOST_ADDRESS", objRequest.HostAddress);
            objCommand.AddParameter("sDS_URL", objRequest.Url);
            objCommand.AddParameter("sDS_USER_AGENT", objRequest.UserAgent);
            // The timestamp comes from the web server's clock, not the database's.
            objCommand.AddParameter("dtLOG", DateTime.Now);
            try
            {
                // The insert runs inside Open and nothing is read back. Close is in finally so the
                // connection is released even when the procedure throws.
                objCommand.Open();
            }
            finally
            {
                objCommand.Close();
            }
        }

        /// <summary>
        /// When the user last had this event logged; DateTime.MinValue if never.
        /// </summary>
        public static DateTime GetLastLogDate(int iUserID, string sEventName)
        {
            GSIDatabaseCommand objCommand = WebLoggingServices.Database.GetCommand();
            objCommand.StartCommand(CONST_S_COMMAND_LAST_LOG_DATE);
            objCommand.AddParameter("iID_USER", iUserID);
            objCommand.AddParameter("sNM_EVENT", sEventName);
            try
            {
                objCommand.Open();
                // No row gives DateTime.MinValue. So does a row whose DT_LOG is NULL, because
                // AsDateTime maps an empty value to MinValue.
                if (objCommand.Read())
                    return objCommand.FieldByName(CONST_S_FIELD_LOG_DATE).AsDateTime;
                return DateTime.MinValue;
            }
            finally
            {
                objCommand.Close();
            }
        }
    }
}
