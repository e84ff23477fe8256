/*
 * Presents one product from a search result with its part number, description and per-format
 * graphic models. Graphic models are created once at construction, and only for formats whose
 * graphic the service result supplies. A combined 2D and 3D graphic is built only when both DWG
 * graphics exist. Author and Library are read through the owning search result rather than stored
 * here.
 */
using PELRIMEX.Common.Interface.PELRIMEXSearchLibraryService;

namespace PELRIMEX.Common.Interface.Models
{
    public class ModelOnlineProduct : AModelAncestor
    {
        #region Constructors
        /// <summary>
        /// Both fields must be stored before InitializeAttributes runs, because the Has properties
        /// it checks read _objProduct.
        /// </summary>
        public ModelOnlineProduct( ModelOnlineLibrarySearchResult objLibrary, ContentCommunityResult objProduct )
        {
            _objProduct = objProduct;
            _objLibrary = objLibrary;
            InitializeAttributes();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Each graphic model receives this product as its owner. For example, a result with only
        /// DWG2D and RFA graphics gets DWG2D and RFA models, while DWG3D, RVT and DWG2D3D stay
        /// null.
        /// </summary>
        private void InitializeAttributes()
        {
            if ( HasDWG2D )
            {
                _objGraphicDWG2D = new ModelOnlineProductGraphic( this, _objProduct.DWG2DGraphic );
            }

            if ( HasDWG3D )
            {
                _objGraphicDWG3D = new ModelOnlineProductGraphic( this, _objProduct.DWG3DGraphic );
            }

            if ( HasRFA )
            {
                _objGraphicRFA = new ModelOnlineProductGraphic( this, _objProduct.RFAGraphic );
            }

            if ( HasRVT )
            {
                _objGraphicRVT = new ModelOnlineProductGraphic( this, _objProduct.RVTGraphic );
            }

            if ( HasDWG2D && HasDWG3D )
            {
                _objGraphicDWG2D3D = new ModelOnlineProductGraphic( this, _objProduct.DWG2DGraphic, _objProduct.DWG3DGraphic );
            }
        }
        #endregion

        #region Properties
        public ModelOnlineAuthor Author
        {
            get
            {
                return _objLibrary.Author;
            }
        }

        public ModelOnlineLibrary Library
        {
            get
            {
                return _objLibrary.Library;
            }
        }

        public string PartNumber
        {
            get
            {
                return _objProduct.PartNumber;
            }
        }

        public string Description
        {
            get
            {
                return _objProduct.Description;
            }
        }

        /// <summary>
        /// Joins part number and description with a spaced hyphen, so "PN-1" and "Bracket" give
        /// "PN-1 - Bracket". The search result's product text properties use this value.
        /// </summary>
        public string ProductDisplay
        {
            get
            {
                return string.Format( "{0} - {1}", PartNumber, Description );
            }
        }

        /// <summary>
        /// Presence tests read the service object on every call, not the graphic models built at
        /// construction.
        /// </summary>
        public bool HasDWG2D
        {
            get
            {
                return _objProduct.DWG2DGraphic != null;
            }
        }

        public bool HasDWG3D
        {
            get
            {
                return _objProduct.DWG3DGraphic != null;
            }
        }

        public bool HasRFA
        {
            get
            {
                return _objProduct.RFAGraphic != null;
            }
        }

        public bool HasRVT
        {
            get
            {
                return _objProduct.RVTGraphic != null;
            }
        }

        public ModelOnlineProductGraphic DWG2D
        {
            get
            {
                return _objGraphicDWG2D;
            }
        }

        public ModelOnlineProductGraphic DWG3D
        {
            get
            {
                return _objGraphicDWG3D;
            }
        }

        /// <summary>
        /// Non-null only when both DWG graphics were present at construction.
        /// </summary>
        public ModelOnlineProductGraphic DWG2D3D
        {
            get
            {
                return _objGraphicDWG2D3D;
            }
        }

        public ModelOnlineProductGraphic RFA
        {
            get
            {
                return _objGraphicRFA;
            }
        }

        public ModelOnlineProductGraphic RVT
        {
            get
            {
                return _objGraphicRVT;
            }
        }
        #endregion

        #region Attributes
        private ContentCommunityResult _objProduct;
        private ModelOnlineLibrarySearchResult _objLibrary;
        private ModelOnlineProductGraphic _objGraphicDWG2D;
        private ModelOnlineProductGraphic _objGraphicDWG3D;
        private ModelOnlineProductGraphic _objGraphicDWG2D3D;
        private ModelOnlineProductGraphic _objGraphicRFA;
        private ModelOnlineProductGraphic _objGraphicRVT;
        #endregion
    }
}
