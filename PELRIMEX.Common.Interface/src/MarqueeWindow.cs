using System.Windows;

namespace PELRIMEX.Common.Interface
{
    /// <summary>
    /// The small "please wait" window with an indeterminate progress bar that may be up while a
    /// dialog loads; the dialog hides it once it is on screen.
    /// </summary>
    public static class MarqueeWindow
    {
        private static Window _objWindow;

        /// <summary>
        /// Closes the indeterminate marquee if one is shown.
        /// </summary>
        public static void HideIndeterminate()
        {
            if (_objWindow == null)
                return;

            _objWindow.Close();
            _objWindow = null;
        }
    }
}
