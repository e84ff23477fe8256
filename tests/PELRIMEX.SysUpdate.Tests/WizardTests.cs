/*
 * Opens the licence windows modally in this process and answers them through a timer.
 * Licence.WhileShown starts that timer before each modal call, and it acts on the last opened
 * form. Each test takes a fresh seed from NewData, so its licence files are its own. The licence
 * server on this machine refuses the fixed serial as unknown, and that refusal is what the
 * activation, inactivation and status checks expect.
 */
using System.Reflection;
using System.Windows.Forms;
using PELRIMEX.SysUpdate.Interface;
using PELRIMEX.SysUpdate.Properties;
using PelreNor.Windows.Proxy;
using Xunit;

namespace PELRIMEX.SysUpdate.Tests
{
    /// <summary>
    /// The windows behind the licence check, opened under Xvfb with the data the check would
    /// hand them: a serial and a request code (the redacted position lists cannot make one here).
    /// </summary>
    public class WizardTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test first makes sure the shared
        /// Licence set-up has started the server and written the connection settings.
        /// </summary>
        public WizardTests()
        {
            Licence.Prepare();
        }

        /// <summary>
        /// The serial and request code are filled in beforehand, so the windows work with them as
        /// given rather than making a request code.
        /// </summary>
        private static PELRIMEXActivationDataVO NewData(int iTrialDays)
        {
            PELRIMEXActivationDataVO objData = new PELRIMEXActivationDataVO(Licence.NewSeed(iTrialDays));
            objData.ProductVersion = "PELRIMEX";
            objData.SerialNumber = "123-45678901";
            objData.GeneratedRequestCode = "REQUEST-CODE-OF-THIS-HOST";
            return objData;
        }

        /// <summary>
        /// Option step, Next to the data step, Next to the activation: the licence server refuses
        /// the serial, the error step names the refusal and Finish leaves the trial running.
        /// </summary>
        [Fact]
        public void ActivationWizardStepsThroughToTheServersRefusal()
        {
            PELRIMEXActivationDataVO objData = NewData(30);
            new ServiceManager(null, Licence.WebServiceKey);
            PELRIMEXActivatorWizard objWizard = new PELRIMEXActivatorWizard(Licence.WebServiceKey, objData, StepControl.StepOption, true);
            string sErrorDescription = null;
            int iStep = 0;
            // Each tick handles the visible top form. The first two ticks check the option and
            // data steps, click Next and return false to keep the timer going. Later ticks wait
            // until the error step appears, read its description, click Done and return true to
            // stop.
            Licence.WhileShown(objForm =>
            {
                if (iStep < 2)
                {
                    Assert.NotNull(Licence.Find<UserControl>(objForm, iStep == 0 ? "StepOneControl" : "StepTwoActivateControl"));
                    objWizard.GetNextButton().PerformClick();
                    iStep++;
                    return false;
                }
                Control objError = Licence.Find<UserControl>(objForm, "StepErrorControl");
                if (objError == null)
                    return false;
                sErrorDescription = Licence.Find<Label>(objError, "lblErrorDescription").Text;
                objWizard.GetDoneButton().PerformClick();
                return true;
            });

            // ShowDialog blocks until Done closes the wizard, while the timer's ticks run in its
            // message loop.
            Assert.Equal(DialogResult.OK, objWizard.ShowDialog());
            Assert.Equal(Resources.CONST_S_MSG_UNKNOWN_SERIAL_NUMBER, sErrorDescription);
            Assert.Equal(Services.OFCActivationStatus.UNKNOWNSERIALNUMBER, objData.Result.ActivateStatus);
            // The refusal leaves the trial result, not the free edition.
            Assert.Equal(PELRIMEXActivatorResult.TrialProductResult, objWizard.ActivatorResult);
        }

        [Fact]
        public void InactivateLicenseIsRefusedByTheServer()
        {
            ServiceManager objService = new ServiceManager(null, Licence.WebServiceKey);

            // An unknown serial cannot be inactivated, and the activation check reports it as
            // unknown too.
            Assert.False(objService.InactivateLicense("123-45678901", "REQUEST-CODE-OF-THIS-HOST", Resources.msgLicenseInactivationReason));
            Assert.Equal(Services.OFCActivationStatus.UNKNOWNSERIALNUMBER, objService.CheckProductActivation("REQUEST-CODE-OF-THIS-HOST", "123-45678901").ActivateStatus);
        }

        /// <summary>
        /// With the server out of reach the connection check is offline, and once the user
        /// cancels the connection settings wizard, activation is aborted.
        /// </summary>
        [Fact]
        public void UnreachableServerMakesTheConnectionCheckAbort()
        {
            // The check is online first, with the test address pointing at the running server.
            Assert.True(PELRIMEXActivatorConnectionManagement.IsConnectionOnline());
            string sAddress = OFCInternetConnectionManager.CurrentSettings.TestAddress;
            // A loopback address where the check gets no answer; it is saved so the connection
            // check reads it.
            OFCInternetConnectionManager.CurrentSettings.TestAddress = "http://127.0.0.1:1/";
            OFCInternetConnectionManager.SaveInternetConnectionSettings(OFCInternetConnectionManager.CurrentSettings);
            try
            {
                Assert.False(PELRIMEXActivatorConnectionManagement.IsConnectionOnline());
                // Cancels whatever window the failed check opens, through its cancel button, which
                // makes TryCheckConnection return Abort.
                Licence.WhileShown(objForm =>
                {
                    ((IButtonControl)objForm.CancelButton).PerformClick();
                    return true;
                });

                Assert.Equal(DialogResult.Abort, PELRIMEXActivatorConnectionManagement.TryCheckConnection(null));
            }
            finally
            {
                // The original address is put back so later tests find the server online.
                OFCInternetConnectionManager.CurrentSettings.TestAddress = sAddress;
                OFCInternetConnectionManager.SaveInternetConnectionSettings(OFCInternetConnectionManager.CurrentSettings);
            }
        }

        /// <summary>
        /// After a silent wizard the reminder shows only while 1 to 3 trial days remain.
        /// </summary>
        [Fact]
        public void EvaluationReminderShowsWhenOneToThreeDaysRemain()
        {
            // The reminder check is private and static, so it is called through reflection with a
            // null owner and the data.
            MethodInfo objCheck = typeof(PELRIMEXUpdateManager).GetMethod("CheckTrialAndShowReminder", BindingFlags.NonPublic | BindingFlags.Static);
            string sTitle = null;
            // The callback returns false, so the timer stays on through every pass of the loop and
            // the using block disposes of it at the end. Each reminder is read, then closed.
            using (Licence.WhileShown(objForm =>
            {
                sTitle = Licence.Find<Label>(objForm, "lblEvaluationTitle").Text;
                objForm.Close();
                return false;
            }))
            {
                foreach (int iDaysLeft in new[] { 4, 3, 1, 0 })
                {
                    PELRIMEXActivationDataVO objData = NewData(30);
                    objData.DoNotShowDialog = true;
                    // DoNotShowDialog marks the wizard as silent, and the days left are set
                    // directly.
                    objData.SetTrialDaysLeft(iDaysLeft);
                    // Reset so a pass that shows no reminder leaves null.
                    sTitle = null;

                    objCheck.Invoke(null, new object[] { null, objData });

                    // 3 days left shows the formatted message with 3, and 1 day left shows its own
                    // message, while 4 and 0 show nothing.
                    Assert.Equal(iDaysLeft == 3 ? string.Format(Resources.msgTrialDaysLeft, 3) : iDaysLeft == 1 ? Resources.msgTrialOneDayLeft : null, sTitle);
                }
            }
        }
    }
}
