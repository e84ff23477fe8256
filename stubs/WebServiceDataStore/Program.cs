// Replacement for the web-service data store: runs DataStoreServer until the process is ended.
using System;
using System.Threading;

namespace WebServiceDataStore
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: WebServiceDataStore.exe <prefix, e.g. http://127.0.0.1:8731/> <encrypted key>");
                return 2;
            }
            new DataStoreServer(args[0], args[1]).Start();
            Console.WriteLine("Web-service data store on " + args[0]);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
