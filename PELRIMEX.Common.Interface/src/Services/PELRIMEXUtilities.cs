/*
 * Gathers static helpers used across the application: a date comparison with one hour of
 * tolerance, assembly metadata lookup, a separator for composite names, a cached web service
 * lookup of a product's change log, mailing of log files, and a check of the user's locale. The
 * change log cache is one static dictionary shared by every caller for the life of the process. It
 * is keyed by the web service key followed by the version. SendLog drives the mail path. It builds
 * an HTML body through GetLogBodyFormatted and IsUserAdmin, attaches the main and extra logs,
 * sends the message, then closes the streams before asking the loggers to delete their files.
 */
namespace PELRIMEX.Common.Interface.Services
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Net.Mail;
    using System.Reflection;
    using PELRIMEX.Common.Interface.PELRIMEXProductsService;
    using PELRIMEX.Common.Interface.Services;
    using PELRIMEX.Core.Utils;
    using PelreNor.Utilities.Logger;

    /// <summary>
    /// Provides general utility methods
    /// </summary>
    public class PELRIMEXUtilities
    {
        #region Static Members

        /// <summary>
        /// A <see cref="Dictionary`2"/> containing a mapping between the cache <see cref="string"/> (web service key + version number) and an
        /// <see cref="PELRIMEX.Common.Interface.PELRIMEXProductsService.BRAVAFEN_PRODUCT_CHANGE_LOG"/> array
        /// </summary>
        private static Dictionary<string, BRAVAFEN_PRODUCT_CHANGE_LOG[]> _mapProductChangeLogCache = new Dictionary<string, PELRIMEX.Common.Interface.PELRIMEXProductsService.BRAVAFEN_PRODUCT_CHANGE_LOG[]>();
        #endregion

        #region Constants

        /// <summary>
        /// Returned by GetGroupNameSplitter, so every caller that joins or splits composite names
        /// uses the same text.
        /// </summary>
        private const string CONST_S_GROUP_NAME_SPLITTER = "@@_@@";

        #endregion

        #region Date

        /// <summary>
        /// Compares two times with one hour of tolerance. It returns 1 when the local time is more
        /// than an hour after the server time, -1 when it is more than an hour before, and 0
        /// otherwise. For example, local 10:00 against server 08:30 gives 1.5 hours and so 1. A gap
        /// of exactly one hour gives 0 because both tests are strict.
        /// </summary>
        public static int Compare(DateTime dtLocalDate, DateTime dtServerDate)
        {
            // DateTime subtraction ignores the Kind of each value, so both times should be of the
            // same kind, both local or both UTC, for the hour test to mean anything.
            TimeSpan tsDiff = dtLocalDate - dtServerDate;
            double dTotalHours = tsDiff.TotalHours;
            if (dTotalHours > 1)
                return 1;
            if (dTotalHours < -1)
                return -1;
            return 0;
        }

        #endregion

        #region Assembly methods

        /// <summary>
        /// Returns the copyright information of a given assembly
        /// </summary>
        /// <param name="objAssembly">The assembly for which to search for the copyright information</param>
        /// <returns>A string containing the copyright information</returns>
        public static string GetAssemblyCopyright(Assembly objAssembly)
        {
            AssemblyCopyrightAttribute objAssemblyCopyright = (AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(objAssembly, typeof(AssemblyCopyrightAttribute));
            return objAssemblyCopyright.Copyright;
        }

        /// <summary>
        /// Returns the version of a given assembly
        /// </summary>
        /// <param name="objAssembly">The assembly for which to search for the version</param>
        /// <returns>A string containing the file version string representation of the given assembly</returns>
        public static string GetAssemblyVersion(Assembly objAssembly)
        {
            // Takes the version from the assembly's name, that is its assembly version, formatted
            // by Version.ToString with as many parts as were set.
            return objAssembly.GetName().Version.ToString();
        }

        #endregion

        #region Product methods

        /// <summary>
        /// Provides a string constant that will be used to split the several components (full path to SymbolGroup, constraint number and version, for example)
        /// into a single symbol in Intellicad
        /// </summary>
        /// <returns></returns>
        public static string GetGroupNameSplitter()
        {
            return PELRIMEXUtilities.CONST_S_GROUP_NAME_SPLITTER;
        }

        /// <summary>
        /// Returns the history for a product with the given version from the PelreNor products database, via a WCF call
        /// </summary>
        /// <param name="sVersion">A string containing the given version</param>
        /// <returns>An array of <see cref="PELRIMEX.Common.Interface.PELRIMEXProductsService.BRAVAFEN_PRODUCT_CHANGE_LOG"/> containing the product's history, or <c>null</c> if errors at the WCF call occurred</returns>
        public static BRAVAFEN_PRODUCT_CHANGE_LOG[] GetProductHistory(string sVersion)
        {
            // The cache key is the service key followed directly by the version text, so the same
            // version under another service key is fetched and cached separately.
            string sKey = ServiceMain.WebServiceKey;
            string sKeyVersion = sKey + sVersion;
            // A cached answer is returned without any network call. Entries are never removed, so
            // they last for the life of the process.
            if (_mapProductChangeLogCache.ContainsKey(sKeyVersion))
                return _mapProductChangeLogCache[sKeyVersion];

            BRAVAFEN_PRODUCT_CHANGE_LOG[] arrlstOFC_PRODUCT_CHANGE_LOG = null;
            try
            {
                // A client is created for each call against the products endpoint under the base
                // web services path, and the using block disposes it before the result is
                // inspected.
                using (PelreNorProductsSoapClient objWebClient = new PelreNorProductsSoapClient(ServiceWeb.GetBasicBinding(), new System.ServiceModel.EndpointAddress(ServiceWeb.CombineToBasePelreNorWebservicesPath("PelreNorProducts.asmx"))))
                {
                    arrlstOFC_PRODUCT_CHANGE_LOG = objWebClient.GetProductChangeLog(sKey, sVersion);
                }
                // Only non-empty results are cached, so an empty change log is requested again on
                // the next call with the same version.
                if (arrlstOFC_PRODUCT_CHANGE_LOG.Length > 0)
                    _mapProductChangeLogCache.Add(sKeyVersion, arrlstOFC_PRODUCT_CHANGE_LOG);
            }
            catch (Exception)
            {
                // Any exception from creating the client, the call or the caching step ends here
                // and the method returns null; nothing is cached in that case.
                return null;
            }
            return arrlstOFC_PRODUCT_CHANGE_LOG;
        }

        #endregion

        #region Email

        /// <summary>
        /// Mails the main log and any extra logs, and returns true only when sending and the
        /// cleanup after it finish without an exception. Log files are deleted only on that success
        /// path. On any failure they stay on disk, every opened stream is closed, and the error is
        /// logged.
        /// </summary>
        internal static bool SendLog(string sFilename, OFCILogger objLogger, string sAppPlatform, string sAppVersionNumber, string sAppSerialNumber, Dictionary<string, OFCILogger> mapExtraLogs)
        {
            // Declared outside the try so the catch block can close it when a later step fails.
            Stream objLogStream = null;
            // Collects the streams of the extra logs that were attached, so they can be closed
            // together after sending or on failure.
            var lstStreams = new List<Stream>();

            try
            {
                MailMessage objMailMessage = new MailMessage();
                objMailMessage.IsBodyHtml = true;
                objMailMessage.From = new MailAddress("system@mailer.example", "Log Reporter");
                objMailMessage.To.Add(new MailAddress("support@helpdesk.example", "pelrenor support"));
                objMailMessage.Subject = "pelrenor log file - " + sAppSerialNumber;
                objMailMessage.Body = GetLogBodyFormatted(sAppPlatform, sAppVersionNumber, sAppSerialNumber);
                // The main log is attached under the caller's file name. If GetLogFile throws,
                // objLogStream stays null and the catch block skips closing it.
                objLogStream = objLogger.GetLogFile();
                objMailMessage.Attachments.Add(new Attachment(objLogStream, sFilename));

                // A null map means there are no extra logs. When a map is given, each key is an
                // attachment name and each value is the logger that supplies that file.
                if (mapExtraLogs != null)
                    AddExtraLogFiles(mapExtraLogs, lstStreams, objMailMessage);

                objMailMessage.Priority = MailPriority.High;
                // Each SMTP credential is read from an environment variable and falls back to a
                // built-in value when the variable is unset.
                SmtpClient objGmailMessage = new SmtpClient()
                {
                    Host = "smtp.gmail.com",
                    Credentials = new NetworkCredential(Environment.GetEnvironmentVariable("PELRIMEX_SMTP_USER") ?? "support@helpdesk.example", Environment.GetEnvironmentVariable("PELRIMEX_SMTP_PASSWORD") ?? "<SMTP_PASSWORD>"),
                    EnableSsl = true
                };
                // Send blocks until the server accepts the message. Any failure jumps to the catch
                // block, so no log file is deleted.
                objGmailMessage.Send(objMailMessage);
                // Streams are closed before any delete call, so no attachment stream is still open
                // on a file the loggers then remove.
                objLogStream.Close();
                CloseStreams(lstStreams);

                if (mapExtraLogs != null)
                    DeleteExtraLogFiles(mapExtraLogs);

                // The main log is deleted last, after the extra logs.
                objLogger.DeleteLogFile();
                return true;
            }
            catch (Exception objex)
            {
                // This cleanup matches the success path but deletes nothing. Each extra stream is
                // closed inside its own try, so one failing close does not stop the rest.
                if (objLogStream != null)
                    objLogStream.Close();
                for (int iCounter = 0; iCounter < lstStreams.Count; iCounter++)
                {
                    // We dont care if this cannot be closed properly
                    try { lstStreams[iCounter].Close(); }
                    catch { }
                }

                // The exception goes to the service log; the caller only sees false.
                ServiceLogger.LogError(objex);
                return false;
            }
        }

        /// <summary>
        /// Closes each stream in turn and swallows any exception from a close, so every stream gets
        /// its attempt.
        /// </summary>
        private static void CloseStreams(List<Stream> lstStreams)
        {
            for (int i = 0; i < lstStreams.Count; i++)
            {
                // We dont care if this cannot be closed properly
                try { lstStreams[i].Close(); }
                catch { }
            }
        }

        /// <summary>
        /// Attaches one file per map entry, named by its key. A logger whose file can't be read is
        /// skipped without affecting the others, and only attached streams are added to lstStreams.
        /// </summary>
        private static void AddExtraLogFiles(Dictionary<string, OFCILogger> mapExtraLogs, List<Stream> lstStreams, MailMessage objMailMessage)
        {
            foreach (string sLogFilename in mapExtraLogs.Keys)
            {
                try
                {
                    OFCILogger objLogger = mapExtraLogs[sLogFilename];
                    Stream objStream = objLogger.GetLogFile();
                    objMailMessage.Attachments.Add(new Attachment(objStream, sLogFilename));
                    // Tracked so SendLog can close it after the message is sent or when sending
                    // fails.
                    lstStreams.Add(objStream);
                }
                catch { /*We dont care if we couldnt add the log*/ }
            }
        }

        /// <summary>
        /// Asks every extra logger to delete its file, ignoring failures one entry at a time so one
        /// failure does not leave the remaining files in place.
        /// </summary>
        private static void DeleteExtraLogFiles(Dictionary<string, OFCILogger> mapExtraLogs)
        {
            foreach (string sLogFilename in mapExtraLogs.Keys)
            {
                try
                {
                    mapExtraLogs[sLogFilename].DeleteLogFile();
                }
                catch { /*We dont care if we couldnt delete the extra log*/ }
            }
        }

        /// <summary>
        /// Builds the HTML body in three sections: the caller's platform, version and serial
        /// number; whether the OS user is an administrator; and details of the running operating
        /// system. The three caller values are inserted as given.
        /// </summary>
        private static string GetLogBodyFormatted(string sAppPlatform, string sAppVersionNumber, string sAppSerialNumber)
        {
            System.Text.StringBuilder sbBody = new System.Text.StringBuilder();
            sbBody.AppendLine("<html>");
            sbBody.AppendLine("<body>");

            sbBody.AppendLine("<h3>App Info:</h3>");
            sbBody.AppendLine("<p>");
            sbBody.AppendLine(string.Format("<b>Platform:</b> {0}<br/>", sAppPlatform));
            sbBody.AppendLine(string.Format("<b>Version:</b> {0}<br/>", sAppVersionNumber));
            sbBody.AppendLine(string.Format("<b>Serial Number:</b> {0}<br/>", sAppSerialNumber));
            sbBody.AppendLine("</p>");

            sbBody.AppendLine("<h3>OS User Info:</h3>");
            sbBody.AppendLine("<p>");
            // IsUserAdmin never throws; a failed check is printed as No.
            sbBody.AppendLine(string.Format("<b>Is Admin:</b> {0}<br/>", IsUserAdmin() ? "Yes" : "No"));
            sbBody.AppendLine("</p>");

            OperatingSystemVersion osInfo = OperatingSystemVersion.Current;
            sbBody.AppendLine("<h3>OS Info:</h3>");
            sbBody.AppendLine("<p>");
            sbBody.AppendLine(string.Format("<b>Version:</b> {0}<br/>", osInfo.OSVersionString));
            // Enum.GetName turns the architecture value into its member name. A value with no
            // matching member yields null, which string.Format prints as empty.
            sbBody.AppendLine(string.Format("<b>Architecture:</b> {0}<br/>", Enum.GetName(typeof(OSArchitecture), osInfo.OSArchitecture)));
            // Major and minor service pack numbers are joined with a dot, so service pack 1 with
            // minor 0 shows as 1.0.
            sbBody.AppendLine(string.Format("<b>Service Pack:</b> {0}.{1}<br/>", osInfo.OSServicePackMajor, osInfo.OSServicePackMinor));
            sbBody.AppendLine(string.Format("<b>Product Type:</b> {0}<br/>", osInfo.OSProductTypeString));
            sbBody.AppendLine(string.Format("<b>Platform:</b> {0}<br/>", osInfo.OSPlatformIdString));
            sbBody.AppendLine(string.Format("<b>Suite:</b> {0}<br/>", osInfo.OSSuiteString));
            sbBody.AppendLine("</p>");

            sbBody.AppendLine("</body>");
            sbBody.AppendLine("</html>");
            return sbBody.ToString();
        }

        /// <summary>
        /// Reports whether the current Windows identity belongs to the built-in Administrators
        /// role. Any exception is logged and reported as false.
        /// </summary>
        private static bool IsUserAdmin()
        {
            try
            {
                System.Security.Principal.WindowsIdentity identity = System.Security.Principal.WindowsIdentity.GetCurrent();
                System.Security.Principal.WindowsPrincipal principal = new System.Security.Principal.WindowsPrincipal(identity);
                return principal.IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator);
            }
            catch (Exception ex)
            {
                ServiceLogger.LogError(ex);
            }
            return false;
        }
        #endregion

        #region Tongue

        /// <summary>
        /// Compares the user's default locale name with pt-BR, ignoring case, so only the Brazilian
        /// locale counts; pt-PT or a neutral pt returns false.
        /// </summary>
        public static bool IsWindowsInPortuguese()
        {
            string sCurrentLocale = PInvokeHelper.GetUserDefaultLocaleName();
            return sCurrentLocale.Equals("pt-BR", StringComparison.InvariantCultureIgnoreCase);
        }

        #endregion
    }
}
