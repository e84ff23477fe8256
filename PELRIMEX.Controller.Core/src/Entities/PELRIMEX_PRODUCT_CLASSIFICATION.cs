using PELRIMEX.Core.Entities;
using PELRIMEX.Requirements;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PELRIMEX.Controller.Core.Entities
{
    /// <summary>
    /// PELRIMEX implementation of the IEDITABLE_PRODUCT_CLASSIFICATION interface.
    /// </summary>
    [Serializable()]
    public class PELRIMEX_PRODUCT_CLASSIFICATION : IEDITABLE_PRODUCT_CLASSIFICATION, IPRODUCT_CLASSIFICATION, IIDSEntity, R0014, R0013, R0012
    {
        /// <summary>
        /// The parent of the product classification.
        /// </summary>
        private IEDITABLE_PRODUCT_CLASSIFICATION _objParent = null;

        /// <summary>
        /// The product classification's library.
        /// </summary>
        private ILIBRARY _objLibrary = null;

        /// <summary>
        /// The product classification's number.
        /// </summary>
        private string _sNumber = null;

        /// <summary>
        /// The product classification's name.
        /// </summary>
        private string _sName = null;

        /// <summary>
        /// The product classification's order, relative to other classifications.
        /// </summary>
        private int _iOrder = 0;

        /// <summary>
        /// The product classification's products.
        /// </summary>
        private GenericDualList<IEDITABLE_PRODUCT, IPRODUCT> _lstProducts = null;

        /// <summary>
        /// The read-only collection of products associated with the product classification.
        /// </summary>
        private ReadOnlyCollection<IPRODUCT> _lstReadOnlyProducts = null;

        /// <summary>
        /// The product classification's typicals.
        /// </summary>
        private GenericDualList<IEDITABLE_TYPICAL, ILIBRARY_TYPICAL> _lstTypicals = null;

        /// <summary>
        /// For read-only use.
        /// </summary>
        private ReadOnlyCollection<ILIBRARY_TYPICAL> _lstReadOnlyTypicals = null;

        /// <summary>
        /// The product classification's children.
        /// </summary>
        private GenericDualList<IEDITABLE_PRODUCT_CLASSIFICATION, IPRODUCT_CLASSIFICATION> _lstChildren = null;

        /// <summary>
        /// The reat-only collection of children classifications associated with the product classification.
        /// </summary>
        private ReadOnlyCollection<IPRODUCT_CLASSIFICATION> _lstReadOnlyChildren = null;

        /// <summary>
        /// Simple constructor with mandatory key members/fields (i.e. Number)
        /// </summary>
        /// <param name="objLibrary">The Library</param>
        /// <param name="sNumber">The Number</param>
        public PELRIMEX_PRODUCT_CLASSIFICATION(ILIBRARY objLibrary, string sNumber)
        {
            // Members initialization
            InitializeDefaults();

            //Passed-in parameters
            _sNumber = sNumber;
            // Both constructors call InitializeDefaults first, so the collections exist before any
            // parameter is stored.
            _objLibrary = objLibrary;
        }

        /// <summary>
        /// Simple constructor with mandatory key members/fields along with its parent classification
        /// </summary>
        /// <param name="objLibrary">The Library</param>
        /// <param name="sNumber">The Number</param>
        /// <param name="objParent">The parent of this product classification.</param>
        public PELRIMEX_PRODUCT_CLASSIFICATION(ILIBRARY objLibrary, string sNumber, IEDITABLE_PRODUCT_CLASSIFICATION objParent)
        {
            // Members initialization
            InitializeDefaults();

            //Passed-in parameters
            _sNumber = sNumber;
            _objLibrary = objLibrary;
            // Only this reference is set. The new item is not added to the parent's Children,
            // which the caller must do.
            _objParent = objParent;
        }

        /// <summary>
        /// Sets members to their default values.
        /// </summary>
        private void InitializeDefaults()
        {
            // Each read-only collection and its dual list share one backing List, so additions
            // through Products, Typicals or Children appear in the IPRODUCT_CLASSIFICATION views.
            List<IPRODUCT> lstProducts = new List<IPRODUCT>();
            _lstReadOnlyProducts = new ReadOnlyCollection<IPRODUCT>(lstProducts);

            List<ILIBRARY_TYPICAL> lstTypicals = new List<ILIBRARY_TYPICAL>();
            _lstReadOnlyTypicals = new ReadOnlyCollection<ILIBRARY_TYPICAL>(lstTypicals);

            _lstTypicals = new GenericDualList<IEDITABLE_TYPICAL, ILIBRARY_TYPICAL>(lstTypicals);

            _lstProducts = new GenericDualList<IEDITABLE_PRODUCT, IPRODUCT>(lstProducts);

            List<IPRODUCT_CLASSIFICATION> lstChildren = new List<IPRODUCT_CLASSIFICATION>();
            _lstReadOnlyChildren = new ReadOnlyCollection<IPRODUCT_CLASSIFICATION>(lstChildren);
            _lstChildren = new GenericDualList<IEDITABLE_PRODUCT_CLASSIFICATION, IPRODUCT_CLASSIFICATION>(lstChildren);
        }


        #region IEDITABLE_PRODUCT_CLASSIFICATION interface properties

        /// <summary>
        /// See PELRIMEX.Core.Entities.ILIBRARY_ITEM.Library
        /// </summary>
        public ILIBRARY Library
        {
            get { return _objLibrary; }
        }

        /// <summary>
        /// See PELRIMEX.Core.Entities.IPRODUCT_CLASSIFICATION.Parent
        /// </summary>
        public IEDITABLE_PRODUCT_CLASSIFICATION Parent
        {
            get
            {
                return _objParent;
            }
            set
            {
                // Setting Parent does not update Children on either the old or the new parent.
                _objParent = value;
            }
        }

        /// <summary>
        /// See PELRIMEX.Core.Entities.IEDITABLE_PRODUCT_CLASSIFICATION.Number
        /// </summary>
        public string Number
        {
            get
            {
                return _sNumber;
            }
            set
            {
                _sNumber = value;
            }
        }

        /// <summary>
        /// See PELRIMEX.Core.Entities.IEDITABLE_PRODUCT_CLASSIFICATION.Name
        /// </summary>
        public string Name
        {
            get
            {
                return _sName;
            }
            set
            {
                _sName = value;
            }
        }

        /// <summary>
        /// See PELRIMEX.Core.Entities.IEDITABLE_PRODUCT_CLASSIFICATION.Order
        /// </summary>
        public int Order
        {
            get
            {
                return _iOrder;
            }
            set
            {
                _iOrder = value;
            }
        }

        /// <summary>
        /// See PELRIMEX.Core.Entities.IEDITABLE_PRODUCT_CLASSIFICATION.Children
        /// </summary>
        public IList<IEDITABLE_PRODUCT_CLASSIFICATION> Children
        {
            get { return _lstChildren; }
        }

        /// <summary>
        /// See PELRIMEX.Core.Entities.IEDITABLE_PRODUCT_CLASSIFICATION.Products
        /// </summary>
        public IList<IEDITABLE_PRODUCT> Products
        {
            get { return _lstProducts; }
        }

        /// <summary>
        /// See PELRIMEX.Core.Entities.IEDITABLE_PRODUCT_CLASSIFICATION.Typicals
        /// </summary>
        public IList<IEDITABLE_TYPICAL> Typicals
        {
            get { return _lstTypicals; }
        }

        #endregion

        #region IPRODUCT_CLASSIFICATION interface properties

        /// <summary>
        /// See PELRIMEX.Core.Entities.IPRODUCT_CLASSIFICATION.Children
        /// </summary>
        ReadOnlyCollection<IPRODUCT_CLASSIFICATION> IPRODUCT_CLASSIFICATION.Children
        {
            get { return _lstReadOnlyChildren; }
        }

        /// <summary>
        /// See PELRIMEX.Core.Entities.IPRODUCT_CLASSIFICATION.Products
        /// </summary>
        ReadOnlyCollection<IPRODUCT> IPRODUCT_CLASSIFICATION.Products
        {
            get { return _lstReadOnlyProducts; }
        }

        /// <summary>
        /// See PELRIMEX.Core.Entities.IPRODUCT_CLASSIFICATION.Parent
        /// </summary>
        IPRODUCT_CLASSIFICATION IPRODUCT_CLASSIFICATION.Parent
        {
            get
            {
                return _objParent;
            }
        }

        /// <summary>
        /// See PELRIMEX.Core.Entities.IPRODUCT_CLASSIFICATION.Typicals
        /// </summary>
        ReadOnlyCollection<ILIBRARY_TYPICAL> IPRODUCT_CLASSIFICATION.Typicals
        {
            get { return _lstReadOnlyTypicals; }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Determines whether the specified System.Object is equal to the current System.Object.
        /// </summary>
        /// <param name="objCompared">The System.Object to compare with the current System.Object.</param>
        /// <returns>true if the specified System.Object is equal to the current System.Object; otherwise, false.</returns>
        public override bool Equals(object objCompared)
        {
            try
            {
                if (objCompared == null || !(objCompared is IPRODUCT_CLASSIFICATION))
                {
                    return false;
                }
                IPRODUCT_CLASSIFICATION other = (IPRODUCT_CLASSIFICATION)objCompared;

                // Classifications match on Number, ignoring case, and Parent and Library play no
                // part. A null Number on either side ends in the NullReferenceException catch and
                // returns false.
                return other.Number.Equals(this.Number, StringComparison.InvariantCultureIgnoreCase);
            }
            catch (NullReferenceException)
            {
                return false;
            }
            catch (InvalidCastException)
            {
                return false;
            }
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Hashes Number the same way Equals compares it, ignoring case.
            if (_sNumber == null)
            {
                return 0;
            }
            return StringComparer.InvariantCultureIgnoreCase.GetHashCode(_sNumber);
        }
        #endregion
    }
}
