//// XMLProductClassification.cs

#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using PELRIMEX.Core.Entities;
using PELRIMEX.Requirements;

#endregion

namespace PELRIMEX.Core.DAO.XmlDAO
{
    /// <summary>
    /// Holds the editable data of one product classification in a library: number, name, order,
    /// parent link, and lists of products, typicals and child classifications. Each list is kept
    /// twice, as an editable GenericDualList and a ReadOnlyCollection, both built over one backing
    /// list. Products and typicals are created empty in either constructor, while children are only
    /// created when Children is first read through either interface, and the LoadChildrenHandler
    /// then fills them. Equality and hashing go by Number, case insensitively, the same way
    /// XMLHollowProductClassification does it.
    /// </summary>
    internal class XMLProductClassification : IEDITABLE_PRODUCT_CLASSIFICATION, R0014, R0012, R0013
    {
        /// <summary>
        /// Null for a classification made with the first constructor until Parent is assigned; the
        /// second constructor sets it at creation.
        /// </summary>
        private IEDITABLE_PRODUCT_CLASSIFICATION _objParent;

        /// <summary>
        /// Leaves Number, Name and Parent null and Order at 0; they are set through the property
        /// setters.
        /// </summary>
        public XMLProductClassification(ILIBRARY objLibrary, LoadChildrenHandler evLoadChildrenHandler)
        {
            _objLibrary = objLibrary;
            _evLoadChildrenHandler = evLoadChildrenHandler;

            List<IPRODUCT> lstProducts = new List<IPRODUCT>();
            // Both views are built on this one List instance; the ReadOnlyCollection wraps it
            // without copying, so it shows whatever the list holds.
            _lstReadOnlyProducts = new ReadOnlyCollection<IPRODUCT>(lstProducts);
            _lstProducts = new GenericDualList<IEDITABLE_PRODUCT, IPRODUCT>(lstProducts);

            List<ILIBRARY_TYPICAL> lstTypicals = new List<ILIBRARY_TYPICAL>();
            _lstReadOnlyTypicals = new ReadOnlyCollection<ILIBRARY_TYPICAL>(lstTypicals);
            _lstTypicals = new GenericDualList<IEDITABLE_TYPICAL, ILIBRARY_TYPICAL>(lstTypicals);
        }

        // This constructor is used internally by the load children method
        // The children are created internally and everything setup so the children
        // can be added directly to the _lstChildren list below
        public XMLProductClassification(ILIBRARY objLibrary, IEDITABLE_PRODUCT_CLASSIFICATION objParent, LoadChildrenHandler evLoadChildrenHandler)
        {
            _objLibrary = objLibrary;
            _evLoadChildrenHandler = evLoadChildrenHandler;
            _objParent = objParent;

            List<IPRODUCT> lstProducts = new List<IPRODUCT>();
            _lstReadOnlyProducts = new ReadOnlyCollection<IPRODUCT>(lstProducts);
            _lstProducts = new GenericDualList<IEDITABLE_PRODUCT, IPRODUCT>(lstProducts);

            List<ILIBRARY_TYPICAL> lstTypicals = new List<ILIBRARY_TYPICAL>();
            _lstReadOnlyTypicals = new ReadOnlyCollection<ILIBRARY_TYPICAL>(lstTypicals);
            _lstTypicals = new GenericDualList<IEDITABLE_TYPICAL, ILIBRARY_TYPICAL>(lstTypicals);
        }

        // LoadChildren is called from the public get property Children if the local private _lstChildren
        // is null, it means the required initialization has not happened
        // The LoadChildrenHandler is a delegate used to called the load child routine within the owner
        // Library of parent XMLLibrary class
        private void LoadChildren()
        {
            // Both child fields are assigned before the handler runs, so if the handler reads
            // Children on this object it gets the list being filled instead of starting another
            // load.
            List<IPRODUCT_CLASSIFICATION> lstChildren = new List<IPRODUCT_CLASSIFICATION>();
            _lstReadOnlyChildren = new ReadOnlyCollection<IPRODUCT_CLASSIFICATION>(lstChildren);
            _lstChildren = new GenericDualList<IEDITABLE_PRODUCT_CLASSIFICATION, IPRODUCT_CLASSIFICATION>(lstChildren);

            // This instance is passed alongside the editable child list and the library. If the
            // handler throws, the fields are already non-null, so later reads return the partly
            // filled list without reloading.
            _evLoadChildrenHandler(_lstChildren, _objLibrary, this);
        }

        #region Attributes
        private ILIBRARY _objLibrary;

        private string _sNumber;
        private string _sName;

        private int _iOrder;

        private GenericDualList<IEDITABLE_PRODUCT, IPRODUCT> _lstProducts;
        private ReadOnlyCollection<IPRODUCT> _lstReadOnlyProducts;

        private GenericDualList<IEDITABLE_PRODUCT_CLASSIFICATION, IPRODUCT_CLASSIFICATION> _lstChildren;
        private ReadOnlyCollection<IPRODUCT_CLASSIFICATION> _lstReadOnlyChildren;

        private GenericDualList<IEDITABLE_TYPICAL, ILIBRARY_TYPICAL> _lstTypicals;
        private ReadOnlyCollection<ILIBRARY_TYPICAL> _lstReadOnlyTypicals;

        private LoadChildrenHandler _evLoadChildrenHandler;
        #endregion

        #region IPRODUCT_CLASSIFICATION implementation

        #region Public properties

        public ILIBRARY Library
        {
            get { return _objLibrary; }
        }

        public IEDITABLE_PRODUCT_CLASSIFICATION Parent
        {
            get
            {
                return _objParent;
            }
            set
            {
                _objParent = value;
            }
        }

        public string Number
        {
            get { return _sNumber; }
            // Changing Number changes the results of Equals and GetHashCode, so it should not
            // change while the object sits in a hash-based collection.
            set { _sNumber = value; }
        }

        public string Name
        {
            get { return _sName; }
            set { _sName = value; }
        }

        public int Order
        {
            get { return _iOrder; }
            set { _iOrder = value; }
        }

        public IList<IEDITABLE_PRODUCT_CLASSIFICATION> Children
        {
            get
            {
                // Null means LoadChildren has not run yet; because it sets both child fields,
                // whichever of the two Children getters runs first does the single load.
                if (_lstChildren == null)
                    LoadChildren();

                return _lstChildren;
            }
        }

        public IList<IEDITABLE_PRODUCT> Products
        {
            get { return _lstProducts; }
        }

        public IList<IEDITABLE_TYPICAL> Typicals
        {
            get { return _lstTypicals; }
        }

        #endregion

        #endregion

        #region IEDITABLE_PRODUCT_CLASSIFICATION implementation (Explicit)
        ReadOnlyCollection<IPRODUCT_CLASSIFICATION> IPRODUCT_CLASSIFICATION.Children
        {
            get
            {
                if (_lstReadOnlyChildren == null)
                    LoadChildren();

                return _lstReadOnlyChildren;
            }
        }

        ReadOnlyCollection<IPRODUCT> IPRODUCT_CLASSIFICATION.Products
        {
            get { return _lstReadOnlyProducts; }
        }

        IPRODUCT_CLASSIFICATION IPRODUCT_CLASSIFICATION.Parent
        {
            get { return _objParent; }
        }

        ReadOnlyCollection<ILIBRARY_TYPICAL> IPRODUCT_CLASSIFICATION.Typicals
        {
            get { return _lstReadOnlyTypicals; }
        }

        #endregion

        #region Overrides
        // Two classifications are equal if their numbers are the same (case insensitive)
        public override bool Equals(object objCompared)
        {
            try
            {
                if ((objCompared == null) || !(objCompared is IPRODUCT_CLASSIFICATION)) return false;

                IPRODUCT_CLASSIFICATION objCompared2 = (IPRODUCT_CLASSIFICATION)objCompared;

                // The other object can be any IPRODUCT_CLASSIFICATION, including a hollow proxy,
                // whose Number is read without loading it; a null Number there throws and is
                // caught as false.
                return objCompared2.Number.Equals(Number, StringComparison.InvariantCultureIgnoreCase);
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

        // Hash matches Equals: based on the number, compared case insensitively
        public override int GetHashCode()
        {
            // Consistent with Equals: "K-10" and "k-10" hash alike, and a null Number hashes to 0.
            return _sNumber == null ? 0 : StringComparer.InvariantCultureIgnoreCase.GetHashCode(_sNumber);
        }
        #endregion
    }
}
