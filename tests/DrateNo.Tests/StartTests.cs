using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.Windows;
using PelreNor.Windows.Proxy;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Core.Services;
using PELRIMEX.SysUpdate.Interface;
using Xunit;
using ZenleRix.ScheduleBOM;

namespace DrateNo.Tests
{
    [Collection("Add-in host")]
    public class StartTests
    {
        /// <summary>
        /// The start's ad check asks this machine, where nothing answers: it fails at once, not while a host ends.
        /// </summary>
        static StartTests()
        {
            ServiceRegistryCommon.SetRegProperty(ServiceRegistryCommon.CONST_S_ADS_SERVER_REG_KEY, "http://127.0.0.1:9/");
        }

        /// <summary>
        /// Runs the CAD host stand-in as the README starts it, with the add-in and typed commands.
        /// </summary>
        internal static string RunHost(string sCommands)
        {
            string sFolder = Path.GetDirectoryName(typeof(StartTests).Assembly.Location);
            ProcessStartInfo objStart = new ProcessStartInfo("mono", "AutoCADHost.exe DrateNo.dll")
            {
                WorkingDirectory = sFolder,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            // Without a display the licence check cannot open its activation wizard and wait for a user.
            objStart.EnvironmentVariables.Remove("DISPLAY");
            using (Process objProcess = Process.Start(objStart))
            {
                objProcess.StandardInput.Write(sCommands);
                objProcess.StandardInput.Close();
                string sOutput = objProcess.StandardOutput.ReadToEnd();
                objProcess.WaitForExit();
                Assert.Equal(0, objProcess.ExitCode);
                return sOutput;
            }
        }

        [Fact]
        public void HostLoadsTheAddInAndAnswersAnUnknownCommand()
        {
            string sOutput = RunHost("NOSUCHCOMMAND\n");

            Assert.Contains("Unknown command \"NOSUCHCOMMAND\".", sOutput);
        }

        private static List<string> Macros(string sTabId)
        {
            RibbonTab objTab = ComponentManager.Ribbon.Tabs.Last(objFound => objFound.Id == sTabId);
            IEnumerable<RibbonItem> colItems = objTab.Panels.SelectMany(objPanel => objPanel.Source.Items);
            colItems = colItems.SelectMany(objItem => objItem is RibbonRowPanel ? ((RibbonRowPanel)objItem).Items : (IEnumerable<RibbonItem>)new[] { objItem });
            return colItems.OfType<RibbonButton>().Select(objButton => objButton.CommandParameter.ToString().Trim()).ToList();
        }

        /// <summary>
        /// The start builds the ribbon of the product type: the mechanical product (the default) gets
        /// the parametric tab, the architectural one the AEC tab; each button sends its macro.
        /// </summary>
        [Fact]
        public void StartBuildsTheRibbonOfTheProductType()
        {
            Host objHost = LoadAddIn();
            try
            {
                Assert.Equal(new[] { "PANEL", "EPANEL", "AUD", "EAUD", "FLOOR", "EFLOOR", "STORAGE", "ESTORAGE", "PSTORAGE" }, Macros("_PELRENORPARAMETRIC_"));
                Module1.ceq = 1;
                Module1.ResetRibbon();
                Assert.Equal(new[] { "SITE", "FSR" }, Macros("_PELRENORAEC_"));
            }
            finally
            {
                Module1.ceq = 3;
                objHost.Terminate();
            }
        }

        /// <summary>
        /// The start points the schedules' hooks at the module: the exporters ask it for the catalog,
        /// manufacturer and typical description (a typical with no number has no description).
        /// </summary>
        [Fact]
        public void StartAssignsTheSchedulesHooksToTheModule()
        {
            LoadAddIn().Terminate();
            string sDescription;

            OFCSchedulePELRIMEXServices.DoGetTypicalDescription(null, "A1", "L1", out sDescription);

            Assert.Equal("", sDescription);
            Assert.Equal(typeof(Module1), OFCSchedulePELRIMEXServices.DoGetCatalogIdentifier.Method.DeclaringType);
            Assert.Equal(typeof(Module1), OFCSchedulePELRIMEXServices.DoGetManufacturerIdentifier.Method.DeclaringType);
        }

        /// <summary>
        /// An unhandled exception is written to the content library's log, whether or not it ends the
        /// program.
        /// </summary>
        [Fact]
        public void UnhandledExceptionIsLogged()
        {
            string sMarker = Guid.NewGuid().ToString();

            Module1.OnUnhandledException(null, new UnhandledExceptionEventArgs(new InvalidOperationException(sMarker), true));

            // Read as the logger's own reader does, sharing the file with the writes still running (each on a
            // thread of its own, which a file held unshared would end with an unhandled exception), until they land.
            string sLog = "";
            for (int i = 0; i < 100 && !sLog.Contains(sMarker); i++)
            {
                System.Threading.Thread.Sleep(100);
                using (StreamReader objReader = new StreamReader(((PelreNor.Utilities.Logger.BRAVAFENTextFileLogger)ServiceLogger.Logger).GetLogFile()))
                {
                    sLog = objReader.ReadToEnd();
                }
            }
            Assert.Contains("The system WILL SHUT DOWN", sLog);
            Assert.Contains(sMarker, sLog);
        }

        /// <summary>
        /// The start runs the licence check with the serial number the installer left: the request code
        /// cannot be made from the redacted position lists, so the add-in starts free; the content
        /// library's services are up, and with no update service set no update check runs.
        /// </summary>
        [Fact]
        public void StartSetsTheLicenceStateFromTheLicenceCheck()
        {
            LoadAddIn().Terminate();

            Assert.Equal(PELRIMEXActivatorResult.ErrorResult, DrateNoLicence.Result);
            Assert.True(DrateNoLicence.IsFree);
            Assert.NotNull(ServiceManager.Current.LocationServices);
            Assert.Null(DrateNoApp.LiveUpdateResult);
        }

        /// <summary>
        /// With an update service in the host's settings, the start's check sends the add-in's own date
        /// (its file's) as the local version's.
        /// </summary>
        [Fact]
        public void UpdateCheckSendsTheAddInsOwnDate()
        {
            TcpListener objPort = new TcpListener(IPAddress.Loopback, 0);
            objPort.Start();
            string sUrl = "http://127.0.0.1:" + ((IPEndPoint)objPort.LocalEndpoint).Port + "/";
            objPort.Stop();
            HttpListener objListener = new HttpListener();
            objListener.Prefixes.Add(sUrl);
            objListener.Start();
            // The connection check's request, then the version query: each answered with an error.
            Task<string> objQuery = Task.Run(() =>
            {
                string sBody = "";
                while (!sBody.Contains("dtProductLocalVersion"))
                {
                    HttpListenerContext objContext = objListener.GetContext();
                    sBody = new StreamReader(objContext.Request.InputStream).ReadToEnd();
                    objContext.Response.StatusCode = 500;
                    objContext.Response.Close();
                }
                return sBody;
            });
            OFCInternetConnectionManager.SaveInternetConnectionSettings(new OFCInternetConnectionSettings { ProxyType = OFCProxyType.None, TestAddress = sUrl });
            string sConfig = Path.Combine(Path.GetDirectoryName(typeof(StartTests).Assembly.Location), "AutoCADHost.exe.config");
            string sHostConfig = File.ReadAllText(sConfig);
            File.WriteAllText(sConfig, sHostConfig.Replace("</configuration>", "<appSettings><add key=\"LiveUpdateServiceUrl\" value=\"" + sUrl + "LiveUpdater.asmx\" /></appSettings></configuration>"));
            try
            {
                RunHost("");
                Assert.True(objQuery.Wait(10000));
                Assert.Contains("<dtProductLocalVersion>" + File.GetLastWriteTime(typeof(DrateNoApp).Assembly.Location).ToString("s"), objQuery.Result);
            }
            finally
            {
                File.WriteAllText(sConfig, sHostConfig);
                File.Delete(OFCInternetConnectionManager.GetSettingsFilePath());
                objListener.Close();
            }
        }

        /// <summary>
        /// Loads the add-in in this process with the serial number the installer left, so that the
        /// licence check ends without waiting in its activation wizard.
        /// </summary>
        internal static Host LoadAddIn()
        {
            string sProductFolder = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "PelreNor\\Products"),
                DrateNoLicence.MainProductSeed.ToString());
            Directory.CreateDirectory(sProductFolder);
            File.WriteAllText(Path.Combine(sProductFolder, "OFCIDSINFO.ini"), "[PelreNorRALMETEC]\nSerialNumber = 123-45678901\n");
            try
            {
                Host objHost = new Host();
                objHost.Load(typeof(DrateNoApp).Assembly);
                return objHost;
            }
            finally
            {
                Directory.Delete(sProductFolder, true);
            }
        }
    }
}
