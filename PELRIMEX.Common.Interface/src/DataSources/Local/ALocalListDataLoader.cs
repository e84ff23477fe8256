/*
 * Fills a page of display items by pulling raw library items from every available location in turn
 * and converting each one into a display item. LoadNextItems gives each location a share of the
 * page and keeps a per-location read offset from page to page, so paging resumes where each
 * location stopped. Subclasses supply the raw items through DoLoadOriginalItems. GetItem turns
 * each raw item into a product or typical display item that must pass the graphic type filter. A
 * static lock serialises those cache lookups across all loaders.
 */
using PELRIMEX.Common.Interface.Models;
using PELRIMEX.Common.Interface.Models.Metro;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Core.DAO;
using PELRIMEX.Core.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Messaging;

namespace PELRIMEX.Common.Interface.DataSources.Local
{
    public abstract class ALocalListDataLoader : AListDataLoader
    {
        /// <summary>
        /// Static, so it is shared by every instance of every subclass; GetItem calls on different
        /// loaders also wait for each other while they use the cache and the filter.
        /// </summary>
        private static readonly object _objParallelListLocker = new object();

        /// <summary>
        /// Any product or typical this filter rejects makes GetItem return null, and the item is
        /// then left out of the page.
        /// </summary>
        private IGraphicTypeFilter _iGraphicTypeFilter;

        /// <summary>
        /// Offset each location reached at the end of the previous page.
        /// </summary>
        private readonly Dictionary<string, int> _mapNextLocationOffsets = new Dictionary<string, int>();

        /// <summary>
        /// Subclasses append raw items of one location to lstLibraryItems, starting at iOffset;
        /// LoadNextItems passes the per-location share as the last argument and advances that
        /// location's offset by however many items were appended.
        /// </summary>
        protected abstract void DoLoadOriginalItems(
            ModelLocation objLocation,
            IList<ILIBRARY_ITEM> lstLibraryItems,
            int iOffset, int iPage);

        public ALocalListDataLoader(IGraphicTypeFilter iGraphicTypeFilter,
            PELRIMEX.Core.Entities.Search.SearchGraphicFilter objGraphicType):
            base(objGraphicType)
        {
            _iGraphicTypeFilter = iGraphicTypeFilter;
        }

        /// <summary>
        /// Only non-null results of GetItem are appended, so rejected or failing source items
        /// disappear without a trace in the list.
        /// </summary>
        protected void DoListItems(ICollection<IMetroItem> lstItems, IEnumerable<ILIBRARY_ITEM> lstSourceItems)
        {
            IMetroItem objItem;
            foreach (var objSourceItem in lstSourceItems)
            {
                objItem = GetItem(objSourceItem);
                if (objItem != null)
                {
                    lstItems.Add(objItem);
                }
            }
        }

        /// <summary>
        /// Products are resolved to their cached ModelProduct, typicals are used as they are, and
        /// any other item is looked up in the cache, first as a product and then as a typical. The
        /// result passes only if the graphic type filter accepts it. Returns null when nothing
        /// matches or the filter rejects the item.
        /// </summary>
        protected virtual IMetroItem GetItem(ILIBRARY_ITEM objSourceItem)
        {
            try
            {
                if (objSourceItem is IPRODUCT)
                {
                    lock (_objParallelListLocker)
                    {
                        ModelProduct objModelProduct = ServiceCache.GetProduct(objSourceItem as IPRODUCT);
                        if (_iGraphicTypeFilter.IsValid(objModelProduct))
                        {
                            return Models.Metro.MetroItemFactory.CreateItem(objModelProduct);
                        }
                    }
                }
                else if (objSourceItem is ModelLibraryTypical)
                {
                    lock (_objParallelListLocker)
                    {
                        ModelLibraryTypical objModelTypical = objSourceItem as ModelLibraryTypical;
                        if (_iGraphicTypeFilter.IsValid(objModelTypical))
                        {
                            return Models.Metro.MetroItemFactory.CreateItem(objModelTypical);
                        }
                    }
                }
                else
                {
                    // The product lookup uses the location, author and library numbers plus the
                    // identifier; the typical lookup uses the same keys without the location, and
                    // is reached only if no accepted product was found.
                    lock (_objParallelListLocker)
                    {
                        //Try retrieving the product from cache
                        ModelProduct objModelProduct = ServiceCache.SearchProduct(objSourceItem.Library.Location.Number,
                            objSourceItem.Library.Author.Number,
                            objSourceItem.Library.Number,
                            objSourceItem.Identifier);
                        if (objModelProduct != null && _iGraphicTypeFilter.IsValid(objModelProduct))
                        {
                            return Models.Metro.MetroItemFactory.CreateItem(objModelProduct);
                        }
                        //If product is not in cache, try typical
                        ModelLibraryTypical objModelTypical = ServiceCache.SearchTypical(objSourceItem.Library.Author.Number,
                            objSourceItem.Library.Number,
                            objSourceItem.Identifier);
                        if (objModelTypical != null && _iGraphicTypeFilter.IsValid(objModelTypical))
                        {
                            return Models.Metro.MetroItemFactory.CreateItem(objModelTypical);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception during lookup or creation is logged and the item becomes null, so
                // one bad item does not abort the whole page.
                Services.ServiceLogger.LogMessage(string.Format("*** ERROR trying to get the item ({0}) to fill the search results. See details below.",
                    objSourceItem.Description));
                Services.ServiceLogger.LogError(ex);
                //In case of error, we substitute the item with NULL
            }
            return null;
        }

        protected override void LoadItems(ICollection<IMetroItem> lstItems, int iPageSize)
        {
            // A first load is page 1, which also clears every stored location offset.
            LoadNextItems(lstItems, 1, iPageSize);
        }

        /// <summary>
        /// Worked example: page 1, page size 10, three available locations A, B and C give each a
        /// share of max(10/3,1)=3. If each adds 3 items, remaining drops to 7, 4 and then 1. A is
        /// asked for 3 again, so a page can end with more than iPageSize items and iRemainingItems
        /// can go below zero.
        /// </summary>
        protected override void LoadNextItems(ICollection<IMetroItem> lstItems, int iPage, int iPageSize)
        {
            // Each location resumes where it stopped on the previous page; a location not seen
            // before starts from the page offset.
            int iOffset = (iPage - 1) * iPageSize;
            // Page 1 or lower starts a new listing, so offsets left from an earlier listing are
            // dropped.
            if (iPage <= 1)
            {
                _mapNextLocationOffsets.Clear();
            }
            int iRemainingItems = iPageSize;

            IList<ModelLocation> lstLocations = new List<ModelLocation>();
            Dictionary<string, int> mapLocationOffsets = new Dictionary<string, int>();
            foreach (var objViewLocation in ServiceCache.Locations)
            {
                if (objViewLocation.IsAvailable)
                {
                    lstLocations.Add(objViewLocation.Location);
                    int iStoredOffset;
                    mapLocationOffsets[objViewLocation.Number] =
                        _mapNextLocationOffsets.TryGetValue(objViewLocation.Number, out iStoredOffset) ? iStoredOffset : iOffset;
                }
            }
            // When no location is available, nothing is added and the stored offsets stay as they
            // were.
            if (lstLocations.Count == 0)
            {
                return;
            }
            Queue<ModelLocation> queueLocations = new Queue<ModelLocation>(lstLocations);
            // The share is an integer division with a floor of 1, so a page size smaller than the
            // location count still asks each location for one item.
            int iMaxPageSizePerLocation = Math.Max(iRemainingItems / queueLocations.Count, 1);
            while (iRemainingItems > 0 && queueLocations.Count > 0)
            {
                ModelLocation objNextLocation = queueLocations.Dequeue();

                List<ILIBRARY_ITEM> lstLocalItems = new List<ILIBRARY_ITEM>();
                DoLoadOriginalItems(
                    objNextLocation,
                    lstLocalItems,
                    mapLocationOffsets[objNextLocation.Number],
                    iMaxPageSizePerLocation);

                List<IMetroItem> lstLoadedItems = new List<IMetroItem>();
                DoListItems(lstLoadedItems, lstLocalItems);

                int iLoadedItemsBeforeExtraValidations = 0;
                if (lstLoadedItems.Count > 0)
                {
                    foreach (IMetroItem objLoadedItem in lstLoadedItems)
                    {
                        // Items the collection already contains, as judged by its Contains, are
                        // skipped and do not count toward the page.
                        if (!lstItems.Contains(objLoadedItem))
                        {
                            lstItems.Add(objLoadedItem);
                            iLoadedItemsBeforeExtraValidations++;
                        }
                    }
                    iRemainingItems -= iLoadedItemsBeforeExtraValidations;
                }
                // The offset moves by the raw count read, including items dropped as null or
                // duplicate, so the next page does not read them again. A location that added
                // something goes back in the queue; one that added nothing is left out for the
                // rest of this page.
                mapLocationOffsets[objNextLocation.Number] += lstLocalItems.Count;
                if (iLoadedItemsBeforeExtraValidations > 0)
                {
                    queueLocations.Enqueue(objNextLocation);
                }
                else if (queueLocations.Count > 0)
                {
                    // When a location drops out, the remaining items are split again among the
                    // locations still queued; for example, 4 remaining over 2 queued locations
                    // gives 2 each.
                    iMaxPageSizePerLocation = Math.Max(iRemainingItems/queueLocations.Count, 1);
                }
            }
            // Only locations available on this page are written back; a location missing now keeps
            // the offset it had stored before.
            foreach (var objEntry in mapLocationOffsets)
            {
                _mapNextLocationOffsets[objEntry.Key] = objEntry.Value;
            }
        }
    }
}
