using System.Windows.Forms;
using System.Drawing;

namespace PELRIMEX.Common.Interface.Classes
{
    public static class TopMostMessageBox
    {
        public static DialogResult Show(string sMessage)
        {
            // Defaults to an untitled OK box with the Asterisk icon.
            return Show(sMessage, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        public static DialogResult Show(string sMessage, string sTitle)
        {
            return Show(sMessage, sTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        public static DialogResult Show(string sMessage, string sTitle, MessageBoxButtons enumButtons, MessageBoxIcon enumIcons)
        {
            DialogResult enumResult = DialogResult.None;
            Form objForm = new Form();

            try
            {
                objForm.Text = sTitle;
                // The taskbar entry lets the user find the dialog by sTitle while the owner is
                // minimized.
                objForm.ShowInTaskbar = true;
                objForm.FormBorderStyle = FormBorderStyle.None;

                // Creates a 1x1 px form that will act as the owner. The
                // owner form will be positioned at the center of the screen
                // (so it wont be seen) to prevent the messagebox from appearing 
                // in the upper left corner of the screen. Finally, the form is 
                // shown and focused, the messagebox is shown and then form is 
                // disposed when the message box is closed
                objForm.Size = new Size(1, 1);
                objForm.StartPosition = FormStartPosition.CenterScreen;

                objForm.Show();
                objForm.Focus();
                objForm.BringToFront();
                // The owned message box inherits the owner's top-most state, which keeps it above
                // other applications' windows.
                objForm.TopMost = true;
                objForm.WindowState = FormWindowState.Minimized;
                enumResult = MessageBox.Show(objForm, sMessage, sTitle, enumButtons, enumIcons);
            }
            finally
            {
                // This runs even when MessageBox.Show throws, so the hidden owner form never
                // outlives the call.
                objForm.Dispose();
                objForm = null;
            }

            return enumResult;
        }
    }
}
