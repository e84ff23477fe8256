/*
 * Runs the product activation request on a background thread while a timer animates a progress
 * bar. All wizard buttons are disabled while it runs. The parent starts the work through
 * DoStepWork. DoWork records a NotActivatedSystemException in _objError, and the completion
 * handler stops the timer and raises either the error or the completed event. GetNextStepControl
 * later reads the same _objError to choose between the error step and the confirmation step.
 */
using System;

namespace PELRIMEX.SysUpdate.Interface
{
    public partial class StepGetCodeControl : StepMainControl
    {
        /// <summary>
        /// Written on the worker thread and read after completion, both by the completion handler
        /// and by GetNextStepControl.
        /// </summary>
        NotActivatedSystemException _objError = null;
        /// <summary>
        /// Only the constructor that takes arguments creates this worker.
        /// </summary>
        System.ComponentModel.BackgroundWorker _objWorker = null;
        internal StepGetCodeControl(string sWebServiceKey, PELRIMEXActivationDataVO objActivationInfo, IDCIActivationParent objOwner)
            : base(sWebServiceKey, objActivationInfo, objOwner)
        {
            InitializeComponent();
            ConfigOptionButtons();
            ConfigStepControls();

            // Progress reporting is off, so the bar is driven only by the timer.
            _objWorker = new System.ComponentModel.BackgroundWorker();
            _objWorker.WorkerReportsProgress = false;
            AssignEvents();
        }


        private void AssignEvents()
        {
            this.timer.Tick += new EventHandler(timer_Tick);
            this._objWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(_objWorker_DoWork);
            this._objWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(_objWorker_RunWorkerCompleted);
        }

        /// <summary>
        /// BackgroundWorker raises this on the thread that called RunWorkerAsync, so the timer and
        /// the events are handled there.
        /// </summary>
        void _objWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            this.timer.Stop();
            if (this._objError != null)
            {
                this.ErrorEventDispacher(this._objError);
            }
            else
            {
                this.CompletedEventDispacher();
            }
        }

        void _objWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                // Blocks this worker thread until the activation call returns.
                ServiceManager.CurrentInstance.TryToActivateProduct(this.ActivationInfo);
            }
            catch (NotActivatedSystemException ex)
            {
                _objError = ex;
            }
        }

        internal StepGetCodeControl()
            : base()
        {
            InitializeComponent();
        }

        private void ConfigStepControls()
        {
            this.lblProduct.Text = this.ActivationInfo.ProductVersionFormatted;
            this.lblRequestCode.Text = this.ActivationInfo.GeneratedRequestCode;
            this.txtSerialNumber.Text = this.ActivationInfo.SerialNumber;
        }
        private void ConfigOptionButtons()
        {
            this.SetButtonEnable(false, ButtonType.CancelButton);
            this.SetButtonEnable(false, ButtonType.FinishButton);
            this.SetButtonEnable(false, ButtonType.PreviousButton);
            this.SetButtonEnable(false, ButtonType.NextButton);
        }

        internal override StepMainControl GetNextStepControl()
        {
            if (this._objError != null)
            {
                return new StepErrorControl(this.WebServiceKey, this.ActivationInfo, this.ParentWizard, _objError.Message);
            }
            else
            {
                return new StepConfirmationControl(this.WebServiceKey, this.ActivationInfo, this.ParentWizard);
            }
        }
        internal override StepMainControl GetPreviousStepControl()
        {
            // The last argument is true only when the trimmed serial number is non-empty and trial
            // days remain.
            return new StepTwoActivateControl(this.WebServiceKey, this.ActivationInfo, this.ParentWizard, (ActivationInfo.SerialNumber.Trim().Length >0 && ActivationInfo.TrialDaysLeft >0));
        }

        private void StepGetCodeControl_Load(object sender, EventArgs e)
        {
            this.prgGettingCodeProgress.MarqueeAnimationSpeed = 50;
            this.timer.Start();
        }

        internal override void DoStepWork()
        {
            // RunWorkerAsync throws InvalidOperationException if the worker is already busy, so
            // this should be called once per run.
            this._objWorker.RunWorkerAsync();
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            try
            {

                // Each tick adds Step, which is 5. With a range of 0 to 100, the value goes 95,
                // 100, then 105, which the ProgressBar rejects with an exception.
                this.prgGettingCodeProgress.Value += this.prgGettingCodeProgress.Step;
            }
            catch (Exception)
            {
                // That rejection lands here and resets the bar to Minimum, so the bar wraps around
                // and keeps moving.
                this.prgGettingCodeProgress.Value = this.prgGettingCodeProgress.Minimum;
            }
        }

        /// <summary>
        /// Adds nothing to the base behaviour.
        /// </summary>
        internal override bool CancelControlHandler()
        {
            return base.CancelControlHandler();
        }

    }
}
