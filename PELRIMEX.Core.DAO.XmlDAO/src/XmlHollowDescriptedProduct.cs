/*
 * Stands in for a product known only by part number, description and library, such as one built
 * from a search result, and loads the full editable product only when a member needs it. Part
 * number, description, library, identifier, entity type and the image list come from this object's
 * own fields. Every other member, editable or explicit IPRODUCT, goes through _fnGetRealObject.
 * That delegate starts as NotInitializedGet, which calls the GetProductHandler once with the part
 * number and library, stores the result and switches the delegate to InitializedGet, so later
 * calls reuse the same product. Equality and hashing use the part number alone, ignoring case.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;

using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Requirements;
using PELRIMEX.Core.Services;


namespace PELRIMEX.Core.DAO.XmlDAO
{
    /// <summary>
    /// Class <c>XmlHollowDescriptedProduct</c> represents a hollow product that cannot be loaded by default 
    /// since it misses some information (typically if it is comming from a search)
    /// </summary>
    internal class XmlHollowDescriptedProduct : IEDITABLE_PRODUCT, PELRIMEX.Core.Requirements.R_RALMETEC2013_0002, 
        PELRIMEX.Core.Requirements.R_RALMETEC2013_0003, PELRIMEX.Core.Requirements.R_RALMETEC2013_0004, PELRIMEX.Core.Requirements.R_RALMETEC2013_0005,
        PELRIMEX.Core.Requirements.R_RALMETEC2013_0010, PELRIMEX.Core.Requirements.R_RALMETEC2013_0011, PELRIMEX.Core.Requirements.R_RALMETEC2013_0015, 
        PELRIMEX.Core.Requirements.R_RALMETEC2013_0016, PELRIMEX.Core.Requirements.R_RALMETEC2013_0029, PELRIMEX.Core.Requirements.R_RALMETEC2013_0030, 
        PELRIMEX.Core.Entities.IIDSEntity, PELRIMEX.Core.Requirements.R_RALMETEC2013_0027, PELRIMEX.Core.Requirements.R_RALMETEC2013_0028
    {
        /// <summary>
        /// Library passed to the GetProductHandler together with the part number when the real
        /// product is first loaded.
        /// </summary>
        private ILIBRARY _objLibrary;
        private string _sPartNumber;
        private string _sDescription;
        /// <summary>
        /// Loaded product; null until the first call through _fnGetRealObject, after which it holds
        /// whatever the handler returned, null included.
        /// </summary>
        private IEDITABLE_PRODUCT _objRealObject;
        /// <summary>
        /// Callback that builds the real product from part number and library; it is called at most
        /// once per instance, from NotInitializedGet.
        /// </summary>
        private GetProductHandler _evGetProduct;
        /// <summary>
        /// Points to NotInitializedGet before the first load and to InitializedGet afterwards, so
        /// each delegated member can call it without checking whether loading already happened.
        /// </summary>
        private Func<IEDITABLE_PRODUCT> _fnGetRealObject;
        /// <summary>
        /// Image list owned by this object, starting empty; it is not taken from the loaded
        /// product.
        /// </summary>
        private List<string> _lstImages;

        public XmlHollowDescriptedProduct(string sPartNumber, string sDescription, ILIBRARY objLibrary, GetProductHandler evGetProduct)
        {
            _sPartNumber = sPartNumber;
            _objLibrary = objLibrary;
            _sDescription = sDescription;
            _objRealObject = null;
            _evGetProduct = evGetProduct;
            // Loading is deferred: nothing is fetched until a delegated member is first used.
            _fnGetRealObject = NotInitializedGet;
            _lstImages = new List<string>();
        }

        /// <summary>
        /// The Library where the element is defined
        /// </summary>
        public ILIBRARY Library
        {
            get { return _objLibrary; }
        }

        /// <summary>
        /// The PartNumber that identifies the object within the library.
        /// It might fail if there is no part number with the given name
        /// </summary>
        public string PartNumber
        {
            get { return _sPartNumber; }
            // Changing the part number before the first delegated access changes which product
            // gets loaded. After loading, the cached product stays in place, while Equals,
            // GetHashCode and Identifier follow the new value.
            set { _sPartNumber = value; }
        }


        /// <summary>
        /// The explicit IPRODUCT members cast the loaded editable product to IPRODUCT, so callers
        /// holding the read-only interface get the read-only variants, such as a ReadOnlyCollection
        /// here instead of the IList returned by the public Classifications.
        /// </summary>
        ReadOnlyCollection<IPRODUCT_CLASSIFICATION> IPRODUCT.Classifications
        {
            get { return ((IPRODUCT)_fnGetRealObject()).Classifications; }
        }

        IOPTION_RULE IPRODUCT.Rule
        {
            get { return ((IPRODUCT)_fnGetRealObject()).Rule; }
        }

        IPRODUCT IPRODUCT.MirrorProduct
        {
            get { return ((IPRODUCT)_fnGetRealObject()).MirrorProduct; }
        }

        IPRODUCT_DWG IPRODUCT.DWG2D
        {
            get { return ((IPRODUCT)_fnGetRealObject()).DWG2D; }
        }

        IPRODUCT_DWG IPRODUCT.DWG3D
        {
            get { return ((IPRODUCT)_fnGetRealObject()).DWG3D; }
        }

        IPRODUCT_RFA IPRODUCT.RFA
        {
            get { return ((IPRODUCT)_fnGetRealObject()).RFA; }
        }

        IPRODUCT_RVT IPRODUCT.RVT
        {
            get { return ((IPRODUCT)_fnGetRealObject()).RVT; }
        }

        IPRODUCT_SKP IPRODUCT.SKP2D
        {
            get { return ((IPRODUCT)_fnGetRealObject()).SKP2D; }
        }

        IPRODUCT_SKP IPRODUCT.SKP3D
        {
            get { return ((IPRODUCT)_fnGetRealObject()).SKP3D; }
        }


        ReadOnlyCollection<ITEXTURE_LAYER> IPRODUCT.Layers
        {
            get { return ((IPRODUCT)_fnGetRealObject()).Layers; }
        }

        /// <summary>
        /// Like every delegated member, reading this triggers the load on first use.
        /// </summary>
        public DateTime LastModificationUTC
        {
            get { return _fnGetRealObject().LastModificationUTC; }
        }

        double IPRODUCT.Width
        {
            get { return ((IPRODUCT)_fnGetRealObject()).Width; }
        }

        double IPRODUCT.Height
        {
            get { return ((IPRODUCT)_fnGetRealObject()).Height; }
        }

        double IPRODUCT.Length
        {
            get { return ((IPRODUCT)_fnGetRealObject()).Length; }
        }

        Category IPRODUCT.CategoryType
        {
            get { return _fnGetRealObject().CategoryType; }
        }

        int IPRODUCT.SearchWeight
        {
            get { return _fnGetRealObject().SearchWeight; }
        }

        IPRODUCT_EXTENDED_PROPERTIES_MANAGER IPRODUCT.ExtendedProperties
        {
            get { return _fnGetRealObject().ExtendedProperties; }
        }

        ReadOnlyCollection<ISOCKET> IPRODUCT.Sockets
        {
            get { return ((IPRODUCT)_fnGetRealObject()).Sockets; }
        }

        /// <summary>
        /// Description is answered from the value given at construction, not from the loaded
        /// product, so setting it here does not reach the real object.
        /// </summary>
        public string Description
        {
            get { return _sDescription; }
            set { _sDescription = value; }
        }


        public IList<IEDITABLE_PRODUCT_CLASSIFICATION> Classifications
        {
            get { return _fnGetRealObject().Classifications; }
        }

        public IEDITABLE_OPTION_RULE Rule
        {
            get { return _fnGetRealObject().Rule; }
            // Setters also go through the loader, so assigning a value on a product not yet loaded
            // first loads it and then writes to the loaded instance.
            set { _fnGetRealObject().Rule = value; }
        }

        public IEDITABLE_PRODUCT MirrorProduct
        {
            get { return _fnGetRealObject().MirrorProduct; }
            set { _fnGetRealObject().MirrorProduct = value; }
        }

        public IEDITABLE_PRODUCT_DWG DWG2D
        {
            get { return _fnGetRealObject().DWG2D; }

            set { _fnGetRealObject().DWG2D = value; }
        }

        public IEDITABLE_PRODUCT_DWG DWG3D
        {
            get { return _fnGetRealObject().DWG3D; }
            set { _fnGetRealObject().DWG3D = value; }
        }

        public IEDITABLE_PRODUCT_RFA RFA
        {
            get { return _fnGetRealObject().RFA; }
            set { _fnGetRealObject().RFA = value; }
        }

        public IEDITABLE_PRODUCT_RVT RVT
        {
            get { return _fnGetRealObject().RVT; }
            set { _fnGetRealObject().RVT = value; }
        }

        public IEDITABLE_PRODUCT_SKP SKP2D
        {
            get { return _fnGetRealObject().SKP2D; }
            set { _fnGetRealObject().SKP2D = value; }
        }

        public IEDITABLE_PRODUCT_SKP SKP3D
        {
            get { return _fnGetRealObject().SKP3D; }
            set { _fnGetRealObject().SKP3D = value; }
        }


        public IList<IEDITABLE_TEXTURE_LAYER> Layers
        {
            get { return _fnGetRealObject().Layers; }
        }

        public double Width
        {
            get { return _fnGetRealObject().Width; }
            set { _fnGetRealObject().Width = value; }
        }

        public double Height
        {
            get { return _fnGetRealObject().Height; }
            set { _fnGetRealObject().Height = value; }
        }

        public double Length
        {
            get { return _fnGetRealObject().Length; }
            set { _fnGetRealObject().Length = value; }
        }

        public double DefaultHeight 
        {
            get { return _fnGetRealObject().DefaultHeight; }
            set { _fnGetRealObject().DefaultHeight = value; }
        }

        public Category CategoryType
        {
            get { return _fnGetRealObject().CategoryType; }
            set { _fnGetRealObject().CategoryType = value; }
        }

        public IEDITABLE_PRODUCT_EXTENDED_PROPERTIES_MANAGER ExtendedProperties
        {
            get { return _fnGetRealObject().ExtendedProperties; }
            set { _fnGetRealObject().ExtendedProperties = value; }
        }

        /// <summary>
        /// Forwarded to the loaded product, loading it first if needed.
        /// </summary>
        public void UpdateLastModificationUTC()
        {
            _fnGetRealObject().UpdateLastModificationUTC();
        }

        public IList<IEDITABLE_SOCKET> Sockets
        {
            get { return _fnGetRealObject().Sockets; }
        }

        /// <summary>
        /// Returns the live local list, so callers add or remove images on it directly; no load is
        /// triggered.
        /// </summary>
        public IList<string> Images
        {
            get { return _lstImages; }
        }

        public int SearchWeight
        {
            get { return _fnGetRealObject().SearchWeight; }
            set { _fnGetRealObject().SearchWeight = value; }
        }

        public string Identifier
        {
            // Identifier is the part number, the same value Equals compares.
            get { return PartNumber; }
        }

        public string EntityType
        {
            get { return ProductServices.CONST_S_LIBRARY_ITEM_TYPE; }
        }

        /// <summary>
        /// Any IPRODUCT with the same part number, ignoring case, is equal, whether it is hollow or
        /// loaded. A null part number on the other object throws NullReferenceException in the
        /// comparison, which is caught and gives false; a null part number on this one makes
        /// String.Equals return false.
        /// </summary>
        public override bool Equals(object objCompared)
        {
            try
            {
                if (objCompared == null || !(objCompared is IPRODUCT))
                    return false;
                IPRODUCT objCompare = (IPRODUCT)(objCompared);
                return objCompare.PartNumber.Equals(PartNumber, StringComparison.InvariantCultureIgnoreCase);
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

        public override int GetHashCode()
        {
            // The hash comes from the part number used by Equals, ignoring case in the same way.
            return PartNumber == null ? 0 : StringComparer.InvariantCultureIgnoreCase.GetHashCode(PartNumber);
        }

        /// <summary>
        /// First-load path: asks the handler for the product by part number and library, caches the
        /// result and swaps _fnGetRealObject so the handler is not called again, even when it
        /// returned null.
        /// </summary>
        private IEDITABLE_PRODUCT NotInitializedGet()
        {
            _objRealObject = _evGetProduct(_sPartNumber, _objLibrary);
            _fnGetRealObject = InitializedGet;
            return _objRealObject;
        }

        /// <summary>
        /// Used after the first load; returns the cached product without calling the handler.
        /// </summary>
        private IEDITABLE_PRODUCT InitializedGet()
        {
            return _objRealObject;
        }
    }
}
