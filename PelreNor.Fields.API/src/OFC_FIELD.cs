/*
 * Describes one configurable field: its name key, value type, group, display order and limit. It
 * can be loaded by ID or by name key, and CheckForPost refuses any post. Its localized name is
 * taken from the name key.
 */
using System;

using PelreNor.Fields.API;
using PelreNor.Exception;
using PelreNor.Basics.Entities;

using PririNor.Database;


namespace PelreNor.Fields.API
{
    /// <summary>
    /// Summary description for OFC_FIELD.
    /// </summary>
    public class OFC_FIELD : OFCFieldBasicEntity
    {
        private string _sNameKey;
        public string NameKey
        {
            get
            {
                return _sNameKey;
            }
            set
            {
                _sNameKey = ChangedProperty(_sNameKey, value);
            }
        }

        private OFCFieldType _objFieldType;
        public OFCFieldType FieldType
        {
            get
            {
                return _objFieldType;
            }
        }
        /// <summary>
        /// Text form of FieldType. The setter parses case-sensitively, so an unknown or differently
        /// cased name throws ArgumentException.
        /// </summary>
        public string FieldTypeKey
        {
            get
            {
                return Enum.GetName(typeof(OFCFieldType), _objFieldType);
            }
            set
            {
                _objFieldType = (OFCFieldType)Enum.Parse(typeof(OFCFieldType), value);
            }
        }

        private OFC_FIELD_GROUP _objGroup;
        /// <summary>
        /// No setter; this returns the group object created in InitializeObjects, which Clear
        /// empties in place.
        /// </summary>
        public OFC_FIELD_GROUP Group
        {
            get
            {
                return _objGroup;
            }
        }

        private int _iOrder;
        public int Order
        {
            get
            {
                return _iOrder;
            }
            set
            {
                _iOrder = ChangedProperty(_iOrder, value);
            }
        }

        private double _dLimit;
        public double Limit
        {
            get
            {
                return _dLimit;
            }
            set
            {
                _dLimit = value;
            }
        }

        /// <summary>
        /// Finds the ID through CommandGetFieldByNameKey and then loads as usual. It reads
        /// OFCFieldDefaultDatabaseManager.Config directly, so an override of GetConfig does not
        /// change this lookup.
        /// </summary>
        public void Load(OFCSessionKey objKey, string sNameKey)
        {
            GSIDatabaseCommand objCommand = GetDatabase().GetCommand();
            objCommand.StartCommand(OFCFieldDefaultDatabaseManager.Config.CommandGetFieldByNameKey);
            objCommand.AddParameter(OFCFieldDefaultDatabaseManager.Config.ParamFieldNameKey, sNameKey);
            ID = GetIDFromCommand(objCommand);
            Load(objKey);
        }

        protected override void CheckForLoad(OFCSessionKey objKey)
        {
        }

        protected override void CheckForPost(OFCSessionKey objKey)
        {
            throw new OFCAccessDeniedException();
        }
        /// <summary>
        /// Resets to an unnamed Text field at order 0; clearing the group needs InitializeObjects
        /// to have created it.
        /// </summary>
        protected override void Clear()
        {
            _sNameKey = string.Empty;
            _objFieldType = OFCFieldType.Text;
            _iOrder = 0;
            _objGroup.ClearFields();
        }
        protected override void InitializeObjects()
        {
            _objGroup = new OFC_FIELD_GROUP();
        }

        public string GetFieldName(string sCulture)
        {
            return OFCFieldResourceManager.GetFieldResourceValue(_sNameKey, sCulture, GetConfig());
        }
    }
}
