namespace PELRIMEX.SysUpdate.Properties {
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "11.0.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("SERIAL_NUMBER_SEQUENCE_ONE_PLACEHOLDER")]
        public string SerialNumberSequenceOne {
            get {
                return ((string)(this["SerialNumberSequenceOne"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("MAC_ADDRESS_SEQUENCE_ONE_PLACEHOLDER")]
        public string MacAdressSequenceOne {
            get {
                return ((string)(this["MacAdressSequenceOne"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("SERIAL_NUMBER_SEQUENCE_TWO_PLACEHOLDER")]
        public string SerialNumberSequenceTwo {
            get {
                return ((string)(this["SerialNumberSequenceTwo"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("MAC_ADDRESS_SEQUENCE_TWO_PLACEHOLDER")]
        public string MacAdressSequenceTwo {
            get {
                return ((string)(this["MacAdressSequenceTwo"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("PRODUCT_SEED_SEQUENCE_ONE_PLACEHOLDER")]
        public string ProductSeedNumberSequenceOne {
            get {
                return ((string)(this["ProductSeedNumberSequenceOne"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("PRODUCT_SEED_SEQUENCE_TWO_PLACEHOLDER")]
        public string ProductSeedNumberSequenceTwo {
            get {
                return ((string)(this["ProductSeedNumberSequenceTwo"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("OS_VERSION_SEQUENCE_PLACEHOLDER")]
        public string OSVersionSequence {
            get {
                return ((string)(this["OSVersionSequence"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("PelreNor\\Products")]
        public string RootDirectory {
            get {
                return ((string)(this["RootDirectory"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://webservices.example/PelreNorRegister.asmx")]
        public string PELRIMEXWebServiceURL {
            get {
                return ((string)(this["PELRIMEXWebServiceURL"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("PELRIMEXActivatorError.log")]
        public string PELRIMEXLogFileName {
            get {
                return ((string)(this["PELRIMEXLogFileName"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("System\\Root")]
        public string RootDirectoryBackup {
            get {
                return ((string)(this["RootDirectoryBackup"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(" public class OFCSecurityBackup\r\n        {   \r\n        private const string SerialNumber = \"&SerialNumber\";\r\n        private const string RegisteredDates = \"&RegisteredDates\";\r\n        private const string ProductVersion = \"&ProductVersion\";\r\n        private const int LastIndex = &LastIndex;\r\n        private const string RequestCodeMain = \"&RequestCodeMain\";\r\n        private const string RequestCodeAlternate1 = \"&RequestCodeAlternate1\";\r\n        private const string RequestCodeAlternate2 = \"&RequestCodeAlternate2\";\r\n\r\n        public static string GetPartNumber()\r\n        {\r\n        return SerialNumber;\r\n        }\r\n\r\n        public static string GetVersion()\r\n        {\r\n        return ProductVersion;\r\n        }\r\n\r\n        public static string GetRequestCode()\r\n        {\r\n        return RequestCodeMain;\r\n        }\r\n\r\n        public static string GetRequestCodeAlternate1()\r\n        {\r\n        return RequestCodeAlternate1;\r\n        }\r\n\r\n        public static string GetRequestCodeAlternate2()\r\n        {\r\n        return RequestCodeAlternate2;\r\n        }\r\n\r\n        public static string GetRegisteredDates()\r\n        {\r\n        return RegisteredDates;\r\n        }\r\n\r\n        public static int GetLastIndex()\r\n        {\r\n        return LastIndex;\r\n        }\r\n        }")]
        public string PELRIMEXSecurityAssemblyCode {
            get {
                return ((string)(this["PELRIMEXSecurityAssemblyCode"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("PELRIMEXActivatorError.log")]
        public string PELRIMEXLogProxyFileName {
            get {
                return ((string)(this["PELRIMEXLogProxyFileName"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://webservices.example/PelreNorRegister.asmx")]
        public string PELRIMEX_SysUpdate_Services_PelreNorRegister {
            get {
                return ((string)(this["PELRIMEX_SysUpdate_Services_PelreNorRegister"]));
            }
        }
    }
}
