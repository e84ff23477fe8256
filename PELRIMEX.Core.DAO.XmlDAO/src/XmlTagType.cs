/*
 * Pairs an XML tag name with the attribute names that identify its elements. Equality and hashing
 * look only at the tag name, ignoring case, so it can serve as a dictionary key.
 */
using System;

namespace PELRIMEX.Core.DAO.XmlDAO {
    public class XmlTagType {
        #region data members
        private string _sTag = null;
        private string[] _arrIdentifierAttributeTag = null;
        #endregion 

        #region constructor
        public XmlTagType (string sTag, string[] arrIdentifierAttributeTag)
            : base () {
            this._sTag = sTag;
            this._arrIdentifierAttributeTag = arrIdentifierAttributeTag;
        }
        public XmlTagType(string sTag, string sIdentifierAttributeTag)
            : base()
        {
            this._sTag = sTag;
            this._arrIdentifierAttributeTag = new string[] { sIdentifierAttributeTag };
        }
        public XmlTagType(string sTag)
            : base()
        {
            this._sTag = sTag;
            // Array of length one whose only element is null, not an empty array.
            this._arrIdentifierAttributeTag = new string[1];
        }
        #endregion

        public override int GetHashCode () {
            // Uses the same case-insensitive comparer as Equals, so "Item" and "ITEM" hash alike.
            // A null tag hashes to 0.
            return this._sTag == null ? 0 : StringComparer.InvariantCultureIgnoreCase.GetHashCode (this._sTag);
        }

        public override bool Equals (object obj) {
                XmlTagType objOther = obj as XmlTagType;
                // Identifier attributes play no part, so two instances with the same tag and
                // different attributes are equal.
                return objOther != null && this._sTag.Equals(objOther._sTag, StringComparison.InvariantCultureIgnoreCase);
        }

        #region public functions
        public string TagName {
            get {
                return this._sTag;
            }
        }
        public string[] IdentifierAttributeTagArray {
            get {
                // Returns the stored array itself, so changes a caller makes to it are seen by
                // every user of this instance.
                return this._arrIdentifierAttributeTag;
            }
        }
        #endregion
    }
}
