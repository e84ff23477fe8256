/*
 * Lists the user's product favorites that belong to any of the given categories. The list is built
 * once in the constructor as typical or product display items, and LoadNextItems then hands it out
 * page by page. The user's favorites are read once and resolved through the cache. Each favorite's
 * object number must split into exactly four parts for it to be used.
 */
using PELRIMEX.Common.Interface.Models;
using PELRIMEX.Common.Interface.Models.Metro;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Core.Entities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELRIMEX.Common.Interface.DataSources.LocalCategory
{
    public class LocalCategoryFavoritesDataLoader : AListDataLoader
    {
        /// <summary>
        /// Separator inside a favorite's object number; only numbers that split into exactly four
        /// parts are used.
        /// </summary>
        private const string CONST_S_NUMBER_SEPARATOR = "|_|";

        /// <summary>
        /// Built once in the constructor and never refreshed, so favorites changed later do not
        /// show until a new loader is created.
        /// </summary>
        private IList<IMetroItem> _lstProductFavorites;

        public LocalCategoryFavoritesDataLoader(IGraphicTypeFilter objGraphicTypeFilter, PELRIMEX.Core.Entities.Search.SearchGraphicFilter objGraphicType,
            List<Category> lstCategories, bool useTypical, bool useProduct):
            base (objGraphicType)
        {
            _lstProductFavorites = new List<IMetroItem>();
            // With no categories or no favorites group, the list stays empty and every page loads
            // nothing.
            if (lstCategories.Count == 0)
            {
                return;
            }
            PELRIMEXFavoriteGroup objProducts = ServiceFavorite.GetProductFavoritesGroup();
            if (objProducts == null)
            {
                return;
            }
            string []arrSeparatedNumbers;
            ModelLibraryTypical objModelLibraryTypical;
            ModelProduct objModelProductGraphic;
            IMetroItem objMetroItem;
            foreach (var nextItem in objProducts.Favorites)
            {
                AIDSFavorite currentFavoriteItem = (AIDSFavorite)nextItem;
                arrSeparatedNumbers = currentFavoriteItem.ObjectNumber.Split(
                    new string[] {CONST_S_NUMBER_SEPARATOR}, System.StringSplitOptions.None);
                // Parts 1 to 3 key the typical lookup, and parts 2 and 3 key the product lookup;
                // part 0 is not read.
                if (arrSeparatedNumbers.Length == 4)
                {
                    objModelLibraryTypical = null;
                    objModelProductGraphic = null;
                    if (useTypical)
                    {
                        objModelLibraryTypical =
                            ServiceCache.SearchTypical(arrSeparatedNumbers[1], arrSeparatedNumbers[2], arrSeparatedNumbers[3]);
                        // A typical found in the cache ends processing of this favorite even if
                        // none of its categories match, so the product lookup is skipped. A
                        // matching typical is added once, at the first category that matches.
                        if (objModelLibraryTypical != null)
                        {
                            var lstCategoriesCodes = objModelLibraryTypical.AllCategories;
                            foreach (var iCategoryCode in lstCategoriesCodes)
                            {
                                if (lstCategories.Find(x => x.Identifier == iCategoryCode) != null)
                                {
                                    objMetroItem = MetroItemFactory.CreateItem(objModelLibraryTypical);
                                    if (objMetroItem != null)
                                    {
                                        _lstProductFavorites.Add(objMetroItem);
                                        break;
                                    }
                                }
                            }
                            continue;
                        }
                    }
                    if (useProduct)
                    {
                        if ((objModelProductGraphic = ServiceCache.SearchProduct(arrSeparatedNumbers[2], arrSeparatedNumbers[3])) != null)
                        {
                            // A product is kept only when its category type is one of the given
                            // categories.
                            if (lstCategories.Find(x => x.Identifier == objModelProductGraphic.Product.CategoryType.Identifier) != null)
                            {
                                objMetroItem = MetroItemFactory.CreateItem(objModelProductGraphic);
                                if (objMetroItem != null)
                                {
                                    _lstProductFavorites.Add(objMetroItem);
                                }
                            }
                        }
                    }
                }
            }
        }

        private void DoListItems(ICollection<IMetroItem> lstItems, IEnumerable<IMetroItem> lstProducts)
        {
            foreach (IMetroItem objItem in lstProducts)
            {
                lstItems.Add(objItem);
            }
        }

        protected override void LoadItems(ICollection<IMetroItem> lstItems, int iPageSize)
        {
            LoadNextItems(lstItems, 1, iPageSize);
        }

        protected override void LoadNextItems(ICollection<IMetroItem> lstItems, int iPage, int iPageSize)
        {
            // Items already in lstItems beyond the page start count toward this page. For example,
            // page 2 with size 10 gives an offset of 10; with 13 items present, 3 count, so 7 are
            // loaded starting at favorite 13. With more than a full page already present, the size
            // to load is not positive and nothing is loaded.
            int iPageOffset = (iPage - 1) * iPageSize;

            int iMissingItemsCompleteLastPageMaxValue = Math.Max(0, lstItems.Count - iPageOffset);
            int iPageSizeToLoad = iPageSize - iMissingItemsCompleteLastPageMaxValue;
            iPageOffset = iPageOffset + iMissingItemsCompleteLastPageMaxValue;

            while (iPageOffset < _lstProductFavorites.Count && iPageSizeToLoad > 0)
            {
                int iPreLoadedItems = lstItems.Count;
                DoListItems(lstItems,
                    _lstProductFavorites.Skip(iPageOffset).Take(iPageSizeToLoad));

                int iLoadedItems = lstItems.Count;
                int iLoadedCount = iLoadedItems - iPreLoadedItems;
                iPageOffset+=iLoadedCount;
                // If nothing was added, the offset is pushed past the requested range anyway, so
                // the loop cannot spin forever.
                if (iLoadedCount == 0)
                {
                    iPageOffset += iPageSizeToLoad;
                }
                iPageSizeToLoad -= iLoadedCount;
            }
        }
    }
}
