/*
 * Search result for a product: it holds the product, a changeable relevancy score and four
 * optional graphic file entries (DWG2D, DWG3D, RFA, RVT). The graphic entries start null and have
 * internal setters, so only code inside this assembly can fill them, while any caller can read
 * them and change the relevancy.
 */
using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Core.Entities.Search
{
    public class ProductSearchResult : IProductSearchResult, R_RALMETEC2013_0006, R_RALMETEC2013_0009, R_RALMETEC2013_0010, R_RALMETEC2013_0011, R_RALMETEC2013_0012, R_RALMETEC2013_0013, R_RALMETEC2013_0014, R_RALMETEC2013_0015, R_RALMETEC2013_0016, R_RALMETEC2013_0007
    {
        private IPRODUCT _objProduct;
        private int _iRelevancy;
        private IGraphicResult _objDWG2DGraphic;
        private IGraphicResult _objDWG3DGraphic;
        private IGraphicResult _objRFAGraphic;
        private IGraphicResult _objRVTGraphic;

        public ProductSearchResult(IPRODUCT objProduct, int iRelevancy)
        {
            _objProduct = objProduct;
            _iRelevancy = iRelevancy;
            // All four graphics stay null until assigned, so readers must treat null as meaning
            // there is no file of that kind.
            _objDWG2DGraphic = null;
            _objDWG3DGraphic = null;
            _objRFAGraphic = null;
            _objRVTGraphic = null;
        }

        #region ISearchResult Members

        /// <summary>
        /// Item and Product return the same object; Item exposes it through the general
        /// ILIBRARY_ITEM view that ISearchResult uses.
        /// </summary>
        public ILIBRARY_ITEM Item
        {
            get { return _objProduct; }
        }

        public int Relevancy
        {
            get { return _iRelevancy; }
            // The public setter lets the score change at any time after construction.
            set 
            {
                _iRelevancy = value;
            }
        }

        #endregion

        #region IProductSearchResult Members

        public IPRODUCT Product
        {
            get { return _objProduct; }
        }

        public IGraphicResult DWG2DGraphic
        {
            get { return _objDWG2DGraphic; }
            internal set { _objDWG2DGraphic = value; }
        }

        public IGraphicResult DWG3DGraphic
        {
            get { return _objDWG3DGraphic; }
            internal set { _objDWG3DGraphic = value; }
        }

        public IGraphicResult RFAGraphic
        {
            get { return _objRFAGraphic; }
            internal set { _objRFAGraphic = value; }
        }

        public IGraphicResult RVTGraphic
        {
            get { return _objRVTGraphic; }
            internal set { _objRVTGraphic = value; }
        }

        #endregion
    }
}
