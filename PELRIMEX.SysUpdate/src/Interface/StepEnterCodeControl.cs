/*
 * Shows the activation code entry step of the wizard. The user types the code into four text
 * boxes, and every edit runs one shared length check. That check moves focus to the next box when
 * one is full, saves the joined code into the shared activation data, and enables Next once enough
 * characters are entered. Next leads to the step that fetches the code, and Previous goes back to
 * the activation step. Both get the same key, data object and parent.
 */
using System;
using System.Windows.Forms;

namespace PELRIMEX.SysUpdate.Interface
{
    public partial class StepEnterCodeControl : StepMainControl
    {
        internal StepEnterCodeControl(string sWebServiceKey, PELRIMEXActivationDataVO objActivationInfo, IDCIActivationParent objOwner)
            : base(sWebServiceKey, objActivationInfo, objOwner)
        {
            // Must run first because it creates the controls and wires their TextChanged handlers,
            // which the two calls after it rely on.
            InitializeComponent();
            ConfigOptionButtons();
            // Runs after the buttons are set up. Filling the boxes here fires TextChanged, so a
            // saved code that is long enough can enable Next again.
            ConfigStepControls();
        }

        /// <summary>
        /// Only builds the controls, so ActivationInfo is never read and the buttons are not
        /// configured.
        /// </summary>
        internal StepEnterCodeControl()
            : base()
        {
            InitializeComponent();
        }

        private void ConfigStepControls()
        {
            try
            {
                lblProduct.Text = this.ActivationInfo.ProductVersionFormatted;
                lblRequestCode.Text = this.ActivationInfo.GeneratedRequestCode;
                txtSerialNumber.Text = this.ActivationInfo.SerialNumber;
                // A saved code was stored as four parts joined by single spaces. Splitting on ' '
                // rebuilds the parts, one per box.
                if (this.ActivationInfo.ActivationCodeInputedByUser.Length > 0)
                {
                    // If the saved code has fewer than four parts, indexing throws. The empty
                    // catch then stops the filling, so earlier boxes stay filled and later ones
                    // stay blank.
                    string[] tabValintpr = ActivationInfo.ActivationCodeInputedByUser.Split(' ');
                    txtFirstPart.Text = tabValintpr[0];
                    txtSecondPart.Text = tabValintpr[1];
                    txtThirdPart.Text = tabValintpr[2];
                    txtForthPart.Text = tabValintpr[3];
                }
            }
            catch (Exception) { }
        }
        private void ConfigOptionButtons()
        {
            this.SetButtonEnable(false, ButtonType.FinishButton);
            this.SetButtonEnable(true, ButtonType.PreviousButton);
            this.SetButtonEnable(false, ButtonType.NextButton);
            this.SetButtonEnable(true, ButtonType.CancelButton);
        }

        internal override StepMainControl GetNextStepControl()
        {
            return new StepGetCodeControl(this.WebServiceKey, this.ActivationInfo, this.ParentWizard);
        }

        internal override StepMainControl GetPreviousStepControl()
        {
            // The last argument is true only when the trimmed serial number has two or more
            // characters.
            return new StepTwoActivateControl(this.WebServiceKey, this.ActivationInfo, this.ParentWizard, (ActivationInfo.SerialNumber.Trim().Length > 1));
        }
        /// <summary>
        /// Called by each part's TextChanged handler, with the changed box as the argument.
        /// </summary>
        private void CheckLengthTextBox(TextBox objTextBox)
        {
            int iSumLength = this.txtFirstPart.Text.Trim().Length + this.txtSecondPart.Text.Trim().Length + this.txtThirdPart.Text.Trim().Length + this.txtForthPart.Text.Trim().Length;
            // The code is saved only when a box reaches its MaxLength, so a partly typed box does
            // not update ActivationCodeInputedByUser.
            if (objTextBox.Text.Trim().Length >= objTextBox.MaxLength)
            {
                // Setting Text here can raise TextChanged on the same box again, which calls this
                // method again.
                objTextBox.Text = objTextBox.Text.ToUpper();
                ActivationInfo.ActivationCodeInputedByUser = txtFirstPart.Text + " " + txtSecondPart.Text + " " + txtThirdPart.Text + " " + txtForthPart.Text;
                // Moves focus to the next control in tab order.
                this.GetNextControl((Control)objTextBox, true).Focus();
            }
            // The total counts trimmed text in all four boxes. For example, parts of 5, 5, 5 and 2
            // characters add up to 17, which enables Next, while 16 characters keep it disabled.
            if (iSumLength >= 17)
            {
                this.SetButtonEnable(true, ButtonType.NextButton);
            }
            else
            {
                this.SetButtonEnable(false, ButtonType.NextButton);
            }
        }
        private void txtFirstPart_TextChanged(object sender, EventArgs e)
        {
            this.CheckLengthTextBox((TextBox)sender);
        }

        private void txtSecondPart_TextChanged(object sender, EventArgs e)
        {
            this.CheckLengthTextBox((TextBox)sender);
        }

        private void txtThirdPart_TextChanged(object sender, EventArgs e)
        {
            this.CheckLengthTextBox((TextBox)sender);
        }

        private void txtForthPart_TextChanged(object sender, EventArgs e)
        {
            this.CheckLengthTextBox((TextBox)sender);
        }

        private void StepEnterCodeControl_Load(object sender, EventArgs e)
        {
            this.txtFirstPart.Focus();
        }
    }
}
