/*
 * Second step of the wizard: shows the product, serial number and generated request code, and lets
 * the user edit the serial number in place. The Change button toggles between an editing state and
 * a saving state, judged by its own caption. Saving recomputes the request codes and writes the
 * serial number to the install ini file and a backup. On failure it restores both values from
 * buffers taken when editing began. IsNextEventAllowed refuses one literal serial number, Next
 * builds a StepGetCodeControl, and Previous rebuilds the first step from the same activation data.
 */
using System;
using System.Windows.Forms;
using PELRIMEX.SysUpdate.Properties;

namespace PELRIMEX.SysUpdate.Interface
{
    public partial class StepTwoActivateControl : StepMainControl
    {
        /// <summary>
        /// Serial number as it was when editing began; used to spot an unchanged save and to
        /// restore after a failed one.
        /// </summary>
        private string _sSerialNumberBuffer;
        /// <summary>
        /// Request code captured at the same moment, restored together with the serial number on
        /// failure.
        /// </summary>
        private string _sRequestCodeBuffer;
        private bool _bForceActivation;

        internal StepTwoActivateControl (string sWebServiceKey,PELRIMEXActivationDataVO objActivationInfo,IDCIActivationParent objOwner,bool bForceActivation) : 
                                        base(sWebServiceKey,objActivationInfo,objOwner)
        {
            _bForceActivation = bForceActivation;
            InitializeComponent();
            ConfigOptionButtons();
            ConfigStepControls();
            // Set after the controls are filled, so the buffer starts empty until the first edit.
            _sSerialNumberBuffer    = string.Empty;
        }

        internal StepTwoActivateControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fills all the information controls inside this step
        /// </summary>
        private void ConfigStepControls()
        {
            lblProduct.Text         = ActivationInfo.ProductVersion;
            txtRequestCode.Text     = ActivationInfo.GeneratedRequestCode;
            txtSerialNumber.Text    = ActivationInfo.SerialNumber;
        }

        private void ConfigOptionButtons()
        {
            SetButtonEnable(false, ButtonType.FinishButton);
            // Next needs both a serial number and a request code that are not blank after
            // trimming.
            SetButtonEnable(ActivationInfo.SerialNumber.Trim().Length > 0 && ActivationInfo.GeneratedRequestCode.Trim().Length > 0, ButtonType.NextButton);
            SetButtonEnable(true, ButtonType.CancelButton);
            SetButtonEnable(true, ButtonType.PreviousButton);
        }

        internal override StepMainControl GetNextStepControl()
        {
            return new StepGetCodeControl(WebServiceKey,ActivationInfo,ParentWizard);
        }

        internal override StepMainControl GetPreviousStepControl()
        {
            // A new first step is built, so its state is derived again from the current activation
            // data.
            return new StepOneControl(WebServiceKey,ActivationInfo,ParentWizard);
        }

        private void btnChange_Click(object sender, EventArgs e)
        {
            EditSerialNumberHandler(); 
        }

        /// <summary>
        /// Edits mode begins when this event is thrown for the first time, when changed again the serial number and the requestCode is
        /// calculated to get the new serial number. The changes are made by just one time, not all the time the edit mode is activated.
        /// </summary>
        private void EditSerialNumberHandler()
        {
            // Next stays off while the serial number is being edited or saved; each path below
            // decides whether to turn it back on.
            SetButtonEnable(false, ButtonType.NextButton);
            // The state is read from the button caption, so the two resource labels must differ.
            if(btnChange.Text.Equals(Resources.ChangeButtonLabel))
            {
                txtSerialNumber.ReadOnly    = false;
                txtSerialNumber.Focus();
                txtSerialNumber.SelectAll();
                _sSerialNumberBuffer        = txtSerialNumber.Text;
                _sRequestCodeBuffer         = txtRequestCode.Text;
                btnChange.Text              = Resources.SaveButtonLabel;
                txtSerialNumber.BorderStyle = BorderStyle.Fixed3D;
            }
            else //Saving mode
            {
                // A save that leaves the value unchanged, ignoring case, skips recomputing; "abc"
                // saved over "ABC" counts as unchanged. A value of one trimmed character or less
                // always goes through the recompute path.
                if(txtSerialNumber.Text.Trim().Length > 1 && txtSerialNumber.Text.Equals(_sSerialNumberBuffer, StringComparison.OrdinalIgnoreCase))
                {
                    SetButtonEnable(true, ButtonType.NextButton);
                    btnChange.Text              = Resources.ChangeButtonLabel;
                    txtSerialNumber.BorderStyle = BorderStyle.None;
                    return;
                }
                try
                {
                    // ActivationInfo is changed before the files are written, which is why the
                    // catch resets it as well as the text boxes.
                    ActivationInfo.SerialNumber     = txtSerialNumber.Text;
                    PELRIMEXUpdateManager.FillRequestCodes(ActivationInfo);
                    txtRequestCode.Text             = ActivationInfo.GeneratedRequestCode;
                    SaveChanges();
                }
                catch(Exception)
                {
                    MessageBox.Show(this, Resources.msgSaveNewSerialNumberError, Resources.msgInvalidSerialNumberTitle, MessageBoxButtons.OK,
                                    MessageBoxIcon.Asterisk);
                    // Chained assignments restore the activation data and the text box from the
                    // same buffer.
                    txtSerialNumber.Text = ActivationInfo.SerialNumber              = _sSerialNumberBuffer;
                    txtRequestCode.Text = ActivationInfo.GeneratedRequestCode       = _sRequestCodeBuffer;
                }finally
                {
                    // Runs after success or failure: a serial number of two or more trimmed
                    // characters re-enables Next, so "A" leaves it off.
                    SetButtonEnable(txtSerialNumber.Text.Trim().Length > 1, ButtonType.NextButton);
                }
                txtSerialNumber.ReadOnly    = true;
                btnChange.Text              = Resources.ChangeButtonLabel;
                txtSerialNumber.BorderStyle = BorderStyle.None;
            }
        }

        private void SaveChanges() //System exceptions must be handled by methods call it
        {
            // Exceptions are not caught here; the catch in EditSerialNumberHandler rolls back when
            // either write fails.
            ClientInformationManager.SetSerialNumberToInstallIniFile(ActivationInfo.ProductSeed, ActivationInfo.SerialNumber);
            ClientInformationManager.CreateBackupFile(ActivationInfo);
        }

        internal bool ForceActivation
        {
            get { return _bForceActivation; }
            set { _bForceActivation = value; }
        }

        private void txtSerialNumber_KeyUp(object sender, KeyEventArgs e)
        {
            // Only Return acts; it runs the same toggle as the button, so pressing it while
            // editing saves.
            if (e.KeyCode != Keys.Return)
                return;
            EditSerialNumberHandler();
            e.Handled = true;
            // Focus moves from the text box to the button.
            btnChange.Focus();
        }

        protected override bool IsNextEventAllowed()
        {
            // An exact match of this literal is refused: the user sees a message and the method
            // returns false.
            if(txtSerialNumber.Text.Equals("000-00000000"))
            {
                MessageBox.Show(Resources.msgInvalidSerialNumber, Resources.msgInvalidSerialNumberTitle, MessageBoxButtons.OK,
                                MessageBoxIcon.Asterisk);
                return false;
            }
            return true;
        }

        internal override bool CancelControlHandler()
        {
            return base.CancelControlHandler();
        }
    }
}
