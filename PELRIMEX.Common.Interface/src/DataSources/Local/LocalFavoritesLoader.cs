/*
 * Serves the user's favorites as pages from a list that is built once, in the constructor. Local
 * product favorites are resolved through ServiceCache, and then the items from FavoritesListener
 * are appended after them. LoadNextItems copies slices of that in-memory list into the target
 * collection. It uses the collection's current count to resume a page that was already partly
 * filled. Favorites changed after construction are not seen by an instance.
 */
using System.Collections.Generic;
using System.Linq;
using PELRIMEX.Common.Interface.DataSources.Listeners;
using PELRIMEX.Common.Interface.Models;
using PELRIMEX.Common.Interface.Models.Metro;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Entities.Search;

namespace PELRIMEX.Common.Interface.DataSources.Local
{
    public class LocalFavoritesLoader : AListDataLoader
    {
        #region members

        /// <summary>
        /// The snapshot that every page reads; local favorites come first, then web favorites in
        /// the order the listener returns them.
        /// </summary>
        private IList<IMetroItem> _lstProductFavorites;
        private IGraphicTypeFilter _objLocalGraphicFilter;

        #endregion

        #region constructors - destructors

        public LocalFavoritesLoader(IGraphicTypeFilter objGraphicTypeFilter, SearchGraphicFilter objGraphicType) : base(objGraphicType)
        {
            _objLocalGraphicFilter = objGraphicTypeFilter;
            _lstProductFavorites = new List<IMetroItem>();

            PELRIMEXFavoriteGroup objProductFavoriteGroup = ServiceFavorite.GetProductFavoritesGroup();

            // Only entries of type PELRIMEXProductFavorite are used; any other favorite kind in
            // the group is skipped.
            foreach (IIDSFavorite objFavorite in objProductFavoriteGroup.Favorites)
            {
                if (objFavorite is PELRIMEXProductFavorite)
                {
                    IMetroItem objMetroItem = DoCreateItem(objFavorite as PELRIMEXProductFavorite);

                    if (objMetroItem != null)
                    {
                        _lstProductFavorites.Add(objMetroItem);
                    }
                }
            }

            ICollection<IMetroItem> lstWebFavorites = FavoritesListener.GetAllFavorites();
            // A null from the listener means there are no web favorites to add; its items are
            // appended as they are, without a cache lookup.
            if (lstWebFavorites != null)
            {
                foreach (IMetroItem objItem in lstWebFavorites)
                {
                    _lstProductFavorites.Add(objItem);
                }
            }
        }

        #endregion

        #region publics methods

        /// <summary>
        /// Returns null when the favorite has no product or the cache has no model for it, so that
        /// such favorites are left out of the snapshot.
        /// </summary>
        private IMetroItem DoCreateItem(PELRIMEXProductFavorite objProduct)
        {
            if (objProduct.Product == null)
            {
                return null;
            }
            ModelProduct objModelProduct = ServiceCache.GetProduct(objProduct.Product);
            if (objModelProduct != null)
            {
                return MetroItemFactory.CreateItem(objModelProduct);
            }
            return null;
        }

        private void DoListItems(ICollection<IMetroItem> lstItems, IEnumerable<IMetroItem> lstProducts)
        {
            foreach (IMetroItem objProduct in lstProducts)
            {
                lstItems.Add(objProduct);
            }
        }

        protected override void LoadItems(ICollection<IMetroItem> lstItems, int iPageSize)
        {
            LoadNextItems(lstItems, 1, iPageSize);
        }

        /// <summary>
        /// Fills the target up to the end of the requested page. Example: page 2, size 10, with 14
        /// items already present gives offset 10, shift 4 and 6 still needed, so entries 14 to 19
        /// are copied. If the target already holds more than the page end, the needed count is
        /// negative and nothing is added.
        /// </summary>
        protected override void LoadNextItems(ICollection<IMetroItem> lstItems, int iPage, int iPageSize)
        {
            int iOffset = (iPage - 1) * iPageSize;
            int iShift = System.Math.Max(0, lstItems.Count - iOffset);
            int iToSkip = iPageSize - iShift;

            iOffset += iShift;
            while (iOffset < _lstProductFavorites.Count && iToSkip > 0)
            {
                int iOldTotalCount = lstItems.Count;
                DoListItems(lstItems, _lstProductFavorites.Skip(iOffset).Take(iToSkip));
                
                int iNewTotalCount = lstItems.Count;
                int iNumberOfProducts = iNewTotalCount - iOldTotalCount;

                iOffset += iNumberOfProducts;
                // A pass that adds nothing still moves the offset forward, so the loop cannot
                // repeat the same empty slice.
                if (iNumberOfProducts == 0)
                {
                    iOffset += iToSkip;   
                }
                // iToSkip counts the items still missing from this page, and the loop stops when
                // it reaches zero or the snapshot runs out.
                iToSkip -= iNumberOfProducts;
            }
        }

        #endregion
    }
}
