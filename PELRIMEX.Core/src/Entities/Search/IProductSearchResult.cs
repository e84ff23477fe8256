/*
 * A search result for a product. On top of the base result's item and relevancy, it adds the
 * product and one graphic result each for 2D DWG, 3D DWG, RFA and RVT.
 */
using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Core.Entities.Search
{
	public interface IProductSearchResult : ISearchResult, R_RALMETEC2013_0006, R_RALMETEC2013_0009, R_RALMETEC2013_0010, R_RALMETEC2013_0011, R_RALMETEC2013_0012, R_RALMETEC2013_0013, R_RALMETEC2013_0014, R_RALMETEC2013_0015, R_RALMETEC2013_0016, R_RALMETEC2013_0007
	{
		IPRODUCT Product { get; }

		IGraphicResult DWG2DGraphic { get; }

		IGraphicResult DWG3DGraphic { get; }

		IGraphicResult RFAGraphic { get; }

        IGraphicResult RVTGraphic { get; }
	}
}
