// Replacement for the live-update service: runs UpdateServer until the process is ended.
using System;
using System.Threading;

namespace LiveUpdateServer
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 3 || args.Length > 4)
            {
                Console.Error.WriteLine("usage: LiveUpdateServer.exe <prefix, e.g. http://127.0.0.1:8732/> <packages folder> <service key> [update volume per serial, bytes]");
                return 2;
            }
            long lVolume = args.Length == 4 ? long.Parse(args[3]) : long.MaxValue;
            new UpdateServer(args[0], args[1], args[2], lVolume, Console.Out).Start();
            Console.WriteLine("Live-update service on " + args[0] + "LiveUpdater.asmx, packages on " + args[0] + "files");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
