using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELRIMEX.SysUpdate.Interface
{
    /// <summary>
    /// This is the base class for all Steps into any IDCIControlCollection.
    /// In this way, every Step will have the method OnError always implemented
    /// and this method will be used by the Wizard (IDCIControlCollection)
    /// to active or not the buttons.
    /// </summary>
    public class StepMainControl : UserControl
    {
        /// <summary>
        /// Variable for backup and accessing the ActivationData provided to this instance
        /// </summary>
        private PELRIMEXActivationDataVO _objActivationInfo;

        /// <summary>
        /// Variable for backup and accessing the parent
        /// </summary>
        private IDCIActivationParent _objParent;

        /// <summary>
        /// Variable that backup the activation state
        /// </summary>
        private PELRIMEXActivatorResult _objResult;

        private string _sWebServiceKey;


        /// <summary>
        /// Event used by any subclass of StepMainControl
        /// to indicate that an error happened.
        /// </summary>
        internal event EventHandler OnError;

        /// <summary>
        /// Event used by any subclass of StepMainControl
        /// to indicate that the step was completed
        /// </summary>
        internal event EventHandler OnCompleted;

        /// <summary>
        /// Event used by any subclass of StepMainControl
        /// to indicate that a step (back event)
        /// </summary>
        internal event EventHandler OnBackClicked;

        /// <summary>
        /// Event used by any subclass of StepMainControl
        /// to indicate that a step (next event)
        /// </summary>
        internal event EventHandler OnNextClicked;


        #region Constructors / Destructors

        /// <summary>
        /// Constructor
        /// </summary>
        internal StepMainControl(string sWebServiceKey, PELRIMEXActivationDataVO objActivationInfo, IDCIActivationParent objParent)
        {
            // Every step starts with the trial result, which stays unless cancel or finish changes
            // it.
            _objActivationInfo = objActivationInfo;
            _objParent = objParent;
            _objResult = PELRIMEXActivatorResult.TrialProductResult;
            _sWebServiceKey = sWebServiceKey;
            InitializeComponents();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        internal StepMainControl()
        {
            // Activation info and parent stay null here. They must be assigned through
            // ActivationInfo and ParentWizard before the button helpers or FinishControlHandler
            // are used.
            _objActivationInfo = null;
            _objParent = null;
            _sWebServiceKey = string.Empty;
            InitializeComponents();
        }

        /// <summary>
        /// This method initialize the ControlContainer and make it visible
        /// </summary>
        private void InitializeComponents()
        {
            // Fixed size in pixels that every step shares.
            Size = new Size(651, 410);
        }

        #endregion


        #region Public Methods from Subclasses

        /// <summary>
        /// Returns the next step of the wizard
        /// </summary>
        internal virtual StepMainControl GetNextStepControl()
        {
            // The base step links to nothing; subclasses return their neighbouring step.
            return null;
        }

        /// <summary>
        /// Returns the previous step of the wizard
        /// </summary>
        internal virtual StepMainControl GetPreviousStepControl()
        {
            return null;
        }

        /// <summary>
        /// This method tell to the Wizard all needed things to this step
        /// </summary>
        internal virtual void DoStepWork()
        {
        }

        /// <summary>
        /// Public method to show or not a cancel confirm question.
        /// The result will say what pattern the step should have
        /// </summary>
        internal virtual bool CancelControlHandler()
        {
            // The default button is No, so pressing Enter does not cancel. Yes sets the cancel
            // result and returns true; No leaves the result unchanged and returns false.
            DialogResult objResult = MessageBox.Show(
                    this,
                    Properties.Resources.msgCancelActivation,
                    Properties.Resources.msgCancelActivationTitle,
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button2);
            if (objResult == DialogResult.Yes)
            {
                _objResult = PELRIMEXActivatorResult.CancelProductResult;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Always returns true. The result is trial while days remain and the validated code is at
        /// most three characters after trimming; otherwise it is free. On a NullReferenceException,
        /// days left alone decide.
        /// </summary>
        internal virtual bool FinishControlHandler()
        {
            try
            {
                if (_objActivationInfo.SerialNumber.Trim().Length <= 1)
                {
                    _objResult = PELRIMEXActivatorResult.ErrorResult;
                }
                if (_objActivationInfo.TrialDaysLeft > 0 && _objActivationInfo.ActivationCodeValidated.Trim().Length <= 3)
                {
                    _objResult = PELRIMEXActivatorResult.TrialProductResult;
                }
                else
                {
                    _objResult = PELRIMEXActivatorResult.FreeProductResult;
                }
            }
            catch (NullReferenceException)
            {
                if (_objActivationInfo.TrialDaysLeft > 0)
                {
                    _objResult = PELRIMEXActivatorResult.TrialProductResult;
                }
                else
                {
                    _objResult = PELRIMEXActivatorResult.FreeProductResult;
                }

            }
            return true;
        }

        #endregion


        #region Utilities methods

        /// <summary>
        /// Set the button status on the bottom of the window
        /// </summary>
        /// <param name="bOption">True to enable or False to disable</param>
        /// <param name="objButtonType">Button to set the enable/disable status</param>
        protected void SetButtonEnable(bool bOption, ButtonType objButtonType)
        {
            // Button types other than the four listed are ignored. The parent wizard must be set.
            switch (objButtonType)
            {
                case ButtonType.NextButton:
                    _objParent.GetNextButton().Enabled = bOption;
                    break;
                case ButtonType.PreviousButton:
                    _objParent.GetPreviousButton().Enabled = bOption;
                    break;
                case ButtonType.CancelButton:
                    _objParent.GetCancelButton().Enabled = bOption;
                    break;
                case ButtonType.FinishButton:
                    _objParent.GetDoneButton().Enabled = bOption;
                    break;
                default:
                    break;
            }
        }

        protected void SetButtonCaption(string sText, ButtonType objButtonType)
        {
            switch (objButtonType)
            {
                case ButtonType.NextButton:
                    _objParent.GetNextButton().Text = sText;
                    break;
                case ButtonType.PreviousButton:
                    _objParent.GetPreviousButton().Text = sText;
                    break;
                case ButtonType.CancelButton:
                    _objParent.GetCancelButton().Text = sText;
                    break;
                case ButtonType.FinishButton:
                    _objParent.GetDoneButton().Text = sText;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Allow to call into a subclass the ErrorEventDispacher.
        /// Protected doesn't allow this behavior.
        /// </summary>
        protected void ErrorEventDispacher(Exception objError)
        {
            // The exception itself is passed as the sender, so handlers read it from there.
            if (this.OnError != null)
            {
                this.OnError.Invoke(objError, new EventArgs());
            }
        }

        /// <summary>
        /// Allow to call into a subclass the CompletedEventDispacher.
        /// Protected doesn't allow this behavior.
        /// </summary>
        protected void CompletedEventDispacher()
        {
            if (this.OnCompleted != null)
            {
                this.OnCompleted.Invoke(null, new EventArgs());
            }
        }

        /// <summary>
        /// Allow to call into a subclass the BackEventDispatcher.
        /// Protected doesn't allow this behavior.
        /// </summary>
        /// <returns>True if we can go back, false other case</returns>
        public bool BackEventDispatcher()
        {
            // Handlers run before the override is asked, so they run even when the move back is
            // refused.
            if (this.OnBackClicked != null)
            {
                this.OnBackClicked.Invoke(null, new EventArgs());
            }
            return IsBackEventAllowed();
        }

        /// <summary>
        /// Allow to call into a subclass the NextEventDispatcher.
        /// Protected doesn't allow this behavior.
        /// </summary>
        /// <returns>True if we can go forward, false other case</returns>
        public bool NextEventDispatcher()
        {
            // Handlers run before the override is asked, so they run even when the move forward is
            // refused.
            if (this.OnNextClicked != null)
            {
                this.OnNextClicked.Invoke(null, new EventArgs());
            }
            return IsNextEventAllowed();
        }

        /// <summary>
        /// Override to block moving back; the base always allows it.
        /// </summary>
        protected virtual bool IsBackEventAllowed()
        {
            return true;
        }

        protected virtual bool IsNextEventAllowed()
        {
            return true;
        }

        public virtual void StartupInterface()
        {
        }


        #endregion



        #region Public Properties

        internal IDCIActivationParent ParentWizard
        {
            get { return _objParent; }
            set { _objParent = value; }
        }

        internal PELRIMEXActivationDataVO ActivationInfo
        {
            get { return _objActivationInfo; }
            set { _objActivationInfo = value; }
        }

        internal PELRIMEXActivatorResult Result
        {
            get { return _objResult; }
            set { _objResult = value; }
        }

        internal string WebServiceKey { get { return _sWebServiceKey; } }
        #endregion
    }
}
