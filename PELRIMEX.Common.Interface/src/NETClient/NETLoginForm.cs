// Replacement for the absent MelnoNia client library (the vendor's sign-in client), written from
// its callers in this part: a plain login dialog (e-mail and password).
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using MelnoNia.Client.Controllers;
using MelnoNia.Client.NetWS;
using PELRIMEX.Common.Interface.Services;
using PelreNor.Utilities.Logger;

namespace MelnoNia.Client
{
    /// <summary>
    /// Asks for the user's e-mail and password and opens a session with the sign-in service.
    /// </summary>
    internal class NETLoginForm : Form
    {
        #region Fields

        private OFCILogger _objLogger;

        private TextBox txtEmail;
        private TextBox txtPassword;
        private Label lblMessage;
        private Button btnOK;
        private Button btnCancel;

        #endregion

        #region Constructors

        public NETLoginForm(OFCILogger objLogger)
        {
            _objLogger = objLogger;
            InitializeComponent();
        }

        #endregion

        #region Methods

        private void InitializeComponent()
        {
            Label lblEmail = new Label { Text = "E-mail:", Location = new Point(12, 15), AutoSize = true };
            Label lblPassword = new Label { Text = "Password:", Location = new Point(12, 45), AutoSize = true };
            txtEmail = new TextBox { Location = new Point(90, 12), Width = 220 };
            txtPassword = new TextBox { Location = new Point(90, 42), Width = 220, UseSystemPasswordChar = true };
            lblMessage = new Label { Location = new Point(12, 72), Size = new Size(298, 30), ForeColor = Color.Firebrick };
            btnOK = new Button { Text = "OK", Location = new Point(154, 108), Width = 75 };
            btnCancel = new Button { Text = "Cancel", Location = new Point(235, 108), Width = 75, DialogResult = DialogResult.Cancel };
            btnOK.Click += btnOK_Click;

            Text = "Sign in";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(322, 143);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            Controls.AddRange(new Control[] { lblEmail, txtEmail, lblPassword, txtPassword, lblMessage, btnOK, btnCancel });
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            NETSessionInfo objSession = null;
            NETLoginServiceClient objClient = DefaultServiceConnector.GetDefaultClient();
            // The call blocks the dialog's thread: under Mono the web request can post its completion to the
            // dialog's synchronization context, which then never runs it, so the call runs without one.
            SynchronizationContext objContext = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null);
            try
            {
                objSession = objClient.Login(ServiceMain.WebServiceKey, txtEmail.Text, txtPassword.Text);
                objClient.Close();
            }
            catch (Exception excError)
            {
                objClient.Abort();
                if (_objLogger != null)
                    _objLogger.LogError("NETInterfaceController.DoLogin", excError);
                lblMessage.Text = "The sign-in service could not be reached.";
                return;
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(objContext);
            }

            if (objSession == null)
            {
                lblMessage.Text = "The e-mail or password is incorrect.";
                return;
            }

            NETClientController.Current.SetSessionInfo(objSession);
            DialogResult = DialogResult.OK;
        }

        #endregion
    }
}
