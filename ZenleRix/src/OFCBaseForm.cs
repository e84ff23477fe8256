/*
 * A base WinForms form sets the thread culture on construction and offers a hidden Ctrl+Alt
 * shortcut that saves the plugin log to a user-chosen file. KeyPreview routes keystrokes to
 * CheckShortcuts before the focused control. The logger writes to the temp folder, is created on
 * first use and is shared by every form.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Globalization;
using System.Threading;

using PelreNor.Utilities.Logger;

namespace ZenleRix
{
	public class OFCBaseForm : System.Windows.Forms.Form
	{
		private const string CONST_S_LOG_SHORTCUT_KEY = "L";
		private static OFCILogger _objPluginLogger;
		private System.ComponentModel.IContainer components;

		public OFCBaseForm()
		{
			InitializeComponent();
			SetCulture("");
		}


		public OFCBaseForm(string sCultureName)
		{
			InitializeComponent();
			SetCulture(sCultureName);
		}

		private void SetCulture(string sCultureName)
		{
			// A null or empty name falls back to "en-US". The culture is set on the whole current
			// thread, so it also affects other forms and code running on that thread.
			if(sCultureName == null || sCultureName == "")
			{
				sCultureName = "en-US";
			}

			CultureInfo cultInfo = new CultureInfo(sCultureName);

			Thread.CurrentThread.CurrentCulture = cultInfo;
			Thread.CurrentThread.CurrentUICulture = cultInfo;
		}

		public string CultureName
		{
			get
			{
				// The value is read from the thread at call time, so it shows whichever culture
				// was set last, not necessarily this form's.
				return CultureInfo.CurrentCulture.Name;
			}
		}

		private void OFCBaseForm_KeyDown(object sender, KeyEventArgs e)
		{
			CheckShortcuts(e);
		}

		protected void CheckShortcuts(KeyEventArgs objArgs)
		{
			if(objArgs.Alt && objArgs.Control)
			{
				// Key names are compared as strings, so a setting of "L" matches Keys.L and the
				// shortcut becomes Ctrl+Alt+L.
				if(objArgs.KeyCode.ToString() == Properties.Settings.Default.ZenleRix_LogShortcutKey.ToString())
				{
					objArgs.Handled = true;
					ShowLogDialog();
				}
			}
		}

		protected void ShowLogDialog()
		{
			System.IO.Stream objLogStream = null;

			// Any exception here, from opening the log, showing the dialog or copying the data, is
			// reported with the same "log file does not exist" message.
			try
			{
				OFCILogger objLogger = GetLogger();
				objLogStream       = objLogger.GetLogFile();


				SaveFileDialog objSaveLogDlg = new SaveFileDialog();

				objSaveLogDlg.AddExtension = true;
				objSaveLogDlg.CreatePrompt = false;
				objSaveLogDlg.OverwritePrompt = true;
				objSaveLogDlg.Title = Properties.Resources.msgSaveLogFileTitle;
				objSaveLogDlg.DefaultExt = Properties.Settings.Default.ZenleRix_SaveLogDefaultExt;
				objSaveLogDlg.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
				objSaveLogDlg.Filter = string.Format(Properties.Settings.Default.ZenleRix_SaveLogExtFilterUnformatted, Properties.Resources.msgSaveLogFileExtFilterMessage);

				if(objSaveLogDlg.ShowDialog(this) == DialogResult.OK)
				{
					// Copy the stream

					Stream objSaveLogStream = null;

					try
					{
						objSaveLogStream = objSaveLogDlg.OpenFile();

						// The whole log is copied through one buffer sized to the stream's length.
						byte[] arrRead = new byte[objLogStream.Length];

						objLogStream.Read(arrRead, 0, arrRead.Length);

						objSaveLogStream.Write(arrRead, 0, arrRead.Length);

						System.Windows.Forms.MessageBox.Show(this, Properties.Resources.msgLogFileSucessfullySavedMessage, Properties.Resources.msgLogFileSucessfullySavedTitle);
					}
					finally
					{
						objSaveLogStream.Close();
					}
				}
			}
			catch
			{
				MessageBox.Show(this, Properties.Resources.msgLogFileDoesNotExistsMessage, Properties.Resources.msgLogFileDoesNotExistsTitle);
			}
			finally
			{
				// The log stream is closed whether the save succeeded, was cancelled or failed.
				if(objLogStream != null)
				{
					objLogStream.Close();
					
				}
			}

		}

		private static OFCILogger GetLogger()
		{
			if(_objPluginLogger == null)
			{
				// The log path combines the user's temp folder with the file name taken from the
				// application settings.
				_objPluginLogger = new BRAVAFENTextFileLogger(System.IO.Path.Combine(System.IO.Path.GetTempPath(), Properties.Settings.Default.ZenleRix_LogFile));
			}
			return _objPluginLogger;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// KeyPreview lets the form's KeyDown handler see keys pressed in child controls, which the
		/// log shortcut needs.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(292, 273);
			this.KeyPreview = true;
			this.Name = "OFCBaseForm";
			this.Text = "OFCBaseForm";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OFCBaseForm_KeyDown);
			this.ResumeLayout(false);
		}
	}
}
