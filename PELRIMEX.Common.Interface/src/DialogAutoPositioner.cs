using System;
using System.Globalization;
using PELRIMEX.Common.Interface.Services;

namespace PELRIMEX.Common.Interface
{
    /// <summary>
    /// Makes a dialog open where the user last left it: the position is kept per dialog type in
    /// the user settings when the dialog closes, and restored when it opens again, as long as it
    /// still lies on a screen.
    /// </summary>
    public static class DialogAutoPositioner
    {
        /// <summary>
        /// The key is built from the type's full name, so all dialogs of one type share a single
        /// stored position.
        /// </summary>
        private const string CONST_S_POSITION_KEY_FORMAT = "DialogPosition_{0}";

        #region WPF windows

        public static void AttachPositionerToWindow(System.Windows.Window objWindow)
        {
            AttachPositionerToWindow(objWindow, ServiceMain.UserSettings);
        }

        public static void AttachPositionerToWindow(System.Windows.Window objWindow, PELRIMEXUserSettings objSettings)
        {
            string sKey = GetKey(objWindow.GetType());

            double dLeft, dTop;
            // The position is restored only when the top-left corner lies inside the virtual
            // screen: left and top inclusive, right and bottom exclusive. Otherwise the window
            // keeps its own startup location.
            if (ReadPosition(objSettings, sKey, out dLeft, out dTop)
                && dLeft >= System.Windows.SystemParameters.VirtualScreenLeft
                && dTop >= System.Windows.SystemParameters.VirtualScreenTop
                && dLeft < System.Windows.SystemParameters.VirtualScreenLeft + System.Windows.SystemParameters.VirtualScreenWidth
                && dTop < System.Windows.SystemParameters.VirtualScreenTop + System.Windows.SystemParameters.VirtualScreenHeight)
            {
                // Left and Top set here are honoured at startup only with Manual placement.
                objWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
                objWindow.Left = dLeft;
                objWindow.Top = dTop;
            }

            // The position is saved on every Closing, even when a handler later cancels the close.
            objWindow.Closing += (sender, e) => SavePosition(objSettings, sKey, objWindow.Left, objWindow.Top);
        }

        #endregion

        #region WinForms

        public static void AttachPositionerToForm(System.Windows.Forms.Form frmForm)
        {
            PELRIMEXUserSettings objSettings = ServiceMain.UserSettings;
            string sKey = GetKey(frmForm.GetType());

            double dLeft, dTop;
            // Both coordinates are truncated to whole pixels before the containment check.
            if (ReadPosition(objSettings, sKey, out dLeft, out dTop)
                && System.Windows.Forms.SystemInformation.VirtualScreen.Contains((int)dLeft, (int)dTop))
            {
                frmForm.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
                frmForm.Location = new System.Drawing.Point((int)dLeft, (int)dTop);
            }

            frmForm.FormClosing += (sender, e) => SavePosition(objSettings, sKey, frmForm.Left, frmForm.Top);
        }

        #endregion

        #region Private methods

        private static string GetKey(Type objType)
        {
            return string.Format(CONST_S_POSITION_KEY_FORMAT, objType.FullName);
        }

        private static bool ReadPosition(PELRIMEXUserSettings objSettings, string sKey, out double dLeft, out double dTop)
        {
            dLeft = dTop = 0;
            string sValue = objSettings == null ? null : objSettings.GetProperty(sKey);
            if (string.IsNullOrEmpty(sValue))
                return false;

            // The stored form is "left;top" in invariant culture, for example "120.5;-40". Any
            // other number of parts, or a part that does not parse, gives false.
            string[] arrParts = sValue.Split(';');
            return arrParts.Length == 2
                && double.TryParse(arrParts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out dLeft)
                && double.TryParse(arrParts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out dTop);
        }

        private static void SavePosition(PELRIMEXUserSettings objSettings, string sKey, double dLeft, double dTop)
        {
            // A missing settings object or a NaN coordinate stores nothing.
            if (objSettings == null || double.IsNaN(dLeft) || double.IsNaN(dTop))
                return;

            // A save failure is logged and swallowed, so closing the dialog goes on.
            try
            {
                objSettings.SetProperty(sKey, string.Format(CultureInfo.InvariantCulture, "{0};{1}", dLeft, dTop));
                objSettings.Save();
            }
            catch (Exception excError)
            {
                ServiceLogger.LogError(excError);
            }
        }

        #endregion
    }
}
