/*
 * Shows the error page of the activation wizard. It fills labels with the product, request code
 * and serial number from the shared activation data, and turns the activation status returned by
 * the service into a readable message through a status-to-text dictionary. The constructor must
 * fill that dictionary before ConfigStepControls reads it. Only Previous and Finish are enabled,
 * and Previous rebuilds the activate step over the same data.
 */
using System;
using PELRIMEX.SysUpdate.Properties;
using System.Diagnostics;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELRIMEX.SysUpdate.Interface
{
    /// <summary>
    /// Specialization of the step two main control to handle errors.
    /// </summary>    
    public class StepErrorControl : StepMainControl
    {
        /// <summary>
        /// When this equals "-1", ConfigStepControls leaves the error number and description labels
        /// with their designer text.
        /// </summary>
        private string _sConnectionMessage;
        /// <summary>
        /// Maps the integer value of each activation status to its message resource. Dictionary.Add
        /// throws on a repeated key, so each status may appear once.
        /// </summary>
        private Dictionary<int, string> _dicMessagesToEachError; 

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
        private System.Windows.Forms.MaskedTextBox txtSerialNumber;
        private System.Windows.Forms.Label lblActivatingStatus;
        private System.Windows.Forms.Label lblConfirmation;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblError;
        private System.Windows.Forms.Label lblErrorDescription;
        private System.Windows.Forms.LinkLabel linkLabel1;

        /// <summary>
        /// Constructor receiving the parameters and passing to the base (protected) constructor.
        /// Also, initializes the parts of the interface and the properties from the activation data.
        /// </summary>
        /// <param name="sWebServiceKey">Web Service Key.</param>
        /// <param name="objActivationInfo">PELRIMEX Activation Data.</param>
        /// <param name="objOwner">Parent Wizard.</param>
        /// <param name="sConnectionMessage">Message indicating connection status.</param>
        internal StepErrorControl(string sWebServiceKey, PELRIMEXActivationDataVO objActivationInfo, IDCIActivationParent objOwner, string sConnectionMessage)
            : base(sWebServiceKey, objActivationInfo, objOwner)
        {
            InitializeComponent();
            _sConnectionMessage = sConnectionMessage;

            // Built before ConfigStepControls runs below, because that method looks up the current
            // status here.
            _dicMessagesToEachError = new Dictionary<int, string>();

            _dicMessagesToEachError.Add((int)Services.OFCActivationStatus.ALREADYASSOCIATEDSERIALNUMBER, Resources.CONST_S_MSG_ALREADY_ASSOCIATED_SERIAL_NUMBER);
            _dicMessagesToEachError.Add((int)Services.OFCActivationStatus.DEACTIVATED, Resources.CONST_S_MSG_DEACTIVATED);
            _dicMessagesToEachError.Add((int)Services.OFCActivationStatus.INVALIDSERIALNUMBER, Resources.CONST_S_MSG_INVALID_DATA);
            // The three invalid-data statuses share one text.
            _dicMessagesToEachError.Add((int)Services.OFCActivationStatus.INVALIDACTIVATIONCODE, Resources.CONST_S_MSG_INVALID_DATA);
            _dicMessagesToEachError.Add((int)Services.OFCActivationStatus.INVALIDREQUESTCODE, Resources.CONST_S_MSG_INVALID_DATA);
            _dicMessagesToEachError.Add((int)Services.OFCActivationStatus.OFCPRODUCTPLATFORMDONOTMATCH, Resources.CONST_S_MSG_PLATFORM_DONT_MATCH);
            _dicMessagesToEachError.Add((int)Services.OFCActivationStatus.PRODUCTNOTPAID, Resources.CONST_S_MSG_PRODUCT_NOT_PAID);
            _dicMessagesToEachError.Add((int)Services.OFCActivationStatus.PURCHASENOTEXISTS, Resources.CONST_S_MSG_PURCHASE_DONT_EXIST);
            _dicMessagesToEachError.Add((int)Services.OFCActivationStatus.SEEDPRODUCTDONOTEXIST, Resources.CONST_S_MSG_PRODUCT_SEED_DONT_EXIST);
            _dicMessagesToEachError.Add((int)Services.OFCActivationStatus.UNKNOWN, Resources.CONST_S_MSG_UNKNOWN_ERROR);
            _dicMessagesToEachError.Add((int)Services.OFCActivationStatus.UNKNOWNSERIALNUMBER, Resources.CONST_S_MSG_UNKNOWN_SERIAL_NUMBER);

            ConfigOptionButtons();
            ConfigStepControls();

            // Clears the activation code the user entered, but only after the labels have been
            // filled from the activation data.
            ActivationInfo.ActivationCodeInputedByUser = string.Empty;
        }

        /// <summary>
        /// Parameterless constructor for testing purposes.
        /// </summary>
        internal StepErrorControl()
        {
            // Leaves ActivationInfo unset and skips the button and label setup, so only the
            // designer layout is shown.
            InitializeComponent();
        }

        /// <summary>
        /// Configuring the step controls from the activation data and the activation error.
        /// </summary>
        private void ConfigStepControls()
        {
            // Every exception is swallowed. If the status has no dictionary entry, the lookup
            // throws KeyNotFoundException after lblError has been set, so the number is shown but
            // the description keeps its designer text.
            try
            {
                lblProduct.Text = ActivationInfo.ProductVersion;
                lblRequestCode.Text = ActivationInfo.GeneratedRequestCode;
                txtSerialNumber.Text = ActivationInfo.SerialNumber;
                if (_sConnectionMessage != "-1")
                {
                    // The status's integer value, not its name, is put into the resource template.
                    lblError.Text = string.Format(PELRIMEX.SysUpdate.Properties.Resources.msgActivateErrorNumber, ((int)ActivationInfo.Result.ActivateStatus).ToString());
                    lblErrorDescription.Text = _dicMessagesToEachError[(int)ActivationInfo.Result.ActivateStatus];
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Configuring the step buttons.
        /// </summary>
        private void ConfigOptionButtons()
        {                 
            // Cancel and Next are off, so from here the user can only go back or finish.
            SetButtonEnable(false, ButtonType.CancelButton);
            SetButtonEnable(true, ButtonType.PreviousButton);
            SetButtonEnable(false, ButtonType.NextButton);
            SetButtonEnable(true, ButtonType.FinishButton);
        }

        /// <summary>
        /// Gets the control for the previous step in the wizard.
        /// </summary>
        /// <returns>The step control for the previous step.</returns>
        internal override StepMainControl GetPreviousStepControl()
        {
            // Builds a new activate step over the same key, activation data and wizard, so what it
            // shows comes from the shared ActivationInfo.
            return new StepTwoActivateControl(WebServiceKey, ActivationInfo, ParentWizard, false);
        }        

        private void linkLabel1_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            //Opens the default mail client to contact support.
            String sUrl = "mailto:support@vendor.example";
            // UseShellExecute is needed so the shell passes the mailto URI to the registered mail
            // client. Without it, Start would try to run the URI as an executable file.
            Process proc = new Process();

            proc.StartInfo.FileName = sUrl;
            proc.StartInfo.UseShellExecute = true;

            proc.Start();
        }

        /// <summary>
        /// Adds no behaviour and only returns the base result.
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
            // The designer container is disposed only on an explicit Dispose call, not from a
            // finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. Texts and positions come from the resource file, and layout stays
        /// suspended until every child is added. The serial number box is read-only here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StepErrorControl));
            this.pnlMid = new System.Windows.Forms.SplitContainer();
            this.lblConfirmation = new System.Windows.Forms.Label();
            this.lblActivatingStatus = new System.Windows.Forms.Label();
            this.lblStatus = new System.Windows.Forms.Label();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.label1 = new System.Windows.Forms.Label();
            this.lblError = new System.Windows.Forms.Label();
            this.txtSerialNumber = new System.Windows.Forms.MaskedTextBox();
            this.pnlLine = new System.Windows.Forms.Panel();
            this.grpOptions = new System.Windows.Forms.GroupBox();
            this.lblErrorDescription = new System.Windows.Forms.Label();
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
            this.pnlMid.Panel2.Controls.Add(this.linkLabel1);
            this.pnlMid.Panel2.Controls.Add(this.label1);
            this.pnlMid.Panel2.Controls.Add(this.lblError);
            this.pnlMid.Panel2.Controls.Add(this.txtSerialNumber);
            this.pnlMid.Panel2.Controls.Add(this.pnlLine);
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
            // linkLabel1
            // 
            resources.ApplyResources(this.linkLabel1, "linkLabel1");
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.TabStop = true;
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // lblError
            // 
            resources.ApplyResources(this.lblError, "lblError");
            this.lblError.Name = "lblError";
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
            // grpOptions
            // 
            resources.ApplyResources(this.grpOptions, "grpOptions");
            this.grpOptions.Controls.Add(this.lblErrorDescription);
            this.grpOptions.Name = "grpOptions";
            this.grpOptions.TabStop = false;
            // 
            // lblErrorDescription
            // 
            resources.ApplyResources(this.lblErrorDescription, "lblErrorDescription");
            this.lblErrorDescription.Name = "lblErrorDescription";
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
            // StepErrorControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.pnlMid);
            this.Name = "StepErrorControl";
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
