using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using LicenceServer;
using PelreNor.Windows.Proxy;
using Xunit;

// The tests share the licence server stand-in, the user's folders and WinForms' message loop.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PELRIMEX.SysUpdate.Tests
{
    /// <summary>
    /// Shared set-up: the licence server stand-in on this machine with the PelreNorRegister
    /// client's address setting pointed at it, the user's folders in a temporary folder with the
    /// connection test pointed at the stand-in too, and one product seed per test.
    /// </summary>
    internal static class Licence
    {
        internal static readonly string WebServiceKey = "TEST-SERVICE-KEY";
        private const string CONST_S_URL = "http://127.0.0.1:8741/PelreNorRegister.asmx";

        private static readonly RegisterServer _objServer;

        static Licence()
        {
            // Mono reads application settings from the entry program's configuration file (the
            // test runner's), so the test sets the address itself.
            Properties.Settings.Default["PELRIMEX_SysUpdate_Services_PelreNorRegister"] = CONST_S_URL;
            string sUrl = Properties.Settings.Default.PELRIMEX_SysUpdate_Services_PelreNorRegister;
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _sUserFolder);

            OFCInternetConnectionSettings objSettings = new OFCInternetConnectionSettings();
            objSettings.ProxyType = OFCProxyType.None;
            objSettings.TestAddress = sUrl;
            OFCInternetConnectionManager.SaveInternetConnectionSettings(objSettings);

            _objServer = new RegisterServer(new Uri(sUrl).GetLeftPart(UriPartial.Authority) + "/");
            _objServer.Start();
            AppDomain.CurrentDomain.DomainUnload += delegate { RemoveSeeds(); };

            // The products folder, which holds the log, as the installer leaves it.
            Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Properties.Settings.Default.RootDirectory));
        }

        private static readonly List<string> _lstSeeds = new List<string>();
        private static readonly string _sUserFolder = Path.Combine(Path.GetTempPath(), "sysupdate-tests-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Removes the user's folder and the licence files the tests' seeds left in the common
        /// application-data folder.
        /// </summary>
        private static void RemoveSeeds()
        {
            Directory.Delete(_sUserFolder, true);
            string sCommon = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            foreach (string sSeed in _lstSeeds)
                foreach (string sRoot in new[] { Properties.Settings.Default.RootDirectory, Properties.Settings.Default.RootDirectoryBackup })
                    if (Directory.Exists(Path.Combine(Path.Combine(sCommon, sRoot), sSeed)))
                        Directory.Delete(Path.Combine(Path.Combine(sCommon, sRoot), sSeed), true);
        }

        /// <summary>
        /// Makes sure the set-up above has run.
        /// </summary>
        internal static void Prepare()
        {
        }

        /// <summary>
        /// A product seed no test used before, with its trial length.
        /// </summary>
        internal static string NewSeed(int iTrialDays)
        {
            string sSeed = "T" + Guid.NewGuid().ToString("N").Substring(0, 8);
            PELRIMEXUpdateManager.SetDefaultTrialDays(sSeed, iTrialDays);
            _lstSeeds.Add(sSeed);
            return sSeed;
        }

        /// <summary>
        /// Runs fnStep on the open window every 100 ms while a modal call runs, until it returns
        /// true or the timer is disposed; after 60 s every open window is closed so the test fails
        /// instead of hanging.
        /// </summary>
        internal static Timer WhileShown(Func<Form, bool> fnStep)
        {
            DateTime dtEnd = DateTime.Now.AddSeconds(60);
            Timer objTimer = new Timer();
            objTimer.Interval = 100;
            objTimer.Tick += delegate
            {
                Form objForm = Application.OpenForms.Count > 0 ? Application.OpenForms[Application.OpenForms.Count - 1] : null;
                if (DateTime.Now > dtEnd)
                {
                    objTimer.Stop();
                    for (int i = Application.OpenForms.Count - 1; i >= 0; i--)
                        Application.OpenForms[i].Dispose();
                }
                else if (objForm != null && objForm.Visible && fnStep(objForm))
                {
                    objTimer.Stop();
                }
            };
            objTimer.Start();
            return objTimer;
        }

        internal static T Find<T>(Control objParent, string sName = null) where T : Control
        {
            foreach (Control objChild in objParent.Controls)
            {
                if (objChild is T && (sName == null || objChild.Name == sName))
                    return (T)objChild;
                T objFound = Find<T>(objChild, sName);
                if (objFound != null)
                    return objFound;
            }
            return null;
        }
    }
}
