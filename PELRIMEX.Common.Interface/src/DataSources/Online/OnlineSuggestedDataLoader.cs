/*
 * Loads suggested items from the online content service page by page, filtered by the graphic type
 * given to the base loader. The first page and later pages use separate service operations. Both
 * wrap the returned items with the same service and session keys used for the request, so each
 * item's lazy detail load runs on those keys. Each call opens one client and disposes it after the
 * page has been appended.
 */
using System.Collections.Generic;
using System.Linq;
using PELRIMEX.Common.Interface.MetroContentService;
using PELRIMEX.Common.Interface.Models.Metro;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Core.Entities.Search;

namespace PELRIMEX.Common.Interface.DataSources.Online
{
    public class OnlineSuggestedDataLoader : AListDataLoader
    {
        public OnlineSuggestedDataLoader(SearchGraphicFilter objGraphicType)
            : base(objGraphicType)
        {
        }

        protected override void LoadItems(ICollection<IMetroItem> lstItems, int iPageSize)
        {
            using (ContentServiceClient objClient = OnlineDataServices.GetServiceInstance())
            {
                string sServiceKey = ServiceMain.WebServiceKey, sSessionKey = ServiceMain.SessionKey;
                // The graphic filter is sent to the service as its integer value.
                MainResult objResult = objClient.ListSuggestions(sServiceKey, sSessionKey, iPageSize, (int)_objGraphicType);
                // Items are appended to lstItems; anything already in the collection stays.
                foreach (IMetroItem item in OnlineDataServices.CreateItems(sServiceKey, sSessionKey, objResult.Items).ToList())
                {
                    lstItems.Add(item);
                }
            }
        }

        protected override void LoadNextItems(ICollection<IMetroItem> lstItems, int iPage, int iPageSize)
        {
            using (ContentServiceClient objClient = OnlineDataServices.GetServiceInstance())
            {
                string sServiceKey = ServiceMain.WebServiceKey, sSessionKey = ServiceMain.SessionKey;
                // iPage is passed through unchanged, and the service decides which items it
                // denotes.
                MainResult objResult = objClient.ListNextSuggestions(sServiceKey, sSessionKey, iPage, iPageSize, (int)_objGraphicType);
                foreach (IMetroItem item in OnlineDataServices.CreateItems(sServiceKey, sSessionKey, objResult.Items).ToList())
                {
                    lstItems.Add(item);
                }
            }
        }
    }
}
