using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Forms;

namespace PELRIMEX.Common.Interface
{
    /// <summary>
    /// Implementation of IWin32Window.
    /// Usefull when you want to pass a window handle to, for example dialogs in WinForms.
    /// </summary>
    public class WindowOwner : System.Windows.Forms.IWin32Window
    {
		private IntPtr _iHandle;
		
        public WindowOwner()
        {
			// Uses the application's main window. WindowInteropHelper.Handle is zero until that
			// window has been shown and its native source created.
			WindowInteropHelper objHelper = new WindowInteropHelper(System.Windows.Application.Current.MainWindow);
			_iHandle = objHelper.Handle;
        }
        public WindowOwner(Window objWindow)
        {
			WindowInteropHelper objHelper = new WindowInteropHelper(objWindow);
			_iHandle = objHelper.Handle;
        }
        public WindowOwner(IntPtr handle)
        {
			// The handle is stored as given, with no check.
			_iHandle = handle;
        }

        #region IWin32Window Members

        public IntPtr Handle
        {
            get { return _iHandle; }
        }

        #endregion
    }
}
