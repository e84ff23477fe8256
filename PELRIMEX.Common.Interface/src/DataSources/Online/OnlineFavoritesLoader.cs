/*
 * Lists the user's favorites from the online content service. The first page uses ListFavorites,
 * which takes only a page size, and later pages use ListNextFavorites, which takes a page number.
 * Each call opens its own client in a using block, sends the web service and session keys with the
 * graphic type as an int, and appends the converted items without a duplicate check.
 */
using System.Collections.Generic;
using System.Linq;
using PELRIMEX.Common.Interface.MetroContentService;
using PELRIMEX.Common.Interface.Models.Metro;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Core.Entities.Search;

namespace PELRIMEX.Common.Interface.DataSources.Online
{
    public class OnlineFavoritesLoader : AListDataLoader
    {
        #region constructors - destructors

        public OnlineFavoritesLoader(SearchGraphicFilter objGraphicType)  : base(objGraphicType)
        {}

        #endregion

        #region methods
        protected override void LoadItems(ICollection<IMetroItem> lstItems, int iPageSize)
        {
            using (ContentServiceClient objClient = OnlineDataServices.GetServiceInstance())
            {
                string sWebServiceKey = ServiceMain.WebServiceKey;
                string sOauthSessionKey = ServiceMain.SessionKey;

                // The first-page call takes no page or offset, so the service decides where the
                // list starts.
                MainResult objOutput = objClient.ListFavorites(sWebServiceKey, sOauthSessionKey, iPageSize, (int)_objGraphicType);

                // Results are turned into items with the same keys used for the request; ToList
                // runs the conversion before any item is appended.
                var items = OnlineDataServices.CreateItems(sWebServiceKey, sOauthSessionKey, objOutput.Items).ToList();

                foreach (IMetroItem objMetroItem in items)
                {
                    lstItems.Add(objMetroItem);
                }
            }
        }

        protected override void LoadNextItems(ICollection<IMetroItem> lstItems, int iPage, int iPageSize)
        {
            using (ContentServiceClient objClient = OnlineDataServices.GetServiceInstance())
            {
                string sWebServiceKey = ServiceMain.WebServiceKey;
                string sOauthSessionKey = ServiceMain.SessionKey;

                // Here the page number itself is sent, not an offset, which differs from the
                // recent loader.
                MainResult objOutput = objClient.ListNextFavorites(sWebServiceKey, sOauthSessionKey, iPage, iPageSize, (int)_objGraphicType);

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
