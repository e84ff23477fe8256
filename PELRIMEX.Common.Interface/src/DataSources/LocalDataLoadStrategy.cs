/*
 * Hands out one list loader per kind of list (recent, related, search, favorites, top picks), all
 * backed by local data and built from the two filters given at construction. The local
 * IGraphicTypeFilter goes to the loaders and also decides which products CreateItem turns into
 * view items. The SearchGraphicFilter goes to every loader, including the empty one used for the
 * current project. Its methods are virtual so OnlineDataLoadStrategy can swap in online loaders.
 */
using System;
using PELRIMEX.Common.Interface.Models;
using PELRIMEX.Common.Interface.Classes;
using PELRIMEX.Common.Interface.Models.Metro;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Entities.Search;
using PELRIMEX.Common.Interface.DataSources.Local;

namespace PELRIMEX.Common.Interface.DataSources
{
    public class LocalDataLoadStrategy : IDataLoadStrategy
    {
        protected IGraphicTypeFilter _objLocalGraphicFilter;
        protected SearchGraphicFilter _objOnlineGraphicType;

        #region Constructor

        public LocalDataLoadStrategy(IGraphicTypeFilter iGraphicTypeFilter, SearchGraphicFilter objOnlineGraphicType)
        {
            _objLocalGraphicFilter = iGraphicTypeFilter; 
            _objOnlineGraphicType = objOnlineGraphicType;
        }

        #endregion

        #region IDataLoadStrategy Members

        public virtual IListDataLoader GetCurrentProjectLoader()
        {
            // The current-project list is always an EmtpyLoader here, whatever the project holds.
            return new EmtpyLoader(_objOnlineGraphicType);
        }

        public virtual IListDataLoader GetRecentLoader()
        {
            return new LocalRecentDataLoader(_objLocalGraphicFilter, _objOnlineGraphicType);
        }

        public virtual IListDataLoader GetRelatedLoader(IMetroItem objItem)
        {
            return new LocalRelatedDataLoader(objItem, _objLocalGraphicFilter, _objOnlineGraphicType);
        }

        public virtual IListDataLoader GetSearchLoader(string sTermSearched)
        {
            return new LocalSearchDataLoader(sTermSearched, _objLocalGraphicFilter, _objOnlineGraphicType);
        }

        public virtual IListDataLoader GetFavoritesLoader()
        {
            return new LocalFavoritesLoader(_objLocalGraphicFilter, _objOnlineGraphicType);
        }

        public virtual IListDataLoader GetTopForYouLoader()
        {
            return new LocalTopForYouDataLoader(_objLocalGraphicFilter, _objOnlineGraphicType);
        }

        /// <summary>
        /// Checks locations in ServiceCache order and returns the favorite state from the first
        /// location that resolves the item; later locations are not consulted.
        /// </summary>
        public virtual bool IsFavorite(IMetroItem objItem)
        {
            try
            {
                foreach (ViewModelLocation objModelLocation in ServiceCache.Locations)
                {
                    IPRODUCT objProduct = this.GetProduct(objModelLocation.Location, objItem);

                    if (objProduct != null)
                    {
                        return ServiceFavorite.IsLinkedToAnyFavorite(objProduct);
                    }
                }
            }
            catch (Exception x) { ServiceLogger.LogError(x); }

            // Reached when no location resolves the item or a lookup throws; the error is logged
            // and the item counts as not a favorite.
            return false;
        }
        #endregion

        #region IModelViewConverter<ModelProduct,IMetroItem> Members

        public virtual IMetroItem CreateItem(ModelProduct objModelProduct)
        {
            // Returns null for a null model or one the local graphic filter rejects, so callers
            // must expect null.
            if (objModelProduct != null && _objLocalGraphicFilter.IsValid(objModelProduct))
            {
                return MetroItemFactory.CreateItem(objModelProduct);
            }

            return null;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Resolves the author, then the library within that author, then the product by the item's
        /// Number within that library, returning null at the first step that finds nothing.
        /// </summary>
        private IPRODUCT GetProduct(ModelLocation objModelLocation, IMetroItem objItem)
        {
            IAUTHOR objAuthor = objModelLocation.Manager.AuthorServices.GetAuthor(objItem.AuthorNumber);

            if (objAuthor == null)
                return null;

            ILIBRARY objLibrary = objModelLocation.Manager.LibraryServices.GetLibrary(objItem.LibraryNumber, objAuthor);

            if (objLibrary == null)
                return null;

            return objModelLocation.Manager.ProductServices.GetProduct(objItem.Number, objLibrary);
        }

        #endregion
    }
}
