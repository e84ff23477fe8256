using System;
using System.Web;
using MelnoNia.Core;
using MelnoNia.Core.Entities;
using MelnoNia.Core.Services;
using PelreNor.Basics.Entities;
using PelreNor.Basics.SettingsManager;
using PelreNor.WebLogging.Entities;
using PelreNor.WebLogging.Services;
using PririNor.Database;

namespace UserAccounts
{
    /// <summary>
    /// Does what the web application does with the user accounts: initialises the services on the
    /// database, registers a user (automatic registration, with a generated password), logs in with
    /// e-mail and password, logs in again with the session key and reads the user's fields.
    /// Arguments: e-mail [name [culture [connection string]]].
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Default connection to a local MySQL database. A fourth argument replaces it.
        /// </summary>
        private const string CONST_S_CONNECTION = "Server=127.0.0.1;Database=melnonia;User Id=melnonia;Password=melnonia";

        private static int Main(string[] asArgs)
        {
            if (asArgs.Length == 0)
            {
                Console.Error.WriteLine("usage: UserAccounts.exe EMAIL [NAME [CULTURE [CONNECTION]]]");
                return 2;
            }
            string sEmail = asArgs[0];
            string sName = asArgs.Length > 1 ? asArgs[1] : sEmail.Split('@')[0];
            string sCulture = asArgs.Length > 2 ? asArgs[2] : "en-US";

            GSIDatabase objDatabase = GSDatabaseFactory.GetInstance(GSDatabaseType.MySQL, asArgs.Length > 3 ? asArgs[3] : CONST_S_CONNECTION);
            // Every service is initialised on the same database before the user is registered.
            SetupServices.Initialize(objDatabase);
            OFCGeneralResourceManager.InitializeResourceDatabase(objDatabase);
            OFCSettingsManager.InitializeDatabase(objDatabase);
            WebLoggingServices.Initialize(objDatabase);

            OFCSessionKey objRegisterSession = null;
            OFC_USER objUser = null;
            // The delegate fills in the new user's fields. The session and the user come back
            // through the ref arguments, and the generated password read from objUser is what the
            // logins below use.
            OFCNETRegisterServices.AutoRegisterUser(sEmail, delegate (OFC_USER objNew)
            {
                objNew.Name = sName;
                objNew.Country.LoadByCulture(sCulture);
            }, ref objRegisterSession, ref objUser);
            Console.WriteLine("registered: user {0}, {1} <{2}>, {3}, password {4}", objUser.ID, objUser.Name, objUser.Email, objUser.Country.Name, objUser.Password);

            HttpRequest objRequest = new HttpRequest("", "http://127.0.0.1/login.aspx", "");
            WebSession objWebSession = new WebSession(Guid.NewGuid().ToString("N"), "UserAccounts");
            // A null result means the login was refused. A non-null result prints nothing here.
            if (OFCNETLoginServices.Login(sEmail, "not-" + objUser.Password, objRequest, objWebSession) == null)
                Console.WriteLine("login with a wrong password: refused");
            // Not checked for null: if this login is refused, the next line throws a
            // NullReferenceException.
            OFCNETBasicSession objLogin = OFCNETLoginServices.Login(sEmail, objUser.Password, objRequest, objWebSession);
            Console.WriteLine("login: session key {0}", objLogin.Key);

            OFCNETBasicSession objSession = OFCNETLoginServices.LoginWithSessionKey(objLogin.Key, objRequest);
            Console.WriteLine("login with the session key: user {0}, valid {1}, timeout {2} s", objSession.User.ID, objSession.IsValid(true), OFCNETLoginServices.GetSessionTimeout());

            foreach (OFC_USER_FIELD_RESPONSE objResponse in objSession.User.GetFieldResponses(objSession))
                Console.WriteLine("field {0}: {1}", objResponse.Field.GetFieldName(objSession.User.Country.CultureName), objResponse.Value);
            return 0;
        }
    }
}
