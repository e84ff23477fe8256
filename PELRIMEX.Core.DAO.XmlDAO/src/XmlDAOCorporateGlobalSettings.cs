/*
 * Reads the corporate settings XML file at the path given to the constructor and turns it into an
 * IGlobalSettings object. LoadGlobalSettings parses the file and indexes the children of the first
 * settings element by tag name into _mapProperties. It then fills each setting from that map
 * through DoLoadProxySetting, DoLoadDialogPreferences and LoadBooleanTag, which read attributes
 * via AXmlDB. Those helpers depend on the map being filled first, so they only make sense inside a
 * load. A missing tag, a missing file or any exception while loading does not throw: the caller
 * gets whatever was filled so far, with defaults for the rest.
 */
using System;
using System.IO;
using System.Xml;

using System.Collections.Generic;

using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Core.DAO.XmlDAO
{
    /// <summary>
    /// An instance keeps the element map from its latest load, so each load replaces what the
    /// previous one indexed.
    /// </summary>
    internal class XmlDAOCorporateGlobalSettings
        : ICorporateGlobalSettingsDAO, R_RALMETEC2014_3491
    {
        /// <summary>
        /// Names of the child elements under the settings element; lookups in _mapProperties ignore
        /// case, so &lt;Proxy&gt; matches as well as &lt;proxy&gt;.
        /// </summary>
        private const string CONST_S_ROOT_SETTINGS_TAG = "settings";
        private const string CONST_S_ITEM_PROXY_TAG = "proxy";
        private const string CONST_S_ITEM_DIALOG_PREFERENCES_TAG = "dialogpreferences";
        private const string CONST_S_ITEM_UPDATE_APP_TAG = "appupdate";
        private const string CONST_S_ITEM_UPDATE_LIBRARY_TAG = "libraryupdate";
        private const string CONST_S_ITEM_INSTALL_LIBRARY_TAG = "libraryinstall";
        private const string CONST_S_ITEM_CHANGE_PREFERENCES_TAG = "allowchangepreference";
        private const string CONST_S_ITEM_BACKUP_LIBRARY_TAG = "librarybackup";

        /// <summary>
        /// Attributes read from the proxy element.
        /// </summary>
        private const string CONST_S_ATT_PROXY_SERVER = "server";
        private const string CONST_S_ATT_PROXY_PORT = "port";
        private const string CONST_S_ATT_PROXY_USE_100_CONTINUE = "use100continue";
        private const string CONST_S_ATT_PROXY_USER = "user";
        private const string CONST_S_ATT_PROXY_PASSWORD = "password";

        /// <summary>
        /// Attribute read from the dialogpreferences element, as are the four below; their defaults
        /// are supplied in DoLoadDialogPreferences.
        /// </summary>
        private const string CONST_S_ATT_DIALOG_AUTO_START_PALETTE = "autostartpalette";

        private const string CONST_S_ATT_FINISHES_NEW_DIALOG = "newfinishesdialog";
        private const string CONST_S_ATT_FINISHES_AUTO_RENDER = "autorender";
        private const string CONST_S_ATT_FINISHES_AUTO_RENDER_TIME = "autorendertime";
        private const string CONST_S_ATT_PALETTE_CONTEXT = "smartpalettecloudcontext";

        /// <summary>
        /// The single attribute that carries the flag for each boolean tag such as appupdate, read
        /// by LoadBooleanTag.
        /// </summary>
        private const string CONST_S_ATT_VALUE = "value";

        private string _sSourcePath;
        /// <summary>
        /// Maps a lower-cased child tag name to its node, and the comparer also ignores case.
        /// LoadGlobalSettings fills it and the helpers read it.
        /// </summary>
        private Dictionary<string, XmlNode> _mapProperties = new Dictionary<string, XmlNode>(StringComparer.InvariantCultureIgnoreCase);

        //=====================================================================================
        /* Constructors */

        public XmlDAOCorporateGlobalSettings(string sSourcePath)
        {
            _sSourcePath = sSourcePath;
        }

        //=====================================================================================
        /* Interface ICorporateGlobalSettingsDAO */

        public IGlobalSettings LoadGlobalSettings()
        {
            // Created before any checks so every exit returns an object; its field initializers
            // match LoadBooleanTag's defaults (permissions true, backup false), while Proxy and
            // DialogPreferences stay null.
            GlobalSettingsXMLItem objSettings = new GlobalSettingsXMLItem();
            // A missing file is not an error: the caller gets the all-default settings.
            if (!File.Exists(_sSourcePath))
            {
                return objSettings;
            }

            XmlDocument objDoc = new XmlDocument();
            // With no resolver, external resources such as a DTD referenced by the file are not
            // fetched during Load.
            objDoc.XmlResolver = null;
            try
            {
                using (FileStream objFileStream = new FileStream(_sSourcePath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                {
                    objDoc.Load(objFileStream);
                }

                // Cleared only after the document has parsed, so a file that fails to parse leaves
                // the previous map in place.
                _mapProperties.Clear();

                // Takes the first settings element anywhere in the document; if there is none,
                // Item(0) yields null and the resulting exception is caught below. Every child
                // node is indexed, including comment or text nodes under their # names, and for a
                // repeated tag the last one wins.
                foreach (XmlNode objChild in objDoc.GetElementsByTagName(CONST_S_ROOT_SETTINGS_TAG).Item(0).ChildNodes)
                {
                    _mapProperties[objChild.Name.ToLower()] = objChild;
                }

                // The assignments run in order, so an exception in one helper leaves that setting
                // and all later ones at their defaults.
                objSettings.Proxy = DoLoadProxySetting();
                objSettings.DialogPreferences = DoLoadDialogPreferences();
                // A missing permission tag grants the permission (default true), while a missing
                // backup tag means no backup.
                objSettings.HasPermissionUpdateApp = LoadBooleanTag(CONST_S_ITEM_UPDATE_APP_TAG, true);
                objSettings.HasPermissionUpdateLibrary = LoadBooleanTag(CONST_S_ITEM_UPDATE_LIBRARY_TAG, true);
                objSettings.HasPermissionInstallLibrary = LoadBooleanTag(CONST_S_ITEM_INSTALL_LIBRARY_TAG, true);
                objSettings.HasPermissionChangePreferences = LoadBooleanTag(CONST_S_ITEM_CHANGE_PREFERENCES_TAG, true);
                objSettings.ShouldBackupLibrary = LoadBooleanTag(CONST_S_ITEM_BACKUP_LIBRARY_TAG, false);
            }
            catch (Exception)
            {
                // Reached for an unreadable file, bad XML, no settings element or an exception
                // from an AXmlDB helper; the partly filled settings are returned instead of
                // throwing.
                return objSettings;
            }
            return objSettings;
        }

        /// <summary>
        /// Returns null when there is no proxy element, so callers must expect a null Proxy.
        /// Otherwise Port defaults to 0 and Use100Continue to false when absent, while server, user
        /// and password come through GetStringAttribute with no default given.
        /// </summary>
        private IProxySetting DoLoadProxySetting()
        {
            if (!_mapProperties.ContainsKey(CONST_S_ITEM_PROXY_TAG))
            {
                return null;
            }

            XmlNode objItem = _mapProperties[CONST_S_ITEM_PROXY_TAG];
            return new ProxySettingsXMLItem()
            {
                Server = AXmlDB.GetStringAttribute(objItem, CONST_S_ATT_PROXY_SERVER),
                Port = AXmlDB.GetOptionalIntegerAttribute(objItem, CONST_S_ATT_PROXY_PORT, 0),
                Use100Continue = AXmlDB.GetOptionalBooleanAttribute(objItem, CONST_S_ATT_PROXY_USE_100_CONTINUE, false),
                User = AXmlDB.GetStringAttribute(objItem, CONST_S_ATT_PROXY_USER),
                Password = AXmlDB.GetStringAttribute(objItem, CONST_S_ATT_PROXY_PASSWORD),
            };
        }

        /// <summary>
        /// Returns null without a dialogpreferences element; otherwise each missing flag defaults
        /// to true and AutoRenderTime to 3. For example, &lt;dialogpreferences
        /// autorender="false"/&gt; gives AutoRender false, AutoRenderTime 3 and the other three
        /// flags true.
        /// </summary>
        private IDialogPreferences DoLoadDialogPreferences()
        {
            if (!_mapProperties.ContainsKey(CONST_S_ITEM_DIALOG_PREFERENCES_TAG))
            {
                return null;
            }

            XmlNode objItem = _mapProperties[CONST_S_ITEM_DIALOG_PREFERENCES_TAG];
            return new DialogPreferencesSettingsXMLItem()
            {
                AutoStartPalette = AXmlDB.GetOptionalBooleanAttribute(objItem, CONST_S_ATT_DIALOG_AUTO_START_PALETTE, true),
                UseNewFinishesDialog = AXmlDB.GetOptionalBooleanAttribute(objItem, CONST_S_ATT_FINISHES_NEW_DIALOG, true),
                AutoRender = AXmlDB.GetOptionalBooleanAttribute(objItem, CONST_S_ATT_FINISHES_AUTO_RENDER, true),
                AutoRenderTime = AXmlDB.GetOptionalIntegerAttribute(objItem, CONST_S_ATT_FINISHES_AUTO_RENDER_TIME, 3),
                SmartPaletteCloudContext = AXmlDB.GetOptionalBooleanAttribute(objItem, CONST_S_ATT_PALETTE_CONTEXT, true)
            };
        }

        /// <summary>
        /// Reads a flag stored as &lt;tag value="..."/&gt;. The same default is passed both for an
        /// absent tag and to the optional attribute reader, so &lt;appupdate/&gt; and no appupdate
        /// tag both leave the update permission true.
        /// </summary>
        private bool LoadBooleanTag(string sPropertyName, bool bDefaultValue)
        {
            if (!_mapProperties.ContainsKey(sPropertyName))
            {
                return bDefaultValue;
            }

            XmlNode objItem = _mapProperties[sPropertyName];
            return AXmlDB.GetOptionalBooleanAttribute(objItem, CONST_S_ATT_VALUE, bDefaultValue);
        }

        //=====================================================================================
        /* Inner class */
        private class GlobalSettingsXMLItem
            : IGlobalSettings, R_RALMETEC2014_3491
        {
            /// <summary>
            /// Filled by LoadGlobalSettings; the permission fields start true, so an object
            /// returned before any tag is read grants every permission.
            /// </summary>
            private IProxySetting _objProxy;
            private IDialogPreferences _objFinishOptionSetting;
            private bool _bShouldBackupLibrary;
            private bool _bPermissionToUpdateApp = true;
            private bool _bPermissionToUpdateLibrary = true;
            private bool _bPermissionToInstallLibrary = true;
            private bool _bPermissionToChangePreferences = true;

            public IProxySetting Proxy
            {
                get { return _objProxy; }
                set { _objProxy = value; }
            }

            public IDialogPreferences DialogPreferences
            {
                get { return _objFinishOptionSetting; }
                set { _objFinishOptionSetting = value; }
            }

            public bool HasPermissionUpdateApp
            {
                get { return _bPermissionToUpdateApp; }
                set { _bPermissionToUpdateApp = value; }
            }

            public bool HasPermissionUpdateLibrary
            {
                get { return _bPermissionToUpdateLibrary; }
                set { _bPermissionToUpdateLibrary = value; }
            }

            public bool HasPermissionInstallLibrary
            {
                get { return _bPermissionToInstallLibrary; }
                set { _bPermissionToInstallLibrary = value; }
            }

            public bool HasPermissionChangePreferences
            {
                get { return _bPermissionToChangePreferences; }
                set { _bPermissionToChangePreferences = value; }
            }

            public bool ShouldBackupLibrary
            {
                get { return _bShouldBackupLibrary; }
                set { _bShouldBackupLibrary = value; }
            }

        }

        //=====================================================================================
        /* Inner class */
        private class ProxySettingsXMLItem
            : IProxySetting, R_RALMETEC2014_3491
        {
            /// <summary>
            /// Values copied from the proxy element's attributes; Port is 0 when its attribute is
            /// absent.
            /// </summary>
            private string _sServer;
            private int _iPort;
            private string _sUser;
            private string _sPassword;
            private bool _bUse100Continue;

            public string Server
            {
                get { return _sServer; }
                set { _sServer = value; }
            }

            public int Port
            {
                get { return _iPort; }
                set { _iPort = value; }
            }

            public string User
            {
                get { return _sUser; }
                set { _sUser = value; }
            }

            public string Password
            {
                get { return _sPassword; }
                set { _sPassword = value; }
            }

            public bool Use100Continue
            {
                get { return _bUse100Continue; }
                set { _bUse100Continue = value; }
            }
        }

        //=====================================================================================
        /* Inner class */
        private class DialogPreferencesSettingsXMLItem
            : IDialogPreferences, R_RALMETEC2014_3491
        {
            /// <summary>
            /// Defaults for absent attributes are applied by DoLoadDialogPreferences, not here, so
            /// a freshly constructed instance has every flag false and AutoRenderTime 0.
            /// </summary>
            private bool _bAutoStartPalette;
            private bool _bUseNewFinishesDialog;
            private bool _bAutoRender;
            private int _iAutoRenderTime;
            private bool _bSmartPaletteCloudContext;

            public bool AutoStartPalette
            {
                get { return _bAutoStartPalette; }
                set { _bAutoStartPalette = value; }
            }

            public bool UseNewFinishesDialog
            {
                get { return _bUseNewFinishesDialog; }
                set { _bUseNewFinishesDialog = value; }
            }

            public bool AutoRender
            {
                get { return _bAutoRender; }
                set { _bAutoRender = value; }
            }

            public int AutoRenderTime
            {
                get { return _iAutoRenderTime; }
                set { _iAutoRenderTime = value; }
            }
            public bool SmartPaletteCloudContext
            {
                get { return _bSmartPaletteCloudContext; }
                set { _bSmartPaletteCloudContext = value; }
            }
        }
    }
}
