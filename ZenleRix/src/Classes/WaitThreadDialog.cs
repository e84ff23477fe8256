/*
 * Shows a modal wait form that has no control box and holds a marquee progress bar. The form is
 * titled with a caller-supplied name or with a resource message. StartDialogThread builds the form
 * once and blocks in ShowDialog until the form is closed, so KillDialogThread has to be reached
 * from code that runs while that call waits. KillDialogThread closes, disposes and forgets the
 * form, so a later start builds a fresh one.
 */
using System; 
using System.Windows.Forms; 
using System.Drawing; 

namespace ZenleRix.Classes
{ 
	public class WaitThreadDialog 
	{ 
		#region Variables
		private Form _frmLoadForm = null;
		private string _sName = null;
		#endregion

		#region Constructors
		public WaitThreadDialog() 
		{ 
		} 
		#endregion

		#region Methods
		public void StartDialogThread() 
		{ 
			CreateForm();
			OpenDialog();
		} 

		/// <summary>
		/// The name titles only a newly built form; if a form already exists, its title stays.
		/// </summary>
		public void StartDialogThread(string sName) 
		{ 
			_sName = sName;
			CreateForm();
			OpenDialog();
		} 

		public void KillDialogThread() 
		{ 
			CloseDialog(); 
		} 

		private void OpenDialog()
		{ 
			Form frmLoad = _frmLoadForm;
			// A disposed form cannot be shown, and if the form is disposed during ShowDialog, the
			// exception is ignored.
			if (frmLoad == null || frmLoad.IsDisposed)
				return;
			try
			{
				frmLoad.ShowDialog(); 
			}
			catch (ObjectDisposedException)
			{
			}
		} 

		private void CloseDialog() 
		{ 
			try 
			{ 
				// LoadingForm builds a form when none exists, so a close with no form present
				// creates one only to dispose it. All exceptions here are ignored.
				LoadingForm.Close(); 
				LoadingForm.Dispose();
				LoadingForm = null; 
			} 
			catch 
			{ 
				
			}
		}

		private void CreateForm() 
		{ 
			if (_frmLoadForm != null)
				return;

			this._frmLoadForm = new System.Windows.Forms.Form(); 
			System.Windows.Forms.ProgressBar objProgressBar = new System.Windows.Forms.ProgressBar(); 
			objProgressBar.Location = new Point(15, 26);
			objProgressBar.Name = "objProgressBar"; 
			objProgressBar.Size = new Size(264, 23); 
			objProgressBar.Style = ProgressBarStyle.Marquee; 
			objProgressBar.Value = 50; 
			objProgressBar.TabIndex = 0; 
			this._frmLoadForm.AutoScaleDimensions = new SizeF(6F, 13F); 
			this._frmLoadForm.SuspendLayout(); 
			this._frmLoadForm.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font; 
			this._frmLoadForm.ClientSize = new Size(296, 79); 
			this._frmLoadForm.ControlBox = false; 
			this._frmLoadForm.Controls.Add(objProgressBar); 
			this._frmLoadForm.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle; 
			this._frmLoadForm.MaximizeBox = false; 
			this._frmLoadForm.MinimizeBox = false; 
			this._frmLoadForm.Name = "frmLoading"; 
			this._frmLoadForm.ShowInTaskbar = false; 
			this._frmLoadForm.StartPosition = FormStartPosition.CenterScreen; 
			if (this._sName != null && this._sName.Trim().Length > 0) 
			{ 
				this._frmLoadForm.Text = this._sName.Trim(); 
			} 
			else 
			{ 
				this._frmLoadForm.Text = ZenleRix.Properties.Resources.msgPleaseWait; 
			} 
			this._frmLoadForm.ResumeLayout(false); 
		} 
		#endregion

		#region Properties 
        private Form LoadingForm 
		{ 
			get 
			{ 
				CreateForm(); 
				return _frmLoadForm; 
			} 
			set 
			{ 
				_frmLoadForm = value; 
			} 
		} 
		#endregion
	} 
}
