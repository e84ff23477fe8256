using System;
using System.Collections.Generic;
using PELRIMEX.Common.Interface.Models.Metro;
using PELRIMEX.Common.Interface.Services;

namespace PELRIMEX.Common.Interface.DataSources.Listeners
{
    /// <summary>
    /// Keeps the favorites and notifies when products are added to or removed from the favorites folder
    /// </summary>
    public class FavoritesListener
    {
        /// <summary>
        /// Called when some product are added to the favorites folder
        /// </summary>
        public static event Action<ICollection<IMetroItem>> FavoritesAdded;

        /// <summary>
        /// Called when some product are removed from the favorites folder
        /// </summary>
        public static event Action<ICollection<IMetroItem>> FavoritesRemoved;

        /// <summary>
        /// Newest favourites come first. The list is static and not synchronised, so all callers
        /// share one copy.
        /// </summary>
        private static List<IMetroItem> _lstFavorites= new List<IMetroItem>();
        internal static void RaiseFavoritesAdded(ICollection<IMetroItem> lstFavorites)
        {
            // The added items are inserted at the front in the order given. For example, adding
            // [A, B] to [C] gives [A, B, C].
            int iIndex = 0;
            foreach (var favorite in lstFavorites)
            {
                // Duplicates are not checked, so adding the same item twice leaves two entries.
                _lstFavorites.Insert(iIndex++, favorite);
            }

            // Handler exceptions are logged and not rethrown, so the list stays updated even if a
            // subscriber fails.
            try
            {
                if (FavoritesAdded != null)
                {
                    FavoritesAdded(lstFavorites);
                }
            }
            catch (Exception ex)
            {
                ServiceLogger.LogError(ex);
            }
        }

        internal static void RaiseFavoritesRemoved(ICollection<IMetroItem> lstFavoritesRemoved)
        {
            foreach (var favorite in lstFavoritesRemoved)
            {
                // Only the first matching entry is removed, and items that are missing are
                // ignored.
                _lstFavorites.Remove(favorite);
            }

            try
            {
                if (FavoritesRemoved != null)
                {
                    FavoritesRemoved(lstFavoritesRemoved);
                }
            }
            catch (Exception ex)
            {
                ServiceLogger.LogError(ex);
            }
        }

        /// <summary>
        /// Returns the live list rather than a copy, so callers see later changes and can modify it
        /// directly.
        /// </summary>
        internal static ICollection<IMetroItem> GetAllFavorites()
        {
            return _lstFavorites;
        }
    }
}
