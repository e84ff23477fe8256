/*
 * Searches each location once for the term, using conditions built from it and the graphic type
 * filter. It caches the whole result list per location number, with case ignored. Later pages then
 * take slices of that cached list instead of searching again.
 */
using PELRIMEX.Common.Interface.Models;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Core.DAO;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Entities.Search;
using PELRIMEX.Core.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELRIMEX.Common.Interface.DataSources.Local
{
    public class LocalSearchDataLoader : ALocalListDataLoader
    {
        protected string _sTerm;

        /// <summary>
        /// Keyed by location number with case ignored; each entry holds the full unpaged result
        /// list. LocalCategorySearchDataLoader fills the same map with category-filtered lists.
        /// </summary>
        protected Dictionary<string, IList<ILIBRARY_ITEM>> _mapResultsByLocation;

        public LocalSearchDataLoader(string sTerm, IGraphicTypeFilter iGraphicTypeFilter, PELRIMEX.Core.Entities.Search.SearchGraphicFilter objGraphicType):
            base(iGraphicTypeFilter, objGraphicType)
        {
            _sTerm = sTerm;

            _mapResultsByLocation = new Dictionary<string, IList<ILIBRARY_ITEM>>(StringComparer.InvariantCultureIgnoreCase);
        }

        protected override void DoLoadOriginalItems(ModelLocation objLocation,
            IList<ILIBRARY_ITEM> lstLibraryItems,
            int iOffset, int iPageSize)
        {
            IList<ILIBRARY_ITEM> lstResults = null;
            // The search runs only on the first request for a location; later pages read the
            // cached list.
            if (!_mapResultsByLocation.ContainsKey(objLocation.Number))
            {
                SearchServices objSearchServices = null;
                lstResults = new List<ILIBRARY_ITEM>();
                IList<SearchCondition> lstConditions = ServiceSearch.CreateNewCondition(_sTerm);
                try
                {
                    objSearchServices = objLocation.Manager.SearchServices;
                }
                catch (NullReferenceException)
                {
                    //If the search services return null, it is skipped because there are not avaiable search services for the current loaded location
                    return;
                }

                if (objSearchServices == null)
                {
                    return;
                }

                ISearch objSearch = objSearchServices.SearchAllConditions(
                        lstConditions, _objGraphicType);
                foreach (ISearchResult objSearchResult in objSearch.Results)
                {
                    lstResults.Add(objSearchResult.Item);
                }
                _mapResultsByLocation[objLocation.Number] = lstResults;
            }
            else
            {
                lstResults = _mapResultsByLocation[objLocation.Number];
            }
            {
                // Takes the slice for this request; for example, offset 20 and size 5 give results
                // 20 to 24. An offset past the end yields nothing, and the base class then stops
                // asking this location for the current page.
                IEnumerable<ILIBRARY_ITEM> lstIopLibraryItems = lstResults.Skip(iOffset).Take(iPageSize);
                foreach (ILIBRARY_ITEM objItem in lstIopLibraryItems)
                {
                    lstLibraryItems.Add(objItem);
                }
            }
        }
    }
}
