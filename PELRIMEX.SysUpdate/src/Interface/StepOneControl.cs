/*
 * First page of the activation wizard: the constructor fills the warning and short status texts
 * from the trial days left and from whether the owner allows the LITE text. Two radio buttons then
 * choose between the activation path, which enables Next, and the other option, which enables
 * Finish instead. Both radio buttons feed one handler, and the clickable labels only flip the
 * radio pair. Next builds the activation step from the same web service key and activation data.
 */
using PELRIMEX.SysUpdate.Properties;

namespace PELRIMEX.SysUpdate.Interface
{
    public partial class StepOneControl : StepMainControl
    {
        internal StepOneControl(string sWebServiceKey,PELRIMEXActivationDataVO objActivationInfo,IDCIActivationParent objOwner)
         : base(sWebServiceKey,objActivationInfo,objOwner)
        {
            InitializeComponent();
            ConfigOptionButtons();
            // Any count other than 0 or 1 falls to the default branch, negatives included; for
            // example 5 days left formats both texts with 5.
            switch(ActivationInfo.TrialDaysLeft)
            {
                case (0):
                    if(!objOwner.CanShowLITEText())
                    {
                        // Without the LITE text, the run option is given the cancel text.
                        rdRunProduct.Text           = Resources.msgCancelExecution;
                        lblRemainingDays.Text       = string.Format(Resources.msgShortExpiredProgramWontRun, ActivationInfo.ProductVersion);
                        lblWarning.Text             = string.Format(Resources.msgExpiredProgram, ActivationInfo.ProductVersion);
                    }
                    else
                    {
                        lblRemainingDays.Text = string.Format(Resources.msgShortExpiredProgram, ActivationInfo.ProductVersion);
                        lblWarning.Text = string.Format(Resources.msgExpiredProgram, ActivationInfo.ProductVersion);
                    }
                break;
                case (1):
                    lblWarning.Text = string.Format(Resources.msgLastDay, ActivationInfo.ProductVersion);
                    if (objOwner.CanShowLITEText())
                        lblWarning.Text += "\n\n" + Resources.msgLITEWarning;
                    lblRemainingDays.Text = Resources.msgShortLastDay;
                break;
                default:
                    // The text holds a second placeholder, left empty; the LITE text follows below.
                    lblWarning.Text = string.Format(Resources.msgDaysForFree, ActivationInfo.TrialDaysLeft, string.Empty);
                    if (objOwner.CanShowLITEText())
                        lblWarning.Text += "\n\n" + Resources.msgLITEWarning;
                    lblRemainingDays.Text = string.Format(Resources.msgShortDaysForFree, ActivationInfo.TrialDaysLeft);
                break;
            }
        }

        /// <summary>
        /// Builds only the layout; no button state or texts are set.
        /// </summary>
        internal StepOneControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Use this method to call to configure the UI purposes for each of this step
        /// </summary>
        private void ConfigOptionButtons()
        {
            // This is the first step, so there is nothing to go back to.
            SetButtonEnable(false, ButtonType.PreviousButton);
            // rdActivation starts checked in the layout, so on first display Next is on and Finish
            // is off.
            SetEnableButtons(!rdRunProduct.Checked);
        }

        private void SetEnableButtons(bool bEnable)
        {
            // Finish and Next are always set opposite to each other.
            SetButtonEnable(!bEnable, ButtonType.FinishButton);
            SetButtonEnable(bEnable, ButtonType.NextButton);
        }

        internal override StepMainControl GetNextStepControl()
        {
            // Activation is forced whenever a serial number is already stored, judged by its
            // trimmed length.
            return new StepTwoActivateControl(WebServiceKey,ActivationInfo,ParentWizard, ActivationInfo.SerialNumber.Trim().Length > 0);
        }

        internal override StepMainControl GetPreviousStepControl()
        {
            return null;
        }

        internal override bool CancelControlHandler()
        {
            return base.CancelControlHandler();
        }

        public override void StartupInterface()
        {
            // Re-applies the button state from the current radio choice each time the step starts.
            ConfigOptionButtons();
        }

        private void rdActivation_CheckedChanged(object sender, System.EventArgs e)
        {
            // Both radio buttons use this handler, so reading rdActivation alone covers a change
            // to either.
            SetEnableButtons(rdActivation.Checked);
        }

        private void lblRemainingDays_Click(object sender, System.EventArgs e)
        {
            // Both are set explicitly so the pair stays consistent.
            rdActivation.Checked = false;
            rdRunProduct.Checked = true;
        }

        private void lblActivate_Click(object sender, System.EventArgs e)
        {
            rdActivation.Checked = true;
            rdRunProduct.Checked = false;
        }
    }
}
