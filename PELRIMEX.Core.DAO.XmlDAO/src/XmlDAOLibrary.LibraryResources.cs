/*
 * Models the editable resources of an XML-backed library and the result of comparing two
 * libraries. XMLLibraryResource exposes its product, finish-option and typical lists directly, and
 * its TryRemoveItem overloads delete entries by case-insensitive number. Each item class keeps a
 * back-reference to its owning resource, a fixed number and an editable description; its catalog
 * entity property returns null, so GetOwner does too. LibraryCompareResult only carries the string
 * collections handed to its constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELRIMEX.Core.DAO;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Requirements;
using PELRIMEX.Requirements;

namespace PELRIMEX.Core.DAO.XmlDAO
{
    public partial class XmlDAOLibrary : AXMLLocationAwareDAO, ILibraryDAO, IIDSLocationAwareDAO, PELRIMEX.Core.Requirements.R_RALMETEC2013_0010, PELRIMEX.Core.Requirements.R_RALMETEC2013_0011, PELRIMEX.Core.Requirements.R_RALMETEC2013_0035, PELRIMEX.Core.Requirements.R_RALMETEC2013_0038, PELRIMEX.Requirements.R0014
    {

        #region XML Local Library Repository
        protected partial class XMLLibraryResource : PELRIMEX.Core.Entities.IEDITABLE_LIBRARY_RESOURCE
        {
            /// <summary>
            /// Removes at most one entry: the first stored option whose Number equals the
            /// argument's Number under invariant-culture, case-insensitive comparison, so "ab-1"
            /// matches "AB-1". If another stored option has the same number, it stays. No match
            /// leaves the list unchanged. A null argument, or a stored item with a null Number
            /// checked before a match is found, throws.
            /// </summary>
            public void TryRemoveItem(IEDITABLE_LIBRARY_RESOURCE_FINISH_OPTION objLibraryResourceItem)
            {
                var objMatch = _lstResourceFinishOptions.FirstOrDefault(objItem => objItem.Number.Equals(objLibraryResourceItem.Number, StringComparison.InvariantCultureIgnoreCase));
                if (objMatch != null)
                {
                    // objMatch came from this list, so Remove finds and drops that element.
                    _lstResourceFinishOptions.Remove(objMatch);
                }
            }

            /// <summary>
            /// Same matching and single-removal rules as the finish-option overload, applied to the
            /// typicals list.
            /// </summary>
            public void TryRemoveItem(IEDITABLE_LIBRARY_RESOURCE_TYPICAL objLibraryResourceItem)
            {
                var objMatch = _lstResourceTypicals.FirstOrDefault(objItem => objItem.Number.Equals(objLibraryResourceItem.Number, StringComparison.InvariantCultureIgnoreCase));
                if (objMatch != null)
                {
                    _lstResourceTypicals.Remove(objMatch);
                }
            }

            public PELRIMEX.Core.Entities.ILIBRARY Library { get { return _objLibrary; } }
            public string Title { get { return _sTitle; } set { _sTitle = value; } }
            public string Number { get { return _sNumber; } set { _sNumber = value; } }
            public bool IsLocal { get { return _bIsLocal; } set { _bIsLocal = value; } }
            /// <summary>
            /// Returns the live list, not a copy, so callers that add or remove products change
            /// this resource's state.
            /// </summary>
            public System.Collections.Generic.List<PELRIMEX.Core.Entities.IEDITABLE_LIBRARY_RESOURCE_PRODUCT> ResourceProducts { get { return _lstResourceProducts; } }

            /// <summary>
            /// Live list; TryRemoveItem edits this same list, so changes made through either path
            /// are visible to both.
            /// </summary>
            public List<IEDITABLE_LIBRARY_RESOURCE_FINISH_OPTION> ResourceFinishOptions
            {
                get { return _lstResourceFinishOptions; }
            }

            /// <summary>
            /// Live list; TryRemoveItem edits this same list, so changes made through either path
            /// are visible to both.
            /// </summary>
            public List<IEDITABLE_LIBRARY_RESOURCE_TYPICAL> ResourceTypicals
            {
                get { return _lstResourceTypicals; }
            }
        }

        /// <summary>
        /// Product entry identified only by part number and description; it is not linked to a
        /// catalog product.
        /// </summary>
        private class XMLLibraryResourceProduct : PELRIMEX.Core.Entities.IEDITABLE_LIBRARY_RESOURCE_PRODUCT
        {
            private PELRIMEX.Core.Entities.IEDITABLE_LIBRARY_RESOURCE _objLibraryResource;
            private string _sPartNumber;
            private string _sExtendedDescription;

            /// <summary>
            /// Requires the concrete XMLLibraryResource, but stores it through the editable
            /// interface.
            /// </summary>
            public XMLLibraryResourceProduct(XMLLibraryResource objLibraryResource, string sPartNumber, string sDescription)
            {
                _objLibraryResource = objLibraryResource;
                _sPartNumber = sPartNumber;
                _sExtendedDescription = sDescription;
            }

            /// <summary>
            /// Always returns null, because Product is always null.
            /// </summary>
            public IIDSEntity GetOwner()
            {
                return Product;
            }

            /// <summary>
            /// Both explicit interface implementations return the same owning resource; they are
            /// reachable only through an interface-typed reference.
            /// </summary>
            PELRIMEX.Core.Entities.IEDITABLE_LIBRARY_RESOURCE PELRIMEX.Core.Entities.IEDITABLE_LIBRARY_RESOURCE_ITEM.LibraryResource { get { return _objLibraryResource; } }
            PELRIMEX.Core.Entities.ILIBRARY_RESOURCE PELRIMEX.Core.Entities.ILIBRARY_RESOURCE_ITEM.LibraryResource { get { return _objLibraryResource; } }
            public string ExtendedDescription { get { return _sExtendedDescription; } set { _sExtendedDescription = value; } }
            /// <summary>
            /// Read-only after construction; to change the part number, replace the item.
            /// </summary>
            public string Number { get { return _sPartNumber; } }
            /// <summary>
            /// Always null; no catalog product is resolved for this entry.
            /// </summary>
            public PELRIMEX.Core.Entities.IPRODUCT Product { get { return null; } }
        }

        /// <summary>
        /// Finish-option entry; its Number is the key TryRemoveItem matches on.
        /// </summary>
        private class XMLLibraryResourceFinishOption : PELRIMEX.Core.Entities.IEDITABLE_LIBRARY_RESOURCE_FINISH_OPTION
        {
            private PELRIMEX.Core.Entities.IEDITABLE_LIBRARY_RESOURCE _objLibraryResource;
            private string _sOptionNumber;
            private string _sExtendedDescription;

            public XMLLibraryResourceFinishOption(XMLLibraryResource objLibraryResource, string sOptionNumber, string sDescription)
            {
                _objLibraryResource = objLibraryResource;
                _sOptionNumber = sOptionNumber;
                _sExtendedDescription = sDescription;
            }

            /// <summary>
            /// Always returns null, because Option is always null.
            /// </summary>
            public IIDSEntity GetOwner()
            {
                return Option;
            }

            PELRIMEX.Core.Entities.IEDITABLE_LIBRARY_RESOURCE PELRIMEX.Core.Entities.IEDITABLE_LIBRARY_RESOURCE_ITEM.LibraryResource { get { return _objLibraryResource; } }
            PELRIMEX.Core.Entities.ILIBRARY_RESOURCE PELRIMEX.Core.Entities.ILIBRARY_RESOURCE_ITEM.LibraryResource { get { return _objLibraryResource; } }
            public string ExtendedDescription { get { return _sExtendedDescription; } set { _sExtendedDescription = value; } }
            public string Number { get { return _sOptionNumber; } }
            /// <summary>
            /// Always null; no catalog option is resolved for this entry.
            /// </summary>
            public PELRIMEX.Core.Entities.IOPTION Option { get { return null; } }
        }

        /// <summary>
        /// Typical entry; its Number is the key TryRemoveItem matches on.
        /// </summary>
        private class XMLLibraryResourceTypical : PELRIMEX.Core.Entities.IEDITABLE_LIBRARY_RESOURCE_TYPICAL
        {
            private PELRIMEX.Core.Entities.IEDITABLE_LIBRARY_RESOURCE _objLibraryResource;
            private string _sTypicalNumber;
            private string _sExtendedDescription;

            public XMLLibraryResourceTypical(XMLLibraryResource objLibraryResource, string sTypicalNumber, string sDescription)
            {
                _objLibraryResource = objLibraryResource;
                _sTypicalNumber = sTypicalNumber;
                _sExtendedDescription = sDescription;
            }

            /// <summary>
            /// Always returns null, because Typical is always null.
            /// </summary>
            public IIDSEntity GetOwner()
            {
                return Typical;
            }

            PELRIMEX.Core.Entities.IEDITABLE_LIBRARY_RESOURCE PELRIMEX.Core.Entities.IEDITABLE_LIBRARY_RESOURCE_ITEM.LibraryResource { get { return _objLibraryResource; } }
            PELRIMEX.Core.Entities.ILIBRARY_RESOURCE PELRIMEX.Core.Entities.ILIBRARY_RESOURCE_ITEM.LibraryResource { get { return _objLibraryResource; } }
            public string ExtendedDescription { get { return _sExtendedDescription; } set { _sExtendedDescription = value; } }
            /// <summary>
            /// Fixed at construction; TryRemoveItem compares this value case-insensitively.
            /// </summary>
            public string Number { get { return _sTypicalNumber; } }
            /// <summary>
            /// Always null; no catalog typical is resolved for this entry.
            /// </summary>
            public ITypical Typical { get { return null; } }
        }

        /// <summary>
        /// Holds the lists of names that were added, changed and removed, for products and for
        /// graphics.
        /// </summary>
        public class LibraryCompareResult : ILibraryCompareResult
        {
            /// <summary>
            /// Products-only form: the three graphics collections stay null, so AddedGraphics,
            /// ChangedGraphics and RemovedGraphics return null, not empty collections.
            /// </summary>
            public LibraryCompareResult(ICollection<string> lstAddedProducts, ICollection<string> lstChangedProducts, ICollection<string> lstRemovedProducts)
            {
                _lstChangedProducts = lstChangedProducts;
                _lstRemovedProducts = lstRemovedProducts;
                _lstAddedProducts = lstAddedProducts;
            }

            /// <summary>
            /// Full form. Argument order is added, changed, removed, for products and then for
            /// graphics; swapping any two arguments silently mislabels the lists.
            /// </summary>
            public LibraryCompareResult(ICollection<string> lstAddedProducts, ICollection<string> lstChangedProducts, ICollection<string> lstRemovedProducts, ICollection<string> lstAddedGraphics, ICollection<string> lstChangedGraphics, ICollection<string> lstRemovedGraphics)
            {
                _lstAddedGraphics = lstAddedGraphics;
                _lstChangedGraphics = lstChangedGraphics;
                _lstRemovedGraphics = lstRemovedGraphics;
                _lstAddedProducts = lstAddedProducts;
                _lstChangedProducts = lstChangedProducts;
                _lstRemovedProducts = lstRemovedProducts;
            }

            private ICollection<string> _lstChangedProducts;
            private ICollection<string> _lstRemovedProducts;
            private ICollection<string> _lstAddedProducts;
            private ICollection<string> _lstChangedGraphics;
            private ICollection<string> _lstRemovedGraphics;
            private ICollection<string> _lstAddedGraphics;

            /// <summary>
            /// Every getter returns the collection object passed in, so later changes by the caller
            /// show through this result.
            /// </summary>
            public ICollection<string> AddedProducts => _lstAddedProducts;

            public ICollection<string> RemovedProducts => _lstRemovedProducts;

            public ICollection<string> ChangedProducts => _lstChangedProducts;

            public ICollection<String> AddedGraphics => _lstAddedGraphics;

            public ICollection<String> RemovedGraphics => _lstRemovedGraphics;

            public ICollection<String> ChangedGraphics => _lstChangedGraphics;

        }
        #endregion
    }
}
