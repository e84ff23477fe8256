/*
 * Shows a fixed-size modal reminder of the remaining trial days. The two-argument ShowDialog
 * stores the activation data before the form opens, and the Load handler builds the title from it,
 * so calling the plain Form.ShowDialog leaves _objData null when Load runs. The single button is
 * both accept and cancel button, so Enter, Esc and a click all close the dialog with OK.
 */
namespace PELRIMEX.SysUpdate.Interface
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class PELRIMEXEvaluationReminder : Form
    {
        private PELRIMEXActivationDataVO _objData;

        private IContainer components = null;
        private Button btnButton;
        private Panel panel1;
        private Label lblEvaluationTitle;
        private Panel panel2;
        private Label lblDescription;
        private PictureBox pictureBox1;

        public PELRIMEXEvaluationReminder()
        {
            InitializeComponent();
        }

        internal DialogResult ShowDialog(IWin32Window objParent, PELRIMEXActivationDataVO objData)
        {
            _objData = objData;
            return base.ShowDialog(objParent);
        }

        private void PELRIMEXEvaluationReminder_Load(object sender, System.EventArgs e)
        {
            StartupInterface();
        }

        private void StartupInterface()
        {
            // Counts above 1 go into the formatted message, e.g. 5 gives the 5-day text; 1, 0 and
            // negative counts all get the one-day message.
            if (_objData.TrialDaysLeft > 1)
            {
                this.lblEvaluationTitle.Text = string.Format(Properties.Resources.msgTrialDaysLeft,
                                                                _objData.TrialDaysLeft);
            }
            else
            {
                this.lblEvaluationTitle.Text = Properties.Resources.msgTrialOneDayLeft;
            }
        }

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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PELRIMEXEvaluationReminder));
            this.btnButton = new Button();
            this.panel1 = new Panel();
            this.lblEvaluationTitle = new Label();
            this.panel2 = new Panel();
            this.lblDescription = new Label();
            this.pictureBox1 = new PictureBox();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // btnButton
            // 
            resources.ApplyResources(this.btnButton, "btnButton");
            this.btnButton.DialogResult = DialogResult.OK;
            this.btnButton.Name = "btnButton";
            this.btnButton.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BorderStyle = BorderStyle.FixedSingle;
            this.panel1.Name = "panel1";
            // 
            // lblEvaluationTitle
            // 
            resources.ApplyResources(this.lblEvaluationTitle, "lblEvaluationTitle");
            this.lblEvaluationTitle.Name = "lblEvaluationTitle";
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.BorderStyle = BorderStyle.FixedSingle;
            this.panel2.Name = "panel2";
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            this.lblDescription.Name = "lblDescription";
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Image = Properties.Resources.pelrenor90;
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // PELRIMEXEvaluationReminder
            // 
            this.AcceptButton = this.btnButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnButton;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.lblEvaluationTitle);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btnButton);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PELRIMEXEvaluationReminder";
            this.ShowInTaskbar = false;
            this.Load += new EventHandler(this.PELRIMEXEvaluationReminder_Load);
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
