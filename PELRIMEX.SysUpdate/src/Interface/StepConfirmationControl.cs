/*
 * Shows the last step of the activation wizard. The full constructor builds the controls, leaves
 * only Finish enabled, fills read-only fields from the shared ActivationInfo, and then sets
 * Result. The parameterless constructor only builds the controls. When ActivateStatus is
 * ACTIVATED, Finish returns true straight away; any other status goes to the base handler. Dispose
 * releases the components container and then hands off to the base class.
 */
using System.Windows.Forms;

namespace PELRIMEX.SysUpdate.Interface
{
    /// <summary>
    /// Specialization of the main control for the activation confirmation.
    /// </summary>    
    public class StepConfirmationControl : StepMainControl
    {
        /// <summary>
        /// Disposed only when it is non-null; InitializeComponent does not assign it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.SplitContainer pnlMid;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.Panel pnlLine;
        private System.Windows.Forms.Label lblRequestCode;
        private System.Windows.Forms.Label lblProduct;
        private System.Windows.Forms.Label lblRequestCodeTitle;
        private System.Windows.Forms.Label lblSerialNumberTitle;
        private System.Windows.Forms.Label lblProductTitle;
        private System.Windows.Forms.GroupBox grpOptions;
        private System.Windows.Forms.Label lblInfo;
        private System.Windows.Forms.MaskedTextBox txtSerialNumber;
        private System.Windows.Forms.Label lblActivatingStatus;
        private System.Windows.Forms.Label lblConfirmation;
        private System.Windows.Forms.Label lblActivationCode;

        /// <summary>
        /// Constructor receiving the parameters and passing to the base (protected) constructor.
        /// Also, initializes the parts of the interface and the properties from the activation data.
        /// </summary>
        /// <param name="sWebServiceKey">Web Service Key.</param>
        /// <param name="objActivationInfo">PELRIMEX Activation Data.</param>
        /// <param name="objOwner">Parent Wizard.</param>
        internal StepConfirmationControl(string sWebServiceKey, PELRIMEXActivationDataVO objActivationInfo, IDCIActivationParent objOwner)
            : base(sWebServiceKey, objActivationInfo, objOwner)
        {
            // InitializeComponent has to run first, because both configuration methods write to
            // the controls it creates.
            InitializeComponent();
            // Button states go through the base class's SetButtonEnable, and the base constructor
            // has already run by this point.
            ConfigOptionButtons();
            ConfigStepControls();

            // Set on construction, so it is already in place before Finish is pressed.
            Result = PELRIMEXActivatorResult.ProfessionalProductResult;
        }

        /// <summary>
        /// Parameterless constructor for testing purposes.
        /// </summary>
        internal StepConfirmationControl()
        {
            // Builds only the controls; ActivationInfo is not set, and no labels or buttons are
            // filled.
            InitializeComponent();
        }

        /// <summary>
        /// Configuring the step controls from the activation data.
        /// </summary>
        private void ConfigStepControls()
        {
            // ActivationInfo must be set here, which is why the parameterless constructor never
            // calls this method.
            lblProduct.Text = ActivationInfo.ProductVersion;
            lblRequestCode.Text = ActivationInfo.GeneratedRequestCode;
            // The box is read-only, so the serial number is shown but cannot be edited.
            txtSerialNumber.Text = ActivationInfo.SerialNumber;
            // Shows the validated activation code, not the code the user typed.
            lblActivationCode.Text = ActivationInfo.ActivationCodeValidated;
        }

        /// <summary>
        /// Configuring the step buttons.
        /// </summary>
        private void ConfigOptionButtons()
        {
            // This is the final step, so only Finish stays enabled.
            SetButtonEnable(false, ButtonType.CancelButton);
            SetButtonEnable(false, ButtonType.PreviousButton);
            SetButtonEnable(false, ButtonType.NextButton);
            SetButtonEnable(true, ButtonType.FinishButton);
        }

        /// <summary>
        /// Relies on ActivationInfo.Result being set, which holds only when the full constructor
        /// was used.
        /// </summary>
        internal override bool FinishControlHandler()
        {
            // For AlreadyActivated, Finish succeeds without running the base handler. Every other
            // status goes through the base handler.
            if (ActivationInfo.Result.ActivateStatus == Services.OFCActivationStatus.ACTIVATED)
                return true;
            else
                return base.FinishControlHandler();
        }

        /// <summary>
        /// Only forwards to the base, since ConfigOptionButtons leaves Cancel disabled on this
        /// step.
        /// </summary>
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
            // The container is disposed only on an explicit dispose, but the base call runs in
            // both cases so the child controls are released too.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The top panel of the split container holds the status labels. The bottom panel holds the
        /// product, request code and serial number fields, plus the group box with the activation
        /// code. Texts and positions come from the resource file, and layout stays suspended until
        /// every control is added.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StepConfirmationControl));
            this.pnlMid = new System.Windows.Forms.SplitContainer();
            this.lblConfirmation = new System.Windows.Forms.Label();
            this.lblActivatingStatus = new System.Windows.Forms.Label();
            this.lblStatus = new System.Windows.Forms.Label();
            this.txtSerialNumber = new System.Windows.Forms.MaskedTextBox();
            this.pnlLine = new System.Windows.Forms.Panel();
            this.lblInfo = new System.Windows.Forms.Label();
            this.grpOptions = new System.Windows.Forms.GroupBox();
            this.lblActivationCode = new System.Windows.Forms.Label();
            this.lblRequestCode = new System.Windows.Forms.Label();
            this.lblProduct = new System.Windows.Forms.Label();
            this.lblRequestCodeTitle = new System.Windows.Forms.Label();
            this.lblSerialNumberTitle = new System.Windows.Forms.Label();
            this.lblProductTitle = new System.Windows.Forms.Label();
            this.pnlMid.Panel1.SuspendLayout();
            this.pnlMid.Panel2.SuspendLayout();
            this.pnlMid.SuspendLayout();
            this.grpOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlMid
            // 
            resources.ApplyResources(this.pnlMid, "pnlMid");
            this.pnlMid.Cursor = System.Windows.Forms.Cursors.Default;
            this.pnlMid.Name = "pnlMid";
            // 
            // pnlMid.Panel1
            // 
            resources.ApplyResources(this.pnlMid.Panel1, "pnlMid.Panel1");
            this.pnlMid.Panel1.Controls.Add(this.lblConfirmation);
            this.pnlMid.Panel1.Controls.Add(this.lblActivatingStatus);
            this.pnlMid.Panel1.Controls.Add(this.lblStatus);
            // 
            // pnlMid.Panel2
            // 
            resources.ApplyResources(this.pnlMid.Panel2, "pnlMid.Panel2");
            this.pnlMid.Panel2.Controls.Add(this.txtSerialNumber);
            this.pnlMid.Panel2.Controls.Add(this.pnlLine);
            this.pnlMid.Panel2.Controls.Add(this.lblInfo);
            this.pnlMid.Panel2.Controls.Add(this.grpOptions);
            this.pnlMid.Panel2.Controls.Add(this.lblRequestCode);
            this.pnlMid.Panel2.Controls.Add(this.lblProduct);
            this.pnlMid.Panel2.Controls.Add(this.lblRequestCodeTitle);
            this.pnlMid.Panel2.Controls.Add(this.lblSerialNumberTitle);
            this.pnlMid.Panel2.Controls.Add(this.lblProductTitle);
            // 
            // lblConfirmation
            // 
            resources.ApplyResources(this.lblConfirmation, "lblConfirmation");
            this.lblConfirmation.Name = "lblConfirmation";
            // 
            // lblActivatingStatus
            // 
            resources.ApplyResources(this.lblActivatingStatus, "lblActivatingStatus");
            this.lblActivatingStatus.Name = "lblActivatingStatus";
            // 
            // lblStatus
            // 
            resources.ApplyResources(this.lblStatus, "lblStatus");
            this.lblStatus.Name = "lblStatus";
            // 
            // txtSerialNumber
            // 
            resources.ApplyResources(this.txtSerialNumber, "txtSerialNumber");
            this.txtSerialNumber.AsciiOnly = true;
            this.txtSerialNumber.BackColor = System.Drawing.Color.White;
            this.txtSerialNumber.BeepOnError = true;
            this.txtSerialNumber.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtSerialNumber.Name = "txtSerialNumber";
            this.txtSerialNumber.ReadOnly = true;
            // 
            // pnlLine
            // 
            resources.ApplyResources(this.pnlLine, "pnlLine");
            this.pnlLine.BackColor = System.Drawing.SystemColors.ControlDark;
            this.pnlLine.Name = "pnlLine";
            // 
            // lblInfo
            // 
            resources.ApplyResources(this.lblInfo, "lblInfo");
            this.lblInfo.Name = "lblInfo";
            // 
            // grpOptions
            // 
            resources.ApplyResources(this.grpOptions, "grpOptions");
            this.grpOptions.Controls.Add(this.lblActivationCode);
            this.grpOptions.Name = "grpOptions";
            this.grpOptions.TabStop = false;
            // 
            // lblActivationCode
            // 
            resources.ApplyResources(this.lblActivationCode, "lblActivationCode");
            this.lblActivationCode.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblActivationCode.Name = "lblActivationCode";
            // 
            // lblRequestCode
            // 
            resources.ApplyResources(this.lblRequestCode, "lblRequestCode");
            this.lblRequestCode.Name = "lblRequestCode";
            // 
            // lblProduct
            // 
            resources.ApplyResources(this.lblProduct, "lblProduct");
            this.lblProduct.Name = "lblProduct";
            // 
            // lblRequestCodeTitle
            // 
            resources.ApplyResources(this.lblRequestCodeTitle, "lblRequestCodeTitle");
            this.lblRequestCodeTitle.Name = "lblRequestCodeTitle";
            // 
            // lblSerialNumberTitle
            // 
            resources.ApplyResources(this.lblSerialNumberTitle, "lblSerialNumberTitle");
            this.lblSerialNumberTitle.Name = "lblSerialNumberTitle";
            // 
            // lblProductTitle
            // 
            resources.ApplyResources(this.lblProductTitle, "lblProductTitle");
            this.lblProductTitle.Name = "lblProductTitle";
            // 
            // StepConfirmationControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.pnlMid);
            this.Name = "StepConfirmationControl";
            this.pnlMid.Panel1.ResumeLayout(false);
            this.pnlMid.Panel1.PerformLayout();
            this.pnlMid.Panel2.ResumeLayout(false);
            this.pnlMid.Panel2.PerformLayout();
            this.pnlMid.ResumeLayout(false);
            this.grpOptions.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
