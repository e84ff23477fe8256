using System;
using System.Windows.Forms;

using PELRIMEX.SysUpdate.Properties;

namespace PELRIMEX.SysUpdate.Interface
{
    /// <summary>
    /// Specialization of the step one main control.
    /// This specialization contains the warning that is displayed in step one, 
    /// if the product was not activated.
    /// </summary>    
    public class StepMissingSerialNumber : StepMainControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.SplitContainer pnlMid;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.Panel pnlLine;
        private System.Windows.Forms.Label lblSerialNumberTitle;
        private System.Windows.Forms.MaskedTextBox txtSerialNumber;
        private System.Windows.Forms.Label lblWarning;

        /// <summary>
        /// Constructor receiving the parameters and passing to the base (protected) constructor.
        /// Also, initializes the parts of the interface and the properties from the activation data.
        /// </summary>
        /// <param name="sWebServiceKey">Web Service Key.</param>
        /// <param name="objActivationInfo">PELRIMEX Activation Data.</param>
        /// <param name="objOwner">Parent Wizard.</param>
        internal StepMissingSerialNumber(string sWebServiceKey, PELRIMEXActivationDataVO objActivationInfo, IDCIActivationParent objOwner) : base(sWebServiceKey, objActivationInfo, objOwner)
        {
            // InitializeComponent has to run first, because both configuration methods write to
            // the controls it creates.
            InitializeComponent();
            ConfigOptionButtons();
            ConfigStepControls();
        }

        /// <summary>
        /// Parameterless constructor for testing purposes.
        /// </summary>
        internal StepMissingSerialNumber()
        {
            // Builds only the controls; ActivationInfo is not set, and no buttons, handlers or
            // field values are configured.
            InitializeComponent();
        }

        /// <summary>
        /// Configuring the step controls from the activation data.
        /// </summary>
        private void ConfigStepControls()
        {
            // The designer text of lblWarning is used as a format string, with the formatted
            // product version as argument 0. This runs only from the constructor, so the text is
            // formatted once.
            lblWarning.Text = string.Format(lblWarning.Text, ActivationInfo.ProductVersionFormatted);
            txtSerialNumber.Text = ActivationInfo.SerialNumber;
        }

        /// <summary>
        /// Configuring the step buttons and method reference to the next event.
        /// </summary>
        private void ConfigOptionButtons()
        {
            SetButtonEnable(false, ButtonType.FinishButton);

            SetButtonEnable(true, ButtonType.CancelButton);
            SetButtonEnable(true, ButtonType.NextButton);
            SetButtonEnable(false, ButtonType.PreviousButton);

            // Subscribed once per instance, from the constructor; the parameterless constructor
            // wires no handler.
            OnNextClicked += StepMissingSerialNumber_OnNextClicked;
        }

        /// <summary>
        /// Gets the control for the next step in the wizard.
        /// </summary>
        /// <returns>The step control for the next step.</returns>
        internal override StepMainControl GetNextStepControl()
        {
            // Next and Previous both lead to StepOneControl, built on the same ActivationInfo.
            return new StepOneControl(WebServiceKey, ActivationInfo, ParentWizard);
        }

        /// <summary>
        /// Gets the control for the previous step in the wizard.
        /// </summary>
        /// <returns>The step control for the previous step.</returns>
        internal override StepMainControl GetPreviousStepControl()
        {
            return new StepOneControl(WebServiceKey, ActivationInfo, ParentWizard);
        }


        /// <summary>
        /// Saves the changes of the serial number.
        /// </summary>    
        private void SaveChanges()
        {
            // A box holding nothing but a hyphen after trimming is stored as the fixed serial
            // below rather than as "-".
            if(txtSerialNumber.Text.Trim() == "-")
            {
                ActivationInfo.SerialNumber = "000-00000000";
            }
            else
            {
                ActivationInfo.SerialNumber = txtSerialNumber.Text;
            }

            // The serial is assigned before these calls, each of which receives ActivationInfo or
            // its serial. The backup is created last, after the request codes are filled.
            ActivationInfo.VerifyAndInitializeUsedDates();
            ClientInformationManager.SetSerialNumberToInstallIniFile(ActivationInfo.ProductSeed, ActivationInfo.SerialNumber);
            PELRIMEXUpdateManager.FillRequestCodes(ActivationInfo);
            ClientInformationManager.CreateBackupFile(ActivationInfo);
        }

        /// <summary>
        /// Callback function to handle the Next Button clicked.
        /// </summary>
        /// <param name="sender">Event sender, the button in this case.</param>
        /// <param name="e">Empty EventArgs instance.</param>
        protected void StepMissingSerialNumber_OnNextClicked(object sender, EventArgs e)
        {
            try
            {
                SaveChanges();
            }
            catch(Exception ex)
            {
                // Clearing the serial makes IsNextEventAllowed return false, so a serial that
                // failed to save does not count as entered.
                MessageBox.Show(this, ex.Message, Resources.msgErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                ActivationInfo.SerialNumber = "";
            }            
        }

        /// <summary>
        /// Determine whether the next event is allowed.
        /// </summary>
        /// <returns>A boolean value indicating whether the next event is allowed.</returns>
        protected override bool IsNextEventAllowed()
        {
            // A serial made only of whitespace counts as missing.
            return ActivationInfo.SerialNumber.Trim().Length > 0;
        }

        /// <summary>
        /// Method for interface startup.
        /// </summary>
        public override void StartupInterface()
        {
            txtSerialNumber.Focus();

            // With DoNotShowDialog set, the save runs at once without user input. The handler
            // ignores both arguments, so nulls are passed.
            if (ActivationInfo.DoNotShowDialog)
                StepMissingSerialNumber_OnNextClicked(null, null);
        }

        internal override bool CancelControlHandler()
        {
            return base.CancelControlHandler();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StepMissingSerialNumber));
            this.pnlMid = new System.Windows.Forms.SplitContainer();
            this.lblStatus = new System.Windows.Forms.Label();
            this.pnlLine = new System.Windows.Forms.Panel();
            this.lblWarning = new System.Windows.Forms.Label();
            this.txtSerialNumber = new System.Windows.Forms.MaskedTextBox();
            this.lblSerialNumberTitle = new System.Windows.Forms.Label();
            this.pnlMid.Panel1.SuspendLayout();
            this.pnlMid.Panel2.SuspendLayout();
            this.pnlMid.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlMid
            // 
            resources.ApplyResources(this.pnlMid, "pnlMid");
            this.pnlMid.Name = "pnlMid";
            // 
            // pnlMid.Panel1
            // 
            this.pnlMid.Panel1.Controls.Add(this.lblStatus);
            // 
            // pnlMid.Panel2
            // 
            this.pnlMid.Panel2.Controls.Add(this.pnlLine);
            this.pnlMid.Panel2.Controls.Add(this.lblWarning);
            this.pnlMid.Panel2.Controls.Add(this.txtSerialNumber);
            this.pnlMid.Panel2.Controls.Add(this.lblSerialNumberTitle);
            // 
            // lblStatus
            // 
            resources.ApplyResources(this.lblStatus, "lblStatus");
            this.lblStatus.Name = "lblStatus";
            // 
            // pnlLine
            // 
            this.pnlLine.BackColor = System.Drawing.SystemColors.ControlDark;
            resources.ApplyResources(this.pnlLine, "pnlLine");
            this.pnlLine.Name = "pnlLine";
            // 
            // lblWarning
            // 
            resources.ApplyResources(this.lblWarning, "lblWarning");
            this.lblWarning.Name = "lblWarning";
            // 
            // txtSerialNumber
            // 
            this.txtSerialNumber.AsciiOnly = true;
            this.txtSerialNumber.BackColor = System.Drawing.Color.White;
            this.txtSerialNumber.BeepOnError = true;
            resources.ApplyResources(this.txtSerialNumber, "txtSerialNumber");
            this.txtSerialNumber.Name = "txtSerialNumber";
            // 
            // lblSerialNumberTitle
            // 
            resources.ApplyResources(this.lblSerialNumberTitle, "lblSerialNumberTitle");
            this.lblSerialNumberTitle.Name = "lblSerialNumberTitle";
            // 
            // StepMissingSerialNumber
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.pnlMid);
            this.Name = "StepMissingSerialNumber";
            this.pnlMid.Panel1.ResumeLayout(false);
            this.pnlMid.Panel1.PerformLayout();
            this.pnlMid.Panel2.ResumeLayout(false);
            this.pnlMid.Panel2.PerformLayout();
            this.pnlMid.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
