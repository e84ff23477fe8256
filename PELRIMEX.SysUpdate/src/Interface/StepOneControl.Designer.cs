namespace PELRIMEX.SysUpdate.Interface
{
    public partial class StepOneControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StepOneControl));
            this.pnlMid = new System.Windows.Forms.SplitContainer();
            this.label2 = new System.Windows.Forms.Label();
            this.grpOptions = new System.Windows.Forms.GroupBox();
            this.lblActivate = new System.Windows.Forms.Label();
            this.lblRemainingDays = new System.Windows.Forms.Label();
            this.rdRunProduct = new System.Windows.Forms.RadioButton();
            this.rdActivation = new System.Windows.Forms.RadioButton();
            this.lblWhatTodo = new System.Windows.Forms.Label();
            this.lblWarning = new System.Windows.Forms.Label();
            this.pnlMid.Panel2.SuspendLayout();
            this.pnlMid.SuspendLayout();
            this.grpOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlMid
            // 
            this.pnlMid.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.pnlMid, "pnlMid");
            this.pnlMid.Name = "pnlMid";
            // 
            // pnlMid.Panel2
            // 
            this.pnlMid.Panel2.Controls.Add(this.label2);
            this.pnlMid.Panel2.Controls.Add(this.grpOptions);
            this.pnlMid.Panel2.Controls.Add(this.lblWhatTodo);
            this.pnlMid.Panel2.Controls.Add(this.lblWarning);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // grpOptions
            // 
            this.grpOptions.Controls.Add(this.lblActivate);
            this.grpOptions.Controls.Add(this.lblRemainingDays);
            this.grpOptions.Controls.Add(this.rdRunProduct);
            this.grpOptions.Controls.Add(this.rdActivation);
            resources.ApplyResources(this.grpOptions, "grpOptions");
            this.grpOptions.Name = "grpOptions";
            this.grpOptions.TabStop = false;
            // 
            // lblActivate
            // 
            resources.ApplyResources(this.lblActivate, "lblActivate");
            this.lblActivate.ForeColor = System.Drawing.Color.MidnightBlue;
            this.lblActivate.Name = "lblActivate";
            this.lblActivate.Click += new System.EventHandler(this.lblActivate_Click);
            // 
            // lblRemainingDays
            // 
            resources.ApplyResources(this.lblRemainingDays, "lblRemainingDays");
            this.lblRemainingDays.ForeColor = System.Drawing.Color.MidnightBlue;
            this.lblRemainingDays.Name = "lblRemainingDays";
            this.lblRemainingDays.Click += new System.EventHandler(this.lblRemainingDays_Click);
            // 
            // rdRunProduct
            // 
            resources.ApplyResources(this.rdRunProduct, "rdRunProduct");
            this.rdRunProduct.Name = "rdRunProduct";
            this.rdRunProduct.UseVisualStyleBackColor = true;
            this.rdRunProduct.CheckedChanged += new System.EventHandler(this.rdActivation_CheckedChanged);
            // 
            // rdActivation
            // 
            resources.ApplyResources(this.rdActivation, "rdActivation");
            this.rdActivation.Checked = true;
            this.rdActivation.Name = "rdActivation";
            this.rdActivation.TabStop = true;
            this.rdActivation.UseVisualStyleBackColor = true;
            this.rdActivation.CheckedChanged += new System.EventHandler(this.rdActivation_CheckedChanged);
            // 
            // lblWhatTodo
            // 
            resources.ApplyResources(this.lblWhatTodo, "lblWhatTodo");
            this.lblWhatTodo.Name = "lblWhatTodo";
            // 
            // lblWarning
            // 
            resources.ApplyResources(this.lblWarning, "lblWarning");
            this.lblWarning.Name = "lblWarning";
            // 
            // StepOneControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.pnlMid);
            this.Name = "StepOneControl";
            this.pnlMid.Panel2.ResumeLayout(false);
            this.pnlMid.Panel2.PerformLayout();
            this.pnlMid.ResumeLayout(false);
            this.grpOptions.ResumeLayout(false);
            this.grpOptions.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

        private System.Windows.Forms.SplitContainer pnlMid;
        private System.Windows.Forms.GroupBox grpOptions;
        private System.Windows.Forms.RadioButton rdRunProduct;
        private System.Windows.Forms.RadioButton rdActivation;
        private System.Windows.Forms.Label lblWhatTodo;
        private System.Windows.Forms.Label lblWarning;
        private System.Windows.Forms.Label lblRemainingDays;
        private System.Windows.Forms.Label lblActivate;
        private System.Windows.Forms.Label label2;
    }
}
