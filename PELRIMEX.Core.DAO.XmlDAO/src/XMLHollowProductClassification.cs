//// XMLHollowProductClassification.cs

#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using PELRIMEX.Core.Entities;
using PELRIMEX.Requirements;

#endregion

#pragma warning disable 0067
namespace PELRIMEX.Core.DAO.XmlDAO
{
    /// <summary>
    /// Stands in for a product classification known only by its library and number, and fetches the
    /// real object through the supplied handler the first time any other member is read or written.
    /// Every delegating property calls through _fnGetRealObject, which starts as NotInitializedGet.
    /// That method asks the handler for the classification, caches it and swaps the delegate to
    /// InitializedGet, so the handler runs at most once per instance. Library, Number, Equals and
    /// GetHashCode use only the constructor's values and never trigger that load, so the proxy can
    /// be compared and hashed without loading and matches a loaded classification with the same
    /// number.
    /// </summary>
    internal class XMLHollowProductClassification : IEDITABLE_PRODUCT_CLASSIFICATION, R0014, R0012, R0013
    {
        #region Constructor(s)
        public XMLHollowProductClassification(ILIBRARY objLibrary, string sNumber, GetProductClassificationHandler evGetClassification)
        {
            _objLibrary = objLibrary;
            _sNumber = sNumber;
            _objRealObject = null;
            _evGetClassification = evGetClassification;

            // Starting with the loading getter puts off the handler call until a delegating member
            // is first used, so constructing the proxy does no lookup.
            _fnGetRealObject = NotInitializedGet;
        }
        #endregion

        #region Attributes

        private ILIBRARY _objLibrary;

        private string _sNumber;

        private IEDITABLE_PRODUCT_CLASSIFICATION _objRealObject;

        private GetProductClassificationHandler _evGetClassification;

        /// <summary>
        /// Holds whichever getter applies now; all delegating properties go through it rather than
        /// reading _objRealObject, which stays null until the first load.
        /// </summary>
        private Func<IEDITABLE_PRODUCT_CLASSIFICATION> _fnGetRealObject;

        #endregion

        #region IPRODUCT_CLASSIFICATION implementation

        #region Public properties

        public ILIBRARY Library
        {
            get { return _objLibrary; }
        }

        public string Number
        {
            get { return _sNumber; }
        }

        public IEDITABLE_PRODUCT_CLASSIFICATION Parent
        {
            get { return _fnGetRealObject().Parent; }
            set { _fnGetRealObject().Parent = value; }
        }

        public string Name
        {
            get { return _fnGetRealObject().Name; }
            set { _fnGetRealObject().Name = value; }
        }

        public int Order
        {
            get { return _fnGetRealObject().Order; }
            set { _fnGetRealObject().Order = value; }
        }

        public IList<IEDITABLE_PRODUCT_CLASSIFICATION> Children
        {
            get { return _fnGetRealObject().Children; }
        }

        public IList<IEDITABLE_PRODUCT> Products
        {
            get { return _fnGetRealObject().Products; }
        }

        public IList<IEDITABLE_TYPICAL> Typicals
        {
            get { return _fnGetRealObject().Typicals; }
        }

        #endregion

        #endregion

        #region IEDITABLE_PRODUCT_CLASSIFICATION implementation (Explicit)
        ReadOnlyCollection<IPRODUCT_CLASSIFICATION> IPRODUCT_CLASSIFICATION.Children
        {
            // The explicit read-only views cast the loaded object to IPRODUCT_CLASSIFICATION so
            // that its own IPRODUCT_CLASSIFICATION members answer, not the editable lists.
            get { return ((IPRODUCT_CLASSIFICATION)_fnGetRealObject()).Children; }
        }

        ReadOnlyCollection<IPRODUCT> IPRODUCT_CLASSIFICATION.Products
        {
            get { return ((IPRODUCT_CLASSIFICATION)_fnGetRealObject()).Products; }
        }

        IPRODUCT_CLASSIFICATION IPRODUCT_CLASSIFICATION.Parent
        {
            get { return ((IPRODUCT_CLASSIFICATION)_fnGetRealObject()).Parent; }
        }

        ReadOnlyCollection<ILIBRARY_TYPICAL> IPRODUCT_CLASSIFICATION.Typicals
        {
            get { return ((IPRODUCT_CLASSIFICATION)_fnGetRealObject()).Typicals; }
        }

        #endregion

        #region Overrides
        // Two classifications are equal if their numbers are the same (case insensitive)
        public override bool Equals(object objCompared)
        {
            try
            {
                // Any IPRODUCT_CLASSIFICATION qualifies, so a proxy equals a loaded classification
                // with the same number; a null Number on the other object throws and is caught as
                // false.
                if ((objCompared == null) || !(objCompared is IPRODUCT_CLASSIFICATION)) return false;

                IPRODUCT_CLASSIFICATION objCompared2 = (IPRODUCT_CLASSIFICATION)objCompared;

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

        // Equals is overridden so GetHashCode follows it: hashed on Number, case insensitive
        public override int GetHashCode()
        {
            // The same number in any case gives the same hash, e.g. "A1" and "a1"; a null number
            // hashes to 0.
            return (_sNumber == null) ? 0 : StringComparer.InvariantCultureIgnoreCase.GetHashCode(_sNumber);
        }
        #endregion

        #region Private methods

        private IEDITABLE_PRODUCT_CLASSIFICATION NotInitializedGet()
        {
            // If the handler returns null, that null is cached as well, and later property access
            // throws NullReferenceException instead of retrying the lookup.
            _objRealObject = _evGetClassification(_sNumber, _objLibrary);
            _fnGetRealObject = InitializedGet;
            // This is the last time this routine will be called since the Get is now initialized

            return _objRealObject;
        }

        private IEDITABLE_PRODUCT_CLASSIFICATION InitializedGet()
        {
            return _objRealObject;
        }
        #endregion

    }
}
#pragma warning restore 0067
