using System;
using System.IO;
using PELRIMEX.Core.Services;
using PelreNor.Utilities.Logger;

namespace PELRIMEX.Common.Interface.Services
{
    /// <summary>
    /// The content library's log: a text file in the product's roaming folder. It is also the
    /// process-wide logger of PELRIMEX.Core (ServiceLoggerAncestor), so the core's messages land
    /// in the same file.
    /// </summary>
    public class ServiceLogger : ServiceLoggerAncestor
    {
        private const string CONST_S_LOG_FILENAME = "PELRIMEX.Common.Interface.log";

        private static readonly object _objLocker = new object();
        private static ServiceLogger _objInstance;

        private OFCILogger _objLogger;

        private ServiceLogger(OFCILogger objLogger)
        {
            _objLogger = objLogger;
        }

        #region Static members

        /// <summary>
        /// Creates the log once; later calls do nothing.
        /// </summary>
        public static void Initialize()
        {
            lock (_objLocker)
            {
                if (_objInstance == null)
                    _objInstance = new ServiceLogger(new BRAVAFENTextFileLogger(Path.Combine(ServiceMain.GetDefaultRoamingPath(), CONST_S_LOG_FILENAME)));
            }
        }

        public static OFCILogger Logger
        {
            get
            {
                Initialize();
                return _objInstance._objLogger;
            }
        }

        public static void LogMessage(string sMessage)
        {
            Initialize();
            _objInstance.AppendMessage(sMessage);
        }

        public static void LogError(Exception excError)
        {
            Initialize();
            _objInstance.AppendError(excError);
        }

        #endregion

        #region ServiceLoggerAncestor

        public override void AppendMessage(string sMessage)
        {
            _objLogger.LogMessage(sMessage);
        }

        public override void AppendError(Exception excError)
        {
            _objLogger.LogError(Guid.NewGuid().ToString(), excError);
        }

        #endregion
    }
}
