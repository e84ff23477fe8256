using System;
using PELRIMEX.Core.Utils;

namespace PELRIMEX.Common.Interface.Services
{
    /// <summary>
    /// The user's settings of the content library (warehouse account and message checking, dialog
    /// positions), kept in the user's roaming settings file.
    /// </summary>
    public class PELRIMEXUserSettings : PelreNorAppSettings
    {
        #region Constants

        private const string CONST_S_WAREHOUSE_USER = "Warehouse_WarehouseUser";
        private const string CONST_S_WAREHOUSE_PASSWORD = "Warehouse_WarehousePassword";
        private const string CONST_S_WAREHOUSE_CHECK_MESSAGES_INTERVAL = "Warehouse_CheckMessagesInterval";
        private const string CONST_S_WAREHOUSE_LEAVE_MESSAGE_ON_SERVER = "Warehouse_LeaveMessageOnServer";

        #endregion

        /// <summary>
        /// The settings file path is handed to the base class, which reads and writes the values.
        /// </summary>
        public PELRIMEXUserSettings(string sSettingsFilePath)
            : base(sSettingsFilePath)
        {
        }

        #region Properties

        public string Warehouse_WarehouseUser
        {
            get { return GetProperty(CONST_S_WAREHOUSE_USER); }
            // A null value is stored as an empty string.
            set { SetProperty(CONST_S_WAREHOUSE_USER, value ?? string.Empty); }
        }

        public string Warehouse_WarehousePassword
        {
            get { return GetProperty(CONST_S_WAREHOUSE_PASSWORD); }
            set { SetProperty(CONST_S_WAREHOUSE_PASSWORD, value ?? string.Empty); }
        }

        /// <summary>
        /// Minutes between two checks for new warehouse messages; 0 (the default) turns the checks
        /// off.
        /// </summary>
        public int Warehouse_CheckMessagesInterval
        {
            get
            {
                int iValue;
                // A missing or non-numeric value reads as 0, which turns the checks off. Negative
                // values are passed through as stored.
                return int.TryParse(GetProperty(CONST_S_WAREHOUSE_CHECK_MESSAGES_INTERVAL), out iValue) ? iValue : 0;
            }
            set { SetProperty(CONST_S_WAREHOUSE_CHECK_MESSAGES_INTERVAL, value.ToString()); }
        }

        public bool Warehouse_LeaveMessageOnServer
        {
            get
            {
                bool bValue;
                // Anything other than a value bool.TryParse accepts reads as false. bool.ToString
                // writes "True" or "False", which parse back.
                return bool.TryParse(GetProperty(CONST_S_WAREHOUSE_LEAVE_MESSAGE_ON_SERVER), out bValue) && bValue;
            }
            set { SetProperty(CONST_S_WAREHOUSE_LEAVE_MESSAGE_ON_SERVER, value.ToString()); }
        }

        #endregion
    }
}
