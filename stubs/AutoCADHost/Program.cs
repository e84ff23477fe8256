// Stand-in for the CAD program itself: loads the add-in assemblies named on its command line, runs
// each start class's Initialize, reads commands from stdin (a command's prompts read the lines after
// it) and runs Terminate at the end of the input.
using System;
using System.Threading;
using Autodesk.AutoCAD.ApplicationServices;

namespace AutoCADHost
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: AutoCADHost.exe <add-in assembly> [<add-in assembly> ...] < commands");
                return 2;
            }
            CommandLine.Echo = Console.IsInputRedirected;
            Host objHost = new Host();
            foreach (string sPath in args)
            {
                objHost.Load(sPath);
            }
            objHost.Run(Console.In);
            objHost.Terminate();
            WaitForBackgroundWork();
            return 0;
        }

        /// <summary>
        /// A CAD program runs on long after the add-in's last command, so the work the add-in left running
        /// (the start's ad check, whose end logs on threads of its own) ends first. Mono, ending while that
        /// work still runs, refuses the log's thread or hangs closing its socket. Waits until no worker
        /// thread has run for half a second (at most a minute).
        /// </summary>
        private static void WaitForBackgroundWork()
        {
            int iMaxWorkers, iMaxPorts, iWorkers, iPorts;
            ThreadPool.GetMaxThreads(out iMaxWorkers, out iMaxPorts);
            for (int iQuiet = 0, iWaits = 0; iQuiet < 10 && iWaits < 1200; iWaits++)
            {
                Thread.Sleep(50);
                ThreadPool.GetAvailableThreads(out iWorkers, out iPorts);
                iQuiet = iWorkers == iMaxWorkers ? iQuiet + 1 : 0;
            }
        }
    }
}
