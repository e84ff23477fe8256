/*
 * Extends the local strategy so every list except the current project comes from online loaders,
 * which take only the online graphic filter. Favorite checks combine local favorite links with the
 * flag the item already carries. CreateItem equips valid local products with a way to fetch their
 * online details.
 */
using System;
using PELRIMEX.Common.Interface.Models;
using PELRIMEX.Common.Interface.Classes;
using PELRIMEX.Common.Interface.Models.Metro;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Common.Interface.MetroContentService;
using PELRIMEX.Common.Interface.DataSources.Local;
using PELRIMEX.Core.Entities.Search;
using PELRIMEX.Common.Interface.DataSources.Online;

namespace PELRIMEX.Common.Interface.DataSources
{
    public class OnlineDataLoadStrategy : LocalDataLoadStrategy
    {
        #region Constructor

        public OnlineDataLoadStrategy(IGraphicTypeFilter objGraphicTypeFilter, SearchGraphicFilter objOnlineGraphicType) : base(objGraphicTypeFilter, objOnlineGraphicType) 
        {
        }

        #endregion

        #region IDataLoadStrategy Members

        public override IListDataLoader GetCurrentProjectLoader()
        {
            return new EmtpyLoader(_objOnlineGraphicType);
        }

        public override IListDataLoader GetRecentLoader()
        {
            return new OnlineRecentDataLoader(_objOnlineGraphicType);
        }

        public override IListDataLoader GetRelatedLoader(Models.Metro.IMetroItem objItem)
        {
            return new OnlineRelatedDataLoader(objItem, _objOnlineGraphicType);
        }

        public override IListDataLoader GetSearchLoader(string sTermSearched)
        {
            return new OnlineSearchDataLoader(sTermSearched, _objOnlineGraphicType);
        }

        public override IListDataLoader GetFavoritesLoader()
        {
            return new OnlineFavoritesLoader(_objOnlineGraphicType);
        }

        public override IListDataLoader GetTopForYouLoader()
        {
            return new OnlineTopForYouDataLoader(_objOnlineGraphicType);
        }

        /// <summary>
        /// Local favorite links win; otherwise the item's own IsFavorite flag decides, so an item
        /// flagged online but not linked locally still reads as favorite.
        /// </summary>
        public override bool IsFavorite(IMetroItem objItem)
        {
            bool bIsFavorite = base.IsFavorite(objItem);

            if (bIsFavorite)
            {
                return true;
            }
            else
            {
                return objItem.IsFavorite;
            }
        }        

        #endregion

        #region IModelViewConverter<ModelProduct,IMetroItem> Members

        public override IMetroItem CreateItem(ModelProduct objModelProduct)
        {
            if (objModelProduct != null && _objLocalGraphicFilter.IsValid(objModelProduct))
            {
                // The factory receives this lookup, not fetched details; it maps author, library
                // and part numbers to the online ID, like flag and extra details, or to null when
                // GetItemInfo finds no online item.
                Func<string, string, string, LocalMetroItemWithOnlineDetails.Detail> funcGetDetail = (sAuthorNumber, sLibraryNumber, sPartNumber) =>
                {
                    MainItem objItem = OnlineDataServices.GetItemInfo(sAuthorNumber, sLibraryNumber, sPartNumber);
                    
                    if(objItem != null)
                    {
                        LocalMetroItemWithOnlineDetails.Detail objDetail = new LocalMetroItemWithOnlineDetails.Detail();
                        objDetail.ID = objItem.ID;
                        objDetail.IsFavorite = objItem.ProductLike;
                        // Depends on ID being set on the line before, since the details are
                        // fetched by that online ID.
                        objDetail.ExtraDetails = OnlineDataServices.GetDetails(objDetail.ID);

                        return objDetail;
                    }

                    return null;
                };

                return MetroItemFactory.CreateItem(objModelProduct, funcGetDetail);
            }

            // The base method repeats the same null and filter check, so this path returns null.
            return base.CreateItem(objModelProduct);
        }
        #endregion
    }
}
