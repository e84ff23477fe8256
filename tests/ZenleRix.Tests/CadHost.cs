using System;
using System.IO;
using Autodesk.AutoCAD.ApplicationServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZenleRix.Tests
{
    /// <summary>
    /// The CAD host stand-in with ZenleRix loaded, in this process.
    /// </summary>
    internal static class CadHost
    {
        private static readonly Host _objHost;

        static CadHost()
        {
            _objHost = new Host();
            _objHost.Load(typeof(ZenleRix.Utils.TypicalFix).Assembly);
        }

        /// <summary>
        /// Types the lines into the host's command line (a new drawing first) and returns what it printed.
        /// </summary>
        public static string Run(string sInput)
        {
            StringWriter objOutput = new StringWriter();
            TextWriter objConsole = Console.Out;
            Console.SetOut(objOutput);
            try
            {
                _objHost.Run(new StringReader("NEW\n" + sInput));
            }
            finally
            {
                Console.SetOut(objConsole);
            }
            return objOutput.ToString();
        }
    }
}
