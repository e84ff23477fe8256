/*
 * One selectable option of a selection field. It carries its field, name key and order, can be
 * loaded but not posted, and gives its localized name. Multi-selection response values load these
 * options by ID.
 */
using System.Reflection;

using PelreNor.Fields.API;
using PelreNor.Exception;
using PelreNor.Basics.Entities;

using PririNor.Database;
using PririNor.Utilities;

namespace PelreNor.Fields.API
{
    /// <summary>
    /// Summary description for OFC_FIELD_OPTION.
    /// </summary>
    public class OFC_FIELD_OPTION : OFCFieldBasicEntity, OFCIInvokeProperty
    {
        private OFC_FIELD _objField;
        public OFC_FIELD Field
        {
            get
            {
                return _objField;
            }
            // Goes through ChangedProperty like the other setters; Clear empties the current field
            // object in place rather than replacing it.
            set
            {
                _objField = ChangedProperty(_objField, value);
            }
        }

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

        protected override void CheckForLoad(OFCSessionKey objKey)
        {
        }
        protected override void CheckForPost(OFCSessionKey objKey)
        {
            throw new OFCAccessDeniedException();
        }
        protected override void Clear()
        {
            _sNameKey = string.Empty;
            _iOrder = 0;
            _objField.ClearFields();
        }
        protected override void InitializeObjects()
        {
            _objField = new OFC_FIELD();
        }

        public string GetOptionName(string sCulture)
        {
            return OFCFieldResourceManager.GetFieldOptionResourceValue(_sNameKey, sCulture, GetConfig());
        }

        /// <summary>
        /// Uses the default GetProperty binding, so only public properties are found, though
        /// GetGetMethod(true) still allows a non-public getter on such a property. A non-public
        /// property name makes GetProperty return null, and the call then throws
        /// NullReferenceException.
        /// </summary>
        public object InvokeGetProperty(string sPropertyName)
        {
            return GetType().GetProperty(sPropertyName).GetGetMethod(true).Invoke(this, null);
        }

        public void InvokeSetProperty(string sPropertyName, object objValue)
        {
            GetType().GetProperty(sPropertyName).GetSetMethod(true).Invoke(this, new object[] { objValue });
        }
    }
}
