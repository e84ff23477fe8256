/*
 * Declares how item uses, item views and searches are logged, and how item lists are paged into a
 * caller-supplied list through offset and page arguments.
 */
using System;
using System.Collections.Generic;
using PELRIMEX.Core.Entities;

namespace PELRIMEX.Core.DAO
{
	public interface IStatisticsDAO
	{
		void LogUse(ICollection<ILIBRARY_ITEM> lstPreviouslyUsed, ILIBRARY_ITEM objItem);
		void LogView(ILIBRARY_ITEM objItem);
		void LogSearch(string sSearch);
		void LoadSuggestedItems(IList<ILIBRARY_ITEM> lstItems, Int32 iOffset, Int32 iPage);
		void LoadTopItems(IList<ILIBRARY_ITEM> lstItems, Int32 iOffset, Int32 iPage);
		/// <summary>
		/// Pages like LoadRecentItems, but also takes a callback with three string arguments.
		/// </summary>
		void LoadRecentItemsValidation(IList<ILIBRARY_ITEM> lstItems, Action<string, string, string> validation, Int32 iOffset, Int32 iPageSize);
		void LoadRecentItems(IList<ILIBRARY_ITEM> lstItems, Int32 iOffset, Int32 iPage);
		void LoadRelatedItems(IList<ILIBRARY_ITEM> lstItems, ILIBRARY_ITEM objItem, Int32 iOffset, Int32 iPage);
	}
}
