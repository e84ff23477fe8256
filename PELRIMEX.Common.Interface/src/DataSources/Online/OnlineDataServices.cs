/*
 * Builds the online content service client and wraps its detail and item lookups, so that item
 * lists returned by the service can become metro items that fetch their details later. Each lookup
 * opens its own client and disposes it when the call returns. The two CreateItems overloads differ
 * only in the keys their detail loader uses: the first reads the service and session keys from
 * ServiceMain when the details are actually loaded, and the second captures the keys passed in
 * when the items are created.
 */
using System;
using PELRIMEX.Common.Interface.Classes;
using PELRIMEX.Common.Interface.MetroContentService;
using PELRIMEX.Common.Interface.Models.Metro;
using PELRIMEX.Common.Interface.Services;
using System.ServiceModel;
using PELRIMEX.Core.Entities.Search;

namespace PELRIMEX.Common.Interface.DataSources.Online
{
    public static class OnlineDataServices
    {
        public static IMetroItem[] CreateItems(MainItem[] arrItems)
        {
            // The factory keeps this delegate and invokes it later with an item ID, so the keys
            // are looked up at load time, not now.
            Func<int, ContentDetail> d
                = 
                new Func<int, ContentDetail>((int iItemID) => 
                { 
                    return GetDetails(iItemID); 
                });
            return MetroItemFactory.CreateItems(arrItems, d);
        }

        public static IMetroItem[] CreateItems(string sServiceKey, string sSessionKey, MainItem[] arrItems)
        {
            // Capturing sServiceKey and sSessionKey keeps detail loads on the same keys that
            // produced the listing, even if the global session keys change afterwards.
            Func<int, ContentDetail> d
                =
                new Func<int, ContentDetail>((int iItemID) => 
                { 
                    return GetDetails(sServiceKey, sSessionKey, iItemID); 
                });
            return MetroItemFactory.CreateItems(arrItems, d);
        }

        public static ContentServiceClient GetServiceInstance()
        {
            // Creates a new client on every call, using the "SOAPEndPoint" basic binding and the
            // ContentService.svc address under the web services base path.
            return new ContentServiceClient(ServiceWeb.GetBasicBinding("SOAPEndPoint"), new System.ServiceModel.EndpointAddress(ServiceWeb.CombineToBaseMetroWebServicesPath("ContentService.svc")));
        }

        public static ContentDetail GetDetails(int iItemID)
        {
            return GetDetails(ServiceMain.WebServiceKey, ServiceMain.SessionKey, iItemID);
        }

        public static ContentDetail GetDetails(string sServiceKey, string sSessionKey, int iItemID)
        {
            using (ContentServiceClient objClient = GetServiceInstance())
            {
                return objClient.GetDetail(sServiceKey, sSessionKey, iItemID);
            }
        }

        public static MainItem GetItemInfo(string sAuthorNumber, string sLibraryNumber, string sPartNumber)
        {
            return GetItemInfo(ServiceMain.WebServiceKey, ServiceMain.SessionKey, sAuthorNumber, sLibraryNumber, sPartNumber);
        }

        public static MainItem GetItemInfo(string sServiceKey, string sSessionKey, string sAuthorNumber, string sLibraryNumber, string sPartNumber)
        {
            using (ContentServiceClient objClient = GetServiceInstance())
            {
                return objClient.GetItem(sServiceKey, sSessionKey, sAuthorNumber, sLibraryNumber, sPartNumber);
            }
        }
    }
}
