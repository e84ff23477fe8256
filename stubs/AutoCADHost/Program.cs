// Stand-in for the CAD program itself: loads the add-in assemblies named on its command line, runs
// each start class's Initialize, reads commands from stdin (a command's prompts read the lines after
// it) and runs Terminate at the end of the input.
using System;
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
            return 0;
        }
    }
}
