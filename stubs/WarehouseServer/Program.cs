// Replacement for the document warehouse service: runs WarehouseHost until the process is ended, or
// adds a user to the storage folder.
using System;
using System.Threading;

namespace WarehouseServer
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length == 5 && args[0] == "adduser")
            {
                Console.WriteLine("user " + new WarehouseStore(args[1]).AddUser(args[2], args[3], args[4]).UserID);
                return 0;
            }
            if (args.Length < 3 || args.Length > 4)
            {
                Console.Error.WriteLine("usage: WarehouseServer.exe <prefix, e.g. http://127.0.0.1:8741/> <files prefix, e.g. http://127.0.0.1:8742/> <folder> [longest streamed upload, bytes]");
                Console.Error.WriteLine("       WarehouseServer.exe adduser <folder> <e-mail> <name> <password>");
                return 2;
            }
            new WarehouseHost(args[0], args[1], args[2], args.Length == 4 ? long.Parse(args[3]) : long.MaxValue).Start();
            Console.WriteLine("Warehouse service on " + args[0] + "Warehouse.svc, sign-in on " + args[0] + "NETLoginService.svc, files on " + args[1] + "warehousefiles/ and in " + args[2] + "/files");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
