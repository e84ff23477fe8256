/*
 * Searches the online content service for a term that is fixed when the loader is built. The first
 * page calls SearchContent with the term and a page size. Later pages call SearchNextContent,
 * which also takes a page number. Each call opens its own client in a using block and passes the
 * graphic type as an int, and every returned item is appended.
 */
using System.Collections.Generic;
using System.Linq;
using PELRIMEX.Common.Interface.MetroContentService;
using PELRIMEX.Common.Interface.Models.Metro;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Core.Entities.Search;

namespace PELRIMEX.Common.Interface.DataSources.Online
{
            
    public class OnlineSearchDataLoader : AListDataLoader
    {
        #region members

        /// <summary>
        /// The same term is sent with every page request; a new search needs a new loader.
        /// </summary>
        private string _sSearchedTerm;

        #endregion

        #region constructors - destructors

        public OnlineSearchDataLoader(string sSearchedTerm, SearchGraphicFilter objGraphicType) : base(objGraphicType)
        {
            _sSearchedTerm = sSearchedTerm;
        }

        #endregion

        #region methods

        protected override void LoadItems(ICollection<IMetroItem> lstItems, int iPageSize)
        {
            using (ContentServiceClient objClient = OnlineDataServices.GetServiceInstance())
            {
                string sWebServiceKey = ServiceMain.WebServiceKey;
                string sOauthSessionKey = ServiceMain.SessionKey;

                // The first-page request carries no page number, so the service returns the start
                // of the results.
                MainResult objOutput = objClient.SearchContent(sWebServiceKey, sOauthSessionKey, _sSearchedTerm, iPageSize, (int)_objGraphicType);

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

                // The page number is sent as it is, not turned into an offset, so the service does
                // the windowing.
                MainResult objOutput = objClient.SearchNextContent(sWebServiceKey, sOauthSessionKey, _sSearchedTerm, iPage, iPageSize, (int)_objGraphicType);

                // Items are built with the keys used for the request, and ToList runs that work
                // before the client is disposed.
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
