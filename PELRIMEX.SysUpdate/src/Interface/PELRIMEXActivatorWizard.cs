/*
 * Shows one step control at a time in the right half of a split panel, and moves between steps
 * when the footer buttons or the current step's OnError and OnCompleted events call for it. The
 * current step decides whether navigation and closing may go ahead, supplies the next or previous
 * step, and provides the Result that callers read after ShowDialog returns. The Cancel and Finish
 * handlers ask the step whether the wizard may close and store its answer, and FormClosing cancels
 * the close when that answer is false. In silent mode the step never goes on the panel, and Finish
 * is triggered as soon as the form is shown.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Reflection;

using PELRIMEX.SysUpdate.Properties;

namespace PELRIMEX.SysUpdate.Interface
{
    internal class PELRIMEXActivatorWizard : Form, IDCIActivationParent
    {
        /// <summary>
        /// Every navigation, closing decision and ActivatorResult read goes through this step, so
        /// the constructor must leave it set.
        /// </summary>
        private StepMainControl _objCurrentControl;

        private string _sProductName;
        private string _sWebServiceKey;

        private bool _bCanClose = true;
        /// <summary>
        /// Set by Cancel and Finish so that the FormClosing raised by their Close call does not ask
        /// the step a second time. It is never cleared, so after a refused close any later close
        /// attempt reuses the stored answer.
        /// </summary>
        private bool _bIsClosingHandled;
        private bool _bShowLITEText;

        private bool _bDoNotShowDialog = false;

        private IContainer components = null;
        private Panel pnlFoot;
        private SplitContainer pnlMid;
        private Button btnPrevious;
        private Button btnNext;
        private Button btnCancel;
        private Panel pnlLine;
        private Button btnFinish;
        private Panel pnlTitle;
        private Label lblTitle;
        private PictureBox imgPelreNor;
        private SplitContainer pnlStepControls;
        private Label lblTile;
        private Label lblVersion;

        /// <summary>
        /// InitializeComponent must run before the first step is built, because that step is added
        /// to pnlStepControls, which the designer code creates.
        /// </summary>
        internal PELRIMEXActivatorWizard(string sWebServiceKey, PELRIMEXActivationDataVO objData, StepControl objInitialStep, bool bShowLITEText)
        {
            _sWebServiceKey = sWebServiceKey;
            _sProductName = objData.ProductVersion;
            _bShowLITEText = bShowLITEText;
            _bDoNotShowDialog = objData.DoNotShowDialog;

            InitializeComponent();

            InitializeInitialWizardControl(objInitialStep, objData);
        }

        /// <summary>
        /// Called only from Shown when not in silent mode. The version is the file version of the
        /// assembly that contains this form, and the title shows objData.ProductVersion.
        /// </summary>
        private void DisplayProductNameAndVersion()
        {
            FileVersionInfo objFileVer = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            lblVersion.Text = string.Format(Resources.msgSystemVersionInfo, objFileVer.FileVersion);
            lblTile.Text = string.Format(Resources.msgActivateProductNameTitle, _sProductName);

            Text = Resources.WindowTitle;
        }

        private void InitializeInitialWizardControl(StepControl objInitialStep, PELRIMEXActivationDataVO objData)
        {
            switch (objInitialStep)
            {
                case StepControl.StepOption:
                    StepOneControl objStepOneControl = new StepOneControl(WebServiceKey, objData, this);
                    _objCurrentControl = objStepOneControl;
                    break;
                case StepControl.StepActivation:
                    // True only when the serial number is non-blank after trimming and at least
                    // one trial day is left. For example, a serial of three spaces gives false
                    // whatever the day count.
                    StepTwoActivateControl objActivateControl = new StepTwoActivateControl(WebServiceKey, objData, this, (!string.IsNullOrEmpty(objData.SerialNumber.Trim())) && objData.TrialDaysLeft > 0);
                    _objCurrentControl = objActivateControl;
                    break;
                case StepControl.StepChangeSerialNumber:
                    StepMissingSerialNumber objStepMissingSerialNumber = new StepMissingSerialNumber(WebServiceKey, objData, this);
                    _objCurrentControl = objStepMissingSerialNumber;
                    break;
            }

            // In silent mode the step still supplies StartupInterface, FinishControlHandler and
            // Result, but it is never placed on the form.
            if (!objData.DoNotShowDialog)
            {
                pnlStepControls.Panel2.Controls.Add(_objCurrentControl);
            }
        }

        /// <summary>
        /// The step can veto the move by returning false from NextEventDispatcher, and a null next
        /// step leaves the current one in place. Both handlers added to the new step call back into
        /// this method, so a step can advance on its own. DoStepWork runs only after the control is
        /// on the panel.
        /// </summary>
        private void ChangeForwardStepControl()
        {
            if (!_objCurrentControl.NextEventDispatcher())
            {
                return;
            }

            StepMainControl objControl = _objCurrentControl.GetNextStepControl();
            if (objControl == null)
            {
                return;
            }

            _objCurrentControl = objControl;
            _objCurrentControl.OnError += new EventHandler(_objCurrentControl_OnError);
            _objCurrentControl.OnCompleted += new EventHandler(objControl_OnCompleted);

            pnlStepControls.Panel2.Controls.Clear();
            pnlStepControls.Panel2.Controls.Add(_objCurrentControl);

            _objCurrentControl.DoStepWork();
        }

        /// <summary>
        /// Mirrors forward navigation but skips DoStepWork, so a previous step is shown again
        /// without rerunning its work.
        /// </summary>
        private void ChangeRewardStepControl()
        {
            if (!_objCurrentControl.BackEventDispatcher())
            {
                return;
            }

            StepMainControl objControl = _objCurrentControl.GetPreviousStepControl();
            if (objControl == null)
            {
                return;
            }

            objControl.OnError += new EventHandler(_objCurrentControl_OnError);
            objControl.OnCompleted += new EventHandler(objControl_OnCompleted);

            _objCurrentControl = objControl;

            pnlStepControls.Panel2.Controls.Clear();
            pnlStepControls.Panel2.Controls.Add(_objCurrentControl);
        }

        /// <summary>
        /// Lets closes not started by Cancel or Finish, such as the title-bar close, still ask the
        /// step's cancel handler.
        /// </summary>
        private void CheckGetStepActionBeforeClose()
        {
            if (!_bIsClosingHandled)
            {
                GetStepActionBeforeClose();
            }
        }

        private void GetStepActionBeforeClose()
        {
            _bCanClose = _objCurrentControl.CancelControlHandler();
        }

        private void GetStepActionBeforeFinish()
        {
            _bCanClose = _objCurrentControl.FinishControlHandler();
        }

        #region IDCIActivationParent Members

        public Button GetNextButton()
        {
            return btnNext;
        }

        public Button GetPreviousButton()
        {
            return btnPrevious;
        }

        public Button GetCancelButton()
        {
            return btnCancel;
        }

        public Button GetDoneButton()
        {
            return btnFinish;
        }

        #endregion


        #region Windows Form Events

        private void PELRIMEXActivatorWizard_Load(object sender, EventArgs e)
        {
            btnNext.Focus();
        }

        /// <summary>
        /// StartupInterface runs in both modes; in silent mode btnFinish_Click then runs the finish
        /// handler and the close without user input.
        /// </summary>
        private void PELRIMEXActivatorWizard_Shown(object sender, EventArgs e)
        {
            _objCurrentControl.StartupInterface();

            if (_bDoNotShowDialog)
            {
                btnFinish_Click(sender, e);
            }
            else
            {
                DisplayProductNameAndVersion();
            }
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            ChangeForwardStepControl();
        }

        private void btnPrevious_Click(object sender, EventArgs e)
        {
            ChangeRewardStepControl();
        }

        /// <summary>
        /// The flag is set before asking the step so that FormClosing reuses this answer. The
        /// button's DialogResult is Cancel, which ShowActivationWizard maps to CancelProductResult.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            _bIsClosingHandled = true;
            GetStepActionBeforeClose();

            Close();
        }

        /// <summary>
        /// DialogResult becomes OK only when the finish handler allows closing; otherwise
        /// FormClosing cancels the close and the wizard stays open.
        /// </summary>
        private void btnFinish_Click(object sender, EventArgs e)
        {
            _bIsClosingHandled = true;
            GetStepActionBeforeFinish();

            if (_bCanClose)
            {
                DialogResult = DialogResult.OK;
            }

            Close();
        }

        private void PELRIMEXActivatorWizard_FormClosing(object sender, FormClosingEventArgs e)
        {
            CheckGetStepActionBeforeClose();

            e.Cancel = !_bCanClose;
        }

        /// <summary>
        /// An error moves forward just like completion, through the step's own next-step logic.
        /// </summary>
        void _objCurrentControl_OnError(object sender, EventArgs e)
        {
            ChangeForwardStepControl();
        }

        void objControl_OnCompleted(object sender, EventArgs e)
        {
            ChangeForwardStepControl();
        }
        #endregion

        /// <summary>
        /// Reflects whichever step was current when the wizard closed, not the first step.
        /// </summary>
        internal PELRIMEXActivatorResult ActivatorResult
        {
            get { return _objCurrentControl.Result; }
        }

        internal string WebServiceKey
        {
            get { return _sWebServiceKey; }
        }

        public bool CanShowLITEText()
        {
            return _bShowLITEText;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Layout, text and sizes come from the form's resources through ApplyResources. Code sets
        /// only colours, the side image, and the event wiring for the buttons and for FormClosing,
        /// Load and Shown.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PELRIMEXActivatorWizard));
            this.pnlMid = new SplitContainer();
            this.imgPelreNor = new PictureBox();
            this.pnlStepControls = new SplitContainer();
            this.lblTile = new Label();
            this.pnlFoot = new Panel();
            this.lblVersion = new Label();
            this.btnFinish = new Button();
            this.btnPrevious = new Button();
            this.btnNext = new Button();
            this.btnCancel = new Button();
            this.pnlLine = new Panel();
            this.pnlTitle = new Panel();
            this.lblTitle = new Label();
            this.pnlMid.Panel1.SuspendLayout();
            this.pnlMid.Panel2.SuspendLayout();
            this.pnlMid.SuspendLayout();
            ((ISupportInitialize)(this.imgPelreNor)).BeginInit();
            this.pnlStepControls.Panel1.SuspendLayout();
            this.pnlStepControls.SuspendLayout();
            this.pnlFoot.SuspendLayout();
            this.pnlTitle.SuspendLayout();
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
            this.pnlMid.Panel1.BackColor = Color.Transparent;
            this.pnlMid.Panel1.Controls.Add(this.imgPelreNor);
            // 
            // pnlMid.Panel2
            // 
            resources.ApplyResources(this.pnlMid.Panel2, "pnlMid.Panel2");
            this.pnlMid.Panel2.Controls.Add(this.pnlStepControls);
            this.pnlMid.TabStop = false;
            // 
            // imgPelreNor
            // 
            resources.ApplyResources(this.imgPelreNor, "imgPelreNor");
            this.imgPelreNor.Image = Resources.pelrenor90;
            this.imgPelreNor.Name = "imgPelreNor";
            this.imgPelreNor.TabStop = false;
            // 
            // pnlStepControls
            // 
            resources.ApplyResources(this.pnlStepControls, "pnlStepControls");
            this.pnlStepControls.Name = "pnlStepControls";
            // 
            // pnlStepControls.Panel1
            // 
            resources.ApplyResources(this.pnlStepControls.Panel1, "pnlStepControls.Panel1");
            this.pnlStepControls.Panel1.Controls.Add(this.lblTile);
            // 
            // pnlStepControls.Panel2
            // 
            resources.ApplyResources(this.pnlStepControls.Panel2, "pnlStepControls.Panel2");
            // 
            // lblTile
            // 
            resources.ApplyResources(this.lblTile, "lblTile");
            this.lblTile.Name = "lblTile";
            // 
            // pnlFoot
            // 
            resources.ApplyResources(this.pnlFoot, "pnlFoot");
            this.pnlFoot.BackColor = Color.Transparent;
            this.pnlFoot.Controls.Add(this.lblVersion);
            this.pnlFoot.Controls.Add(this.btnFinish);
            this.pnlFoot.Controls.Add(this.btnPrevious);
            this.pnlFoot.Controls.Add(this.btnNext);
            this.pnlFoot.Controls.Add(this.btnCancel);
            this.pnlFoot.Name = "pnlFoot";
            // 
            // lblVersion
            // 
            resources.ApplyResources(this.lblVersion, "lblVersion");
            this.lblVersion.Name = "lblVersion";
            // 
            // btnFinish
            // 
            resources.ApplyResources(this.btnFinish, "btnFinish");
            this.btnFinish.BackColor = Color.WhiteSmoke;
            this.btnFinish.Name = "btnFinish";
            this.btnFinish.UseVisualStyleBackColor = true;
            this.btnFinish.Click += new EventHandler(this.btnFinish_Click);
            // 
            // btnPrevious
            // 
            resources.ApplyResources(this.btnPrevious, "btnPrevious");
            this.btnPrevious.Name = "btnPrevious";
            this.btnPrevious.UseVisualStyleBackColor = true;
            this.btnPrevious.Click += new EventHandler(this.btnPrevious_Click);
            // 
            // btnNext
            // 
            resources.ApplyResources(this.btnNext, "btnNext");
            this.btnNext.BackColor = Color.WhiteSmoke;
            this.btnNext.Name = "btnNext";
            this.btnNext.UseVisualStyleBackColor = false;
            this.btnNext.Click += new EventHandler(this.btnNext_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.BackColor = SystemColors.ControlLightLight;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // pnlLine
            // 
            resources.ApplyResources(this.pnlLine, "pnlLine");
            this.pnlLine.BackColor = SystemColors.GrayText;
            this.pnlLine.Name = "pnlLine";
            // 
            // pnlTitle
            // 
            resources.ApplyResources(this.pnlTitle, "pnlTitle");
            this.pnlTitle.Controls.Add(this.lblTitle);
            this.pnlTitle.Name = "pnlTitle";
            // 
            // lblTitle
            // 
            resources.ApplyResources(this.lblTitle, "lblTitle");
            this.lblTitle.Name = "lblTitle";
            // 
            // PELRIMEXActivatorWizard
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Window;
            this.Controls.Add(this.pnlLine);
            this.Controls.Add(this.pnlMid);
            this.Controls.Add(this.pnlFoot);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PELRIMEXActivatorWizard";
            this.FormClosing += new FormClosingEventHandler(this.PELRIMEXActivatorWizard_FormClosing);
            this.Load += new EventHandler(this.PELRIMEXActivatorWizard_Load);
            this.Shown += new EventHandler(this.PELRIMEXActivatorWizard_Shown);
            this.pnlMid.Panel1.ResumeLayout(false);
            this.pnlMid.Panel2.ResumeLayout(false);
            this.pnlMid.ResumeLayout(false);
            ((ISupportInitialize)(this.imgPelreNor)).EndInit();
            this.pnlStepControls.Panel1.ResumeLayout(false);
            this.pnlStepControls.Panel1.PerformLayout();
            this.pnlStepControls.ResumeLayout(false);
            this.pnlFoot.ResumeLayout(false);
            this.pnlFoot.PerformLayout();
            this.pnlTitle.ResumeLayout(false);
            this.pnlTitle.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
