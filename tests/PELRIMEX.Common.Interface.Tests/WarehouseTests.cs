/*
 * Runs the warehouse client against a WarehouseHost on loopback with one user. The Warehouse
 * fixture is built once for the class: it starts the host and points the client's settings file
 * and the registry sign-in URL at it. On Dispose it stops the host and puts the settings file back
 * as it was. The tests log in from ServiceMain.UserSettings, check messages once and run the
 * automatic checker. Messages and Owner count checks and set an event, so the test thread can wait
 * for callbacks that arrive on other threads.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using MelnoNia.Client.Controllers;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Warehouse.Client;
using PELRIMEX.Warehouse.Core;
using PririNor.Utilities;
using WarehouseServer;
using Xunit;

namespace PELRIMEX.Common.Interface.Tests
{
    public class WarehouseTests : IClassFixture<WarehouseTests.Warehouse>
    {
        /// <summary>
        /// The warehouse replacement on this machine with one user; the warehouse client's settings
        /// and the sign-in address point at it. One for the class: ServiceWarehouse keeps the client
        /// it builds first, with the address it read then.
        /// </summary>
        public class Warehouse : IDisposable
        {
            private readonly WarehouseHost _objHost;
            private readonly string _sSettingsFile = WarehouseAppSettings.GenerateAppSettingsPath("RALMETECWarehouseClient");
            private readonly byte[] _arrSettingsBackup;

            public Warehouse()
            {
                Content.Start();
                // This is the service address; the host takes a second free port for its other
                // address.
                string sPrefix = "http://127.0.0.1:" + FreePort() + "/";
                _objHost = new WarehouseHost(sPrefix, "http://127.0.0.1:" + FreePort() + "/", Content.NewFolder(), long.MaxValue);
                _objHost.Store.AddUser("ana@example.com", "Ana", "ana-pass");
                _objHost.Start();

                // Keeps the existing settings file, or null when there is none, so Dispose can
                // restore it or delete the one written here.
                _arrSettingsBackup = File.Exists(_sSettingsFile) ? File.ReadAllBytes(_sSettingsFile) : null;
                WarehouseAppSettings objSettings = new WarehouseAppSettings(_sSettingsFile);
                objSettings.SetProperty("WAREHOUSE_WS", sPrefix + "Warehouse.svc");
                // FTP and HTTP point at port 1 on loopback, where nothing listens; their user and
                // password are stored encrypted, as the _ENC keys take them.
                objSettings.SetProperty("FTP_ADDRESS", "ftp://127.0.0.1:1/");
                objSettings.SetProperty("FTP_USER_ENC", GSRijndaelEncrypter.Encrypt("u"));
                objSettings.SetProperty("FTP_PASS_ENC", GSRijndaelEncrypter.Encrypt("p"));
                objSettings.SetProperty("HTTP_ADDRESS", "http://127.0.0.1:1/");
                objSettings.SetProperty("HTTP_USER_ENC", GSRijndaelEncrypter.Encrypt("u"));
                objSettings.SetProperty("HTTP_PASS_ENC", GSRijndaelEncrypter.Encrypt("p"));
                objSettings.Save();
                // The sign-in service address goes into the registry under the connector's service
                // URL key.
                ServiceRegistryCommon.SetRegProperty(DefaultServiceConnector.CONST_S_SERVICE_URL_REG_KEY, sPrefix + "NETLoginService.svc");
            }

            public void Dispose()
            {
                _objHost.Stop();
                if (_arrSettingsBackup != null)
                    File.WriteAllBytes(_sSettingsFile, _arrSettingsBackup);
                else
                    File.Delete(_sSettingsFile);
            }
        }

        [Fact]
        public void WarehouseLogsInWithTheUserSettingsAndChecksTheMessages()
        {
            ServiceMain.UserSettings.Warehouse_WarehouseUser = "ana@example.com";
            ServiceMain.UserSettings.Warehouse_WarehousePassword = "wrong";
            // A wrong password yields null rather than an exception.
            LoginSession objRefused = ServiceWarehouse.WarehouseLoginFromSettings();
            ServiceMain.UserSettings.Warehouse_WarehousePassword = "ana-pass";
            LoginSession objSession = ServiceWarehouse.WarehouseLoginFromSettings();

            // Initialize comes after the log-ins here, and the listener is added before the check
            // starts.
            ServiceWarehouse.Initialize();
            Messages objMessages = new Messages();
            ServiceWarehouse.WarehouseClient.AddListener(objMessages);
            ServiceWarehouse.WarehouseClient.CheckNewMessages(ServiceMain.WebServiceKey, objMessages, false);
            // The client tells its listeners on a worker of their own.
            Assert.True(objMessages.Told.Wait(10000));

            Assert.Null(objRefused);
            Assert.Equal("Ana", objSession.User.Name);
            Assert.Equal("ana@example.com", objSession.User.Email);
            Assert.Empty(objMessages.NewMessages);
        }

        [Fact]
        public void AutomaticCheckStoppedInTheSecondHalfOfItsIntervalChecksNoMore()
        {
            ServiceMain.UserSettings.Warehouse_WarehouseUser = "ana@example.com";
            ServiceMain.UserSettings.Warehouse_WarehousePassword = "ana-pass";
            ServiceMain.UserSettings.Warehouse_CheckMessagesInterval = 1;
            ServiceWarehouse.Initialize();
            Owner objOwner = new Owner();
            ServiceWarehouse.SetAutoCheckOwner(objOwner);
            try
            {
                // The check comes half an interval (30 s) after the start, and the stop after it.
                ServiceWarehouse.StartWarehouseAutoChecker();
                // A 45 s wait covers the check due 30 s after the start, with room to spare.
                Assert.True(objOwner.Told.Wait(45000));
                // One more second puts the stop after the check, in the second half of the
                // interval.
                Thread.Sleep(1000);
                ServiceWarehouse.StopWarehouseAutoChecker();
                // A worker started again when the stopped one ends would check 30 s after that.
                Thread.Sleep(65000);
            }
            finally
            {
                // Interval 0 and a second stop leave no checker running, even when an assert above
                // fails.
                ServiceMain.UserSettings.Warehouse_CheckMessagesInterval = 0;
                ServiceWarehouse.StopWarehouseAutoChecker();
            }

            // Checks counts calls of GetNewMessagesStarted, so a second worker's check would make
            // it 2.
            Assert.Equal(1, objOwner.Checks);
        }

        /// <summary>
        /// Logs in as the automatic check does, and keeps the messages found and the number of checks.
        /// </summary>
        private class Messages : ILoginRequester, ICheckNewMessagesListener
        {
            public Message[] NewMessages;
            public int Checks;
            public readonly System.Threading.ManualResetEventSlim Told = new System.Threading.ManualResetEventSlim();

            public LoginSession RequestLogin() { return ServiceWarehouse.WarehouseLoginFromSettings(); }
            /// <summary>
            /// Interlocked is used because the client calls this from its own worker thread.
            /// </summary>
            public void GetNewMessagesStarted() { Interlocked.Increment(ref Checks); }
            /// <summary>
            /// A failed check also sets Told, so the wait ends at once; NewMessages then stays
            /// null.
            /// </summary>
            public void GetNewMessagesFailed() { Told.Set(); }
            public void GetNewMessagesFinished(Message[] arrNewMessages) { NewMessages = arrNewMessages; Told.Set(); }
            public void DownloadMissingDocumentsFilesStarted() { }
            public void DownloadMissingDocumentsFilesFailed() { }
            public void DownloadMissingDocumentsFilesFinished() { }
            public void DownloadDocumentStarted(Document objDocument) { }
            public void DownloadDocumentProgressChanged(Document objDocument, int iPctRead) { }
            public void DownloadDocumentFailed(Document objDocument) { }
            public void DownloadDocumentFinished(Document objDocument) { }
        }

        private class Owner : Messages, IAutoCheckerOwner
        {
            public void WarehouseServerNotAvailable(string sReason) { }
            public void WarehouseWrongCoreVersion() { }
            public void InvalidRequester() { }
        }

        private static int FreePort()
        {
            // Port 0 lets the system choose a free port, which is read back from the endpoint; the
            // listener is then stopped so the host can bind that port.
            TcpListener objPort = new TcpListener(IPAddress.Loopback, 0);
            objPort.Start();
            int iPort = ((IPEndPoint)objPort.LocalEndpoint).Port;
            objPort.Stop();
            return iPort;
        }
    }
}
