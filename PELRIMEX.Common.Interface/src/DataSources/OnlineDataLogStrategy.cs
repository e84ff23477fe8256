/*
 * Extends local statistics logging with calls to the online data service, sending the web service
 * and session keys from ServiceMain with each call. Items with a positive ID are identified by
 * that ID; otherwise they are identified by author, library and item numbers.
 */
namespace PELRIMEX.Common.Interface.DataSources
{
    using System;
    using PELRIMEX.Common.Interface.DataSources.Online;
    using PELRIMEX.Common.Interface.Models.Metro;
    using PELRIMEX.Common.Interface.Services;    
    public class OnlineDataLogStrategy : LocalDataLogStrategy
    {      
        /// <summary>
        /// Sends the like or unlike to the service first and logs any failure. Local favorite
        /// logging then runs in either case.
        /// </summary>
        public override void LogFavoriteToogle(IMetroItem objItem, bool bFavorite)
        {
            try
            {
                using (var objService = OnlineDataServices.GetServiceInstance())
                {
                    string sWebServiceKey = ServiceMain.WebServiceKey;
                    string sSessionKey = ServiceMain.SessionKey;
                    if(objItem.ID > 0)
                        objService.LikeContent(sWebServiceKey, sSessionKey, objItem.ID, bFavorite);
                    else
                        objService.LikeContentWithNumbers(sWebServiceKey, sSessionKey, objItem.AuthorNumber, objItem.LibraryNumber, objItem.Number, bFavorite);
                }
            }
            catch (Exception excError)
            {
                ServiceLogger.LogError(excError);
            }
            base.LogFavoriteToogle(objItem, bFavorite);
        }
        /// <summary>
        /// Local view logging runs first, then the opened-content call. Each service instance is
        /// disposed after its single call.
        /// </summary>
        public override void LogItemView(IMetroItem objItem, string sSourceIdentifier)
        {
            base.LogItemView(objItem, sSourceIdentifier);            
            using (var objService = OnlineDataServices.GetServiceInstance())
            {
                string sWebServiceKey = ServiceMain.WebServiceKey;
                string sSessionKey = ServiceMain.SessionKey;
                if (objItem.ID > 0)
                    objService.LogOpenedContent(sWebServiceKey, sSessionKey, objItem.ID, 1);
                else
                    objService.LogOpenedContentWithNumbers(sWebServiceKey, sSessionKey, objItem.AuthorNumber, objItem.LibraryNumber, objItem.Number, 1);
            }                        
        }
        /// <summary>
        /// Local insert logging runs before the used-content call, and that includes adding the
        /// item to the inserted-items list.
        /// </summary>
        public override void LogItemInsert(IMetroItem objItem, string sSourceIdentifier)
        {                        
            base.LogItemInsert(objItem, sSourceIdentifier);
            using (var objService = OnlineDataServices.GetServiceInstance())
            {
                string sWebServiceKey = ServiceMain.WebServiceKey;
                string sSessionKey = ServiceMain.SessionKey;
                if (objItem.ID > 0)
                    objService.LogUsedContent(sWebServiceKey, sSessionKey, objItem.ID);
                else
                    objService.LogUsedContentWithNumbers(sWebServiceKey, sSessionKey, objItem.AuthorNumber, objItem.LibraryNumber, objItem.Number);
            }
        }
        /// <summary>
        /// Searches are logged locally only.
        /// </summary>
        public override void LogSearch(string sTermSearched)
        {
            base.LogSearch(sTermSearched);            
        }
    }
}
