/*
 * Handles user login and reads the session timeout. Both Login overloads build a session from
 * credentials and use an error callback to detect failure. On success they update the current web
 * session's owner and log a login event, which OFCNETBasicSession later reads to judge expiry.
 * LoginWithSessionKey only rebuilds a session from its key and logs nothing.
 */
using System;
using System.Web;
using MelnoNia.Core.Entities;
using PelreNor.WebLogging.Services;
using PelreNor.WebLogging.Entities;
using MelnoNia.Core.DAO;

namespace MelnoNia.Core
{
    public class OFCNETLoginServices
    {
         internal const string G_S_LOGIN_EVENT_NUMBER = "UserLogin";
        public static OFCNETBasicSession Login(string sEmail, string sPassword, HttpRequest objRequest, WebSession objCurrentSession)
        {
            bool bError=false;
            // Null is returned only when this callback was invoked. Otherwise the session is
            // logged and returned as built.
            Action<Exception> evOnError = delegate(Exception excError) { bError = true; };
            OFCNETBasicSession objSessionInfo = new OFCNETBasicSession(sEmail, sPassword, evOnError);
            if ( bError) return null;
            GenerateLogService(objSessionInfo, objRequest, objCurrentSession);
            return objSessionInfo;
        }

        public static OFCNETBasicSession Login(string sEmail, string sPassword, HttpRequest objRequest, WebSession objCurrentSession, Action<Exception> evOnError)
        {
            bool bError=false;
            // Sets the flag before forwarding to the caller's handler, which may be null.
            Action<Exception> evOnErrorWrapper = delegate(Exception excError) { bError = true; if (evOnError != null) evOnError(excError); };
            OFCNETBasicSession objSessionInfo = new OFCNETBasicSession(sEmail, sPassword, evOnErrorWrapper);
            if ( bError) return null;
            GenerateLogService(objSessionInfo, objRequest, objCurrentSession);
            return objSessionInfo;
        }

        public static OFCNETBasicSession LoginWithSessionKey(string sSessionKey, HttpRequest objRequest)
        {
            return new OFCNETBasicSession(sSessionKey);
        }

        private static void GenerateLogService(OFCNETBasicSession objSessionInfo, HttpRequest objRequest, WebSession objCurrentSession)
        {
            // The parameter is reassigned to the updated web session so the log entry refers to
            // it.
            objCurrentSession = WebSessionServices.UpdateOwner(objCurrentSession.Code, objCurrentSession.ServiceKey, objSessionInfo);
            LogServices.LogWebSessionRequest(objCurrentSession, G_S_LOGIN_EVENT_NUMBER, string.Empty, new WebRequest(objRequest));
        }

        /// <summary>
        /// Reads through the default manager's user DAO, so DAOController must be initialized
        /// first.
        /// </summary>
        public static int GetSessionTimeout()
        {
            return DAOController.DefaultManager.UserDAO.GetSessionTimeout();
        }
    }
}
