using System;
using System.Diagnostics;
using System.IO;
using Autodesk.AutoCAD.ApplicationServices;
using PELRIMEX.Core.Services;
using PELRIMEX.SysUpdate.Interface;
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
            // Without a display the licence check cannot open its activation wizard and wait for a user.
            objStart.EnvironmentVariables.Remove("DISPLAY");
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

        /// <summary>
        /// The start runs the licence check with the serial number the installer left: the request code
        /// cannot be made from the redacted position lists, so the add-in starts free; the content
        /// library's services are up, and with no update service set no update check runs.
        /// </summary>
        [Fact]
        public void StartSetsTheLicenceStateFromTheLicenceCheck()
        {
            string sProductFolder = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "PelreNor\\Products"),
                DrateNoLicence.MainProductSeed.ToString());
            Directory.CreateDirectory(sProductFolder);
            File.WriteAllText(Path.Combine(sProductFolder, "OFCIDSINFO.ini"), "[PelreNorRALMETEC]\nSerialNumber = 123-45678901\n");
            try
            {
                Host objHost = new Host();
                objHost.Load(typeof(DrateNoApp).Assembly);
                objHost.Terminate();

                Assert.Equal(PELRIMEXActivatorResult.ErrorResult, DrateNoLicence.Result);
                Assert.True(DrateNoLicence.IsFree);
                Assert.NotNull(ServiceManager.Current.LocationServices);
                Assert.Null(DrateNoApp.LiveUpdateResult);
            }
            finally
            {
                Directory.Delete(sProductFolder, true);
            }
        }
    }
}
