/*
 * Lists recently used items from the online content service, using one call for every page.
 * LoadItems asks for page 1, and LoadNextItems opens a client, turns the page into an offset and
 * calls ListNextRecent. The converted items are appended to the collection.
 */
using System.Collections.Generic;
using System.Linq;
using PELRIMEX.Common.Interface.MetroContentService;
using PELRIMEX.Common.Interface.Models.Metro;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Core.Entities.Search;

namespace PELRIMEX.Common.Interface.DataSources.Online
{
    public class OnlineRecentDataLoader : AListDataLoader
    {
        #region constructors - destructors

        public OnlineRecentDataLoader(SearchGraphicFilter objGraphicType) : base(objGraphicType)
        {}

        #endregion

        #region methods

        protected override void LoadItems(ICollection<IMetroItem> lstItems, int iPageSize)
        {
            // The first page goes through the same offset-based call, starting at offset 0.
            LoadNextItems(lstItems, 1, iPageSize);
        }

        protected override void LoadNextItems(ICollection<IMetroItem> lstItems, int iPage, int iPageSize)
        {
            using (ContentServiceClient objClient = OnlineDataServices.GetServiceInstance())
            {
                string sWebServiceKey = ServiceMain.WebServiceKey;
                string sOauthSessionKey = ServiceMain.SessionKey;

                // Pages are 1-based and the service takes an offset: page 3 with a page size of 25
                // gives offset 50.
                int iOffset = (iPage - 1) * iPageSize;
                MainResult objOutput = objClient.ListNextRecent(sWebServiceKey, sOauthSessionKey, iOffset, iPageSize, (int)_objGraphicType);

                // Converted with the request's own keys; ToList runs the conversion while the
                // client is still open.
                var items = OnlineDataServices.CreateItems(sWebServiceKey, sOauthSessionKey, objOutput.Items).ToList();

                foreach (IMetroItem objMetroItem in items)
                {
                    lstItems.Add(objMetroItem);
                }
            }
        }

        #endregion
    }
}
