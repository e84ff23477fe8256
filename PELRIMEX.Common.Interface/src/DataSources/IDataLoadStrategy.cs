/*
 * Declares a strategy that hands out an IListDataLoader for each kind of item list (current
 * project, recent, related to a given item, a search term, top-for-you and favorites), and that
 * also builds an IMetroItem from a ModelProduct and tells whether an item is a favorite.
 */
using PELRIMEX.Common.Interface.Models;
using PELRIMEX.Common.Interface.Models.Metro;
using System;

namespace PELRIMEX.Common.Interface.DataSources
{
    /// <summary>
    /// Returns IListDataLoader
    /// 
    /// </summary>
    public interface IDataLoadStrategy
    {
        /// <summary>
        /// Returns the data source of the ProjectView
        /// </summary>
        IListDataLoader GetCurrentProjectLoader();

        IListDataLoader GetRecentLoader();

        IListDataLoader GetRelatedLoader(IMetroItem objItem);

        IListDataLoader GetSearchLoader(String sTermSearched);

        IListDataLoader GetTopForYouLoader();

        IListDataLoader GetFavoritesLoader();

        IMetroItem CreateItem(PELRIMEX.Common.Interface.Models.ModelProduct objModelProduct);

        Boolean IsFavorite(IMetroItem objItem);
    }
}
