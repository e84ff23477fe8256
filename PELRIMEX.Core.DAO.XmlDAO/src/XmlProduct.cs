using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Services;

namespace PELRIMEX.Core.DAO.XmlDAO
{
    /// <summary>
    /// <para>Temporary subtitute of XMLProduct pending the completion of the hollow product. Proper encapsulation must be 
    /// determined first.</para>
    /// </summary>
    internal class XmlProduct : IEDITABLE_PRODUCT
    {
        /// <summary>
        /// Sentinel for a product that has never been modified. It is fixed as UTC so comparisons
        /// with UpdateLastModificationUTC values need no kind conversion.
        /// </summary>
        public static readonly DateTime CONST_DT_DEFAULT_DATE = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private ILIBRARY _objLibrary;

        /// <summary>
        /// Each editable list is paired with a read-only view over the same backing list. An edit
        /// through Classifications, Layers or Sockets therefore shows up at once in the matching
        /// IPRODUCT view.
        /// </summary>
        private GenericDualList<IEDITABLE_PRODUCT_CLASSIFICATION, IPRODUCT_CLASSIFICATION> _lstClassifications;
        private ReadOnlyCollection<IPRODUCT_CLASSIFICATION> _lstReadOnlyClassifications;
        private IEDITABLE_OPTION_RULE _objRule;
        private string _sPartNumber;
        private string _sDescription;
        private IEDITABLE_PRODUCT _objMirrorProduct;
        private IEDITABLE_PRODUCT_DWG _objDWGGraphic2D;
        private IEDITABLE_PRODUCT_DWG _objDWGGraphic3D;
        private IEDITABLE_PRODUCT_RFA _objRFAGraphic;
        private IEDITABLE_PRODUCT_RVT _objRVTGraphic;
        private IEDITABLE_PRODUCT_SKP _objSKPGraphic2D;
        private IEDITABLE_PRODUCT_SKP _objSKPGraphic3D;

        private GenericDualList<IEDITABLE_TEXTURE_LAYER, ITEXTURE_LAYER> _lstLayers;
        private ReadOnlyCollection<ITEXTURE_LAYER> _lstReadOnlyLayers;

        private double _dWidth;
        private double _dHeight;
        private double _dLength;
        private double _dDefaultHeight;

        private Category _objCategoryType;

        private IEDITABLE_PRODUCT_EXTENDED_PROPERTIES_MANAGER _objExtendedProperties;

        private GenericDualList<IEDITABLE_SOCKET, ISOCKET> _lstSockets;
        private ReadOnlyCollection<ISOCKET> _lstReadOnlySockets;

        // Temporary
        private List<string> _lstImages;
        // Temporary end

        // calculated field
        private int _iSearchWeight;

        /// <summary>
        /// Every collection starts empty rather than null, so callers can add or enumerate without
        /// checks. Width, height, length and search weight start at 0, the category starts at
        /// Category.Default, and the modification time starts at the 1900 sentinel. The part number
        /// and library are stored as given, even when null.
        /// </summary>
        public XmlProduct(string sPartNumber, ILIBRARY objLibrary)
        {
            _sPartNumber = sPartNumber;
            _objLibrary = objLibrary;
            // The plain list is built first because both the GenericDualList and AsReadOnly must
            // wrap this same instance. Creating a second list here would split the editable and
            // read-only views.
            List<ITEXTURE_LAYER> lstItemsTextures = new List<ITEXTURE_LAYER>();
            _lstLayers = new GenericDualList<IEDITABLE_TEXTURE_LAYER, ITEXTURE_LAYER>(lstItemsTextures);
            _lstReadOnlyLayers = lstItemsTextures.AsReadOnly();

            List<IPRODUCT_CLASSIFICATION> lstItemClassifications = new List<IPRODUCT_CLASSIFICATION>();
            _lstClassifications = new GenericDualList<IEDITABLE_PRODUCT_CLASSIFICATION, IPRODUCT_CLASSIFICATION>(lstItemClassifications);
            _lstReadOnlyClassifications = lstItemClassifications.AsReadOnly();
            // A freshly built product reports the 1900 sentinel until UpdateLastModificationUTC is
            // called.
            LastModificationUTC = CONST_DT_DEFAULT_DATE;

            _dWidth = 0.0;
            _dHeight = 0.0;
            _dLength = 0.0;

            _objCategoryType = Category.Default;

            // The extended properties manager is given this product at construction. Replacing it
            // later through the setter does not rebind the new manager to this product.
            _objExtendedProperties = new XmlProductExtendedPropertiesManager(this);

            List<ISOCKET> lstSockets = new List<ISOCKET>();
            _lstSockets = new GenericDualList<IEDITABLE_SOCKET, ISOCKET>(lstSockets);
            _lstReadOnlySockets = lstSockets.AsReadOnly();

            _lstImages = new List<string>();
            _iSearchWeight = 0;
        }

        // This exposes the Library that the product was created from
        public ILIBRARY Library
        {
            get
            {
                return _objLibrary;
            }
        }

        // This exposes the classifications given to this particular product.
        // NOT TO BE CONFUSED WITH THE CLASSIFICATIONS OF THIS PRODUCT'S PARENT!
        // A parent product of this product may have a different set of classifications, but the two are treated differently
        public IList<IEDITABLE_PRODUCT_CLASSIFICATION> Classifications
        {
            get
            {
                return _lstClassifications;
            }
        }

        // This exposes the extendedproperties manager given to this particular product.
        // NOT TO BE CONFUSED WITH THE EXTENDED PROPERTIES OF THIS PRODUCT'S PARENT!
        // A parent product of this product may have a different set of extended properties, but the two are treated differently
        public IEDITABLE_PRODUCT_EXTENDED_PROPERTIES_MANAGER ExtendedProperties
        {
            get
            {
                return _objExtendedProperties;
            }
            set
            {
                // The value is stored as given, so null is accepted, and both the public and the
                // IEDITABLE_PRODUCT accessors then return it.
                _objExtendedProperties = value;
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
                // Equals, Identifier and GetHashCode read this field, so changing it also changes
                // equality and the identifier.
                _sPartNumber = value;
            }
        }

        // Option rule management for a specific product
        public IEDITABLE_OPTION_RULE Rule
        {
            get
            {
                return _objRule;
            }
            set
            {
                _objRule = value;
            }
        }

        // Description - subject to negation
        // NOT TO BE CONFUSED WITH THE DESCRIPTION OF THIS PRODUCT'S PARENT!
        // A parent product of this product may have a different description, but the two are treated differently
        public string Description
        {
            get
            {
                return _sDescription;
            }
            set
            {
                _sDescription = value;
            }
        }

        // Mirror Product
        // NOT TO BE CONFUSED WITH THE MIRROR PRODUCT OF THIS PRODUCT'S PARENT!
        // A parent product of this product may have a different mirror product, but the two are treated differently
        public IEDITABLE_PRODUCT MirrorProduct
        {
            get
            {
                return _objMirrorProduct;
            }
            set
            {
                _objMirrorProduct = value;
            }
        }

        // DWG graphic 
        public IEDITABLE_PRODUCT_DWG DWG2D
        {
            get
            {
                return _objDWGGraphic2D;
            }
            set
            {
                _objDWGGraphic2D = value;
            }
        }

        public IEDITABLE_PRODUCT_DWG DWG3D
        {
            get
            {
                return _objDWGGraphic3D;
            }
            set
            {
                _objDWGGraphic3D = value;
            }
        }

        // RFA graphic
        public IEDITABLE_PRODUCT_RFA RFA
        {
            get
            {
                return _objRFAGraphic;
            }
            set
            {
                _objRFAGraphic = value;
            }
        }

        public IEDITABLE_PRODUCT_RVT RVT
        {
            get
            {
                return _objRVTGraphic;
            }
            set
            {
                _objRVTGraphic = value;
            }
        }

        // SKP graphic
        public IEDITABLE_PRODUCT_SKP SKP2D
        {
            get
            {
                return _objSKPGraphic2D;
            }
            set
            {
                _objSKPGraphic2D = value;
            }
        }

        public IEDITABLE_PRODUCT_SKP SKP3D
        {
            get
            {
                return _objSKPGraphic3D;
            }
            set
            {
                _objSKPGraphic3D = value;
            }
        }


        // This exposes the textures applicable to this particular product.
        // NOT TO BE CONFUSED WITH THE TEXTURES OF THIS PRODUCT'S PARENT!
        // A parent product of this product may have a different set of textures, but the two are treated differently
        public IList<IEDITABLE_TEXTURE_LAYER> Layers
        {
            get
            {
                return _lstLayers;
            }
        }


        // Dimension
        // NOT TO BE CONFUSED WITH THE DIMENSIONS OF THIS PRODUCT'S PARENT!
        // A parent product of this product may have a different set of dimensions, but the two are treated differently
        public double Width
        {
            get
            {
                return _dWidth;
            }
            set
            {
                _dWidth = value;
            }
        }

        public double Height
        {
            get
            {
                return _dHeight;
            }
            set
            {
                _dHeight = value;
            }
        }

        public double Length
        {
            get
            {
                return _dLength;
            }
            set
            {
                _dLength = value;
            }
        }
        public double DefaultHeight 
        { 
            get 
            {
                return _dDefaultHeight;
            }
            set
            {
                _dDefaultHeight = value;
            }
        }

        // Category Type
        // NOT TO BE CONFUSED WITH THE CATEGORY TYPE OF THIS PRODUCT'S PARENT!
        // A parent product of this product may have a different category, but the two are treated differently
        public Category CategoryType
        {
            get
            {
                return _objCategoryType;
            }
            set
            {
                _objCategoryType = value;
            }
        }

        // This items' LastModification time
        public DateTime LastModificationUTC { get; set; }
        // Needs to be called and updated whenever a change to the product occurs or the database will not be notified/updated with that change.
        public void UpdateLastModificationUTC()
        {
            // This is the same instant as DateTime.UtcNow. The result has Kind Utc, which matches
            // CONST_DT_DEFAULT_DATE.
            LastModificationUTC = DateTime.Now.ToUniversalTime();
        }

        // Sockets manager
        // NOT TO BE CONFUSED WITH THE Sockets OF THIS PRODUCT'S PARENT!
        // A parent product of this product may have a different set of sockets, but the two are treated differently
        public IList<IEDITABLE_SOCKET> Sockets
        {
            get
            {
                return _lstSockets;
            }
        }

        // Temporary fields - will be removed once these items are permanently determined
        // Retrieval of the images list for a particular product
        public IList<string> Images
        {
            get
            {
                return _lstImages;
            }
        }
        // Temporary fields - will be removed once these items are permanently determined

        public int SearchWeight
        {
            get
            {
                return _iSearchWeight;
            }
            set
            {
                _iSearchWeight = value;
            }
        }

        // Read-only versions
        ReadOnlyCollection<IPRODUCT_CLASSIFICATION> IPRODUCT.Classifications
        {
            get
            {
                return _lstReadOnlyClassifications;
            }
        }

        // Option rule management for a specific product
        IOPTION_RULE IPRODUCT.Rule
        {
            // This returns the same field as the editable Rule, seen through the read-only
            // interface, so the editable and read-only views always agree.
            get
            {
                return _objRule;
            }
        }

        // Mirror Product
        // NOT TO BE CONFUSED WITH THE MIRROR PRODUCT OF THIS PRODUCT'S PARENT!
        // A parent product of this product may have a different mirror product, but the two are treated differently
        IPRODUCT IPRODUCT.MirrorProduct
        {
            get
            {
                return _objMirrorProduct;
            }
        }

        // DWG graphic property
        IPRODUCT_DWG IPRODUCT.DWG2D
        {
            get
            {
                return _objDWGGraphic2D;
            }
        }

        IPRODUCT_DWG IPRODUCT.DWG3D
        {
            get
            {
                return _objDWGGraphic3D;
            }
        }

        // RFA & RVT graphic properties
        IPRODUCT_RFA IPRODUCT.RFA
        {
            get
            {
                return _objRFAGraphic;
            }
        }

        IPRODUCT_RVT IPRODUCT.RVT
        {
            get
            {
                return _objRVTGraphic;
            }
        }

        // SKP graphic properties
        IPRODUCT_SKP IPRODUCT.SKP2D
        {
            get
            {
                return _objSKPGraphic2D;
            }
        }

        IPRODUCT_SKP IPRODUCT.SKP3D
        {
            get
            {
                return _objSKPGraphic3D;
            }
        }

        // This exposes the textures applicable to this particular product.
        // NOT TO BE CONFUSED WITH THE TEXTURES OF THIS PRODUCT'S PARENT!
        // A parent product of this product may have a different set of textures, but the two are treated differently
        ReadOnlyCollection<ITEXTURE_LAYER> IPRODUCT.Layers
        {
            get
            {
                return _lstReadOnlyLayers;
            }
        }

        // Dimension getters
        double IPRODUCT.Width
        {
            get
            {
                return _dWidth;
            }
        }
        double IPRODUCT.Height
        {
            get
            {
                return _dHeight;
            }
        }
        double IPRODUCT.Length
        {
            get
            {
                return _dLength;
            }
        }

        // Category Type
        // NOT TO BE CONFUSED WITH THE CATEGORY TYPE OF THIS PRODUCT'S PARENT!
        // A parent product of this product may have a different category, but the two are treated differently
        Category IPRODUCT.CategoryType
        {
            get
            {
                return _objCategoryType;
            }
        }

        IPRODUCT_EXTENDED_PROPERTIES_MANAGER IPRODUCT.ExtendedProperties
        {
            get
            {
                return _objExtendedProperties;
            }
        }

        /// <summary>
        /// This explicit implementation shares its field with the public ExtendedProperties
        /// property, so setting either one replaces the other.
        /// </summary>
        IEDITABLE_PRODUCT_EXTENDED_PROPERTIES_MANAGER IEDITABLE_PRODUCT.ExtendedProperties
        {
            get
            {
                return _objExtendedProperties;
            }
            set
            {
                _objExtendedProperties = value;
            }
        }

        // Sockets manager
        // NOT TO BE CONFUSED WITH THE Sockets OF THIS PRODUCT'S PARENT!
        // A parent product of this product may have a different set of sockets, but the two are treated differently
        ReadOnlyCollection<ISOCKET> IPRODUCT.Sockets
        {
            get
            {
                return _lstReadOnlySockets;
            }
        }

        // Also returns a read-only version of the search weight
        int IPRODUCT.SearchWeight
        {
            get
            {
                return _iSearchWeight;
            }
        }
        #region  ILibraryItem
        //These two properties come from IIDSEntity.
        //Implements IIDSEntity and ILIBRARY_ITEM. This two interfaces will be removed later on, when DAOs will be complete.
        public string Identifier
        {
            // The identifier is the part number itself, so it follows any change to PartNumber.
            get { return PartNumber; }
        }
        public string EntityType
        {
            get { return ProductServices.CONST_S_LIBRARY_ITEM_TYPE; }
        }
        #endregion
        /// <summary>
        /// Two products are equal when their part numbers match, ignoring case with the invariant
        /// culture. For example, "AB-1" equals "ab-1". The comparison works across types, so a
        /// hollow and a full product with the same part number compare equal.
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
                // If the other product's part number is null, the call throws
                // NullReferenceException, which is caught below and turned into false. A null part
                // number on this side is passed as the argument and simply compares unequal.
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
            // The hash follows the part-number equality above, ignoring case with the invariant
            // culture.
            return _sPartNumber == null ? 0 : StringComparer.InvariantCultureIgnoreCase.GetHashCode(_sPartNumber);
        }
    }
}
