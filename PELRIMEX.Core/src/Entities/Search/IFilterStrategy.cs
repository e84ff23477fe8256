/*
 * A Boolean test applied either to a search result together with its graphics information, or to a
 * bare product.
 */
using System;

using PELRIMEX.Core.Enums;

namespace PELRIMEX.Core.Entities.Search
{
	public interface IFilterStrategy
	{
		Boolean Filter(ProductSearchResult objResult, ProductSearchResultGraphics objGraphicsInfo);

		Boolean Filter(IPRODUCT objProduct);
	}
}
