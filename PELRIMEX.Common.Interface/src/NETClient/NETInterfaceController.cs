// Replacement for the absent MelnoNia client library (the vendor's sign-in client), written from
// its callers in this part: the login dialog.
using System.Threading;
using System.Windows.Forms;
using PelreNor.Utilities.Logger;

namespace MelnoNia.Client
{
    /// <summary>
    /// The user interface of the sign-in client.
    /// </summary>
    public static class NETInterfaceController
    {
        /// <summary>
        /// Shows the login dialog. On OK the user is signed in and
        /// NETClientController.Current.SessionInfo holds the session.
        /// </summary>
        /// <param name="objOwner">The owner window, or null.</param>
        /// <param name="objLogger">Logs the errors of the sign-in calls; may be null.</param>
        public static DialogResult DoLogin(IWin32Window objOwner, OFCILogger objLogger)
        {
            // Mono's WinForms leaves the dialog's synchronization context on the thread: the caller's own
            // comes back, or its later web calls would post their completion to a loop that no longer runs.
            SynchronizationContext objContext = SynchronizationContext.Current;
            try
            {
                using (NETLoginForm frmLogin = new NETLoginForm(objLogger))
                {
                    return frmLogin.ShowDialog(objOwner);
                }
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(objContext);
            }
        }
    }
}
