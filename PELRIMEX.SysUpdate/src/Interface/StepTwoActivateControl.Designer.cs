namespace PELRIMEX.SysUpdate.Interface
{
    public partial class StepTwoActivateControl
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
            if(disposing && (components != null))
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StepTwoActivateControl));
            this.pnlMid = new System.Windows.Forms.SplitContainer();
            this.lblStatus = new System.Windows.Forms.Label();
            this.pnlLine = new System.Windows.Forms.Panel();
            this.txtRequestCode = new System.Windows.Forms.TextBox();
            this.txtSerialNumber = new System.Windows.Forms.MaskedTextBox();
            this.btnChange = new System.Windows.Forms.Button();
            this.lblInfo = new System.Windows.Forms.Label();
            this.grpOptions = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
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
            this.pnlMid.Name = "pnlMid";
            // 
            // pnlMid.Panel1
            // 
            resources.ApplyResources(this.pnlMid.Panel1, "pnlMid.Panel1");
            this.pnlMid.Panel1.Controls.Add(this.lblStatus);
            // 
            // pnlMid.Panel2
            // 
            resources.ApplyResources(this.pnlMid.Panel2, "pnlMid.Panel2");
            this.pnlMid.Panel2.Controls.Add(this.pnlLine);
            this.pnlMid.Panel2.Controls.Add(this.txtRequestCode);
            this.pnlMid.Panel2.Controls.Add(this.txtSerialNumber);
            this.pnlMid.Panel2.Controls.Add(this.btnChange);
            this.pnlMid.Panel2.Controls.Add(this.lblInfo);
            this.pnlMid.Panel2.Controls.Add(this.grpOptions);
            this.pnlMid.Panel2.Controls.Add(this.lblProduct);
            this.pnlMid.Panel2.Controls.Add(this.lblRequestCodeTitle);
            this.pnlMid.Panel2.Controls.Add(this.lblSerialNumberTitle);
            this.pnlMid.Panel2.Controls.Add(this.lblProductTitle);
            // 
            // lblStatus
            // 
            resources.ApplyResources(this.lblStatus, "lblStatus");
            this.lblStatus.Name = "lblStatus";
            // 
            // pnlLine
            // 
            resources.ApplyResources(this.pnlLine, "pnlLine");
            this.pnlLine.BackColor = System.Drawing.SystemColors.ControlDark;
            this.pnlLine.Name = "pnlLine";
            // 
            // txtRequestCode
            // 
            resources.ApplyResources(this.txtRequestCode, "txtRequestCode");
            this.txtRequestCode.BackColor = System.Drawing.Color.White;
            this.txtRequestCode.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtRequestCode.Name = "txtRequestCode";
            this.txtRequestCode.ReadOnly = true;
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
            this.txtSerialNumber.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtSerialNumber_KeyUp);
            // 
            // btnChange
            // 
            resources.ApplyResources(this.btnChange, "btnChange");
            this.btnChange.BackColor = System.Drawing.Color.WhiteSmoke;
            this.btnChange.Name = "btnChange";
            this.btnChange.UseVisualStyleBackColor = false;
            this.btnChange.Click += new System.EventHandler(this.btnChange_Click);
            // 
            // lblInfo
            // 
            resources.ApplyResources(this.lblInfo, "lblInfo");
            this.lblInfo.Name = "lblInfo";
            // 
            // grpOptions
            // 
            resources.ApplyResources(this.grpOptions, "grpOptions");
            this.grpOptions.Controls.Add(this.label1);
            this.grpOptions.Name = "grpOptions";
            this.grpOptions.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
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
            // StepTwoActivateControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.pnlMid);
            this.Name = "StepTwoActivateControl";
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
        private System.Windows.Forms.Label lblProduct;
        private System.Windows.Forms.Label lblRequestCodeTitle;
        private System.Windows.Forms.Label lblSerialNumberTitle;
        private System.Windows.Forms.Label lblProductTitle;
        private System.Windows.Forms.GroupBox grpOptions;
        private System.Windows.Forms.Label lblInfo;
        private System.Windows.Forms.Button btnChange;
        private System.Windows.Forms.MaskedTextBox txtSerialNumber;
        private System.Windows.Forms.TextBox txtRequestCode;
        private System.Windows.Forms.Label label1;
    }
}
