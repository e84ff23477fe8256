/*
 * A named, ordered group of fields. It loads without checks, refuses posting with
 * OFCAccessDeniedException, and gives its localized name by formatting its name key with
 * ValueFieldGroupNameKeyFormat.
 */
using PelreNor.Fields.API;
using PelreNor.Exception;
using PelreNor.Basics.Entities;

using PririNor.Database;

namespace PelreNor.Fields.API
{
    /// <summary>
    /// Summary description for OFC_FIELD_GROUP.
    /// </summary>
    public class OFC_FIELD_GROUP : OFCFieldBasicEntity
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
        }
        protected override void InitializeObjects()
        {
        }

        /// <summary>
        /// The culture string is passed unchanged to OFCGeneralResourceManager, together with the
        /// formatted key.
        /// </summary>
        public string GetGroupName(string sCulture)
        {
            return OFCFieldResourceManager.GetFieldGroupResourceValue(_sNameKey, sCulture, GetConfig());
        }
    }
}
