// Stand-in for the licence server: runs RegisterServer until the process is ended.
using System;
using System.Threading;

namespace LicenceServer
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: LicenceServer.exe <prefix, e.g. http://127.0.0.1:8741/>");
                return 2;
            }
            new RegisterServer(args[0]).Start();
            Console.WriteLine("Licence server stand-in on " + args[0]);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
