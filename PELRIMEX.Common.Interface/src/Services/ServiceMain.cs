using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Threading;
using MelnoNia.Client;
using PELRIMEX.Core.Utils;

namespace PELRIMEX.Common.Interface.Services
{
    /// <summary>
    /// What the content library needs from the program that hosts it: the key that identifies the
    /// product to the web services, the signed-in user's session, the UI thread, the main window,
    /// the user settings and the roaming folders.
    /// </summary>
    public static class ServiceMain
    {
        #region Constants

        private const string CONST_S_DEFAULT_PRODUCT_KEY = "PELRIMEX";
        private const string CONST_S_DEFAULT_PRODUCT_PLATFORM = "AutoCAD";
        private const string CONST_S_ROAMING_FOLDER = "pelrenor";
        private const string CONST_S_ROAMING_PRODUCT_FOLDER = "PELRIMEX";
        private const string CONST_S_LOCATIONS_FILENAME = "locations.xml";
        private const string CONST_S_USER_SETTINGS_NAME = "PELRIMEX.Common.Interface";

        #endregion

        #region Private members

        private static readonly object _objLocker = new object();
        private static Dispatcher _objDispatcher;
        private static PELRIMEXUserSettings _objUserSettings;
        private static string _sWebServiceKey = FormatWebServiceKey(CONST_S_DEFAULT_PRODUCT_KEY, System.Globalization.CultureInfo.CurrentUICulture.Name, CONST_S_DEFAULT_PRODUCT_PLATFORM);

        #endregion

        #region Web services

        /// <summary>
        /// Identifies the product to every content web service.
        /// </summary>
        public static string WebServiceKey
        {
            get { return _sWebServiceKey; }
        }

        /// <summary>
        /// The key of the signed-in user's session, or null when nobody is signed in.
        /// </summary>
        public static string SessionKey
        {
            get
            {
                NETClientController objController = NETClientController.Current;
                return (objController != null && objController.SessionInfo != null) ? objController.SessionInfo.Key : null;
            }
        }

        /// <summary>
        /// The service key of a product in one culture on one platform, e.g. "PELRIMEX_pt-BR_AutoCAD".
        /// </summary>
        public static string FormatWebServiceKey(string sProductKey, string sProductCulture, string sProductPlatform)
        {
            return string.Format("{0}_{1}_{2}", sProductKey, sProductCulture, sProductPlatform);
        }

        #endregion

        #region UI thread

        /// <summary>
        /// True on the UI thread, and on any thread when the host has no UI thread.
        /// </summary>
        public static bool CheckDispatcherAccess()
        {
            Dispatcher objDispatcher = MainDispatcher;
            return objDispatcher == null || objDispatcher.CheckAccess();
        }

        /// <summary>
        /// Runs the delegate on the UI thread and waits for it; on the UI thread, or without one,
        /// it runs at once.
        /// </summary>
        public static object Invoke(Delegate objMethod)
        {
            if (CheckDispatcherAccess())
                return objMethod.DynamicInvoke();

            return MainDispatcher.Invoke(objMethod);
        }

        /// <summary>
        /// The dispatcher of the host's UI thread: the first ServiceMain call made on a thread that
        /// runs a dispatcher (the CAD program's main thread) records it.
        /// </summary>
        private static Dispatcher MainDispatcher
        {
            get
            {
                if (_objDispatcher == null)
                    _objDispatcher = Dispatcher.FromThread(Thread.CurrentThread);
                return _objDispatcher;
            }
        }

        #endregion

        #region Windows

        /// <summary>
        /// The handle of the host program's main window.
        /// </summary>
        public static IntPtr MainWindowHandle
        {
            get { return Process.GetCurrentProcess().MainWindowHandle; }
        }

        /// <summary>
        /// The host's main window, as owner of WinForms dialogs.
        /// </summary>
        public static IWin32Window WindowOwner
        {
            get { return new WindowOwner(MainWindowHandle); }
        }

        #endregion

        #region Settings and folders

        public static PELRIMEXUserSettings UserSettings
        {
            get
            {
                lock (_objLocker)
                {
                    if (_objUserSettings == null)
                        _objUserSettings = new PELRIMEXUserSettings(PelreNorAppSettings.GenerateUserSettingsPath(CONST_S_USER_SETTINGS_NAME));
                    return _objUserSettings;
                }
            }
        }

        /// <summary>
        /// The user's roaming folder of the product (created when missing).
        /// </summary>
        public static string GetDefaultRoamingPath()
        {
            string sPath = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), CONST_S_ROAMING_FOLDER), CONST_S_ROAMING_PRODUCT_FOLDER);
            Directory.CreateDirectory(sPath);
            return sPath;
        }

        /// <summary>
        /// The file that lists the user's content library locations.
        /// </summary>
        public static string GetLocationDefaultRoamingPath()
        {
            return Path.Combine(GetDefaultRoamingPath(), CONST_S_LOCATIONS_FILENAME);
        }

        /// <summary>
        /// The extra steps of a library download: its price metadata.
        /// </summary>
        public static ILibraryDownloaderExtension GetILibraryDownloaderExtension()
        {
            return new MetadataPriceDownloaderExtension();
        }

        #endregion
    }
}
