/*
 * Turns local products, library typicals and online web items into IMetroItem instances, keeping
 * one instance per author, library and number key. Every public method takes the same static lock
 * and delegates to a private GetOrCreateItem overload. That overload builds the key, returns the
 * cached item on a hit, and otherwise constructs the matching item type and stores it in a shared
 * CacheManager created with 500. All four source kinds share one cache and one key format. A
 * product and a web item with equal author, library and number therefore get the same instance, of
 * whichever type was created first. The array overloads hold the lock for the whole batch.
 */
using System;
using PELRIMEX.Core.DAO.XmlDAO;
using PELRIMEX.Common.Interface.DataSources.Local;
using PELRIMEX.Common.Interface.DataSources.Online;
using PELRIMEX.Common.Interface.Models;
using PELRIMEX.Common.Interface.MetroContentService;
using System.Linq;

namespace PELRIMEX.Common.Interface.Models.Metro
{
    public static class MetroItemFactory
    {
        #region Fields
        /// <summary>
        /// Guards _mapItemsCache, because the check-then-insert in each GetOrCreateItem overload
        /// must not interleave: two threads that both missed would otherwise create separate items
        /// for one key.
        /// </summary>
        private static readonly object _objLocker = new object();
        private static CacheManager<string, IMetroItem> _mapItemsCache = new CacheManager<string, IMetroItem>(500);
        #endregion

        #region Public methods
        public static IMetroItem CreateItem(ModelProduct objProduct)
        {
            lock (_objLocker)
            {
                return GetOrCreateItem(objProduct);
            }
        }

        public static IMetroItem CreateItem(ModelLibraryTypical objTypical)
        {
            lock (_objLocker)
            {
                return GetOrCreateItem(objTypical);
            }
        }

        /// <summary>
        /// The callback reaches the new item only on a cache miss; on a hit the existing item is
        /// returned with whatever it was created with.
        /// </summary>
        public static IMetroItem CreateItem(ModelProduct objProduct, Func<string, string, string, LocalMetroItemWithOnlineDetails.Detail> evGetDetails)
        {
            lock (_objLocker)
            {
                return GetOrCreateItem(objProduct, evGetDetails);
            }
        }

        public static IMetroItem CreateItem(MainItem objWebItem, Func<int, ContentDetail> evGetDetails)
        {
            lock (_objLocker)
            {
                return GetOrCreateItem(objWebItem, evGetDetails);
            }
        }

        /// <summary>
        /// An empty array yields an empty result, while a null array throws on Length; results keep
        /// the input order, one entry per input element.
        /// </summary>
        public static IMetroItem[] CreateItems(ModelProduct[] arrItems)
        {
            lock (_objLocker)
            {
                var lstItems = new IMetroItem[arrItems.Length];
                for (int i = 0; i < arrItems.Length; i++)
                {
                    lstItems[i] = GetOrCreateItem(arrItems[i]);
                }

                return lstItems;
            }
        }

        public static IMetroItem[] CreateItems(ModelProduct[] arrItems, Func<string, string, string, LocalMetroItemWithOnlineDetails.Detail> evGetDetails)
        {
            lock (_objLocker)
            {
                var lstItems = new IMetroItem[arrItems.Length];
                for (int i = 0; i < arrItems.Length; i++)
                {
                    lstItems[i] = GetOrCreateItem(arrItems[i], evGetDetails);
                }

                return lstItems;
            }
        }

        public static IMetroItem[] CreateItems(MainItem[] arrItems, Func<int, ContentDetail> evGetDetails)
        {
            lock (_objLocker)
            {
                var lstItems = new IMetroItem[arrItems.Length];
                for (int i = 0; i < arrItems.Length; i++)
                {
                    lstItems[i] = GetOrCreateItem(arrItems[i], evGetDetails);
                }

                return lstItems;
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// The author and library parts are prefixed by their lengths, so distinct part combinations
        /// never produce the same key.
        /// </summary>
        private static string GetKey(string sAuthor, string sLibrary, string sPartNumber)
        {
            // Example: GetKey("A1", "L2", "P7") gives "2:A1|2:L2|P7". Author "a|b" with library
            // "c" gives "3:a|b|1:c|P7", while author "a" with library "b|c" gives "1:a|3:b|c|P7",
            // so the two keys differ. A null part and an empty part both give "0:" and so produce
            // the same key.
            return (sAuthor ?? "").Length + ":" + sAuthor + "|" + (sLibrary ?? "").Length + ":" + sLibrary + "|" + sPartNumber;
        }

        private static IMetroItem GetOrCreateItem(ModelProduct objProduct)
        {
            string sKey = GetKey(objProduct.Author.Number, objProduct.Library.Number, objProduct.PartNumber);
            // Contains and GetItem are two separate cache calls; the lock held by the public
            // caller keeps the pair consistent.
            if (_mapItemsCache.Contains(sKey))
            {
                return _mapItemsCache.GetItem(sKey);
            }

            IMetroItem objItem = new LocalMetroItem(objProduct);
            _mapItemsCache.Update(sKey, objItem);
            return objItem;
        }

        private static IMetroItem GetOrCreateItem(ModelLibraryTypical objTypical)
        {
            string sKey = GetKey(objTypical.Library.Author.Number, objTypical.Library.Number, objTypical.Number);
            if (_mapItemsCache.Contains(sKey))
            {
                return _mapItemsCache.GetItem(sKey);
            }

            IMetroItem objItem = new TypicalMetroItem(objTypical);
            _mapItemsCache.Update(sKey, objItem);
            return objItem;
        }

        private static IMetroItem GetOrCreateItem(ModelProduct objProduct, Func<string, string, string, LocalMetroItemWithOnlineDetails.Detail> evGetDetails)
        {
            string sKey = GetKey(objProduct.Author.Number, objProduct.Library.Number, objProduct.PartNumber);
            if (_mapItemsCache.Contains(sKey))
            {
                return _mapItemsCache.GetItem(sKey);
            }

            IMetroItem objItem = new LocalMetroItemWithOnlineDetails(objProduct, evGetDetails);
            _mapItemsCache.Update(sKey, objItem);
            return objItem;
        }

        private static IMetroItem GetOrCreateItem(MainItem objWebItem, Func<int, ContentDetail> evGetDetails)
        {
            // The web item's own author, library and number fields feed the same key format as
            // local products.
            string sKey = GetKey(objWebItem.AuthorNumber, objWebItem.LibraryNumber, objWebItem.Number);
            if (_mapItemsCache.Contains(sKey))
            {
                return _mapItemsCache.GetItem(sKey);
            }

            IMetroItem objItem = new OnlineMetroItem(objWebItem, evGetDetails);
            _mapItemsCache.Update(sKey, objItem);
            return objItem;
        }
        #endregion
    }
}
