using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Requirements;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PELRIMEX.Controller.Core.Entities
{
    /// <summary>
    /// PELRIMEX implementation of the PELRIMEX.Core.Entities.IEDITABLE_PRODUCT interface.
    /// </summary>
    [Serializable()]
    public class PELRIMEX_PRODUCT : IEDITABLE_PRODUCT, IPRODUCT, ILIBRARY_ITEM, R_RALMETEC2013_0002, R_RALMETEC2013_0003, R_RALMETEC2013_0004, R_RALMETEC2013_0005, R_RALMETEC2013_0010, R_RALMETEC2013_0011, R_RALMETEC2013_0015, R_RALMETEC2013_0016, R_RALMETEC2013_0029, R_RALMETEC2013_0030, IIDSEntity, R_RALMETEC2013_0027, R_RALMETEC2013_0028
    {
        #region Private members

        /// <summary>
        /// The library the product belongs to.
        /// </summary>
        private ILIBRARY _objLibrary = null;
        
        /// <summary>
        /// The rule associated to the product.
        /// </summary>
        private IEDITABLE_OPTION_RULE _objRule = null;

        /// <summary>
        /// The product's part number.
        /// </summary>
        private string _sPartNumber = null;

        /// <summary>
        /// The product's description.
        /// </summary>
        private string _sDescription = null;

        /// <summary>
        /// The mirror product of the current instance.
        /// </summary>
        private IEDITABLE_PRODUCT _objMirrorProduct = null;        
        
        /// <summary>
        /// The product's 2D DWG graphic.
        /// </summary>
        private IEDITABLE_PRODUCT_DWG _objDWGGraphic2D = null;

        /// <summary>
        /// The product's 3D DWG graphic.
        /// </summary>
        private IEDITABLE_PRODUCT_DWG _objDWGGraphic3D = null;

        /// <summary>
        /// The product's RFA graphic.
        /// </summary>
        private IEDITABLE_PRODUCT_RFA _objRFAGraphic = null;

        /// <summary>
        /// The product's RVT graphic.
        /// </summary>
        private IEDITABLE_PRODUCT_RVT _objRVTGraphic = null;

        /// <summary>
        /// The product's SKP 2D graphic.
        /// </summary>
        private IEDITABLE_PRODUCT_SKP _objSKPGraphic2D = null;

        /// <summary>
        /// The product's SKP 3D graphic.
        /// </summary>
        private IEDITABLE_PRODUCT_SKP _objSKPGraphic3D = null;

        /// <summary>
        /// The product's classifications.
        /// </summary>
        private GenericDualList<IEDITABLE_PRODUCT_CLASSIFICATION, IPRODUCT_CLASSIFICATION> _lstClassifications = null;

        /// <summary>
        /// The read-only collection of classifications associated to the product.
        /// </summary>
        private ReadOnlyCollection<IPRODUCT_CLASSIFICATION> _lstReadOnlyClassifications = null;

        /// <summary>
        /// The product's texture layers.
        /// </summary>
        private GenericDualList<IEDITABLE_TEXTURE_LAYER, ITEXTURE_LAYER> _lstLayers = null;

        /// <summary>
        /// The read-only collection of texture layers associated to the product.
        /// </summary>
        private ReadOnlyCollection<ITEXTURE_LAYER> _lstReadOnlyLayers = null;

        /// <summary>
        /// The product's width.
        /// </summary>
        private double _dWidth = 0.0;

        /// <summary>
        /// The product's height.
        /// </summary>
        private double _dHeight = 0.0;

        /// <summary>
        /// The product's length.
        /// </summary>
        private double _dLength = 0.0;

        /// <summary>
        /// The product's default height.
        /// </summary>
        private double _dDefaultHeight = 0.0;

        /// <summary>
        /// The product's Category type.
        /// </summary>
        private Category _objCategoryType = Category.Default;

        /// <summary>
        /// The product's extended properties.
        /// 
        /// This is the place where all the product's custom properties are stored.
        /// </summary>
        private IEDITABLE_PRODUCT_EXTENDED_PROPERTIES_MANAGER _objExtendedProperties = null;

        /// <summary>
        /// The product's sockets.
        /// </summary>
        private GenericDualList<IEDITABLE_SOCKET, ISOCKET> _lstSockets = null;

        /// <summary>
        /// The read-only collection of sockets associated to the product.
        /// </summary>
        private ReadOnlyCollection<ISOCKET> _lstReadOnlySockets = null;

        /// <summary>
        /// The list of images associated with this product
        /// </summary>
        private List<String> _lstImages = null;

        /// <summary>
        /// The product's last date of modification.
        /// </summary>
        [NonSerialized]
        private DateTime _dtLastModificationUTC = CONST_DT_DEFAULT_DATE;

        /// <summary>
        /// Raw weight used when ranking search results. Any int is accepted, and a new product
        /// starts at 0.
        /// </summary>
        private int _iSearchWeight = 0;

        #endregion

        #region Constants

        /// <summary>
        /// The default date to use instead of null.
        /// </summary>
        public static readonly DateTime CONST_DT_DEFAULT_DATE = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor with mandatory Part number and Library
        /// </summary>
        /// <param name="sPartNumber">The Product Part Number</param>
        public PELRIMEX_PRODUCT(string sPartNumber, ILIBRARY objLibrary)
        {
            //Initialization
            _sPartNumber = FormatPartNumber(sPartNumber);
            _objLibrary = objLibrary;
            // Each GenericDualList and its ReadOnlyCollection wrap the same backing List, so a
            // layer added through Layers shows at once through IPRODUCT.Layers. Rebuilding only
            // one of the pair would split the editable and read-only views.
            List<ITEXTURE_LAYER> lstLayers = new List<ITEXTURE_LAYER>();
            _lstLayers = new GenericDualList<IEDITABLE_TEXTURE_LAYER, ITEXTURE_LAYER>(lstLayers);
            _lstReadOnlyLayers = new ReadOnlyCollection<ITEXTURE_LAYER>(lstLayers);
            // The same shared-list pairing as for layers, so editable and read-only
            // classifications stay in step.
            List<IPRODUCT_CLASSIFICATION> lstClassifications = new List<IPRODUCT_CLASSIFICATION>();
            _lstClassifications = new GenericDualList<IEDITABLE_PRODUCT_CLASSIFICATION, IPRODUCT_CLASSIFICATION>(lstClassifications);
            _lstReadOnlyClassifications = new ReadOnlyCollection<IPRODUCT_CLASSIFICATION>(lstClassifications);
            // Stands in for "never modified" instead of null. The field is NonSerialized, so after
            // deserialization it holds DateTime's default, not this date.
            _dtLastModificationUTC = CONST_DT_DEFAULT_DATE;
            _dWidth = 0.0;
            _dHeight = 0.0;
            _dLength = 0.0;
            _objCategoryType = Category.Default;
            // The manager keeps this product so it can look up Library and CategoryType when
            // values are added. Library must be set before any extended value is created.
            _objExtendedProperties = new PELRIMEX_PRODUCT_EXTENDED_PROPERTIES_MANAGER(this);
            // The same shared-list pairing for sockets, so editable and read-only sockets stay in
            // step.
            List<ISOCKET> lstSockets = new List<ISOCKET>();
            _lstSockets = new GenericDualList<IEDITABLE_SOCKET, ISOCKET>(lstSockets);
            _lstReadOnlySockets = new ReadOnlyCollection<ISOCKET>(lstSockets);
            _lstImages = new List<String>();
            _iSearchWeight = 0;
        }

        /// <summary>
        /// Helper function that sanitizes a given part number by replacing all invalid characters with underscores
        /// </summary>
        /// <param name="sValue">Part number to serialize</param>
        /// <returns>Serialized part number</returns>
        public static string FormatPartNumber(string sValue)
        {
            // A null part number throws NullReferenceException here, so the constructor requires a
            // non-null value. Each listed character becomes one underscore, e.g. "A/B:C" gives
            // "A_B_C", so different inputs can map to the same part number.
            string sTest = sValue;
            sTest = sTest.Replace("\\", "_");
            sTest = sTest.Replace("<", "_");
            sTest = sTest.Replace(">", "_");
            sTest = sTest.Replace("/", "_");
            sTest = sTest.Replace("?", "_");
            sTest = sTest.Replace("\"", "_");
            sTest = sTest.Replace(":", "_");
            sTest = sTest.Replace(";", "_");
            sTest = sTest.Replace("*", "_");
            sTest = sTest.Replace("|", "_");
            sTest = sTest.Replace(",", "_");
            sTest = sTest.Replace("=", "_");
            sTest = sTest.Replace("`", "_");

            return sTest;
        }

        #endregion

        #region IEDITABLE_PRODUCT Properties

        /// <summary>
        /// See PELRIMEX.Core.Entities.ILIBRARY_ITEM.Library
        /// </summary>
        public ILIBRARY Library
        {
            get { return _objLibrary; }
        }

        /// <summary>
        /// See PELRIMEX.Core.Entities.IEDITABLE_PRODUCT.Classifications
        /// </summary>
        public IList<IEDITABLE_PRODUCT_CLASSIFICATION> Classifications
        {
            get { return _lstClassifications; }
        }

        /// <summary>
        /// See PELRIMEX.Core.Entities.IEDITABLE_PRODUCT.PartNumber
        /// </summary>
        public string PartNumber
        {
            get
            {
                return _sPartNumber;
            }
            set
            {
                // The setter stores the value as given and does not run FormatPartNumber, unlike
                // the constructor.
                _sPartNumber = value;
            }
        }

        /// <summary>
        /// See PELRIMEX.Core.Entities.IEDITABLE_PRODUCT.Rule
        /// </summary>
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

        /// <summary>
        /// See PELRIMEX.Core.Entities.IEDITABLE_PRODUCT.Description
        /// </summary>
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

        /// <summary>
        /// See PELRIMEX.Core.Entities.IEDITABLE_PRODUCT.MirrorProduct
        /// </summary>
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

        /// <summary>
        /// See PELRIMEX.Core.Entities.IEDITABLE_PRODUCT.DWG2D
        /// </summary>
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

        /// <summary>
        /// See PELRIMEX.Core.Entities.IEDITABLE_PRODUCT.DWG3D
        /// </summary>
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

        /// <summary>
        /// See PELRIMEX.Core.Entities.IEDITABLE_PRODUCT.RFA
        /// </summary>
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

        /// <summary>
        /// See PELRIMEX.Core.Entities.IEDITABLE_PRODUCT.RVT
        /// </summary>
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

        /// <summary>
        /// See PELRIMEX.Core.Entities.IEDITABLE_PRODUCT.SKP2D
        /// </summary>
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

        /// <summary>
        /// See PELRIMEX.Core.Entities.IEDITABLE_PRODUCT.SKP3D
        /// </summary>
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

        /// <summary>
        /// See PELRIMEX.Core.Entities.IEDITABLE_PRODUCT.Layers
        /// </summary>
        public IList<IEDITABLE_TEXTURE_LAYER> Layers
        {
            get
            {
                return _lstLayers;
            }
        }

        /// <summary>
        /// See PELRIMEX.Core.Entities.IEDITABLE_PRODUCT.Width
        /// </summary>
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

        /// <summary>
        /// See PELRIMEX.Core.Entities.IEDITABLE_PRODUCT.Height
        /// </summary>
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

        /// <summary>
        /// See PELRIMEX.Core.Entities.IEDITABLE_PRODUCT.DefaultHeight
        /// </summary>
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

        /// <summary>
        /// See PELRIMEX.Core.Entities.IEDITABLE_PRODUCT.Length
        /// </summary>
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

        /// <summary>
        /// See PELRIMEX.Core.Entities.IEDITABLE_PRODUCT.CategoryType
        /// </summary>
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

        /// <summary>
        /// See PELRIMEX.Core.Entities.IEDITABLE_PRODUCT.UpdateLastModificationUTC
        /// </summary>
        public void UpdateLastModificationUTC()
        {
            // Takes local time and converts it, which gives the same instant as UtcNow.
            _dtLastModificationUTC = DateTime.Now.ToUniversalTime();
        }

        /// <summary>
        /// See PELRIMEX.Core.Entities.IEDITABLE_PRODUCT.Sockets
        /// </summary>
        public IList<IEDITABLE_SOCKET> Sockets
        {
            get
            {
                return _lstSockets;
            }
        }

        /// <summary>
        /// See PELRIMEX.Core.Entities.IEDITABLE_PRODUCT.Images
        /// </summary>
        public IList<string> Images
        {
            get
            {
                return _lstImages;
            }
        }

        /// <summary>
        /// See PELRIMEX.Core.Entities.IPRODUCT.SearchWeight
        /// </summary>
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
        #endregion

        #region IPRODUCT properties

        /// <summary>
        /// See PELRIMEX.Core.Entities.IPRODUCT.Classifications
        /// </summary>
        ReadOnlyCollection<IPRODUCT_CLASSIFICATION> IPRODUCT.Classifications
        {
            // The read-only view over the same list as Classifications, so it always reflects
            // edits made through that property.
            get { return _lstReadOnlyClassifications; }
        }

        /// <summary>
        /// See PELRIMEX.Core.Entities.IPRODUCT.Rule
        /// </summary>
        IOPTION_RULE IPRODUCT.Rule
        {
            get
            {
                return _objRule;
            }
        }

        /// <summary>
        /// See PELRIMEX.Core.Entities.IPRODUCT.MirrorProduct
        /// </summary>
        IPRODUCT IPRODUCT.MirrorProduct
        {
            get
            {
                return _objMirrorProduct;
            }
        }

        /// <summary>
        /// See PELRIMEX.Core.Entities.IPRODUCT.DWG2D
        /// </summary>
        IPRODUCT_DWG IPRODUCT.DWG2D
        {
            get
            {
                return _objDWGGraphic2D;
            }
        }

        /// <summary>
        /// See PELRIMEX.Core.Entities.IPRODUCT.DWG3D
        /// </summary>
        IPRODUCT_DWG IPRODUCT.DWG3D
        {
            get
            {
                return _objDWGGraphic3D;
            }
        }

        /// <summary>
        /// See PELRIMEX.Core.Entities.IPRODUCT.RFA
        /// </summary>
        IPRODUCT_RFA IPRODUCT.RFA
        {
            get
            {
                return _objRFAGraphic;
            }
        }

        /// <summary>
        /// See PELRIMEX.Core.Entities.IPRODUCT.RVT
        /// </summary>
        IPRODUCT_RVT IPRODUCT.RVT
        {
            get
            {
                return _objRVTGraphic;
            }
        }

        /// <summary>
        /// See PELRIMEX.Core.Entities.IPRODUCT.SKP2D
        /// </summary>
        IPRODUCT_SKP IPRODUCT.SKP2D
        {
            get
            {
                return _objSKPGraphic2D;
            }
        }

        /// <summary>
        /// See PELRIMEX.Core.Entities.IPRODUCT.SKP3D
        /// </summary>
        IPRODUCT_SKP IPRODUCT.SKP3D
        {
            get
            {
                return _objSKPGraphic3D;
            }
        }

        /// <summary>
        /// See PELRIMEX.Core.Entities.IPRODUCT.Layers
        /// </summary>
        ReadOnlyCollection<ITEXTURE_LAYER> IPRODUCT.Layers
        {
            get
            {
                return _lstReadOnlyLayers;
            }
        }

        /// <summary>
        /// See PELRIMEX.Core.Entities.IPRODUCT.LastModificationUTC
        /// </summary>
        public DateTime LastModificationUTC
        {
            get
            {
                return _dtLastModificationUTC;
            }
            set
            {
                // Converts to UTC before storing. A value with Kind Unspecified is treated as
                // local time by ToUniversalTime and shifted.
                _dtLastModificationUTC = value.ToUniversalTime();
            }
        }

        /// <summary>
        /// See PELRIMEX.Core.Entities.IPRODUCT.Width
        /// </summary>
        double IPRODUCT.Width
        {
            get
            {
                return _dWidth;
            }
        }

        /// <summary>
        /// See PELRIMEX.Core.Entities.IPRODUCT.Height
        /// </summary>
        double IPRODUCT.Height
        {
            get
            {
                return _dHeight;
            }
        }

        /// <summary>
        /// See PELRIMEX.Core.Entities.IPRODUCT.DefaultHeight
        /// </summary>
        double IPRODUCT.DefaultHeight
        {
            get
            {
                return _dDefaultHeight;
            }
        }

        /// <summary>
        /// See PELRIMEX.Core.Entities.IPRODUCT.Length
        /// </summary>
        double IPRODUCT.Length
        {
            get
            {
                return _dLength;
            }
        }

        /// <summary>
        /// See PELRIMEX.Core.Entities.IPRODUCT.CategoryType
        /// </summary>
        Category IPRODUCT.CategoryType
        {
            get
            {
                return _objCategoryType;
            }
        }

        /// <summary>
        /// See PELRIMEX.Core.Entities.IPRODUCT.SearchWeight
        /// </summary>
        int IPRODUCT.SearchWeight
        {
            get
            {
                return _iSearchWeight;
            }
        }

        /// <summary>
        /// See PELRIMEX.Core.Entities.IPRODUCT.ExtendedProperties
        /// </summary>
        IPRODUCT_EXTENDED_PROPERTIES_MANAGER IPRODUCT.ExtendedProperties
        {
            get
            {
                return _objExtendedProperties;
            }
        }

        /// <summary>
        /// See PELRIMEX.Core.Entities.IEDITABLE_PRODUCT.ExtendedProperties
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
        
        /// <summary>
        /// See PELRIMEX.Core.Entities.IPRODUCT.Sockets
        /// </summary>
        ReadOnlyCollection<ISOCKET> IPRODUCT.Sockets
        {
            get
            {
                return _lstReadOnlySockets;
            }
        }
        #endregion

        #region IIDSEntity members

        /// <summary>
        /// See PELRIMEX.Core.Entities.IIDSEntity.Identifier
        /// </summary>
        public string Identifier
        {
            get
            {
                // The part number serves as the identifier, so changing PartNumber changes
                // Identifier too.
                return PartNumber;
            }
        }

        /// <summary>
        /// See PELRIMEX.Core.Entities.IIDSEntity.EntityType
        /// </summary>
        public string EntityType
        {
            get
            {
                return PELRIMEX.Core.Services.ProductServices.CONST_S_LIBRARY_ITEM_TYPE;
            }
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
                // Equality covers any IPRODUCT with the same part number, ignoring case, so "ab-1"
                // equals "AB-1" even across different implementing classes.
                if (objCompared == null || !(objCompared is IPRODUCT))
                {
                    return false;
                }
                IPRODUCT other = (IPRODUCT)objCompared;

                // A null part number on the other product throws NullReferenceException, which the
                // catch below turns into false.
                return other.PartNumber.Equals(this.PartNumber, StringComparison.InvariantCultureIgnoreCase);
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
            // Hashes the part number with the same case-insensitive comparison as Equals, so equal
            // products hash alike in a Dictionary or HashSet.
            return _sPartNumber == null ? 0 : StringComparer.InvariantCultureIgnoreCase.GetHashCode(_sPartNumber);
        }
        #endregion
    }
}
