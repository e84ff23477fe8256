// Stand-in for the CAD program's managed API: a window of the CAD program (its main window). The
// stand-in host has no windows: the handle is that of no window.
using System;

namespace Autodesk.AutoCAD.Windows
{
    public class Window
    {
        internal Window()
        {
        }

        public IntPtr Handle
        {
            get { return IntPtr.Zero; }
        }
    }
}
