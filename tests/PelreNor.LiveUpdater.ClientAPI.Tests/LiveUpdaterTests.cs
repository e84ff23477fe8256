/*
 * Runs the live update client API against an in-process update server on a free loopback port,
 * with a package folder that holds versions 1.0 and 2.0 of one product. xUnit makes a new instance
 * for each test, so each test gets its own temporary root, product GUID and server. The
 * constructor builds the packages and points the saved connection test address at the server, and
 * Dispose stops the server and deletes the folders. Calls that open windows run inside
 * WithWindows, whose timer clicks Yes on the version warning and hands the download window to each
 * test's own callback. The server's request log serves both as evidence in asserts and as the
 * message of a timeout failure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using LiveUpdateServer;
using PelreNor.Utilities.Logger;
using PelreNor.Windows.Proxy;
using Xunit;

namespace PelreNor.LiveUpdater.ClientAPI.Tests
{
    /// <summary>
    /// The client against the update server replacement (stubs/LiveUpdateServer), its windows
    /// answered as a user would. One class: the client keeps its workers and window state static.
    /// </summary>
    public class LiveUpdaterTests : IDisposable
    {
        /// <summary>
        /// The server is started with this key and every service info sends it, so both sides
        /// agree.
        /// </summary>
        private const string CONST_S_KEY = "SERVICE-KEY";
        private const string CONST_S_SERIAL = "123-45678901";

        private readonly string _sRoot = Path.Combine(Path.GetTempPath(), "LiveUpdaterTests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// A new GUID per test names the server's package folder and the client's download folder
        /// under the temp path, and Dispose removes both.
        /// </summary>
        private readonly string _sProductGUID = Guid.NewGuid().ToString();
        /// <summary>
        /// The server writes its requests here, and tests search the text for range requests and
        /// SOAP calls.
        /// </summary>
        private readonly StringWriter _objServerLog = new StringWriter();
        private readonly OFCILogger _objLogger;
        /// <summary>
        /// Replaced by StartServer, which also sets _sUrl to the new address.
        /// </summary>
        private UpdateServer _objServer;
        private string _sUrl;

        public LiveUpdaterTests()
        {
            // The server reads this layout: packages/<GUID> holds name.txt for the product name
            // and one folder per version, and version 2.0 adds a bin folder.
            string sPackages = Path.Combine(_sRoot, "packages", _sProductGUID);
            Directory.CreateDirectory(Path.Combine(sPackages, "1.0"));
            Directory.CreateDirectory(Path.Combine(sPackages, "2.0", "bin"));
            File.WriteAllText(Path.Combine(sPackages, "name.txt"), "PELRIMEX Tools");
            File.WriteAllText(Path.Combine(sPackages, "1.0", "readme.txt"), "version 1");
            File.WriteAllText(Path.Combine(sPackages, "2.0", "readme.txt"), "version 2");
            // 300000 bytes from a Random with a fixed seed, so the content is the same on every
            // run and AssertInstalled can check the size.
            byte[] arrTool = new byte[300000];
            new Random(7).NextBytes(arrTool);
            File.WriteAllBytes(Path.Combine(sPackages, "2.0", "bin", "tool.dat"), arrTool);
            _objLogger = new BRAVAFENTextFileLogger(Path.Combine(Path.GetTempPath(), "LiveUpdaterTests.log"));

            // The connection check tests the address of the user's connection settings: this server.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(_sRoot, "config"));
            OFCInternetConnectionSettings objSettings = new OFCInternetConnectionSettings();
            objSettings.ProxyType = OFCProxyType.None;
            // The server must start first, since its address is known only once StartServer has
            // picked the port. Here the volume per serial is long.MaxValue, while the
            // blocked-serial tests pass 0.
            StartServer(long.MaxValue);
            objSettings.TestAddress = _sUrl;
            OFCInternetConnectionManager.SaveInternetConnectionSettings(objSettings);
        }

        public void Dispose()
        {
            _objServer.Stop();
            // The download folder under the temp path exists only after a download, hence the
            // Exists check.
            foreach (string sFolder in new string[] { Path.Combine(Path.GetTempPath(), _sProductGUID), _sRoot })
                if (Directory.Exists(sFolder))
                    Directory.Delete(sFolder, true);
        }

        private void StartServer(long lVolumePerSerial)
        {
            // A second call stops the running server before replacing it.
            if (_objServer != null)
                _objServer.Stop();
            // Port 0 lets the system choose a free port, and the listener is stopped right away so
            // UpdateServer can bind the same port.
            TcpListener objPort = new TcpListener(IPAddress.Loopback, 0);
            objPort.Start();
            _sUrl = "http://127.0.0.1:" + ((IPEndPoint)objPort.LocalEndpoint).Port + "/";
            objPort.Stop();
            _objServer = new UpdateServer(_sUrl, Path.Combine(_sRoot, "packages"), CONST_S_KEY, lVolumePerSerial, _objServerLog);
            _objServer.Start();
        }

        private BRAVAFENLiveUpdaterServiceInfo ServiceInfo
        {
            // The SOAP endpoint on the current server address; it is built fresh on each read, so
            // it follows a restart.
            get { return new BRAVAFENLiveUpdaterServiceInfo(_sUrl + "LiveUpdater.asmx", CONST_S_KEY); }
        }

        private BRAVAFENLiveUpdaterProductInfo ProductInfo(string sLocalVersion)
        {
            // Only the local version varies, while the GUID, serial and today's date tie the
            // request to this test's product and server.
            return new BRAVAFENLiveUpdaterProductInfo(_sProductGUID, "1033", "1", sLocalVersion, "SOFTWARE", "1.0", CONST_S_SERIAL, DateTime.Today);
        }

        private string InstallFolder
        {
            get { return Path.Combine(_sRoot, "install"); }
        }

        private BRAVAFENRequestHttpInfo HttpInfo
        {
            // HTTP downloads come from the server's files path, and tests that pass null instead
            // get the package through the SOAP service.
            get { return new BRAVAFENRequestHttpInfo(_sUrl + "files", null, null); }
        }

        private OFCUpdateRequest NewRequest(BRAVAFENRequestHttpInfo objHttpInfo)
        {
            // Local version 1.0, with the current product info fetched from the service when the
            // request is built.
            return new OFCUpdateRequest(ServiceInfo, ProductInfo("1.0"),
                OFCLiveUpdaterController.GetCurrentProductInfo(ServiceInfo, ProductInfo("1.0")),
                InstallFolder, null, objHttpInfo, null);
        }

        /// <summary>
        /// Runs the call while a timer answers its windows: Yes in the version warning, and the
        /// download window handed to fnDownloadWindow at each tick. Closes everything after 60 s.
        /// </summary>
        private T WithWindows<T>(Func<T> fnCall, Action<OFCDownloadUpdateForm> fnDownloadWindow)
        {
            DateTime dtLimit = DateTime.Now.AddSeconds(60);
            bool bTimedOut = false;
            Timer objTimer = new Timer();
            objTimer.Interval = 100;
            objTimer.Tick += delegate
            {
                // Copied to a list first, because closing a form changes Application.OpenForms
                // while it is being enumerated.
                foreach (Form objForm in Application.OpenForms.Cast<Form>().ToList())
                {
                    // Past the limit, every open form is closed and the timeout is flagged, so the
                    // test fails instead of hanging.
                    if (DateTime.Now > dtLimit)
                    {
                        bTimedOut = true;
                        objForm.Close();
                    }
                    else if (objForm is BRAVAFENVersionWarningForm && objForm.Visible)
                        ((Button)objForm.Controls["btnYes"]).PerformClick();
                    else if (objForm is OFCDownloadUpdateForm && objForm.Visible)
                        fnDownloadWindow((OFCDownloadUpdateForm)objForm);
                }
            };
            objTimer.Start();
            try
            {
                // The call runs on the test thread, and its modal windows pump the message loop in
                // which the ticks run.
                return fnCall();
            }
            finally
            {
                objTimer.Stop();
                // A timeout fails the test here, with the server log in the message so the
                // requests made so far show where the run stalled.
                Assert.False(bTimedOut, "The windows did not finish:\n" + _objServerLog);
            }
        }

        private static Button GetButton(Form objForm, string sName)
        {
            // Looks only among the form's direct controls, and a missing name gives null.
            return (Button)objForm.Controls[sName];
        }

        /// <summary>
        /// Closes the download window once its run has ended (its stop button reads "Close").
        /// </summary>
        private static void CloseWhenDone(OFCDownloadUpdateForm objForm)
        {
            Button btnClose = GetButton(objForm, "btnCloseOrStop");
            // The stop button's text becomes Close only after the run ends, so earlier ticks leave
            // the window alone.
            if (btnClose.Text == "Close")
                btnClose.PerformClick();
        }

        private void AssertInstalled()
        {
            // The installed files must be those of version 2: the readme text and the full 300000
            // bytes of tool.dat.
            Assert.Equal("version 2", File.ReadAllText(Path.Combine(InstallFolder, "readme.txt")));
            Assert.Equal(300000, new FileInfo(Path.Combine(InstallFolder, "bin", "tool.dat")).Length);
        }

        [Fact]
        public void CheckProductVersionOfACurrentProductAsksNothing()
        {
            // Local version 2.0 is the latest on the server, so no window opens and nothing is
            // written into the install folder.
            OFCUpdateRequestStatus tpStatus = BRAVAFENLiveUpdaterDefaultInterface.CheckProductVersion(null, ServiceInfo,
                ProductInfo("2.0"), InstallFolder, _objLogger, HttpInfo);

            Assert.Equal(OFCUpdateRequestStatus.AlreadyUpdated, tpStatus);
            Assert.False(Directory.Exists(InstallFolder));
        }

        [Fact]
        public void CheckProductVersionOfAnOutdatedProductDownloadsAndInstallsTheUpdate()
        {
            string[] arrRow = null;
            OFCUpdateRequestStatus tpStatus = WithWindows(() => BRAVAFENLiveUpdaterDefaultInterface.CheckProductVersion(null, ServiceInfo,
                ProductInfo("1.0"), InstallFolder, _objLogger, HttpInfo), delegate (OFCDownloadUpdateForm objForm)
            {
                // Only the first tick reads the grid and clicks Install; later ticks return at
                // once.
                if (arrRow != null)
                    return;
                DataGridViewRow dgRow = ((DataGridView)objForm.Controls["dgProducts"]).Rows[0];
                arrRow = new string[] { (string)dgRow.Cells["colName"].Value, (string)dgRow.Cells["colVersion"].Value, (string)dgRow.Cells["colSize"].Value };
                GetButton(objForm, "btnInstall").PerformClick();
            });

            Assert.Equal(OFCUpdateRequestStatus.SystemUpdated, tpStatus);
            // The size column shows bytes as MB with two decimals: 300009 / 1048576 = 0.286, shown
            // as 0.29 MB in the current culture.
            Assert.Equal(new string[] { "PELRIMEX Tools", "2.0", (300009 / 1048576.0).ToString("0.00") + " MB" }, arrRow);
            AssertInstalled();
        }

        [Fact]
        public void UpdateProductsResumesAPartDownloadAndInstallsWithProgress()
        {
            // The first half of the package is already on disk from an interrupted download.
            OFCDynamicService objService = new OFCDynamicService(ServiceInfo);
            BRAVAFENLiveUpdaterProductInfo objProductInfo = ProductInfo("1.0");
            // The server builds the package in the background. The returned name is the package
            // file, and the loop polls every 100 ms until the package is ready.
            string sName = objService.StartGeneratingUserProductUpdatePackage2013(CONST_S_KEY, null, CONST_S_SERIAL, _sProductGUID, "1033", "1", "1.0", DateTime.Today);
            while (!objService.IsUserProductUpdatePackageGenerated(CONST_S_KEY, null, CONST_S_SERIAL, _sProductGUID, "1033", "1", "1.0", DateTime.Today))
                System.Threading.Thread.Sleep(100);
            byte[] arrPackage = new WebClient().DownloadData(_sUrl + "files/" + sName);
            // The part file goes where the client keeps downloads: the temp path, then the product
            // GUID, then Down.
            string sPartFile = Path.Combine(Path.GetTempPath(), _sProductGUID, "Down", sName);
            Directory.CreateDirectory(Path.GetDirectoryName(sPartFile));
            // Only the first 100000 bytes are written, as an interrupted download would leave
            // them.
            File.WriteAllBytes(sPartFile, arrPackage.Take(100000).ToArray());

            OFCUpdateRequest objRequest = NewRequest(HttpInfo);
            List<int> lstProgress = new List<int>();
            int iDownloadCompleted = 0;
            int iInstallCompleted = 0;
            objRequest.OnDownloadProgressChanged += (objSender, iPct) => { lock (lstProgress) lstProgress.Add(iPct); };
            objRequest.OnDownloadCompleted += objSender => iDownloadCompleted++;
            objRequest.OnInstallPackageCompleted += objSender => iInstallCompleted++;

            UpdateProcessResult objResult = WithWindows(() => BRAVAFENLiveUpdaterDefaultInterface.UpdateProducts(null, new OFCUpdateRequest[] { objRequest }, true, _objLogger), CloseWhenDone);

            // The server log shows the client asked only for the rest, from byte 100000 on.
            Assert.Contains("GET /files/" + sName + " bytes=100000-", _objServerLog.ToString());
            Assert.Equal(1, objResult.ResultCount);
            Assert.False(objResult.CancelledByUser);
            Assert.False(objResult.HadErrors);
            Assert.Equal(OFCUpdateRequestStatus.SystemUpdated, objResult.StatusByNumber[_sProductGUID]);
            Assert.NotEmpty(lstProgress);
            // With 100000 of the 300009 bytes already there (33.3 percent), the first report is at
            // least 33, and no report reaches 100.
            Assert.True(lstProgress[0] >= 33 && lstProgress.TrueForAll(iPct => iPct < 100), string.Join(",", lstProgress));
            Assert.Equal(1, iDownloadCompleted);
            Assert.Equal(1, iInstallCompleted);
            AssertInstalled();
        }

        /// <summary>
        /// Counts the instances read back from a serialized stream.
        /// </summary>
        [Serializable]
        private class NotAPackage
        {
            /// <summary>
            /// Static, so the count covers every instance, and the test resets it before the run.
            /// </summary>
            public static int ReadCount;

            /// <summary>
            /// Runs after BinaryFormatter rebuilds an instance, so ReadCount counts each one read
            /// back.
            /// </summary>
            [System.Runtime.Serialization.OnDeserialized]
            private void OnDeserialized(System.Runtime.Serialization.StreamingContext objContext)
            {
                ReadCount++;
            }
        }

        [Fact]
        public void ADownloadedFileHoldingAnotherTypeIsNotReadBackAsObjects()
        {
            // The download folder already holds a file of the package's size whose content is
            // another serialized object.
            OFCDynamicService objService = new OFCDynamicService(ServiceInfo);
            string sName = objService.StartGeneratingUserProductUpdatePackage2013(CONST_S_KEY, null, CONST_S_SERIAL, _sProductGUID, "1033", "1", "1.0", DateTime.Today);
            while (!objService.IsUserProductUpdatePackageGenerated(CONST_S_KEY, null, CONST_S_SERIAL, _sProductGUID, "1033", "1", "1.0", DateTime.Today))
                System.Threading.Thread.Sleep(100);
            int iPackageLength = new WebClient().DownloadData(_sUrl + "files/" + sName).Length;
            MemoryStream objContent = new MemoryStream();
            // The stream holds a serialized NotAPackage, and SetLength pads it with zero bytes to
            // the package's exact length.
            new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(objContent, new NotAPackage());
            objContent.SetLength(iPackageLength);
            // Placed where the client looks for its download of this package.
            string sDownloadedFile = Path.Combine(Path.GetTempPath(), _sProductGUID, "Down", sName);
            Directory.CreateDirectory(Path.GetDirectoryName(sDownloadedFile));
            File.WriteAllBytes(sDownloadedFile, objContent.ToArray());
            NotAPackage.ReadCount = 0;

            WithWindows(() => BRAVAFENLiveUpdaterDefaultInterface.UpdateProducts(null, new OFCUpdateRequest[] { NewRequest(HttpInfo) }, true, _objLogger), CloseWhenDone);

            // A file of full length makes the client ask for no range, so this file is all it
            // gets.
            Assert.DoesNotContain("GET /files/" + sName + " bytes=", _objServerLog.ToString());
            // Nothing in the file was deserialized as a NotAPackage.
            Assert.Equal(0, NotAPackage.ReadCount);
        }

        [Fact]
        public void UpdateProductsWithoutAFileServerTakesThePackageFromTheService()
        {
            // With no HTTP info, the client gets the package through the service's SOAP call.
            UpdateProcessResult objResult = WithWindows(() => BRAVAFENLiveUpdaterDefaultInterface.UpdateProducts(null, new OFCUpdateRequest[] { NewRequest(null) }, true, _objLogger), CloseWhenDone);

            // Carriage returns are dropped so the match holds whatever line ending the log uses.
            Assert.Contains("SOAP GetUserProductUpdatePackage\n", _objServerLog.ToString().Replace("\r", ""));
            Assert.Equal(1, objResult.ResultCount);
            AssertInstalled();
        }

        [Fact]
        public void AFailedInstallIsReportedAsAnErrorWhenTheWindowCloses()
        {
            // A file takes the install folder's place, so the package cannot be written there.
            File.WriteAllText(InstallFolder, "");
            List<UpdateProcessResult> lstFinished = new List<UpdateProcessResult>();
            // Collects each result the static UpdateFinished event raises during the call.
            UpdateFinishedHandler evFinished = objResult => lstFinished.Add(objResult);
            BRAVAFENLiveUpdaterDefaultInterface.UpdateFinished += evFinished;
            try
            {
                UpdateProcessResult objResult = WithWindows(() => BRAVAFENLiveUpdaterDefaultInterface.UpdateProducts(null, new OFCUpdateRequest[] { NewRequest(HttpInfo) }, true, _objLogger), CloseWhenDone);

                Assert.True(objResult.HadErrors);
                Assert.Equal(0, objResult.ResultCount);
                // The event fires once, with the same error flag as the returned result.
                Assert.True(lstFinished.Single().HadErrors);
            }
            finally
            {
                // Removed again, since the event is static and a handler left attached would
                // collect results in later tests.
                BRAVAFENLiveUpdaterDefaultInterface.UpdateFinished -= evFinished;
            }
        }

        [Fact]
        public void ABlockedSerialCannotBeChosenForTheUpdate()
        {
            // The server allows zero volume per serial, so this serial is blocked.
            StartServer(0);
            bool bInstallClicked = false;
            bool[] arrRowState = null;

            UpdateProcessResult objResult = WithWindows(() => BRAVAFENLiveUpdaterDefaultInterface.CheckVersions(null, new OFCUpdateRequest[] { NewRequest(HttpInfo) }, false, _objLogger),
                delegate (OFCDownloadUpdateForm objForm)
                {
                    // The first tick records whether the row is read-only and checked, then clicks
                    // Install; every later tick clicks the stop or close button.
                    if (!bInstallClicked)
                    {
                        DataGridViewRow dgRow = ((DataGridView)objForm.Controls["dgProducts"]).Rows[0];
                        arrRowState = new bool[] { dgRow.ReadOnly, (bool)dgRow.Cells["colInstallCheck"].Value };
                        GetButton(objForm, "btnInstall").PerformClick();
                        bInstallClicked = true;
                    }
                    else
                        GetButton(objForm, "btnCloseOrStop").PerformClick();
                });

            // The blocked row is read-only and unchecked.
            Assert.Equal(new bool[] { true, false }, arrRowState);
            // No package generation was requested, so the Install click started nothing for the
            // unchecked row.
            Assert.DoesNotContain("StartGenerating", _objServerLog.ToString());
            Assert.True(objResult.CancelledByUser);
            Assert.Equal(0, objResult.ResultCount);
            // The request keeps its first status, and the run counts as cancelled by the user.
            Assert.Equal(OFCUpdateRequestStatus.Created, objResult.StatusByNumber[_sProductGUID]);
        }

        [Fact]
        public void ClickingTheRowOfABlockedSerialLeavesItUnchecked()
        {
            StartServer(0);
            bool? bChecked = null;

            WithWindows(() => BRAVAFENLiveUpdaterDefaultInterface.CheckVersions(null, new OFCUpdateRequest[] { NewRequest(HttpInfo) }, false, _objLogger),
                delegate (OFCDownloadUpdateForm objForm)
                {
                    DataGridView dgProducts = (DataGridView)objForm.Controls["dgProducts"];
                    if (bChecked == null)
                    {
                        // OnCellClick is protected, so it is called through reflection to simulate
                        // a click on the first cell of the first row.
                        typeof(DataGridView).GetMethod("OnCellClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                            .Invoke(dgProducts, new object[] { new DataGridViewCellEventArgs(0, 0) });
                        bChecked = (bool)dgProducts.Rows[0].Cells["colInstallCheck"].Value;
                    }
                    // Every tick, the first included, closes the window after any click.
                    GetButton(objForm, "btnCloseOrStop").PerformClick();
                });

            Assert.False(bChecked);
        }

        [Fact]
        public void AnUnreachableServiceEndsTheCheckWithItsError()
        {
            // The connection test passes (this server answers); the service's port is closed.
            TcpListener objPort = new TcpListener(IPAddress.Loopback, 0);
            objPort.Start();
            BRAVAFENLiveUpdaterServiceInfo objServiceInfo = new BRAVAFENLiveUpdaterServiceInfo("http://127.0.0.1:" + ((IPEndPoint)objPort.LocalEndpoint).Port + "/LiveUpdater.asmx", CONST_S_KEY);
            objPort.Stop();

            // The WebException from the service call reaches the caller.
            Assert.Throws<WebException>(() => BRAVAFENLiveUpdaterDefaultInterface.CheckProductVersion(null, objServiceInfo,
                ProductInfo("1.0"), InstallFolder, _objLogger, HttpInfo));
        }

        [Fact]
        public void AVetoBeforeTheUpdateOpensNoWindow()
        {
            // The handler clears CanStart, which stops the update before any window opens.
            BeforeUpdateHandler evVeto = objArgs => objArgs.CanStart = false;
            BRAVAFENLiveUpdaterDefaultInterface.OnBeforeUpdate += evVeto;
            try
            {
                // Called without WithWindows, so a window opening here would block the test.
                UpdateProcessResult objResult = BRAVAFENLiveUpdaterDefaultInterface.UpdateProducts(null, new OFCUpdateRequest[] { NewRequest(HttpInfo) }, true, _objLogger);

                Assert.Equal(0, objResult.ResultCount);
                Assert.False(objResult.CancelledByUser);
                // No request gets a status, so none was processed.
                Assert.Empty(objResult.StatusByNumber);
            }
            finally
            {
                // Removed again, since the event is static.
                BRAVAFENLiveUpdaterDefaultInterface.OnBeforeUpdate -= evVeto;
            }
        }
    }
}
