// Replacement for the content library's online servers: runs ContentHost until the process is
// ended; or adds an account to the store folder, packs its content library, or points this user's
// add-in at the replacement.
using System;
using System.Threading;
using MelnoNia.Client.Controllers;
using Microsoft.Win32;
using PELRIMEX.Common.Interface.Services;

namespace ContentServices
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length == 6 && args[0] == "adduser")
            {
                new ContentStore(args[1]).AddUser(int.Parse(args[2]), args[3], args[4], args[5]);
                return 0;
            }
            if (args.Length == 2 && args[0] == "pack")
            {
                new ContentStore(args[1]).Pack();
                return 0;
            }
            if (args.Length == 4 && args[0] == "settings")
            {
                // Points the add-in of this user at the replacement: the values 003 reads through
                // ServiceRegistryCommon.
                RegistryKey objKey = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\PelreNor\PELRIMEX.Common.Interface");
                foreach (string sKey in new[] { ServiceRegistryCommon.CONST_S_CLOUD_SERVER_REG_KEY, ServiceRegistryCommon.CONST_S_RENDER_SERVER_REG_KEY, ServiceRegistryCommon.CONST_S_WEBSERVICES_SERVER_REG_KEY, ServiceRegistryCommon.CONST_S_ADS_SERVER_REG_KEY })
                    objKey.SetValue(sKey, args[1]);
                objKey.SetValue(DefaultServiceConnector.CONST_S_SERVICE_URL_REG_KEY, args[1] + "MelnoNia/NETLoginService.svc");
                objKey.SetValue(ServiceRegistryCommon.CONST_S_FILES_HTTP_SERVER_REG_KEY, args[2]);
                objKey.SetValue(ServiceRegistryCommon.CONST_S_CLOUD_HTTP_SERVER_REG_KEY, args[2]);
                objKey.SetValue(ServiceRegistryCommon.CONST_S_FILES_FTP_SERVER_REG_KEY, args[3]);
                objKey.SetValue(ServiceRegistryCommon.CONST_S_CLOUD_FTP_SERVER_REG_KEY, args[3]);
                objKey.SetValue(ServiceRegistryCommon.CONST_S_CONNECTIVITY_CHECK_REG_KEY, new Uri(args[1]).Host);
                objKey.Close();
                return 0;
            }
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: ContentServices.exe <prefix, e.g. http://127.0.0.1:8751/> <files prefix, e.g. http://127.0.0.1:8752/> <store folder>");
                Console.Error.WriteLine("       ContentServices.exe adduser <store folder> <id> <e-mail> <name> <password>");
                Console.Error.WriteLine("       ContentServices.exe pack <store folder>      (packs library/ into files/)");
                Console.Error.WriteLine("       ContentServices.exe settings <prefix> <files prefix> <ftp address>      (points this user's add-in at them)");
                return 2;
            }
            new ContentHost(args[0], args[1], args[2]).Start();
            Console.WriteLine("Content services on " + args[0] + ", files on " + args[1] + " from " + args[2] + "/files");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
