/*
 * Runs the term search once per location and keeps only results in the given categories. It caches
 * that filtered list in the base class's map, so later pages slice it without searching again. The
 * diameter subclass reuses the loading and slicing steps through LoadAndFilterCategory and
 * PageList.
 */
using PELRIMEX.Common.Interface.DataSources.Local;
using PELRIMEX.Common.Interface.Models;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Entities.Search;
using PELRIMEX.Core.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELRIMEX.Common.Interface.DataSources.LocalCategory
{
    public class LocalCategorySearchDataLoader : LocalSearchDataLoader
    {
        protected List<Category> categories;

        public LocalCategorySearchDataLoader(string sTerm, IGraphicTypeFilter iGraphicTypeFilter, PELRIMEX.Core.Entities.Search.SearchGraphicFilter objGraphicType, List<Category> categories) :
            base(sTerm, iGraphicTypeFilter, objGraphicType)
        {
            this.categories = categories;
        }

        /// <summary>
        /// Returns the cached list when the location was already searched. Otherwise it searches,
        /// filters by category, and caches the result. A location without a manager or search
        /// services yields an empty list that is not cached, so a later request searches again. The
        /// output is never null.
        /// </summary>
        protected void LoadAndFilterCategory(ModelLocation location, out IList<ILIBRARY_ITEM> results)
        {
            results = null;
            if (!_mapResultsByLocation.ContainsKey(location.Number))
            {
                SearchServices searchServices = null;
                results = new List<ILIBRARY_ITEM>();
                IList<SearchCondition> conditions = ServiceSearch.CreateNewCondition(_sTerm);
                try
                {
                    searchServices = location.Manager.SearchServices;
                }
                catch (NullReferenceException)
                {
                    //If the search services return null, it is skipped because there are not avaiable search services for the current loaded location
                    return;
                }
                if (searchServices == null)
                    return;

                ISearch objSearch = searchServices.SearchAllConditions(
                        conditions, _objGraphicType);

                foreach (ISearchResult searchResult in objSearch.Results)
                {
                    if (FilterCategory(searchResult, objSearch))
                        results.Add(searchResult.Item);
                }

                _mapResultsByLocation[location.Number] = results;
            }
            else
            {
                results = _mapResultsByLocation[location.Number];
            }
        }

        protected override void DoLoadOriginalItems(ModelLocation location, IList<ILIBRARY_ITEM> libraryItems, int offset, int pageSize)
        {
            IList<ILIBRARY_ITEM> results = null;
            LoadAndFilterCategory(location, out results);
            // Overrides the base search so the cached list holds only category matches; offsets
            // from the base class index into that filtered list.
            PageList(results, offset, pageSize, ref libraryItems);
        }

        /// <summary>
        /// Appends at most pageSize results starting at offset; an offset past the end appends
        /// nothing.
        /// </summary>
        protected void PageList(IList<ILIBRARY_ITEM> results, int offset, int pageSize, ref IList<ILIBRARY_ITEM> libraryItems)
        {
            IEnumerable<ILIBRARY_ITEM> iopLibraryItems = results.Skip(offset).Take(pageSize);
            foreach (ILIBRARY_ITEM item in iopLibraryItems)
            {
                libraryItems.Add(item);
            }
        }

        /// <summary>
        /// A typical passes when any of its items has a category in the list. An editable product
        /// passes when its category type is in the list. Any other result is rejected.
        /// </summary>
        private bool FilterCategory(ISearchResult objResult, ISearch objSearch)
        {
            ModelLibraryTypical objTypical = objResult.Item as ModelLibraryTypical;
            PELRIMEX.Core.Entities.IEDITABLE_PRODUCT editableProduct = objResult.Item as PELRIMEX.Core.Entities.IEDITABLE_PRODUCT;

            bool result = false;
            if (objTypical != null)
            {
                foreach (var product in objTypical.Items)
                {
                    if (categories.Find(x => x.Identifier == product.Category.Identifier) != null)
                    {
                        result = true;
                        break;
                    }
                }
            }
            else if (editableProduct != null)
            {
                if (categories.Find(x=> x.Identifier == editableProduct.CategoryType.Identifier) != null)
                {
                    result = true;
                }
            }
            return result;
        }
    }
}
