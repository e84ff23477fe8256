using System.Diagnostics;
using System.IO;
using Xunit;

namespace DrateNo.Tests
{
    public class StartTests
    {
        /// <summary>
        /// Runs the CAD host stand-in as the README starts it, with the add-in and typed commands.
        /// </summary>
        internal static string RunHost(string sCommands)
        {
            string sFolder = Path.GetDirectoryName(typeof(StartTests).Assembly.Location);
            ProcessStartInfo objStart = new ProcessStartInfo("mono", "AutoCADHost.exe DrateNo.dll")
            {
                WorkingDirectory = sFolder,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            using (Process objProcess = Process.Start(objStart))
            {
                objProcess.StandardInput.Write(sCommands);
                objProcess.StandardInput.Close();
                string sOutput = objProcess.StandardOutput.ReadToEnd();
                objProcess.WaitForExit();
                Assert.Equal(0, objProcess.ExitCode);
                return sOutput;
            }
        }

        [Fact]
        public void HostLoadsTheAddInAndAnswersAnUnknownCommand()
        {
            string sOutput = RunHost("NOSUCHCOMMAND\n");

            Assert.Contains("Unknown command \"NOSUCHCOMMAND\".", sOutput);
        }
    }
}
