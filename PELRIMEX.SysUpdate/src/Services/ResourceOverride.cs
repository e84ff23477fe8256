/*
 * Switches the calling thread's culture, UI culture and the resource culture to a culture built
 * from the Windows user default locale name, saving the previous cultures first. Restore puts them
 * back; it has to run on the thread that built the object, and the finalizer calls it only when it
 * happens to run on that thread.
 */
namespace PELRIMEX.SysUpdate.Services {
    /// <summary>
    /// Switches the current thread and the resource culture to the user's default locale. Restore
    /// puts the previous cultures back.
    /// </summary>
    public class ResourceOverride {

        #region Constructors

        /// <summary>
        /// If the locale name is empty or CreateSpecificCulture throws, the override stays the
        /// culture captured from the current thread, so the cultures are swapped for equal ones.
        /// </summary>
        public ResourceOverride() {
            try {
                if (_objCultureOverride != null) {
                    //> Get User Default Local Name
                    string sLocalName = GetUserDefaultLocaleName();

                    //> Get Name from Local Name
                    if (!string.IsNullOrEmpty(sLocalName)) {
                        try {
                            _objCultureOverride = System.Globalization.CultureInfo.CreateSpecificCulture(sLocalName);
                        } catch { }
                    }

                    // Previous cultures are saved before any assignment so Restore can undo the
                    // change; if an earlier step throws they stay null and Restore does nothing.
                    _objPrevCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
                    _objPrevUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
                    System.Threading.Thread.CurrentThread.CurrentCulture = _objCultureOverride;
                    System.Threading.Thread.CurrentThread.CurrentUICulture = _objCultureOverride;
                    Properties.Resources.Culture = _objCultureOverride;
                }
            } catch { }
        }

        /// <summary>
        /// Buffer length in chars passed to the Win32 call, counting the terminating null.
        /// </summary>
        public const int LOCALE_NAME_MAX_LENGTH = 85;

        [System.Runtime.InteropServices.DllImport("Kernel32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        private static extern int GetUserDefaultLocaleName([System.Runtime.InteropServices.Out] char[] lpLocaleName, int cchLocaleName);
        #endregion

        #region Fields

        private System.Globalization.CultureInfo _objPrevCulture;
        private System.Globalization.CultureInfo _objPrevUICulture;
        /// <summary>
        /// Captured on the creating thread when the object is built; it is the fallback when no
        /// locale name is found.
        /// </summary>
        private System.Globalization.CultureInfo _objCultureOverride = System.Threading.Thread.CurrentThread.CurrentCulture;
        private System.Threading.Thread _objOwnerThread = System.Threading.Thread.CurrentThread;

        #endregion

        #region Methods

        private string GetUserDefaultLocaleName() {
            char[] opLocaleName = new char[LOCALE_NAME_MAX_LENGTH];
            int iResult = GetUserDefaultLocaleName(opLocaleName, LOCALE_NAME_MAX_LENGTH);

            // The result counts the terminating null, which is dropped: for "fr-FR" the call
            // returns 6 and the string takes 5 chars. Zero means failure and gives null.
            if (iResult > 0) {
                return new string(opLocaleName, 0, iResult - 1);
            }

            return null;
        }

        #endregion

        #region Destructors

        ~ResourceOverride() {
            // Cultures belong to the creating thread; the finalizer thread must not change them.
            if (System.Threading.Thread.CurrentThread == _objOwnerThread) {
                Restore();
            }
        }

        public void Restore() {
            try {
                if (_objPrevCulture != null && _objPrevUICulture != null) {
                    System.Threading.Thread.CurrentThread.CurrentCulture = _objPrevCulture;
                    System.Threading.Thread.CurrentThread.CurrentUICulture = _objPrevUICulture;
                    // The resource culture goes back to the previous UI culture, not the previous
                    // thread culture.
                    Properties.Resources.Culture = _objPrevUICulture;
                }
            } catch { }
        }
        #endregion
    }
}
