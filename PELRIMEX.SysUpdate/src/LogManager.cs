namespace PELRIMEX.SysUpdate
{
    using System;
    using PelreNor.Utilities.Logger;
    using PELRIMEX.SysUpdate.Properties;
    using System.IO;

    /// <summary>
    /// Writes to files under the common application-data folder. Each call builds a new logger, so
    /// nothing is kept between calls.
    /// </summary>
    public class LogManager
    {


        #region Fields -------------------------------------------------------------------------------------
        /// <summary>
        /// Defines the key for encryption of the error
        /// </summary>
        private const string CONST_S_ERROR_KEY_ENCRYPT = @"ERROR_KEY_PLACEHOLDER";
        #endregion

        #region Methods ------------------------------------------------------------------------------------

        /// <summary>
        /// Returns the value to be logged unchanged
        /// </summary>
        /// <param name="sValue">the original value</param>
        /// <returns>the value to be logged</returns>
        private static string Encrypt(string sValue)
        {
            return sValue;
        }
        /// <summary>
        /// Log error
        /// </summary>
        /// <param name="objException"></param>
        internal static void LogError(Exception objException)
        {
            // This runs outside the try, so a null exception throws to the caller instead of being
            // swallowed.
            var sErrorEll = Encrypt(objException.ToString());
            // Any failure while opening or writing the log is discarded, so logging never
            // interrupts the caller.
            try
            {
                BRAVAFENTextFileLogger logger = GetLogger();
                logger.LogMessage(sErrorEll);
            }
            catch (Exception)
            {
                //No information can be logged
            }
        }
        /// <summary>
        /// Log error message
        /// </summary>
        /// <param name="sError">error message</param>
        internal static void LogError(string sError)
        {
            var sErrorEll = Encrypt(sError);
            try
            {
                BRAVAFENTextFileLogger logger = GetLogger();
                logger.LogMessage(sErrorEll);
            }
            catch (Exception)
            {
                //No information can be logged
            }
        }
        /// <summary>
        /// Get log manager
        /// </summary>
        /// <returns></returns>
        public static BRAVAFENTextFileLogger GetLogger()
        {
            // For example, C:\ProgramData with RootDirectory "App" and file "Error.log" gives
            // C:\ProgramData\App\Error.log. A rooted RootDirectory replaces the common folder,
            // because Path.Combine drops the parts before a rooted one.
            var sRootPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Settings.Default.RootDirectory);
            return new BRAVAFENTextFileLogger(Path.Combine(sRootPath, Settings.Default.PELRIMEXLogFileName));
        }

        /// <summary>
        /// Get the proxy connection logger
        /// </summary>
        /// <returns></returns>
        internal static BRAVAFENTextFileLogger GetProxyConnectionLogger()
        {
            // Same root folder as GetLogger; only the file name setting differs.
            var sRootPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Settings.Default.RootDirectory);
            return new BRAVAFENTextFileLogger(Path.Combine(sRootPath, Settings.Default.PELRIMEXLogProxyFileName));
        }

        #endregion
    }
}
