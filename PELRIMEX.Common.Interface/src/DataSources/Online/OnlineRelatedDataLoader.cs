/*
 * Fetches items related to a source item from the online content service and appends them to a
 * caller-supplied collection, one page at a time. The base class calls LoadItems for the first
 * page and LoadNextItems for later ones. Both methods follow the same path: they skip non-product
 * items, open a service client for the duration of the call, query by the item's ID or by its
 * author, library and item numbers, then convert the result into items. The web-service and
 * session keys come from ServiceMain on each call, and the graphic filter held by the base class
 * is sent as an integer.
 */
using System.Collections.Generic;
using System.Linq;
using PELRIMEX.Common.Interface.MetroContentService;
using PELRIMEX.Common.Interface.Models.Metro;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Core.Entities.Search;

namespace PELRIMEX.Common.Interface.DataSources.Online
{
    public class OnlineRelatedDataLoader : AListDataLoader
    {
        /// <summary>
        /// Item whose relations are listed; assigned once by the constructor and read by both load
        /// methods.
        /// </summary>
        private IMetroItem _objSourceItem;

        public OnlineRelatedDataLoader(IMetroItem objSourceItem, SearchGraphicFilter objGraphicType)
            : base(objGraphicType)
        {
            _objSourceItem = objSourceItem;
        }

        protected override void LoadItems(ICollection<IMetroItem> lstItems, int iPageSize)
        {
            // Non-product items return before any service call, so the collection stays unchanged.
            if (!_objSourceItem.IsProduct)
                return;
            using (ContentServiceClient objClient = OnlineDataServices.GetServiceInstance())
            {
                string sServiceKey = ServiceMain.WebServiceKey, sSessionKey = ServiceMain.SessionKey;
                MainResult objResult = null;
                // An ID of 0 selects the lookup by author, library and item number; any other ID
                // is sent on its own.
                if (_objSourceItem.ID == 0)
                {
                    objResult = objClient.ListRelatedByPN(
                        sServiceKey, 
                        sSessionKey, 
                        _objSourceItem.AuthorNumber,
                        _objSourceItem.LibraryNumber,
                        _objSourceItem.Number,
                        iPageSize, 
                        (int)_objGraphicType
                    );
                }
                else
                {
                    objResult = objClient.ListRelated(
                        sServiceKey,
                        sSessionKey,
                        _objSourceItem.ID, 
                        iPageSize, 
                        (int)_objGraphicType
                    );
                }
                // ToList builds every item before the first one is added to lstItems.
                foreach (IMetroItem item in OnlineDataServices.CreateItems(sServiceKey, sSessionKey, objResult.Items).ToList())
                {
                    lstItems.Add(item);
                }
            }
        }

        /// <summary>
        /// Mirrors LoadItems but also passes iPage to the "Next" service calls to choose which page
        /// to return.
        /// </summary>
        protected override void LoadNextItems(ICollection<IMetroItem> lstItems, int iPage, int iPageSize)
        {
            if (!_objSourceItem.IsProduct)
                return;
            using (ContentServiceClient objClient = OnlineDataServices.GetServiceInstance())
            {
                string sServiceKey = ServiceMain.WebServiceKey, sSessionKey = ServiceMain.SessionKey;
                MainResult objResult = null;
                if (_objSourceItem.ID == 0)
                {
                    objResult = objClient.ListNextRelatedByPN(
                        sServiceKey,
                        sSessionKey,
                        _objSourceItem.AuthorNumber,
                        _objSourceItem.LibraryNumber,
                        _objSourceItem.Number,
                        iPage,
                        iPageSize,
                        (int)_objGraphicType
                    );
                }
                else
                {
                    objResult = objClient.ListNextRelated(
                        sServiceKey,
                        sSessionKey,
                        _objSourceItem.ID,
                        iPage,
                        iPageSize,
                        (int)_objGraphicType
                    );
                }
                // Items are appended; earlier pages already in lstItems are not cleared.
                foreach (IMetroItem item in OnlineDataServices.CreateItems(sServiceKey, sSessionKey, objResult.Items).ToList())
                {
                    lstItems.Add(item);
                }
            }
        }
    }
}
