namespace PELRIMEX.Interface.Services
{
    using System;
    using System.Globalization;
    using Microsoft.Win32;

    /// <summary>
    /// Provides utility methods for operations at the HKCU\SOFTWARE\PelreNor\PELRIMEX.Interface registry.
    /// </summary>
    public class ServiceRegistry
    {
        #region Constants

        private const string CONST_S_REGISTRY_ROOT = @"SOFTWARE\PelreNor\PELRIMEX.Interface";

        private const string CONST_S_SAVE_PROXY = "SAVE_PROXY";
        private const string CONST_S_SHOW_SAVE_PROXY_DIALOG = "SHOW_SAVE_PROXY_DIALOG";
        private const string CONST_S_CONTENT_PALETTE_POSITION = "CONTENT_PALETTE_POSITION";
        private const char CONST_C_POSITION_SEPARATOR = ';';

        #endregion

        /// <summary>
        /// Prevents the type PELRIMEX.Interface.Services.ServiceRegistry from being created.
        /// </summary>
        protected ServiceRegistry() { }

        #region Save proxy

        /// <summary>
        /// Whether drawings are saved with proxy graphics: true only when the stored value is 1.
        /// </summary>
        public static bool GetSaveProxy()
        {
            return GetRegPropertyInt(CONST_S_SAVE_PROXY) == 1;
        }

        /// <summary>
        /// Stores whether drawings are saved with proxy graphics (1) or not (0).
        /// </summary>
        public static void SetSaveProxy(int iValue)
        {
            SetRegProperty(CONST_S_SAVE_PROXY, iValue);
        }

        /// <summary>
        /// Stores whether the save proxy dialog is shown (1) or not (0).
        /// </summary>
        public static void SetShowSaveProxyDialog(int iValue)
        {
            SetRegProperty(CONST_S_SHOW_SAVE_PROXY_DIALOG, iValue);
        }

        #endregion

        #region Content palette

        /// <summary>
        /// Stores the content palette's left, top, width and height.
        /// </summary>
        public static void SetContentPalettePosition(double dLeft, double dTop, double dWidth, double dHeight)
        {
            RegistryKey objReg = Registry.CurrentUser.CreateSubKey(CONST_S_REGISTRY_ROOT);
            objReg.SetValue(CONST_S_CONTENT_PALETTE_POSITION, string.Join(CONST_C_POSITION_SEPARATOR.ToString(),
                new string[] { dLeft.ToString(CultureInfo.InvariantCulture), dTop.ToString(CultureInfo.InvariantCulture), dWidth.ToString(CultureInfo.InvariantCulture), dHeight.ToString(CultureInfo.InvariantCulture) }));
        }

        /// <summary>
        /// The content palette's stored left, top, width and height; null when none was stored.
        /// </summary>
        public static double[] GetContentPalettePosition()
        {
            try
            {
                RegistryKey objReg = Registry.CurrentUser.CreateSubKey(CONST_S_REGISTRY_ROOT);
                string sValue = (string)objReg.GetValue(CONST_S_CONTENT_PALETTE_POSITION);
                string[] arrValues = sValue.Split(CONST_C_POSITION_SEPARATOR);
                double[] arrPosition = new double[4];
                for (int i = 0; i < arrPosition.Length; i++)
                {
                    arrPosition[i] = double.Parse(arrValues[i], CultureInfo.InvariantCulture);
                }
                return arrPosition;
            }
            catch (Exception) { }
            return null;
        }

        #endregion

        #region Registry access

        private static int GetRegPropertyInt(string sKey)
        {
            try
            {
                RegistryKey objReg = Registry.CurrentUser.CreateSubKey(CONST_S_REGISTRY_ROOT);
                return (int)objReg.GetValue(sKey);
            }
            catch (Exception) { }
            return 0;
        }

        private static void SetRegProperty(string sKey, int iValue)
        {
            RegistryKey objReg = Registry.CurrentUser.CreateSubKey(CONST_S_REGISTRY_ROOT);
            objReg.SetValue(sKey, iValue, RegistryValueKind.DWord);
        }

        #endregion
    }
}
