using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;

namespace PELRIMEX.Core.Utils
{
    /// <summary>
    /// Calls into the operating system for what the framework does not tell.
    /// </summary>
    public static class PInvokeHelper
    {
        private const int CONST_I_LOCALE_NAME_MAX_LENGTH = 85;

        [DllImport("kernel32.dll", EntryPoint = "GetUserDefaultLocaleName", CharSet = CharSet.Unicode)]
        private static extern int NativeGetUserDefaultLocaleName(StringBuilder sbLocaleName, int iLength);

        /// <summary>
        /// The user's default locale name of Windows, such as "pt-BR"; on other systems the name of
        /// the current culture.
        /// </summary>
        public static string GetUserDefaultLocaleName()
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                StringBuilder sbLocaleName = new StringBuilder(CONST_I_LOCALE_NAME_MAX_LENGTH);
                if (NativeGetUserDefaultLocaleName(sbLocaleName, CONST_I_LOCALE_NAME_MAX_LENGTH) > 0)
                {
                    return sbLocaleName.ToString();
                }
            }

            return CultureInfo.CurrentCulture.Name;
        }
    }
}
