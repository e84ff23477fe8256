using PELRIMEX.SysUpdate.Interface;
using Xunit;

namespace PELRIMEX.SysUpdate.Tests
{
    public class StartTests
    {
        /// <summary>
        /// The start as the add-in's start class runs it, with the serial the installer wrote: the
        /// request code cannot be made from the redacted position lists, so the check ends in
        /// the error result, the state the add-in then reads, and the licence files are kept.
        /// </summary>
        [Fact]
        public void StartProgramWithTheInstalledSerialEndsInTheErrorTheRedactedListsGive()
        {
            string sSeed = Licence.NewSeed(30);
            ClientInformationManager.SetSerialNumberToInstallIniFile(sSeed, "123-45678901");

            PELRIMEXActivatorResult enumResult = PELRIMEXUpdateManager.StartProgram(null, Licence.WebServiceKey, sSeed, "PELRIMEX", ActivationWizardType.Regular, 30);

            Assert.Equal(PELRIMEXActivatorResult.ErrorResult, enumResult);
            Assert.Equal(PELRIMEXActivatorResult.ErrorResult, PELRIMEXUpdateManager.GetCurrentActivationStatus(sSeed));
            PELRIMEXActivationDataVO objData = ClientInformationManager.GetLocalAppInfo(sSeed);
            Assert.Equal("123-45678901", objData.SerialNumber);
            Assert.Equal("PELRIMEX", objData.ProductVersion);
        }

        /// <summary>
        /// The wizard shows at most once a day: with no serial, a start after today's wizard ended
        /// in the free edition gives that result again without any window.
        /// </summary>
        [Fact]
        public void StartProgramAfterTodaysWizardGivesTodaysResultWithoutTheWizard()
        {
            string sSeed = Licence.NewSeed(30);
            ClientInformationManager.SetActivatiorResultForToday(sSeed, PELRIMEXActivatorResult.FreeProductResult);

            PELRIMEXActivatorResult enumResult = PELRIMEXUpdateManager.StartProgram(null, Licence.WebServiceKey, sSeed, "PELRIMEX", ActivationWizardType.Regular, 30);

            Assert.Equal(PELRIMEXActivatorResult.FreeProductResult, enumResult);
            Assert.Equal(PELRIMEXActivatorResult.FreeProductResult, PELRIMEXUpdateManager.GetCurrentActivationStatus(sSeed));
        }
    }
}
