/*
 * Builds a content store on disk from the test library plus a few extra files, then serves it
 * through a ContentHost on two loopback HTTP prefixes and a Python FTP server. The addresses of
 * these servers are written into the service registry settings before the content library is
 * started on a new, empty Main location. All of this runs once, in the static constructor, which
 * the first use of the class triggers. Start exists only to cause that. The helpers then drive the
 * client as a user would: SignIn and LogIn answer the login dialog from a WinForms timer, Load
 * waits for a palette page, and Write, Copy, Png and FreePort feed the setup.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ContentServices;
using MelnoNia.Client;
using MelnoNia.Client.Controllers;
using PELRIMEX.Common.Interface.DataSources;
using PELRIMEX.Common.Interface.Factories;
using PELRIMEX.Common.Interface.Models;
using PELRIMEX.Common.Interface.Models.Metro;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Core.DAO.XmlDAO;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Entities.Search;
using PELRIMEX.Core.Factories;
using PELRIMEX.Core.Services;
using PELRIMEX.IO.File.Parser;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PELRIMEX.Common.Interface.Online.Tests
{
    /// <summary>
    /// Once per run: the replacement of the online servers (stubs/ContentServices and its FTP
    /// server) on this machine over a store made from the test content library, the add-in's
    /// server addresses pointed at it, and the content library started as the program does, with an
    /// empty main location to download into.
    /// </summary>
    internal static class Online
    {
        public const string CONST_S_EMAIL = "ana@example.com";
        public const string CONST_S_PASSWORD = "ana-pass";

        /// <summary>
        /// Each run gets its own folder under the temp path, named by a new GUID, so the store,
        /// settings and location of one run are kept apart from those of other runs.
        /// </summary>
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "pelrimex-online-tests", Guid.NewGuid().ToString("N"));
        public static readonly ContentHost Host;
        public static readonly string Prefix;
        public static readonly ILOCATION Location;
        /// <summary>
        /// The test framework's assembly: its bytes are copied into the store as the module file,
        /// and its file name names that copy.
        /// </summary>
        public static readonly string ModuleFile = typeof(FactAttribute).Assembly.Location;

        static Online()
        {
            // The servers answer in this process, beside the clients that wait on them: enough pool
            // threads from the start that a waiting client never holds up the server's answer.
            ThreadPool.SetMinThreads(32, 32);
            // Mono on Linux takes per-user config and data folders from these variables, so
            // settings the services write land under Root.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "config"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Root, "data"));

            // The store: the test library with a texture image, a thumbnail, a logo, a module file
            // and the product's releases, packed as the file servers hand it out.
            string sStore = Path.Combine(Root, "store");
            // Copy keeps the library's folder tree, so the paths below, such as A1/L1/Common, line
            // up with the copied files.
            Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Library"), Path.Combine(sStore, "library"));
            // Without its typical: a library typical's model holds WPF types.
            string sChairs = Path.Combine(sStore, "library", "A1", "L1", "Common", "library.xml");
            File.WriteAllText(sChairs, File.ReadAllText(sChairs).Replace("<typical number=\"TY1\" />", string.Empty));
            // The typical's folder goes too, so the store keeps neither the entry nor its files.
            Directory.Delete(Path.Combine(sStore, "library", "A1", "L1", "Common", "Typicals"), true);
            // A texture entry and the image it names, an 8 by 8 pixel square of solid red made by
            // Png.
            Write(Path.Combine(sStore, "library", "A1", "Extended", "Textures", "TX2.xml"), "<XmlTexture Number=\"TX2\" MapType=\"Box\"><Image FileName=\"tx2.png\" /></XmlTexture>");
            Write(Path.Combine(sStore, "library", "A1", "Extended", "TexturesGraphics", "tx2.png"), Png(8, Color.Red));
            Write(Path.Combine(sStore, "files", "ContentCommunityPublic", "A1", "L1", "Thumbs", "ch100.bmp"), new byte[] { 66, 77, 1 });
            Write(Path.Combine(sStore, "files", "ContentCommunityPublic", "A1", "logo_thumb.gif"), new byte[] { 71, 73, 70 });
            Write(Path.Combine(sStore, "files", "A1", "50.0", "1", Path.GetFileName(ModuleFile)), File.ReadAllBytes(ModuleFile));
            Write(Path.Combine(sStore, "products.xml"), "<products><product key=\"PELRIMEX\"><release version=\"1.0\" /><release version=\"1.1\" /><release version=\"2.0\" /></product></products>");
            // Two separate free ports: Prefix is given to the host as its service address and the
            // second as its files address.
            Prefix = "http://127.0.0.1:" + FreePort() + "/";
            string sFilesPrefix = "http://127.0.0.1:" + FreePort() + "/";
            Host = new ContentHost(Prefix, sFilesPrefix, sStore);
            // The user's e-mail and password are the constants that SignIn logs in with.
            Host.Store.AddUser(7, CONST_S_EMAIL, "Ana", CONST_S_PASSWORD);
            // Packing comes after the user is added and before Start, so the servers start on the
            // finished store.
            Host.Store.Pack();
            Host.Start();

            int iFtpPort = FreePort();
            // The FTP script serves the store's files folder on its own loopback port, with
            // account arguments passed on its command line.
            Process objFtp = Process.Start(new ProcessStartInfo("/usr/bin/python3", string.Format("\"{0}\" 127.0.0.1 {1} \"{2}\" \"<FTP_USER>:<FTP_PASSWORD>\" \"<FTP_INTERNAL_USER>:<FTP_INTERNAL_PASSWORD>\"",
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ftpserver.py"), iFtpPort, Host.Store.FilesFolder)) { UseShellExecute = false });
            // Blocks until the script accepts connections, so later FTP calls do not race its
            // start.
            WaitForPort(iFtpPort);
            // Both servers live as long as the test domain: on unload the FTP process is killed
            // and the HTTP host stopped.
            AppDomain.CurrentDomain.DomainUnload += delegate
            {
                objFtp.Kill();
                Host.Stop();
            };

            // Content, render, web-services and ads go to Prefix; the files and cloud settings
            // below go to the files prefix over HTTP and to the one FTP server.
            SetServers(Prefix);
            ServiceRegistryCommon.SetRegProperty(DefaultServiceConnector.CONST_S_SERVICE_URL_REG_KEY, Prefix + "MelnoNia/NETLoginService.svc");
            ServiceRegistryCommon.SetRegProperty(ServiceRegistryCommon.CONST_S_FILES_HTTP_SERVER_REG_KEY, sFilesPrefix);
            ServiceRegistryCommon.SetRegProperty(ServiceRegistryCommon.CONST_S_CLOUD_HTTP_SERVER_REG_KEY, sFilesPrefix);
            ServiceRegistryCommon.SetRegProperty(ServiceRegistryCommon.CONST_S_FILES_FTP_SERVER_REG_KEY, "ftp://127.0.0.1:" + iFtpPort + "/");
            ServiceRegistryCommon.SetRegProperty(ServiceRegistryCommon.CONST_S_CLOUD_FTP_SERVER_REG_KEY, "ftp://127.0.0.1:" + iFtpPort + "/");
            ServiceRegistryCommon.SetRegProperty(ServiceRegistryCommon.CONST_S_CONNECTIVITY_CHECK_REG_KEY, "127.0.0.1");

            // Initialisation comes first, because the location calls below go through
            // ServiceManager.Current.
            ServiceManager.Initialize(new DefaultEntityFactoriesFactory(new LocalTypicalFactory(), new LibraryTypicalFactory(), new SmartSearchFactory(), new SharedFolderFactory(), new ModelFinishedItemFactory()),
                new XmlDAOFactory(ServiceMain.GetLocationDefaultRoamingPath(), new PELRIMEXParser()));
            string sLocation = Path.Combine(Root, "location");
            Directory.CreateDirectory(sLocation);
            // An empty read-write folder becomes the Main location, the place downloads are
            // written into.
            ServiceManager.Current.LocationServices.SaveNewLocation("Main", sLocation, LocationAccess.ReadWrite);
            List<ILOCATION> lstLocations = new List<ILOCATION>();
            ServiceManager.Current.LocationServices.LoadLocations(lstLocations);
            // Location is the first of the loaded locations, expected to be the Main one just
            // saved.
            Location = lstLocations[0];

            // The palette's data manager as the start makes it; MetroDataManager.Initialize itself
            // goes through ServiceSearch, whose fields are WPF types that Mono cannot load.
            typeof(MetroDataManager).GetField("_objCurrent", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null,
                typeof(MetroDataManager).GetConstructors(BindingFlags.NonPublic | BindingFlags.Instance)[0].Invoke(new object[] { DisplayGraphicType.All, SearchGraphicFilter.Any, new List<SearchGraphicFilter> { SearchGraphicFilter.None } }));
        }

        /// <summary>
        /// Calling this empty method runs the static constructor if it has not run yet, so a test
        /// can have the whole setup done before its own steps; later calls do nothing.
        /// </summary>
        public static void Start()
        {
        }

        public static LocationManager Manager
        {
            // Looked up again on each read, through the content library's current manager for
            // Location.
            get { return ServiceManager.Current.GetManager(Location); }
        }

        /// <summary>
        /// Points the content, render, web-services and ads addresses at a server.
        /// </summary>
        public static void SetServers(string sPrefix)
        {
            foreach (string sKey in new[] { ServiceRegistryCommon.CONST_S_CLOUD_SERVER_REG_KEY, ServiceRegistryCommon.CONST_S_RENDER_SERVER_REG_KEY, ServiceRegistryCommon.CONST_S_WEBSERVICES_SERVER_REG_KEY, ServiceRegistryCommon.CONST_S_ADS_SERVER_REG_KEY })
            {
                ServiceRegistryCommon.SetRegProperty(sKey, sPrefix);
            }
        }

        /// <summary>
        /// Makes sure the user is signed in, through the login dialog.
        /// </summary>
        public static void SignIn()
        {
            // Logs in only while SessionInfo is null; a login that does not end in OK fails the
            // assertion.
            if (NETClientController.Current.SessionInfo == null)
            {
                Assert.Equal(DialogResult.OK, LogIn(CONST_S_EMAIL, CONST_S_PASSWORD, new List<string>()));
            }
        }

        /// <summary>
        /// Shows the login dialog as the add-in does and answers it as a user would: types the e-mail
        /// and the password and presses OK. A dialog that stays open keeps its message and is
        /// cancelled.
        /// </summary>
        public static DialogResult LogIn(string sEmail, string sPassword, List<string> lstMessages)
        {
            // Shared between ticks: false until the first visible form has been filled in and
            // submitted.
            bool bAnswered = false;
            // A WinForms timer ticks on this thread's message loop, so it fires while DoLogin's
            // dialog runs that loop and can reach the dialog's controls.
            using (System.Windows.Forms.Timer objTimer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                objTimer.Tick += delegate
                {
                    // The last open form is taken as the login dialog; if there is none, or it is
                    // hidden, the tick does nothing and the next one tries again.
                    Form frmLogin = Application.OpenForms.Cast<Form>().LastOrDefault();
                    if (frmLogin == null || !frmLogin.Visible)
                        return;
                    List<Control> lstControls = frmLogin.Controls.Cast<Control>().ToList();
                    if (!bAnswered)
                    {
                        // The first text box gets the e-mail and the second the password, so the
                        // dialog's controls must come in that order; with fewer than two boxes
                        // this throws IndexOutOfRangeException.
                        TextBox[] arrBoxes = lstControls.OfType<TextBox>().ToArray();
                        arrBoxes[0].Text = sEmail;
                        arrBoxes[1].Text = sPassword;
                        bAnswered = true;
                        frmLogin.AcceptButton.PerformClick();
                    }
                    else
                    {
                        // A form still visible on a later tick means the login was not accepted:
                        // the timer stops, the last label's text is recorded as the message, and
                        // Cancel closes the dialog.
                        objTimer.Stop();
                        lstMessages.Add(lstControls.OfType<Label>().Last().Text);
                        frmLogin.CancelButton.PerformClick();
                    }
                };
                objTimer.Start();
                // Returns DoLogin's own result, which SignIn checks against DialogResult.OK.
                return NETInterfaceController.DoLogin(null, null);
            }
        }

        /// <summary>
        /// Loads the first page of a palette loader, as the palette does.
        /// </summary>
        public static string[] Load(IListDataLoader objLoader)
        {
            ICollection<IMetroItem> lstItems = null;
            // Both callbacks set the event, but only the success one stores the items; after an
            // error lstItems stays null, and the NotNull check fails.
            using (ManualResetEvent objDone = new ManualResetEvent(false))
            {
                objLoader.LoadItemsAsync(20, (objSender, lstLoaded) => { lstItems = lstLoaded; objDone.Set(); }, excError => objDone.Set());
                // Waits at most 30 seconds; a loader that never calls back fails here.
                Assert.True(objDone.WaitOne(30000));
            }
            Assert.NotNull(lstItems);
            return lstItems.Select(objItem => objItem.Number).ToArray();
        }

        public static byte[] Png(int iSize, Color objColor)
        {
            // A square bitmap, iSize pixels on each side, cleared to one colour and encoded as PNG
            // bytes.
            using (Bitmap objImage = new Bitmap(iSize, iSize))
            using (MemoryStream objStream = new MemoryStream())
            {
                using (Graphics objGraphics = Graphics.FromImage(objImage))
                {
                    objGraphics.Clear(objColor);
                }
                objImage.Save(objStream, ImageFormat.Png);
                return objStream.ToArray();
            }
        }

        public static void Write(string sFile, object objContent)
        {
            // Parent folders are created first, so a path of any depth is written in one call.
            Directory.CreateDirectory(Path.GetDirectoryName(sFile));
            // The content must be a string or a byte array; any other type fails the byte[] cast
            // with InvalidCastException.
            if (objContent is string)
                File.WriteAllText(sFile, (string)objContent);
            else
                File.WriteAllBytes(sFile, (byte[])objContent);
        }

        private static void Copy(string sSource, string sTarget)
        {
            foreach (string sFile in Directory.GetFiles(sSource, "*", SearchOption.AllDirectories))
            {
                // The source prefix is cut off and the target put in its place: with source
                // /x/Library and file /x/Library/A1/a.xml, the copy goes to target/A1/a.xml.
                Write(sTarget + sFile.Substring(sSource.Length), File.ReadAllBytes(sFile));
            }
        }

        public static int FreePort()
        {
            // Port 0 lets the system pick an unused loopback port; the listener is stopped at once
            // so the caller can bind that port itself.
            TcpListener objPort = new TcpListener(IPAddress.Loopback, 0);
            objPort.Start();
            int iPort = ((IPEndPoint)objPort.LocalEndpoint).Port;
            objPort.Stop();
            return iPort;
        }

        private static void WaitForPort(int iPort)
        {
            // Up to 100 attempts, 100 ms apart, for about ten seconds in all; the first accepted
            // connection returns at once, and after the last refusal the method returns without an
            // error.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", iPort))
                        return;
                }
                catch (SocketException)
                {
                    // Only socket failures are retried; any other exception leaves the method.
                    Thread.Sleep(100);
                }
            }
        }
    }
}
