using System;
using System.Drawing;
using System.Windows.Forms;
using PelreNor.Utilities.Logger;

namespace PelreNor.Windows.Proxy
{
	/// <summary>
	/// The connection settings wizard: shows why the test failed and takes the proxy settings;
	/// Test saves them and tests again, closing with OK once the address is reached.
	/// </summary>
	internal class OFCConnectionWizardForm : Form
	{
		private string _sTestAddress;
		private OFCILogger _objLogger;
		private string _sLastError;

		private Label lblMessage = new Label();
		private RadioButton rbSystem = new RadioButton();
		private RadioButton rbNone = new RadioButton();
		private RadioButton rbManual = new RadioButton();
		private TextBox txtAddress = new TextBox();
		private NumericUpDown numPort = new NumericUpDown();
		private TextBox txtUserName = new TextBox();
		private TextBox txtPassword = new TextBox();
		private Button btnTest = new Button();
		private Button btnCancel = new Button();

		internal OFCConnectionWizardForm(string sTestAddress, OFCILogger objLogger, string sError)
		{
			_sTestAddress = sTestAddress;
			_objLogger = objLogger;
			_sLastError = sError;

			InitializeComponent();

			// InitializeComponent must run first. It sets the port range to 1..65535, and the
			// default range of 0..100 would reject most ports.
			OFCInternetConnectionSettings objSettings = OFCInternetConnectionManager.CurrentSettings;
			rbSystem.Checked = objSettings.ProxyType == OFCProxyType.System;
			rbNone.Checked = objSettings.ProxyType == OFCProxyType.None;
			rbManual.Checked = objSettings.ProxyType == OFCProxyType.Manual;
			txtAddress.Text = objSettings.ProxyAddress;
			// A stored port outside 1..65535 throws ArgumentOutOfRangeException here.
			numPort.Value = objSettings.ProxyPort;
			txtUserName.Text = objSettings.UserName;
			txtPassword.Text = objSettings.Password;
			lblMessage.Text = sError;
		}

		internal string LastError
		{
			get { return _sLastError; }
		}

		private void InitializeComponent()
		{
			this.Text = "Internet connection";
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.ClientSize = new Size(420, 300);

			lblMessage.SetBounds(12, 12, 396, 48);
			rbSystem.Text = "Use the system's proxy settings";
			rbSystem.SetBounds(12, 66, 396, 22);
			rbNone.Text = "Connect directly (no proxy)";
			rbNone.SetBounds(12, 90, 396, 22);
			rbManual.Text = "Use this proxy:";
			rbManual.SetBounds(12, 114, 396, 22);
			numPort.Minimum = 1;
			numPort.Maximum = 65535;

			AddField("Address", txtAddress, 142);
			AddField("Port", numPort, 170);
			AddField("User", txtUserName, 198);
			AddField("Password", txtPassword, 226);
			txtPassword.UseSystemPasswordChar = true;

			btnTest.Text = "Test";
			btnTest.SetBounds(252, 262, 75, 26);
			btnTest.Click += new EventHandler(btnTest_Click);
			btnCancel.Text = "Cancel";
			btnCancel.SetBounds(333, 262, 75, 26);
			btnCancel.DialogResult = DialogResult.Cancel;

			this.Controls.AddRange(new Control[] { lblMessage, rbSystem, rbNone, rbManual, btnTest, btnCancel });
			this.AcceptButton = btnTest;
			this.CancelButton = btnCancel;
		}

		/// <summary>
		/// Places a caption at the left and the field beside it. The caption sits 3 pixels lower so
		/// its text lines up with the field's text.
		/// </summary>
		private void AddField(string sCaption, Control objField, int iTop)
		{
			Label lblCaption = new Label();
			lblCaption.Text = sCaption;
			lblCaption.SetBounds(32, iTop + 3, 80, 20);
			objField.SetBounds(116, iTop, 292, 22);
			this.Controls.Add(lblCaption);
			this.Controls.Add(objField);
		}

		private void btnTest_Click(object sender, EventArgs e)
		{
			OFCInternetConnectionSettings objSettings = OFCInternetConnectionManager.CurrentSettings;
			// Any choice other than Manual or None is treated as System.
			objSettings.ProxyType = rbManual.Checked ? OFCProxyType.Manual : (rbNone.Checked ? OFCProxyType.None : OFCProxyType.System);
			objSettings.ProxyAddress = txtAddress.Text;
			objSettings.ProxyPort = (int)numPort.Value;
			objSettings.UserName = txtUserName.Text;
			objSettings.Password = txtPassword.Text;

			try
			{
				// The settings are saved before the test. A failed test still leaves the new
				// settings saved.
				OFCInternetConnectionManager.SaveInternetConnectionSettings(objSettings);
				OFCInternetConnectionManager.TestConnection(OFCConnectionUIManager.GetTestAddress(_sTestAddress), _objLogger);
			}
			catch (Exception excError)
			{
				// The form stays open with the error shown. The error is also kept in LastError
				// for the caller.
				_sLastError = excError.Message;
				lblMessage.Text = excError.Message;
				return;
			}

			// Setting DialogResult closes the modal form with OK.
			this.DialogResult = DialogResult.OK;
		}
	}
}
