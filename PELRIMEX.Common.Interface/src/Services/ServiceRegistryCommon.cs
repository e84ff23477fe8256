/*
 * Keeps the user's settings as values under one subkey of HKEY_CURRENT_USER, plus one install path
 * lookup under HKEY_LOCAL_MACHINE. Every setting goes through GetRegProperty and SetRegProperty.
 * Strings and booleans are stored as text, and only the integer overload of SetRegProperty writes
 * a DWord, the one form GetRegPropertyInt can read. Registry reads swallow errors and yield null,
 * 0 or the setting's own default. A few getters (auto start render, render interval, electrical
 * main graphic) also write that default back, so later reads find it stored. Writes let registry
 * exceptions reach the caller.
 */
namespace PELRIMEX.Common.Interface.Services
{
    using System;
    using System.IO;
    using System.Net;
    using Microsoft.Win32;

    /// <summary>
    /// Provides utility methods for operations at the HKCU\SOFTWARE\PelreNor\PELRIMEX.Common.Interface registry.
    /// </summary>
    public class ServiceRegistryCommon
    {
        #region Constants

        /// <summary>
        /// Relative to HKEY_CURRENT_USER; every setting of this class is a value directly under
        /// this subkey.
        /// </summary>
        private const string CONST_S_REGISTRY_ROOT = @"SOFTWARE\PelreNor\PELRIMEX.Common.Interface";

        // The values that hold the addresses of the servers; when one is absent, the address the
        // product ships with is used.
        public const string CONST_S_CLOUD_SERVER_REG_KEY = "CLOUD_SERVER_URL";
        public const string CONST_S_RENDER_SERVER_REG_KEY = "RENDER_SERVER_URL";
        public const string CONST_S_WEBSERVICES_SERVER_REG_KEY = "WEBSERVICES_SERVER_URL";
        public const string CONST_S_ADS_SERVER_REG_KEY = "ADS_SERVER_URL";
        public const string CONST_S_FILES_FTP_SERVER_REG_KEY = "FILES_FTP_SERVER_URL";
        public const string CONST_S_FILES_HTTP_SERVER_REG_KEY = "FILES_HTTP_SERVER_URL";
        public const string CONST_S_CLOUD_FTP_SERVER_REG_KEY = "CLOUD_FTP_SERVER_URL";
        public const string CONST_S_CLOUD_HTTP_SERVER_REG_KEY = "CLOUD_HTTP_SERVER_URL";
        public const string CONST_S_CONNECTIVITY_CHECK_REG_KEY = "CONNECTIVITY_CHECK_ADDRESS";

        private const string CONST_S_PATH_REGISTRY_PELRENOR_KILN = @"Software\PelreNor\PelreNor Kiln";
        /// <summary>
        /// Relative to HKEY_LOCAL_MACHINE; GetIDQuoteExecutablePath reads the install folder from
        /// here.
        /// </summary>
        private const string CONST_S_PATH_REGISTRY_IDQUOTE = @"Software\PelreNor\PelreNor IDQuote";
        private const string CONST_S_IDQUOTE_INSTALL_PATH_KEY = "InstallPath";
        private const string CONST_S_IDQUOTE_EXECUTABLE_FILENAME = "IDQuote.exe";
        private const string CONST_S_PELRENOR_KILN_INSTALL_PATH_KEY = "InstallPath";
        private const string CONST_S_PELRENOR_KILN_EXECUTABLE_FILENAME = "PelreNorKiln.exe";

        private const string CONST_S_LAST_SELECTED_LOCATION = "LAST_LOCATION_SELECTED";
        private const string CONST_S_LAST_SELECTED_AUTHOR = "LAST_AUTHOR_SELECTED";
        private const string CONST_S_LAST_SELECTED_LIBRARY = "LAST_LIBRARY_SELECTED";
        private const string CONST_S_LAST_SELECTED_CLASSIFICATION = "LAST_CLASSIFICATION_SELECTED";
        private const string CONST_S_LAST_SELECTED_PRODUCT_PARTNUMBER = "LAST_PRODUCT_SELECTED";
        private const string CONST_S_LAST_SELECTED_PRODUCT_GRAPHIC = "LAST_PRODUCT_GRAPHIC_SELECTED";
        private const string CONST_S_LAST_SELECTED_SHARED_FOLDER = "LAST_SHARED_FOLDER_SELECTED";
        private const string CONST_S_LAST_SELECTED_SHARED_SMART_SEARCH = "LAST_SHARED_SMART_SEARCH_SELECTED";
        private const string CONST_S_LAST_SELECTED_CCO_TEXTURE_CLASS = "LAST_CCO_TEXTURE_CLASS_SELECTED";
        private const string CONST_S_LAST_SELECTED_CCO_CLASSIFICATION = "LAST_CCO_CLASSIFICATION_SELECTED";
        private const string CONST_S_LIBUPDATE_REG_KEY = @"LAST_LIBRARY_UPDATE";
        /// <summary>
        /// Holds True or False as text; see GetUse100Continue for how a missing value is handled.
        /// </summary>
        private const string CONST_S_100CONTINUE_REG_KEY = @"EXPECT_100_CONTINUE";

        private const string CONST_S_LAST_SELECTED_LOCAL_TYPICAL_GROUP = "LAST_SELECTED_LOCAL_TYPICAL_GROUP";
        private const string CONST_S_LAST_TYPICAL_SHOW_MAIN_ITEMS = "LAST_TYPICAL_SHOW_MAIN_ITEMS";
        private const string CONST_S_LAST_TYPICAL_DISPLAY_TILES = "LAST_TYPICAL_DISPLAY_TILES";
        private const string CONST_S_USE_OLD_OPTIONS_SYSTEM_REG_KEY = "USE_OLD_OPTIONS_SYSTEM";

        private const string CONST_S_AUTO_START_RENDER = "AUTO_START_RENDER";
        /// <summary>
        /// Stored as decimal text, not as a DWord, so it is read back with Int32.TryParse rather
        /// than GetRegPropertyInt.
        /// </summary>
        private const string CONST_S_AUTO_START_RENDER_INTERVAL = "AUTO_START_RENDER_INTERVAL";
        private const string CONST_S_AUTO_START_CONTENT_PALETTE_REG_KEY = "AUTO_START_CONTENT_PALETTE";
        private const string CONST_S_AUTO_ALIGNMENT_INSERT_REG_KEY = "AUTO_ALIGNMENT_INSERT";

        private const string CONST_S_ONLINE_CONTENT_PALETTE_DATA_SOURCE_REG_KEY = "ONLINE_CONTENT_PALETTE_DATA_SOURCE";

        private const string CONST_S_SEQUENTIAL_INSERT = "SEQUENTIAL_INSERT";
        
        /// <summary>
        /// Holds a list of group names joined by the separator on the next line.
        /// </summary>
        private const string CONST_S_PRODUCT_GROUPS_SOURCE_REG_KEY = "PRODUCT_GROUPS_SOURCE_REG";
        private const char CONST_C_PRODUCT_GROUPS_SOURCE_SEPARATOR = '@';

        private const string CONST_S_ELECTRICAL_MAIN_GRAPHIC = "EleMainGraphicPreference";
        /// <summary>
        /// Default that GetElectricalMainGraphic stores and returns when no value is present.
        /// </summary>
        private const string CONST_S_ABNT_MAIN_GRAPHIC = "ABNT";

        #endregion

        /// <summary>
        /// Prevents the type PELRIMEX.Common.Interface.Services.ServiceRegistryCommon from being created.
        /// </summary>
        protected ServiceRegistryCommon() { }

        /// <summary>
        /// Reads the value of a specified property from the HKCU\SOFTWARE\PelreNor\PELRIMEX.Common.Interface registry.
        /// </summary>
        /// <param name="sKey">Name of the key to search for</param>
        /// <returns></returns>
        static public string GetRegProperty(string sKey)
        {
            // CreateSubKey opens the subkey or creates it when absent, so even a read leaves the
            // key in place. A missing value makes GetValue return null, which the cast passes
            // through. A value of another type, such as a DWord, makes the cast throw and also
            // yields null.
            try
            {
                RegistryKey objReg = Registry.CurrentUser.CreateSubKey(CONST_S_REGISTRY_ROOT);
                return (string)objReg.GetValue(sKey);
            }
            catch (Exception) { }
            return null;
        }

        /// <summary>
        /// Reads the address of a server from the HKCU\SOFTWARE\PelreNor\PELRIMEX.Common.Interface registry.
        /// </summary>
        /// <param name="sKey">Name of the value that holds the address</param>
        /// <param name="sDefault">The address when the value is absent</param>
        /// <returns></returns>
        public static string GetServerAddress(string sKey, string sDefault)
        {
            // An empty string stored in the registry counts as absent, so the default address is
            // used.
            string sAddress = GetRegProperty(sKey);
            return string.IsNullOrEmpty(sAddress) ? sDefault : sAddress;
        }

        /// <summary>
        /// Reads the Int32 value of a specified property from the HKCU\SOFTWARE\PelreNor\PELRIMEX.Common.Interface registry.
        /// </summary>
        /// <param name="sKey">Name of the key to search for</param>
        /// <returns></returns>
        public static int GetRegPropertyInt(string sKey)
        {
            // Only DWord values read back here. A missing value makes the unboxing of null throw,
            // and a value stored as text fails the cast. Both give 0, so a failed read can't be
            // told apart from a stored 0.
            try
            {
                RegistryKey objReg = Registry.CurrentUser.CreateSubKey(CONST_S_REGISTRY_ROOT);
                return (int)objReg.GetValue(sKey);
            }
            catch (Exception) { }
            return 0;
        }

        /// <summary>
        /// Writes a property to the HKCU\SOFTWARE\PelreNor\PELRIMEX.Common.Interface registry.
        /// </summary>
        /// <param name="sKey">Name of the key</param>
        /// <param name="sValue">Value to be set</param>
        static public void SetRegProperty(string sKey, string sValue)
        {
            // There is no try block, so a registry failure propagates to the caller. The value is
            // written as a string, which GetRegPropertyInt can't read back.
            RegistryKey objReg = Registry.CurrentUser.CreateSubKey(CONST_S_REGISTRY_ROOT);
            objReg.SetValue(sKey, sValue);
        }

        /// <summary>
        /// Writes a Int32 property to the HKCU\SOFTWARE\PelreNor\PELRIMEX.Common.Interface registry.
        /// </summary>
        /// <param name="sKey">Name of the key</param>
        /// <param name="iValue">Value to be set</param>
        static public void SetRegProperty(string sKey, int iValue)
        {
            // Writes a DWord, the only form GetRegPropertyInt accepts.
            RegistryKey objReg = Registry.CurrentUser.CreateSubKey(CONST_S_REGISTRY_ROOT);
            objReg.SetValue(sKey, iValue, RegistryValueKind.DWord);
        }

        /// <summary>
        /// Builds the executable's path from the InstallPath value under HKEY_LOCAL_MACHINE. A
        /// missing key or value makes OpenSubKey or GetValue return null, the following call
        /// throws, and the method returns null. The key is closed in finally on every exit.
        /// </summary>
        public static string GetIDQuoteExecutablePath()
        {
            RegistryKey objReg = null;
            try
            {
                objReg = Registry.LocalMachine.OpenSubKey(CONST_S_PATH_REGISTRY_IDQUOTE);
                return Path.Combine(objReg.GetValue(CONST_S_IDQUOTE_INSTALL_PATH_KEY).ToString(), CONST_S_IDQUOTE_EXECUTABLE_FILENAME);
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                if (objReg != null) objReg.Close();
            }
        }

        #region SaveLastUsed

        /// <summary>
        /// Each last-selected pair stores its value as text under its own name. The getter returns
        /// null until the setter has run once, so callers must handle null.
        /// </summary>
        internal static void SetLastSelectedLocation(string sLocationNumber)
        {
            ServiceRegistryCommon.SetRegProperty(CONST_S_LAST_SELECTED_LOCATION, sLocationNumber);
        }
        internal static string GetLastSelectedLocation()
        {
            return ServiceRegistryCommon.GetRegProperty(CONST_S_LAST_SELECTED_LOCATION);
        }

        public static void SetLastSelectedAuthor(string sAuthorNumber)
        {
            ServiceRegistryCommon.SetRegProperty(CONST_S_LAST_SELECTED_AUTHOR, sAuthorNumber);
        }
        public static string GetLastSelectedAuthor()
        {
            return ServiceRegistryCommon.GetRegProperty(CONST_S_LAST_SELECTED_AUTHOR);
        }

        public static void SetLastSelectedLibrary(string sLibraryNumber)
        {
            ServiceRegistryCommon.SetRegProperty(CONST_S_LAST_SELECTED_LIBRARY, sLibraryNumber);
        }
        public static string GetLastSelectedLibrary()
        {
            return ServiceRegistryCommon.GetRegProperty(CONST_S_LAST_SELECTED_LIBRARY);
        }

        public static void SetLastSelectedProductClassification(string sProductClassificationNumber)
        {
            ServiceRegistryCommon.SetRegProperty(CONST_S_LAST_SELECTED_CLASSIFICATION, sProductClassificationNumber);
        }
        public static string GetLastSelectedProductClassification()
        {
            return ServiceRegistryCommon.GetRegProperty(CONST_S_LAST_SELECTED_CLASSIFICATION);
        }

        public static void SetLastSelectedProductPartNumber(string sPartNumber)
        {
            ServiceRegistryCommon.SetRegProperty(CONST_S_LAST_SELECTED_PRODUCT_PARTNUMBER, sPartNumber);
        }
        public static string GetLastSelectedProductPartNumber()
        {
            return ServiceRegistryCommon.GetRegProperty(CONST_S_LAST_SELECTED_PRODUCT_PARTNUMBER);
        }

        public static void SetLastSelectedProductGraphic(string sFilename)
        {
            ServiceRegistryCommon.SetRegProperty(CONST_S_LAST_SELECTED_PRODUCT_GRAPHIC, sFilename);
        }
        public static string GetLastSelectedProductGraphic()
        {
            return ServiceRegistryCommon.GetRegProperty(CONST_S_LAST_SELECTED_PRODUCT_GRAPHIC);
        }

        public static void SetLastSelectedSharedFolder(string sSharedFolderNumber)
        {
            ServiceRegistryCommon.SetRegProperty(CONST_S_LAST_SELECTED_SHARED_FOLDER, sSharedFolderNumber);
        }
        public static string GetLastSelectedSharedFolder()
        {
            return ServiceRegistryCommon.GetRegProperty(CONST_S_LAST_SELECTED_SHARED_FOLDER);
        }

        public static void SetLastSelectedSharedSmartSearch(string sSharedSmartSearchNumber)
        {
            ServiceRegistryCommon.SetRegProperty(CONST_S_LAST_SELECTED_SHARED_SMART_SEARCH, sSharedSmartSearchNumber);
        }
        public static string GetLastSelectedSharedSmartSearch()
        {
            return ServiceRegistryCommon.GetRegProperty(CONST_S_LAST_SELECTED_SHARED_SMART_SEARCH);
        }

        public static void SetLastSelectedTextureClass(string sTextureClass)
        {
            ServiceRegistryCommon.SetRegProperty(CONST_S_LAST_SELECTED_CCO_TEXTURE_CLASS, sTextureClass);
        }
        public static string GetLastSelectedTextureClass()
        {
            return ServiceRegistryCommon.GetRegProperty(CONST_S_LAST_SELECTED_CCO_TEXTURE_CLASS);
        }

        public static void SetLastSelectedCCOProductClassification(string sCCOProductClassificationNumber)
        {
            ServiceRegistryCommon.SetRegProperty(CONST_S_LAST_SELECTED_CCO_CLASSIFICATION, sCCOProductClassificationNumber);
        }
        public static string GetLastSelectedCCOProductClassification()
        {
            return ServiceRegistryCommon.GetRegProperty(CONST_S_LAST_SELECTED_CCO_CLASSIFICATION);
        }
        #endregion

        #region Library Updater
        /// <summary>
        /// The stored date is plain text to this class; formatting and parsing it is left to the
        /// callers.
        /// </summary>
        public static void SetLastLibUpdateDateValue(string sValue)
        {
            ServiceRegistryCommon.SetRegProperty(CONST_S_LIBUPDATE_REG_KEY, sValue);
        }
        public static string GetLastLibUpdateDateValue()
        {
            return ServiceRegistryCommon.GetRegProperty(CONST_S_LIBUPDATE_REG_KEY);
        }
        #endregion

        #region Expect-100-Continue
        /// <summary>
        /// Falls back to the process-wide ServicePointManager.Expect100Continue when the stored
        /// value is absent or is not True or False, so the getter then reports the current
        /// behaviour.
        /// </summary>
        public static bool GetUse100Continue()
        {
            string sValue = GetRegProperty(CONST_S_100CONTINUE_REG_KEY);
            bool bValue;
            if (!bool.TryParse(sValue, out bValue))
                return ServicePointManager.Expect100Continue;
            return bValue;
        }

        /// <summary>
        /// Applies the setting to the running process first, then stores it as True or False.
        /// bool.TryParse in the getter ignores case, so either form reads back.
        /// </summary>
        public static void SetUse100Continue(bool bValue)
        {
            ServicePointManager.Expect100Continue = bValue;
            SetRegProperty(CONST_S_100CONTINUE_REG_KEY, bValue.ToString());
        }
        #endregion

        public static void SetLastSelectedTypicalGroup(string sValue)
        {
            ServiceRegistryCommon.SetRegProperty(CONST_S_LAST_SELECTED_LOCAL_TYPICAL_GROUP, sValue);
        }

        public static string GetLastSelectedTypicalGroup()
        {
            return ServiceRegistryCommon.GetRegProperty(CONST_S_LAST_SELECTED_LOCAL_TYPICAL_GROUP);
        }

        /// <summary>
        /// TryParse sets bReg to false when it fails, so an absent or malformed value reads as
        /// false.
        /// </summary>
        public static bool GetLastTypicalShowOnlyMainItems()
        {
            string sReg = GetRegProperty(CONST_S_LAST_TYPICAL_SHOW_MAIN_ITEMS);
            bool bReg;
            Boolean.TryParse(sReg, out bReg);
            return bReg;
        }
        public static void SetLastTypicalShowOnlyMainItems(bool bValue)
        {
            ServiceRegistryCommon.SetRegProperty(CONST_S_LAST_TYPICAL_SHOW_MAIN_ITEMS, bValue.ToString());
        }

        /// <summary>
        /// An absent or malformed value reads as true here, unlike in
        /// GetLastTypicalShowOnlyMainItems.
        /// </summary>
        public static bool GetLastTypicalDisplayTiles()
        {
            string sReg = GetRegProperty(CONST_S_LAST_TYPICAL_DISPLAY_TILES);
            bool bReg;
            return Boolean.TryParse(sReg, out bReg) == false ? true : bReg;
        }
        public static void SetLastTypicalDisplayTiles(bool bValue)
        {
            ServiceRegistryCommon.SetRegProperty(CONST_S_LAST_TYPICAL_DISPLAY_TILES, bValue.ToString());
        }

        /// <summary>
        /// Defaults to false when nothing parseable is stored.
        /// </summary>
        public static bool GetUseOldOptionsSystem()
        {
            string sReg = GetRegProperty(CONST_S_USE_OLD_OPTIONS_SYSTEM_REG_KEY);
            bool bReg;
            return Boolean.TryParse(sReg, out bReg) == false ? false : bReg;
        }
        public static void SetUseOldOptionsSystem(bool bValue)
        {
            ServiceRegistryCommon.SetRegProperty(CONST_S_USE_OLD_OPTIONS_SYSTEM_REG_KEY, bValue.ToString());
        }

        #region Render

        /// <summary>
        /// The first read with no valid value stores True, so later reads find it in the registry.
        /// </summary>
        public static bool GetAutoStartRender()
        {
            string value = GetRegProperty(CONST_S_AUTO_START_RENDER);
            bool bValue;
            if (!Boolean.TryParse(value, out bValue))
            {
                // Writes back through SetRegProperty, which can throw even though this method is a
                // getter.
                ServiceRegistryCommon.SetAutoStartRender(true);
                return true;
            }

            return bValue;
        }
        public static void SetAutoStartRender(bool bValue)
        {
            ServiceRegistryCommon.SetRegProperty(CONST_S_AUTO_START_RENDER, bValue.ToString());
        }

        /// <summary>
        /// Read as text and parsed, since SetAutoRenderInterval writes decimal text. A missing or
        /// non-numeric value is replaced in the registry before a fixed interval is returned.
        /// </summary>
        public static int GetAutoRenderInterval()
        {
            string value = GetRegProperty(CONST_S_AUTO_START_RENDER_INTERVAL);
            int iValue;
            if (!Int32.TryParse(value, out iValue))
            {
                ServiceRegistryCommon.SetAutoRenderInterval(5000);
                return 3000;
            }

            return iValue;
        }
        public static void SetAutoRenderInterval(int iValue)
        {
            ServiceRegistryCommon.SetRegProperty(CONST_S_AUTO_START_RENDER_INTERVAL, iValue.ToString());
        }
        #endregion

        #region Auto Start insert

        /// <summary>
        /// Defaults to true without storing it, so the value stays absent until the setter runs.
        /// </summary>
        public static bool GetAutoStartInsertPalette()
        {
            string value = GetRegProperty(CONST_S_AUTO_START_CONTENT_PALETTE_REG_KEY);
            bool bValue;
            return Boolean.TryParse(value, out bValue) == false ? true : bValue;
        }
        public static void SetAutoStartInsertPalette(bool bValue)
        {
            SetRegProperty(CONST_S_AUTO_START_CONTENT_PALETTE_REG_KEY, bValue.ToString());
        }

        #endregion

        #region Alignment insert

        /// <summary>
        /// An absent or malformed value means true, and nothing is written.
        /// </summary>
        public static bool GetAutoAlignmentInsert()
        {
            string value = GetRegProperty(CONST_S_AUTO_ALIGNMENT_INSERT_REG_KEY);
            bool bValue;
            return Boolean.TryParse(value, out bValue) == false ? true : bValue;
        }
        public static void SetAutoAlignmentInsert(bool bValue)
        {
            SetRegProperty(CONST_S_AUTO_ALIGNMENT_INSERT_REG_KEY, bValue.ToString());
        }

        #endregion

        #region Online content pallete
        /// <summary>
        /// An absent or malformed value reads as true. The matching setter is
        /// SetOnlineContentPalleteDataSource, further down.
        /// </summary>
        public static bool GetOnlineContentPalleteDataSource()
        {
            string value = GetRegProperty(CONST_S_ONLINE_CONTENT_PALETTE_DATA_SOURCE_REG_KEY);
            bool bValue;
            return Boolean.TryParse(value, out bValue) == false ? true : bValue;
        }

        #endregion

        #region SequentialInsert

        public static void SetSequentialInsert(bool bValue)
        {
            SetRegProperty(CONST_S_SEQUENTIAL_INSERT, bValue.ToString());
        }

        /// <summary>
        /// Defaults to true when nothing parseable is stored, without writing it back.
        /// </summary>
        public static bool GetSequentialInsert()
        {
            string value = GetRegProperty(CONST_S_SEQUENTIAL_INSERT);
            bool bValue;
            return Boolean.TryParse(value, out bValue) == false ? true : bValue;
        }
        
        #endregion
        
        public static void SetOnlineContentPalleteDataSource(bool bValue)
        {
            SetRegProperty(CONST_S_ONLINE_CONTENT_PALETTE_DATA_SOURCE_REG_KEY, bValue.ToString());
        }

        /// <summary>
        /// Appends '@' after each name, then removes the trailing one. For example, A and B build
        /// A@B@, which is stored as A@B. An empty array stores an empty string, which
        /// GetProductGroupsSource reads as no groups. A name that itself contains '@' comes back
        /// split into several entries.
        /// </summary>
        public static void SetProductGroupsSource(string[] arrGroups)
        {
            string sValue = string.Empty;
            foreach (string sGroup in arrGroups)
                sValue += sGroup + CONST_C_PRODUCT_GROUPS_SOURCE_SEPARATOR;

            if (!string.IsNullOrEmpty(sValue) && sValue.Trim().Length > 0)
                sValue = sValue.Remove(sValue.Length - 1, 1);

            SetRegProperty(CONST_S_PRODUCT_GROUPS_SOURCE_REG_KEY, sValue);
        }
        /// <summary>
        /// Absent, empty or whitespace-only text gives an empty array, never null. Otherwise the
        /// text is split on '@', so A@B gives the two entries A and B.
        /// </summary>
        public static string[] GetProductGroupsSource()
        {
            string sValue = GetRegProperty(CONST_S_PRODUCT_GROUPS_SOURCE_REG_KEY);
            return string.IsNullOrEmpty(sValue) || sValue.Trim().Length == 0
                ? new string[] { }
                : sValue.Split(CONST_C_PRODUCT_GROUPS_SOURCE_SEPARATOR);
        }

        #region Electrical App

        //Default value ABNT
        public static void SetElectricalMainGraphic(string value)
        {
            SetRegProperty(CONST_S_ELECTRICAL_MAIN_GRAPHIC, value);
        }
        /// <summary>
        /// Only null triggers the default, meaning the value is absent or is not a string. ABNT is
        /// then stored and returned. A stored empty string is returned as it is.
        /// </summary>
        public static string GetElectricalMainGraphic()
        {
            string reg = GetRegProperty(CONST_S_ELECTRICAL_MAIN_GRAPHIC);
            if (reg == null)
            {
                reg = CONST_S_ABNT_MAIN_GRAPHIC;
                ServiceRegistryCommon.SetRegProperty(CONST_S_ELECTRICAL_MAIN_GRAPHIC, CONST_S_ABNT_MAIN_GRAPHIC);
            }
            return reg;
        }

        #endregion
    }
}
