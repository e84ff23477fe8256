using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;

using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Services;

namespace PELRIMEX.Core.DAO.XmlDAO
{
    /// <summary>
    /// <para>Hollow version of XMLProduct. This version lazy loads all the products upon API accessor call.
    /// </para>
    /// <para>Note, this product is NON-THREAD SAFE. Someone in another thread outside can still
    /// call get when the set is in progress. (Setting something invokes getting) Be aware of this limitation.
    /// If proper thread-safety is needed, for now consider using a "proxy"-type product.
    /// </para>
    /// <para>It is declared that the API behaviour:
    /// <list type="number">
    /// <item><description>
    /// setter shuold always trigger interal real object initialization (since the state is changed, state should be consistent,
    /// so that client knows that setter fai)
    /// </description></item>
    /// </list>
    /// </para>
    /// </summary>
    internal class XmlHollowProduct : IEDITABLE_PRODUCT
    {
        /// <summary>
        /// The part number and library are held directly so that they can be read without loading
        /// the full product.
        /// </summary>
        private ILIBRARY _objLibrary;
        private string _sPartNumber;
        /// <summary>
        /// This stays null until the first access through _fnGetRealObject.
        /// </summary>
        private IEDITABLE_PRODUCT _objRealObject;
        private GetProductHandler _evGetProduct;

        //Thread-unfriendly, lazy-init, wait-and-set method
        private Func<IEDITABLE_PRODUCT> _fnGetRealObject;

        #region CONSTRUCTOR AND PARAMETER EXPOSURE
        /// <summary>
        /// Construction never calls evGetProduct. The load happens on the first access to any
        /// member other than Library, PartNumber, Identifier, EntityType, Equals and GetHashCode.
        /// </summary>
        public XmlHollowProduct(string sPartNumber, ILIBRARY objLibrary, GetProductHandler evGetProduct)
        {
            _sPartNumber = sPartNumber;
            _objLibrary = objLibrary;
            this._objRealObject = null;

            _evGetProduct = evGetProduct;
            _fnGetRealObject = NotInitializedGet;
        }

        // This exposes the Library that the product was created from
        public ILIBRARY Library
        {
            get
            {
                return _objLibrary;
            }
        }

        // This exposes the partnumber given to this product. In the current version, this is just a single property, but once variants are
        // enabled, then this property will need to return a composite variant_partnumber
        public string PartNumber
        {
            get
            {
                return _sPartNumber;
            }
            set
            {
                // Changing the part number after the first load does not reload the product or
                // rename the loaded object. Before the first load, the new value is what gets
                // passed to the handler.
                _sPartNumber = value;
            }
        }
        #endregion

        #region IPRODUCT READ-ONLY IMPLEMENTATION
        // This exposes the classifications given to this particular product.
        // NOT TO BE CONFUSED WITH THE CLASSIFICATIONS OF THIS PRODUCT'S PARENT!
        // A parent product of this product may have a different set of classifications, but the two are treated differently
        ReadOnlyCollection<IPRODUCT_CLASSIFICATION> IPRODUCT.Classifications
        {
            get
            {
                // Every accessor below goes through the delegate, so the first one used, getter or
                // setter, triggers the load.
                return ((IPRODUCT)_fnGetRealObject.Invoke()).Classifications;
            }
        }

        // Option rule management for a specific product
        IOPTION_RULE IPRODUCT.Rule
        {
            get
            {
                return ((IPRODUCT)_fnGetRealObject.Invoke()).Rule;
            }
        }

        // Mirror Product
        // NOT TO BE CONFUSED WITH THE MIRROR PRODUCT OF THIS PRODUCT'S PARENT!
        // A parent product of this product may have a different mirror product, but the two are treated differently
        IPRODUCT IPRODUCT.MirrorProduct
        {
            get
            {
                return ((IPRODUCT)_fnGetRealObject.Invoke()).MirrorProduct;
            }
        }

        // DWG graphic property
        IPRODUCT_DWG IPRODUCT.DWG2D
        {
            get
            {
                return ((IPRODUCT)_fnGetRealObject.Invoke()).DWG2D;
            }
        }

        IPRODUCT_DWG IPRODUCT.DWG3D
        {
            get
            {
                return ((IPRODUCT)_fnGetRealObject.Invoke()).DWG3D;
            }
        }

        // RFA & RVT graphic properties
        IPRODUCT_RFA IPRODUCT.RFA
        {
            get
            {
                return ((IPRODUCT)_fnGetRealObject.Invoke()).RFA;
            }
        }

        IPRODUCT_RVT IPRODUCT.RVT
        {
            get
            {
                return ((IPRODUCT)_fnGetRealObject.Invoke()).RVT;
            }
        }

        // SKP graphic properties
        IPRODUCT_SKP IPRODUCT.SKP2D
        {
            get
            {
                return ((IPRODUCT)_fnGetRealObject.Invoke()).SKP2D;
            }
        }

        IPRODUCT_SKP IPRODUCT.SKP3D
        {
            get
            {
                return ((IPRODUCT)_fnGetRealObject.Invoke()).SKP3D;
            }
        }

        // This exposes the textures applicable to this particular product.
        // NOT TO BE CONFUSED WITH THE TEXTURES OF THIS PRODUCT'S PARENT!
        // A parent product of this product may have a different set of textures, but the two are treated differently
        ReadOnlyCollection<ITEXTURE_LAYER> IPRODUCT.Layers
        {
            get
            {
                return ((IPRODUCT)_fnGetRealObject.Invoke()).Layers;
            }
        }

        // This items' LastModification time
        public DateTime LastModificationUTC
        {
            get
            {
                return _fnGetRealObject.Invoke().LastModificationUTC;
            }
        }

        // Dimension getters
        double IPRODUCT.Width
        {
            get
            {
                return _fnGetRealObject.Invoke().Width;
            }
        }
        double IPRODUCT.Height
        {
            get
            {
                return _fnGetRealObject.Invoke().Height;
            }
        }
        double IPRODUCT.Length
        {
            get
            {
                return _fnGetRealObject.Invoke().Length;
            }
        }

        // Category Type
        // NOT TO BE CONFUSED WITH THE CATEGORY TYPE OF THIS PRODUCT'S PARENT!
        // A parent product of this product may have a different category, but the two are treated differently
        Category IPRODUCT.CategoryType
        {
            get
            {
                return _fnGetRealObject.Invoke().CategoryType;
            }
        }

        int IPRODUCT.SearchWeight
        {
            get
            {
                return _fnGetRealObject.Invoke().SearchWeight;
            }
        }

        // This exposes the extendedproperties manager given to this particular product.
        // NOT TO BE CONFUSED WITH THE EXTENDED PROPERTIES OF THIS PRODUCT'S PARENT!
        // A parent product of this product may have a different set of extended properties, but the two are treated differently
        IPRODUCT_EXTENDED_PROPERTIES_MANAGER IPRODUCT.ExtendedProperties
        {
            get
            {
                return _fnGetRealObject.Invoke().ExtendedProperties;
            }
        }

        // Sockets manager
        // NOT TO BE CONFUSED WITH THE Sockets OF THIS PRODUCT'S PARENT!
        // A parent product of this product may have a different set of sockets, but the two are treated differently
        ReadOnlyCollection<ISOCKET> IPRODUCT.Sockets
        {
            get
            {
                return ((IPRODUCT)_fnGetRealObject.Invoke()).Sockets;
            }
        }

        #endregion

        #region IPRODUCT EDITABLE IMPLEMENTATION
        // This exposes the classifications given to this particular product.
        // NOT TO BE CONFUSED WITH THE CLASSIFICATIONS OF THIS PRODUCT'S PARENT!
        // A parent product of this product may have a different set of classifications, but the two are treated differently
        public IList<IEDITABLE_PRODUCT_CLASSIFICATION> Classifications
        {
            get
            {
                return _fnGetRealObject.Invoke().Classifications;
            }
        }

        // Option rule management for a specific product
        public IEDITABLE_OPTION_RULE Rule
        {
            get
            {
                return _fnGetRealObject.Invoke().Rule;
            }
            set
            {
                // The setter loads the full product first and then writes into it, so the change
                // is never lost on an unloaded stub.
                _fnGetRealObject.Invoke().Rule = value;
            }
        }

        // Description - subject to negation
        // NOT TO BE CONFUSED WITH THE DESCRIPTION OF THIS PRODUCT'S PARENT!
        // A parent product of this product may have a different description, but the two are treated differently
        public string Description
        {
            get
            {
                return _fnGetRealObject.Invoke().Description;
            }
            set
            {
                _fnGetRealObject.Invoke().Description = value;
            }
        }

        // Mirror Product
        // NOT TO BE CONFUSED WITH THE MIRROR PRODUCT OF THIS PRODUCT'S PARENT!
        // A parent product of this product may have a different mirror product, but the two are treated differently
        public IEDITABLE_PRODUCT MirrorProduct
        {
            get
            {
                return _fnGetRealObject.Invoke().MirrorProduct;
            }
            set
            {
                _fnGetRealObject.Invoke().MirrorProduct = value;
            }
        }

        // DWG graphic 
        public IEDITABLE_PRODUCT_DWG DWG2D
        {
            get
            {
                return _fnGetRealObject.Invoke().DWG2D;
            }
            set
            {
                _fnGetRealObject.Invoke().DWG2D = value;
            }
        }

        public IEDITABLE_PRODUCT_DWG DWG3D
        {
            get
            {
                return _fnGetRealObject.Invoke().DWG3D;
            }
            set
            {
                _fnGetRealObject.Invoke().DWG3D = value;
            }
        }

        // RFA graphic
        public IEDITABLE_PRODUCT_RFA RFA
        {
            get
            {
                return _fnGetRealObject.Invoke().RFA;
            }
            set
            {
                _fnGetRealObject.Invoke().RFA = value;
            }
        }

        public IEDITABLE_PRODUCT_RVT RVT
        {
            get
            {
                return _fnGetRealObject.Invoke().RVT;
            }
            set
            {
                _fnGetRealObject.Invoke().RVT = value;
            }
        }

        // SKP graphic
        public IEDITABLE_PRODUCT_SKP SKP2D
        {
            get
            {
                return _fnGetRealObject.Invoke().SKP2D;
            }
            set
            {
                _fnGetRealObject.Invoke().SKP2D = value;
            }
        }

        public IEDITABLE_PRODUCT_SKP SKP3D
        {
            get
            {
                return _fnGetRealObject.Invoke().SKP3D;
            }
            set
            {
                _fnGetRealObject.Invoke().SKP3D = value;
            }
        }

        // This exposes the textures applicable to this particular product.
        // NOT TO BE CONFUSED WITH THE TEXTURES OF THIS PRODUCT'S PARENT!
        // A parent product of this product may have a different set of textures, but the two are treated differently
        public IList<IEDITABLE_TEXTURE_LAYER> Layers
        {
            get
            {
                return _fnGetRealObject.Invoke().Layers;
            }
        }

        // Dimension
        // NOT TO BE CONFUSED WITH THE DIMENSIONS OF THIS PRODUCT'S PARENT!
        // A parent product of this product may have a different set of dimensions, but the two are treated differently
        public double Width
        {
            get
            {
                return _fnGetRealObject.Invoke().Width;
            }
            set
            {
                _fnGetRealObject.Invoke().Width = value;
            }
        }

        public double Height
        {
            get
            {
                return _fnGetRealObject.Invoke().Height;
            }
            set
            {
                _fnGetRealObject.Invoke().Height = value;
            }
        }

        public double DefaultHeight
        {
            get
            {
                return _fnGetRealObject.Invoke().DefaultHeight;
            }
            set
            {
                _fnGetRealObject.Invoke().DefaultHeight = value;
            }
        }

        public double Length
        {
            get
            {
                return _fnGetRealObject.Invoke().Length;
            }
            set
            {
                _fnGetRealObject.Invoke().Length = value;
            }
        }

        // Category Type
        // NOT TO BE CONFUSED WITH THE CATEGORY TYPE OF THIS PRODUCT'S PARENT!
        // A parent product of this product may have a different category, but the two are treated differently
        public Category CategoryType
        {
            get
            {
                return _fnGetRealObject.Invoke().CategoryType;
            }
            set
            {
                _fnGetRealObject.Invoke().CategoryType = value;
            }
        }

        // This exposes the extendedproperties manager given to this particular product.
        // NOT TO BE CONFUSED WITH THE EXTENDED PROPERTIES OF THIS PRODUCT'S PARENT!
        // A parent product of this product may have a different set of extended properties, but the two are treated differently
        public IEDITABLE_PRODUCT_EXTENDED_PROPERTIES_MANAGER ExtendedProperties
        {
            get
            {
                return _fnGetRealObject.Invoke().ExtendedProperties;
            }
            set
            {
                _fnGetRealObject.Invoke().ExtendedProperties = value;
            }
        }

        // Needs to be called and updated whenever a change to the product occurs or the database will not be notified/updated with that change.
        public void UpdateLastModificationUTC()
        {
            // This loads the product if needed and stamps the loaded object. The hollow wrapper
            // keeps no timestamp of its own.
            _fnGetRealObject.Invoke().UpdateLastModificationUTC();
        }

        // Sockets manager
        // NOT TO BE CONFUSED WITH THE Sockets OF THIS PRODUCT'S PARENT!
        // A parent product of this product may have a different set of sockets, but the two are treated differently
        public IList<IEDITABLE_SOCKET> Sockets
        {
            get
            {
                return _fnGetRealObject.Invoke().Sockets;
            }
        }

        // Temporary fields - will be removed once these items are permanently determined
        // Retrieval of the images list for a particular product
        public IList<string> Images
        {
            get
            {
                return _fnGetRealObject.Invoke().Images;
            }
        }
        // Temporary fields - will be removed once these items are permanently determined

        public int SearchWeight
        {
            get
            {
                return _fnGetRealObject.Invoke().SearchWeight;
            }
            set
            {
                _fnGetRealObject.Invoke().SearchWeight = value;
            }
        }
        #endregion

        #region ILibraryItem

        public string Identifier
        {
            // This reads the locally held part number, so it needs no load.
            get { return PartNumber; }
        }
        public string EntityType
        {
            get { return ProductServices.CONST_S_LIBRARY_ITEM_TYPE; }
        }
        #endregion
        /// <summary>
        /// This has the same part-number rule as XmlProduct.Equals and never loads the real object.
        /// </summary>
        public override bool Equals(object objCompared)
        {
            //Product A with PartNumber B equals product C, only if the partnumber of A is the same as B
            try
            {
                if (objCompared == null || !(objCompared is IPRODUCT))
                {
                    return false;
                }
                return ((IPRODUCT)objCompared).PartNumber.Equals(this.PartNumber, StringComparison.InvariantCultureIgnoreCase);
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
            // This hashes the part number without regard to case, so it follows the part-number
            // equality.
            return _sPartNumber == null ? 0 : StringComparer.InvariantCultureIgnoreCase.GetHashCode(_sPartNumber);
        }

        // First access: realize the real object via callback, then switch to the direct accessor
        private IEDITABLE_PRODUCT NotInitializedGet()
        {
            // The handler's result is stored as returned. If it is null, every later access
            // returns null, and the handler is not called again.
            _objRealObject = _evGetProduct.Invoke(_sPartNumber, _objLibrary);
            // The switch happens only after the handler returns. If the handler throws, the
            // delegate stays unchanged and the next access tries the load again.
            _fnGetRealObject = InitializedGet;
            return _objRealObject;
        }

        private IEDITABLE_PRODUCT InitializedGet()
        {
            return _objRealObject;
        }
    }
}
