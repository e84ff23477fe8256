/*
 * Supplies the list loaders for the electrical graphic type. Each getter builds a new loader from
 * the two filters held by the base strategy and the category list kept here. Top-for-you uses an
 * electrical-specific loader, while search, recent and favorites use the generic local-category
 * loaders.
 */
using System.Collections.Generic;
using PELRIMEX.Common.Interface.DataSources.DataLoaders.Electrical;
using PELRIMEX.Common.Interface.DataSources.LocalCategory;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Entities.Search;

namespace PELRIMEX.Common.Interface.DataSources
{
    public class ElectricalDataLoadStrategy : LocalDataLoadStrategy
    {
        private List<Category> _lstCategories;
        
        public ElectricalDataLoadStrategy(IGraphicTypeFilter objSearchGraphicFilter, SearchGraphicFilter objSearchGraphicType, List<Category> lstCategories) : base(objSearchGraphicFilter, objSearchGraphicType)
        {
            // A null category list is replaced by an empty one, so every loader built below gets a
            // non-null list.
            if (lstCategories != null)
            {
                // The caller's list instance is kept rather than copied, so later changes the
                // caller makes to it are seen by loaders created afterwards.
                _lstCategories = lstCategories;
            }
            else
            {
                _lstCategories = new List<Category>();
            }
        }

        public override IListDataLoader GetTopForYouLoader()
        {
            return new ElectricalTopForYouDataLoader(_objLocalGraphicFilter, _objOnlineGraphicType, _lstCategories);
        }

        public override IListDataLoader GetSearchLoader(string sTermSearched)
        {
            return new LocalCategorySearchDataLoader(sTermSearched, _objLocalGraphicFilter, _objOnlineGraphicType, _lstCategories);
        }

        public override IListDataLoader GetRecentLoader()
        {
            // The flags passed here are true then false, the reverse of the plumbing strategy,
            // which also passes a diameter.
            return new LocalCategoryRecentDataLoader(_objLocalGraphicFilter, _objOnlineGraphicType, _lstCategories, true, false);
        }

        public override IListDataLoader GetFavoritesLoader()
        {
            return new LocalCategoryFavoritesDataLoader(_objLocalGraphicFilter, _objOnlineGraphicType, _lstCategories, true, false);
        }
    }
}
