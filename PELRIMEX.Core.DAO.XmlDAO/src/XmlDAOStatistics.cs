using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Services;
using PELRIMEX.Core.Utils.IOLongPaths;

namespace PELRIMEX.Core.DAO.XmlDAO
{
    /// <summary>
    /// Keeps the use statistics of a location in the location's Statistics folder: one item DB
    /// (statistics.xml) with the uses, views and last use of each product or typical, and the items
    /// used together with it; and one DB of the logged searches (searches.xml).
    /// </summary>
    public class XmlDAOStatistics : AXMLLocationAwareDAO, IStatisticsDAO
    {
        #region Constants
        private const string CONST_S_STATISTICS_FILENAME = "statistics.xml";
        private const string CONST_S_SEARCHES_FILENAME = "searches.xml";

        private const string CONST_S_STATISTICS_ROOT_TAG = "statistics";
        private const string CONST_S_ITEM_TAG = "item";
        private const string CONST_S_RELATED_TAG = "related";
        private const string CONST_S_SEARCHES_ROOT_TAG = "searches";
        private const string CONST_S_SEARCH_TAG = "search";

        // db column names
        private const string CONST_S_TYPE_COLUMN = "type";
        private const string CONST_S_AUTHOR_COLUMN = "author";
        private const string CONST_S_LIBRARY_COLUMN = "library";
        private const string CONST_S_NUMBER_COLUMN = "number";
        private const string CONST_S_USES_COLUMN = "uses";
        private const string CONST_S_VIEWS_COLUMN = "views";
        private const string CONST_S_LAST_USE_COLUMN = "lastuse";
        private const string CONST_S_COUNT_COLUMN = "count";
        private const string CONST_S_VALUE_COLUMN = "value";

        private const string CONST_S_PRODUCT_TYPE = "PRODUCT";

        /// <summary>
        /// Order of the key columns: type, author, library, number. GetItemKey builds keys in this
        /// order and GetItem reads arrKey[0] to arrKey[3] by position, so reordering breaks lookups
        /// in existing files.
        /// </summary>
        private static readonly string[] CONST_ARR_ITEM_IDENTIFIERS = new string[] { CONST_S_TYPE_COLUMN, CONST_S_AUTHOR_COLUMN, CONST_S_LIBRARY_COLUMN, CONST_S_NUMBER_COLUMN };
        #endregion

        private ILibraryDAO _objLibraryDAO;
        private SingleDepthXmlDB _objItemsDB;
        private SingleDepthXmlDB _objSearchesDB;
        private readonly object _objLocker = new object();

        public XmlDAOStatistics(ILOCATION objLocation, ILibraryDAO objLibraryDAO)
            : base(objLocation)
        {
            _objLibraryDAO = objLibraryDAO;
            // Both databases live under the location's statistics path, so each location keeps its
            // own statistics.
            string sStatisticsPath = ServiceManager.GetLocationStatisticsPath(objLocation);
            _objItemsDB = new SingleDepthXmlDB(ZlpPathHelper.Combine(sStatisticsPath, CONST_S_STATISTICS_FILENAME), CONST_S_STATISTICS_ROOT_TAG, CONST_S_ITEM_TAG, CONST_ARR_ITEM_IDENTIFIERS);
            // Search nodes are keyed by the value column alone.
            _objSearchesDB = new SingleDepthXmlDB(ZlpPathHelper.Combine(sStatisticsPath, CONST_S_SEARCHES_FILENAME), CONST_S_SEARCHES_ROOT_TAG, CONST_S_SEARCH_TAG, CONST_S_VALUE_COLUMN);
        }

        #region Private Methods

        private static string[] GetItemKey(ILIBRARY_ITEM objItem)
        {
            // Must stay in the order of CONST_ARR_ITEM_IDENTIFIERS.
            return new string[] { objItem.EntityType, objItem.Library.Author.Number, objItem.Library.Number, objItem.Identifier };
        }

        private static void AppendItemKey(XmlNode objNode, string[] arrKey)
        {
            // arrKey must have at least four entries; each is written under the column at the same
            // index.
            for (int i = 0; i < CONST_ARR_ITEM_IDENTIFIERS.Length; i++)
            {
                AXmlDB.AppendStringAttribute(objNode, CONST_ARR_ITEM_IDENTIFIERS[i], arrKey[i]);
            }
        }

        private static string[] ReadItemKey(XmlNode objNode)
        {
            return CONST_ARR_ITEM_IDENTIFIERS.Select(sColumn => AXmlDB.GetStringAttribute(objNode, sColumn)).ToArray();
        }

        /// <summary>
        /// Returns the stored node of the item, or a new one with no uses and no views.
        /// </summary>
        private XmlNode GetItemNode(string[] arrKey)
        {
            XmlNode objNode = _objItemsDB.GetNode(arrKey);
            if (objNode == null)
            {
                // A new node is not stored here; the caller must save and commit it. It has no
                // lastuse attribute, so an item that is only viewed never counts as recent.
                objNode = AXmlDB.CreateNewEmptyElement(CONST_S_ITEM_TAG);
                AppendItemKey(objNode, arrKey);
                AXmlDB.AppendIntegerAttribute(objNode, CONST_S_USES_COLUMN, 0);
                AXmlDB.AppendIntegerAttribute(objNode, CONST_S_VIEWS_COLUMN, 0);
            }
            return objNode;
        }

        /// <summary>
        /// Adds one to the count of the related child with the given key, creating it when missing.
        /// </summary>
        private static void IncrementRelated(XmlNode objNode, string[] arrRelatedKey)
        {
            foreach (XmlNode objChildNode in objNode.ChildNodes)
            {
                // Keys match without regard to case, so "A1" and "a1" share one related entry.
                if (ReadItemKey(objChildNode).SequenceEqual(arrRelatedKey, StringComparer.InvariantCultureIgnoreCase))
                {
                    AXmlDB.SetIntegerAttribute(objChildNode, CONST_S_COUNT_COLUMN, AXmlDB.GetIntegerAttribute(objChildNode, CONST_S_COUNT_COLUMN) + 1);
                    return;
                }
            }
            XmlNode objRelatedNode = AXmlDB.CreateNewEmptyElement(CONST_S_RELATED_TAG, objNode);
            AppendItemKey(objRelatedNode, arrRelatedKey);
            AXmlDB.AppendIntegerAttribute(objRelatedNode, CONST_S_COUNT_COLUMN, 1);
        }

        /// <summary>
        /// Resolves a stored key to the product or typical it names; null when it no longer exists.
        /// </summary>
        private ILIBRARY_ITEM GetItem(string[] arrKey)
        {
            try
            {
                // The comparison is case-sensitive, and any other type is resolved as a typical.
                if (arrKey[0].Equals(CONST_S_PRODUCT_TYPE))
                {
                    IEDITABLE_AUTHOR objAuthor = _objLibraryDAO.GetAuthor(arrKey[1]);
                    if (objAuthor == null)
                    {
                        return null;
                    }
                    IEDITABLE_LIBRARY objLibrary = _objLibraryDAO.GetLibrary(arrKey[2], objAuthor);
                    if (objLibrary == null)
                    {
                        return null;
                    }
                    return _objLibraryDAO.GetProduct(arrKey[3], objLibrary);
                }
                // GetTypical takes number, library and author, the reverse of the key order.
                return ServiceManager.Current.GetManager(_objLocation).LibraryTypicalServices.GetTypical(arrKey[3], arrKey[2], arrKey[1]);
            }
            catch (Exception objEx)
            {
                // Any lookup error is logged and treated as a missing item, so one bad entry does
                // not abort a whole page.
                ServiceLoggerAncestor.TryLogError(objEx);
                return null;
            }
        }

        /// <summary>
        /// Adds to lstItems the items of one page of the ordered keys, skipping the ones that no
        /// longer exist.
        /// </summary>
        private void FillPage(IList<ILIBRARY_ITEM> lstItems, IEnumerable<string[]> lstKeys, int iOffset, int iPage)
        {
            // Offset and page count stored keys, not returned items. With offset 10 and page 10,
            // two missing items leave 8 added, and the next page still starts at 20.
            foreach (string[] arrKey in lstKeys.Skip(iOffset).Take(iPage))
            {
                ILIBRARY_ITEM objItem = GetItem(arrKey);
                if (objItem != null)
                {
                    lstItems.Add(objItem);
                }
            }
        }

        private IEnumerable<string[]> GetRecentKeys()
        {
            // Only nodes written by LogUse carry lastuse.
            return _objItemsDB.GetAllNodes()
                .Where(objNode => objNode.Attributes[CONST_S_LAST_USE_COLUMN] != null)
                .OrderByDescending(objNode => AXmlDB.GetLongAttribute(objNode, CONST_S_LAST_USE_COLUMN))
                .Select(ReadItemKey);
        }

        /// <summary>
        /// Related items of a node, the ones used together most often first.
        /// </summary>
        private static IEnumerable<KeyValuePair<string[], int>> GetRelatedKeys(XmlNode objNode)
        {
            // Equal counts keep their child order, since OrderByDescending is stable.
            return objNode.ChildNodes.Cast<XmlNode>()
                .Select(objChildNode => new KeyValuePair<string[], int>(ReadItemKey(objChildNode), AXmlDB.GetIntegerAttribute(objChildNode, CONST_S_COUNT_COLUMN)))
                .OrderByDescending(objPair => objPair.Value);
        }

        #endregion

        #region IStatisticsDAO Members

        /// <summary>
        /// Counts one use of objItem, makes it the most recent item and links it both ways with
        /// each item used before it.
        /// </summary>
        public void LogUse(ICollection<ILIBRARY_ITEM> lstPreviouslyUsed, ILIBRARY_ITEM objItem)
        {
            // Writes are serialized by this lock; the Load methods read without it.
            lock (_objLocker)
            {
                string[] arrKey = GetItemKey(objItem);
                XmlNode objNode = GetItemNode(arrKey);
                AXmlDB.SetIntegerAttribute(objNode, CONST_S_USES_COLUMN, AXmlDB.GetIntegerAttribute(objNode, CONST_S_USES_COLUMN) + 1);
                // Stored in ticks, so uses within the same second keep their order.
                AXmlDB.SetLongAttribute(objNode, CONST_S_LAST_USE_COLUMN, DateTime.UtcNow.Ticks);

                // With a null list, the call only counts the use and updates lastuse.
                if (lstPreviouslyUsed != null)
                {
                    foreach (ILIBRARY_ITEM objPreviousItem in lstPreviouslyUsed)
                    {
                        string[] arrPreviousKey = GetItemKey(objPreviousItem);
                        // An item is never linked to itself. Duplicates in lstPreviouslyUsed are
                        // not filtered, so an item listed twice adds 2 to its count under this
                        // item.
                        if (arrPreviousKey.SequenceEqual(arrKey, StringComparer.InvariantCultureIgnoreCase))
                        {
                            continue;
                        }
                        IncrementRelated(objNode, arrPreviousKey);
                        // A previous item with no stored node gets one with zero uses, which is
                        // then saved. It shows up in LoadTopItems, but not in the recent lists
                        // until it is used itself.
                        XmlNode objPreviousNode = GetItemNode(arrPreviousKey);
                        IncrementRelated(objPreviousNode, arrKey);
                        _objItemsDB.SaveNode(objPreviousNode);
                    }
                }
                _objItemsDB.SaveNode(objNode);
                // Commit runs once, after every touched node has been saved.
                _objItemsDB.Commit();
            }
        }

        public void LogView(ILIBRARY_ITEM objItem)
        {
            lock (_objLocker)
            {
                XmlNode objNode = GetItemNode(GetItemKey(objItem));
                AXmlDB.SetIntegerAttribute(objNode, CONST_S_VIEWS_COLUMN, AXmlDB.GetIntegerAttribute(objNode, CONST_S_VIEWS_COLUMN) + 1);
                _objItemsDB.SaveNode(objNode);
                _objItemsDB.Commit();
            }
        }

        /// <summary>
        /// Searches are counted by their trimmed text, without regard to case.
        /// </summary>
        public void LogSearch(string sSearch)
        {
            // Null, empty and whitespace-only searches are not counted.
            if (String.IsNullOrEmpty(sSearch) || sSearch.Trim().Length == 0)
            {
                return;
            }
            string sValue = sSearch.Trim();
            lock (_objLocker)
            {
                XmlNode objNode = _objSearchesDB.GetNode(sValue);
                if (objNode == null)
                {
                    objNode = AXmlDB.CreateNewEmptyElement(CONST_S_SEARCH_TAG);
                    AXmlDB.AppendStringAttribute(objNode, CONST_S_VALUE_COLUMN, sValue);
                    // Starts at 0 because the shared increment below makes the first count 1.
                    AXmlDB.AppendIntegerAttribute(objNode, CONST_S_COUNT_COLUMN, 0);
                }
                AXmlDB.SetIntegerAttribute(objNode, CONST_S_COUNT_COLUMN, AXmlDB.GetIntegerAttribute(objNode, CONST_S_COUNT_COLUMN) + 1);
                _objSearchesDB.SaveNode(objNode);
                _objSearchesDB.Commit();
            }
        }

        /// <summary>
        /// The items most often used together with the recent items, not counting the recent items
        /// themselves.
        /// </summary>
        public void LoadSuggestedItems(IList<ILIBRARY_ITEM> lstItems, Int32 iOffset, Int32 iPage)
        {
            List<XmlNode> lstNodes = _objItemsDB.GetAllNodes()
                .Where(objNode => objNode.Attributes[CONST_S_LAST_USE_COLUMN] != null)
                .ToList();
            // Items already used are excluded from suggestions, matched on their identifier
            // without regard to case.
            HashSet<string> setUsed = new HashSet<string>(lstNodes.Select(objNode => AXmlDB.GetIdentifier(ReadItemKey(objNode))), StringComparer.InvariantCultureIgnoreCase);

            Dictionary<string, KeyValuePair<string[], int>> mapScoreByKey = new Dictionary<string, KeyValuePair<string[], int>>(StringComparer.InvariantCultureIgnoreCase);
            foreach (XmlNode objNode in lstNodes)
            {
                foreach (KeyValuePair<string[], int> objRelated in GetRelatedKeys(objNode))
                {
                    string sIdentifier = AXmlDB.GetIdentifier(objRelated.Key);
                    if (setUsed.Contains(sIdentifier))
                    {
                        continue;
                    }
                    // Counts add up across used items: an item related to A with count 3 and to B
                    // with count 2 gets a score of 5.
                    int iScore = mapScoreByKey.ContainsKey(sIdentifier) ? mapScoreByKey[sIdentifier].Value : 0;
                    mapScoreByKey[sIdentifier] = new KeyValuePair<string[], int>(objRelated.Key, iScore + objRelated.Value);
                }
            }
            FillPage(lstItems, mapScoreByKey.Values.OrderByDescending(objPair => objPair.Value).Select(objPair => objPair.Key), iOffset, iPage);
        }

        /// <summary>
        /// The most used items first; views break the ties.
        /// </summary>
        public void LoadTopItems(IList<ILIBRARY_ITEM> lstItems, Int32 iOffset, Int32 iPage)
        {
            // Includes nodes with no uses, such as items only viewed or only linked as related;
            // they sort after every used item.
            IEnumerable<string[]> lstKeys = _objItemsDB.GetAllNodes()
                .OrderByDescending(objNode => AXmlDB.GetIntegerAttribute(objNode, CONST_S_USES_COLUMN))
                .ThenByDescending(objNode => AXmlDB.GetIntegerAttribute(objNode, CONST_S_VIEWS_COLUMN))
                .Select(ReadItemKey);
            FillPage(lstItems, lstKeys, iOffset, iPage);
        }

        /// <summary>
        /// Hands the author, library and item numbers of one page of recent items to validation,
        /// which decides what to add.
        /// </summary>
        public void LoadRecentItemsValidation(IList<ILIBRARY_ITEM> lstItems, Action<string, string, string> validation, Int32 iOffset, Int32 iPageSize)
        {
            foreach (string[] arrKey in GetRecentKeys().Skip(iOffset).Take(iPageSize))
            {
                // Only author, library and number are passed; the type is not, and keys are not
                // checked for existence before the call.
                validation(arrKey[1], arrKey[2], arrKey[3]);
            }
        }

        /// <summary>
        /// The last used items first.
        /// </summary>
        public void LoadRecentItems(IList<ILIBRARY_ITEM> lstItems, Int32 iOffset, Int32 iPage)
        {
            FillPage(lstItems, GetRecentKeys(), iOffset, iPage);
        }

        public void LoadRelatedItems(IList<ILIBRARY_ITEM> lstItems, ILIBRARY_ITEM objItem, Int32 iOffset, Int32 iPage)
        {
            XmlNode objNode = _objItemsDB.GetNode(GetItemKey(objItem));
            // An item with no stored node adds nothing.
            if (objNode == null)
            {
                return;
            }
            FillPage(lstItems, GetRelatedKeys(objNode).Select(objPair => objPair.Key), iOffset, iPage);
        }

        #endregion

        public override void DisableCaching()
        {

        }

        public override void EnableCaching()
        {

        }
    }
}
