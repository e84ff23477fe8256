/*
 * The base search result: the library item that was found and an integer relevancy that can be set
 * after creation. Both the product and typical result types extend it.
 */
using System;

using PELRIMEX.Core.Enums;
using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Core.Entities.Search
{
	public interface ISearchResult : R_RALMETEC2013_0006, R_RALMETEC2013_0009, R_RALMETEC2013_0010, R_RALMETEC2013_0011, R_RALMETEC2013_0012, R_RALMETEC2013_0013, R_RALMETEC2013_0014, R_RALMETEC2013_0015, R_RALMETEC2013_0016, R_RALMETEC2013_0007
	{
        ILIBRARY_ITEM Item { get; }

		Int32 Relevancy { get; set; }
	}
}
