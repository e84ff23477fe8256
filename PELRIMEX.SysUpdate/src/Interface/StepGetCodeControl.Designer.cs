namespace PELRIMEX.SysUpdate.Interface
{
    partial class StepGetCodeControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StepGetCodeControl));
            this.pnlMid = new System.Windows.Forms.SplitContainer();
            this.lblActivatingStatus = new System.Windows.Forms.Label();
            this.lblStatus = new System.Windows.Forms.Label();
            this.txtSerialNumber = new System.Windows.Forms.MaskedTextBox();
            this.pnlLine = new System.Windows.Forms.Panel();
            this.lblInfo = new System.Windows.Forms.Label();
            this.grpOptions = new System.Windows.Forms.GroupBox();
            this.prgGettingCodeProgress = new System.Windows.Forms.ProgressBar();
            this.lblRequestCode = new System.Windows.Forms.Label();
            this.lblProduct = new System.Windows.Forms.Label();
            this.lblRequestCodeTitle = new System.Windows.Forms.Label();
            this.lblSerialNumberTitle = new System.Windows.Forms.Label();
            this.lblProductTitle = new System.Windows.Forms.Label();
            this.timer = new System.Windows.Forms.Timer(this.components);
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
            this.pnlMid.Panel1.Controls.Add(this.lblActivatingStatus);
            this.pnlMid.Panel1.Controls.Add(this.lblStatus);
            // 
            // pnlMid.Panel2
            // 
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
            this.txtSerialNumber.AsciiOnly = true;
            this.txtSerialNumber.BackColor = System.Drawing.Color.White;
            this.txtSerialNumber.BeepOnError = true;
            this.txtSerialNumber.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.txtSerialNumber, "txtSerialNumber");
            this.txtSerialNumber.Name = "txtSerialNumber";
            this.txtSerialNumber.ReadOnly = true;
            // 
            // pnlLine
            // 
            this.pnlLine.BackColor = System.Drawing.SystemColors.ControlDark;
            resources.ApplyResources(this.pnlLine, "pnlLine");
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
            this.grpOptions.Controls.Add(this.prgGettingCodeProgress);
            this.grpOptions.Name = "grpOptions";
            this.grpOptions.TabStop = false;
            // 
            // prgGettingCodeProgress
            // 
            resources.ApplyResources(this.prgGettingCodeProgress, "prgGettingCodeProgress");
            this.prgGettingCodeProgress.MarqueeAnimationSpeed = 10;
            this.prgGettingCodeProgress.Name = "prgGettingCodeProgress";
            this.prgGettingCodeProgress.Step = 5;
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
            // StepGetCodeControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.pnlMid);
            this.Name = "StepGetCodeControl";
            this.Load += new System.EventHandler(this.StepGetCodeControl_Load);
            this.pnlMid.Panel1.ResumeLayout(false);
            this.pnlMid.Panel1.PerformLayout();
            this.pnlMid.Panel2.ResumeLayout(false);
            this.pnlMid.Panel2.PerformLayout();
            this.pnlMid.ResumeLayout(false);
            this.grpOptions.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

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
        private System.Windows.Forms.ProgressBar prgGettingCodeProgress;
        private System.Windows.Forms.Label lblActivatingStatus;
        private System.Windows.Forms.Timer timer;
    }
}
