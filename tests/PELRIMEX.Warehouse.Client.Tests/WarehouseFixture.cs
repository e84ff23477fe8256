using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using PELRIMEX.Warehouse.Client;
using PELRIMEX.Warehouse.Core;
using PelreNor.Utilities.Logger;
using PririNor.Utilities;
using WarehouseServer;
using Xunit;

namespace PELRIMEX.Warehouse.Client.Tests
{
    /// <summary>
    /// The warehouse replacement (in process) and pyftpdlib on a fresh folder, five users, and the
    /// client's settings pointed at them. The local inbox goes to a fresh folder too.
    /// </summary>
    public class WarehouseFixture : IDisposable
    {
        /// <summary>
        /// Both the sign-in and the client calls pass this key.
        /// </summary>
        public const string CONST_S_SERVICE_KEY = "service-key";
        public const string CONST_S_FTP_USER = "warehouse";
        public const string CONST_S_FTP_PASSWORD = "ftp-secret";
        /// <summary>
        /// Nothing is expected to listen on port 1 of the loopback; addresses left out point here.
        /// </summary>
        public const string CONST_S_DEAD = "http://127.0.0.1:1/";

        public readonly string Folder = Path.Combine(Path.GetTempPath(), "warehouse-" + Guid.NewGuid().ToString("N"));
        public readonly string Prefix;
        public readonly string FilesPrefix;
        public readonly string FtpAddress;
        public readonly WarehouseHost Host;
        private readonly Process _objFtp;
        /// <summary>
        /// This is the client's own settings file, so the constructor backs it up and Dispose puts
        /// it back.
        /// </summary>
        private readonly string _sSettingsFile = WarehouseAppSettings.GenerateAppSettingsPath("RALMETECWarehouseClient");
        private readonly string _sSettingsBackup;

        public WarehouseFixture()
        {
            // Set before any client exists so the client's local data goes under the fresh folder.
            // Inbox files go to the Personal folder instead, which is why Dispose removes them one
            // by one.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Folder, "local"));
            // FreePort releases the port before returning it, so each port is taken up again soon
            // after.
            Prefix = "http://127.0.0.1:" + FreePort() + "/";
            FilesPrefix = "http://127.0.0.1:" + FreePort() + "/";
            // Uploads over 64 KB are refused on the service stream and must go by FTP or HTTP.
            Host = new WarehouseHost(Prefix, FilesPrefix, Path.Combine(Folder, "server"), 64 * 1024);
            Host.Store.AddUser("ana@example.com", "Ana", "ana-pass");
            foreach (string sName in new string[] { "bob", "carol", "dave", "erin" })
                Host.Store.AddUser(sName + "@example.com", sName, sName + "-pass");
            Host.Start();

            int iFtpPort = FreePort();
            FtpAddress = "ftp://127.0.0.1:" + iFtpPort + "/";
            string sScript = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ftpserver.py");
            // The FTP server serves the store's own files folder, so FTP uploads and downloads use
            // the same files as the service.
            _objFtp = Process.Start(new ProcessStartInfo("/usr/bin/python3", sScript + " 127.0.0.1 " + iFtpPort + " " + CONST_S_FTP_USER + " " + CONST_S_FTP_PASSWORD + " " + Host.Store.FilesFolder) { UseShellExecute = false, RedirectStandardError = true });
            // Standard error is read continuously so the child never blocks on a full pipe.
            _objFtp.ErrorDataReceived += delegate { };
            _objFtp.BeginErrorReadLine();
            // Waits up to 100 x 100 ms = 10 s and then goes on even if the port never opened.
            for (int i = 0; i < 100 && !IsOpen(iFtpPort); i++)
                Thread.Sleep(100);

            if (File.Exists(_sSettingsFile))
                File.Copy(_sSettingsFile, _sSettingsBackup = _sSettingsFile + ".bak", true);
        }

        public void Dispose()
        {
            Host.Stop();
            _objFtp.Kill();
            if (_sSettingsBackup != null)
                File.Copy(_sSettingsBackup, _sSettingsFile, true);
            // Removes the backup when there was one, otherwise the settings file the tests
            // created.
            File.Delete(_sSettingsBackup ?? _sSettingsFile);
            // Reads the server's messages to find which inbox files the tests left. This must run
            // before the folder holding the server store is deleted.
            foreach (string sFile in Directory.GetFiles(Path.Combine(Folder, "server", "messages")))
                foreach (Document objDocument in Host.Store.GetMessage(Path.GetFileNameWithoutExtension(sFile)).Attachments)
                    File.Delete(InboxFile(objDocument.Filename));
            Directory.Delete(Folder, true);
        }

        /// <summary>
        /// Where the local inbox keeps a downloaded document's file.
        /// </summary>
        public static string InboxFile(string sFilename)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Warehouse Inbox", Path.ChangeExtension(sFilename, "pelrimex"));
        }

        /// <summary>
        /// A client whose settings point at the warehouse, the FTP server and the HTTP file server,
        /// or at a closed port for each address given as null. The credentials are kept encrypted,
        /// as the client reads them.
        /// </summary>
        public WarehouseClient NewClient(string sWarehouse, string sFtp, string sHttp)
        {
            // Saved to the same file the client reads. A client made earlier keeps whatever it
            // already read.
            WarehouseAppSettings objSettings = new WarehouseAppSettings(_sSettingsFile);
            objSettings.SetProperty("WAREHOUSE_WS", (sWarehouse ?? CONST_S_DEAD) + "Warehouse.svc");
            objSettings.SetProperty("FTP_ADDRESS", sFtp ?? "ftp://127.0.0.1:1/");
            objSettings.SetProperty("FTP_USER_ENC", GSRijndaelEncrypter.Encrypt(CONST_S_FTP_USER));
            objSettings.SetProperty("FTP_PASS_ENC", GSRijndaelEncrypter.Encrypt(CONST_S_FTP_PASSWORD));
            objSettings.SetProperty("HTTP_ADDRESS", (sHttp ?? CONST_S_DEAD) + "warehousefiles/");
            objSettings.SetProperty("HTTP_USER_ENC", GSRijndaelEncrypter.Encrypt("http-user"));
            objSettings.SetProperty("HTTP_PASS_ENC", GSRijndaelEncrypter.Encrypt("http-pass"));
            objSettings.Save();
            return new WarehouseClient(new BRAVAFENTextFileLogger(Path.Combine(Folder, "warehouse.log")));
        }

        public WarehouseClient NewClient()
        {
            return NewClient(Prefix, FtpAddress, FilesPrefix);
        }

        private static int FreePort()
        {
            // Port 0 lets the system choose a free port.
            TcpListener objPort = new TcpListener(IPAddress.Loopback, 0);
            objPort.Start();
            int iPort = ((IPEndPoint)objPort.LocalEndpoint).Port;
            objPort.Stop();
            return iPort;
        }

        private static bool IsOpen(int iPort)
        {
            try
            {
                using (TcpClient objClient = new TcpClient("127.0.0.1", iPort))
                    return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }
    }

    /// <summary>
    /// xUnit creates one WarehouseFixture for the whole collection and disposes it after the last
    /// test.
    /// </summary>
    [CollectionDefinition("warehouse")]
    public class WarehouseCollection : ICollectionFixture<WarehouseFixture>
    {
    }

    /// <summary>
    /// Logs in at the sign-in the warehouse shares its sessions with, as 003's ServiceWarehouse does:
    /// a wrong password gives no session.
    /// </summary>
    public class SignIn : ILoginRequester
    {
        private readonly string _sPrefix;
        private readonly string _sEmail;
        private readonly string _sPassword;

        public SignIn(WarehouseFixture objFixture, string sEmail, string sPassword)
        {
            _sPrefix = objFixture.Prefix;
            _sEmail = sEmail;
            _sPassword = sPassword;
        }

        public LoginSession RequestLogin()
        {
            // Each login opens its own channel and closes it in finally, also when the call
            // throws.
            ChannelFactory<INETLoginService> objFactory = new ChannelFactory<INETLoginService>(new BasicHttpBinding(), _sPrefix + "NETLoginService.svc");
            try
            {
                NETSessionInfo objSession = objFactory.CreateChannel().Login(WarehouseFixture.CONST_S_SERVICE_KEY, _sEmail, _sPassword);
                // A wrong password gives no session, so the requester gets null.
                return objSession == null ? null : new LoginSession(objSession.Key, new WarehouseUser(objSession.User.ID, objSession.User.Email, objSession.User.Name));
            }
            finally
            {
                objFactory.Close();
            }
        }
    }
}
