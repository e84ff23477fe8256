/*
 * Supplies list loaders for the plumbing graphic type, based on the online strategy. It keeps a
 * category list, a library and a diameter from construction and passes them into each new loader.
 * Top-for-you receives all three. Search and recent receive the categories and the diameter, and
 * favorites only the categories.
 */
using System.Collections.Generic;
using PELRIMEX.Common.Interface.DataSources.DataLoaders.Plumbing;
using PELRIMEX.Common.Interface.DataSources.LocalCategory;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Entities.Search;

namespace PELRIMEX.Common.Interface.DataSources
{
    public class PlumbingDataLoadStrategy : OnlineDataLoadStrategy
    {
        private List<Category> categories;
        private ILIBRARY library;
        private double diameter;

        public PlumbingDataLoadStrategy(IGraphicTypeFilter objSearchGraphicFilter, SearchGraphicFilter objSearchGraphicType, List<Category> categories, ILIBRARY library, double diameter) : base(objSearchGraphicFilter, objSearchGraphicType)
        {
            // Unlike the electrical strategy, a null category list is stored as it is and passed
            // on to the loaders.
            this.categories = categories;
            this.library = library;
            this.diameter = diameter;
        }

        public override IListDataLoader GetTopForYouLoader()
        {
            return new PlumbingTopForYouDataLoader(_objLocalGraphicFilter, _objOnlineGraphicType, categories,library, diameter);
        }

        public override IListDataLoader GetSearchLoader(string sTermSearched)
        {
            return new LocalCategoryDiameterSearchDataLoader(sTermSearched, _objLocalGraphicFilter, _objOnlineGraphicType, categories, diameter);
        }

        public override IListDataLoader GetRecentLoader()
        {
            // The flags are false then true, the reverse of the electrical strategy, followed by
            // the diameter.
            return new LocalCategoryRecentDataLoader(_objLocalGraphicFilter, _objOnlineGraphicType, categories, false, true, diameter);
        }

        public override IListDataLoader GetFavoritesLoader()
        {
            // No diameter is passed here, unlike search and recent.
            return new LocalCategoryFavoritesDataLoader(_objLocalGraphicFilter, _objOnlineGraphicType, categories, false, true);
        }
    }
}
