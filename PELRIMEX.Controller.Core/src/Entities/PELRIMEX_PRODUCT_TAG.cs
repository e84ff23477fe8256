/*
 * Names a tag within a library and keeps the part numbers of the products carrying it. The
 * editable ProductPartNumbers list and the read-only IPRODUCT_TAG view wrap the same list, so
 * entries added through the editable side appear at once in the read-only one. Equality and
 * hashing use only the Name, ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELRIMEX.Core.Entities;
using System.Collections.ObjectModel;

namespace PELRIMEX.Controller.Core.Entities
{
    public class PELRIMEX_PRODUCT_TAG : IEDITABLE_PRODUCT_TAG
    {
        # region Constant Attributes

        private const int CONST_I_GUID_MAX_LIMIT = 36;
        private const int CONST_I_NAME_MIN_LIMIT = 1;
        private const int CONST_I_NAME_MAX_LIMIT = 200;

        # endregion

        private IList<string> _lstProductPartNumbers;
        private ReadOnlyCollection<string> _lstReadOnlyProductPartNumbers;

        # region Methods from IPRODUCT_TAGINFO
        # region Constructors

        public PELRIMEX_PRODUCT_TAG(ILIBRARY objLibrary)
        {
            InitializeAttributes();
            this.Library = objLibrary;
        }

        public PELRIMEX_PRODUCT_TAG(ILIBRARY objLibrary, string sName)
        {
            InitializeAttributes();
            this.Library = objLibrary;
            this.Name = sName;
        }

        protected void InitializeAttributes()
        {
            _lstProductPartNumbers = new List<string>();
            // ReadOnlyCollection wraps rather than copies, so it must be built over the same list
            // instance that later edits go to.
            _lstReadOnlyProductPartNumbers = new ReadOnlyCollection<string>(_lstProductPartNumbers);
        }

        # endregion

        # region Data Validation / Comparison

        /// <summary>
        /// A null Name on this tag raises NullReferenceException in the comparison, which is caught
        /// here and returns false. A null Name on the other tag simply compares unequal.
        /// </summary>
        public override bool Equals(object objCompared)
        {
            try
            {
                if ((null == objCompared)
                    || !(objCompared is IPRODUCT_TAG))
                {
                    return false;
                }

                IPRODUCT_TAG objTag = (IPRODUCT_TAG)objCompared;

                // Equality is determined by comparing Tag names.
                return this.Name.Equals(objTag.Name, StringComparison.InvariantCultureIgnoreCase);
            }
            catch (InvalidCastException)
            {
                return false;
            }
            catch (NullReferenceException)
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            // Uses the same case-insensitive comparer as Equals, so "Sale" and "SALE" hash alike;
            // a null Name hashes to 0.
            return (null == this.Name) ? 0 : StringComparer.InvariantCultureIgnoreCase.GetHashCode(this.Name);
        }

        public ILIBRARY Library 
        {
            get;
            protected set;
        }

        ReadOnlyCollection<string> IPRODUCT_TAG.ProductPartNumbers
        {
            get { return _lstReadOnlyProductPartNumbers; }
        }

        # endregion

        # region Properties from IEDITABLE_PRODUCT_TAG

        public string Name
        {
            get;
            set;
        }

        public IList<string> ProductPartNumbers
        {
            // Duplicates are not rejected: adding the same part number twice keeps both entries.
            get { return _lstProductPartNumbers; }
        }

        #endregion

        # endregion
    }
}
