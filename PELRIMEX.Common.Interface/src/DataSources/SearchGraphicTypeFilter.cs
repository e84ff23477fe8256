/*
 * Decides whether a product passes a graphic-type search filter. It repackages the product's
 * graphics into the search-result shapes expected by the filter strategy that SearchServices
 * provides.
 */
namespace PELRIMEX.Common.Interface.DataSources
{
    using PELRIMEX.Common.Interface.Models;
    using PELRIMEX.Core.Entities;
    using PELRIMEX.Core.Entities.Search;
    using PELRIMEX.Core.Services;

    public class SearchGraphicTypeFilter : IGraphicTypeFilter
    {
        private IFilterStrategy _objGraphicFilter;
        /// <summary>
        /// The filter strategy is chosen once, when the object is built.
        /// </summary>
        public SearchGraphicTypeFilter(SearchGraphicFilter objGraphicType)
        {
            this._objGraphicFilter = SearchServices.GetFilterStrategy(objGraphicType);
        }
        /// <summary>
        /// Copies file name and size for each of DWG2D, DWG3D, RFA and RVT that the product has.
        /// Absent formats stay unset in the graphics result handed to the filter.
        /// </summary>
        public bool IsValid(ModelProduct objProduct)
        {
            var objPrd = objProduct.Product;
            var objResult = new PELRIMEX.Core.Entities.Search.ProductSearchResult(objPrd, 0);
            var objGraphicResult = new PELRIMEX.Core.Entities.Search.ProductSearchResultGraphics();
            if (objPrd.DWG2D != null)
                objGraphicResult.DWG2D = new GraphicResult(objPrd.DWG2D.Filename, objPrd.DWG2D.FileSize);
            if (objPrd.DWG3D != null)
                objGraphicResult.DWG3D = new GraphicResult(objPrd.DWG3D.Filename, objPrd.DWG3D.FileSize);
            if (objPrd.RFA != null)
                objGraphicResult.RFA = new GraphicResult(objPrd.RFA.Filename, objPrd.RFA.FileSize);
            if (objPrd.RVT != null)
                objGraphicResult.RVT = new GraphicResult(objPrd.RVT.Filename, objPrd.RVT.FileSize);
            return this._objGraphicFilter.Filter(objResult, objGraphicResult);
        }
        /// <summary>
        /// Typicals always pass this filter.
        /// </summary>
        public bool IsValid(ModelLibraryTypical objTypical)
        {
            return true;
        }
    }
}
