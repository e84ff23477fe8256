// Replacement for the content library's online servers: the service contracts as 003's clients call
// them (names, namespaces and actions of 003's proxies), with the operations the add-in calls only.
// The data types are 003's own.
using System.ServiceModel;
using System.ServiceModel.Web;
using System.IO;
using System.Runtime.Serialization;
using MelnoNia.Client.NetWS;
using PELRIMEX.Common.Interface.MetroContentService;
using PELRIMEX.Common.Interface.PELRIMEXDownloadLibraryService;
using PELRIMEX.Common.Interface.PELRIMEXMailService;
using PELRIMEX.Common.Interface.PELRIMEXProductsService;
using PELRIMEX.Common.Interface.PELRIMEXRenderService;
using PELRIMEX.Common.Interface.PELRIMEXSearchLibraryService;
using PELRIMEX.Common.Interface.PELRIMEXTypicalRenderService;
using LibraryService = PELRIMEX.Common.Interface.PELRIMEXLibraryService;

namespace ContentServices
{
    [ServiceContract(Name = "INETLoginService", Namespace = "http://tempuri.org/")]
    public interface ISignIn
    {
        [OperationContract(Action = "http://tempuri.org/INETLoginService/Login", ReplyAction = "http://tempuri.org/INETLoginService/LoginResponse")]
        NETSessionInfo Login(string sServiceKey, string sUser, string sPassword);
    }

    [ServiceContract(Name = "ILibraryService", Namespace = "http://tempuri.org/")]
    public interface ILibraries
    {
        [OperationContract(Action = "http://tempuri.org/ILibraryService/GetAuthors", ReplyAction = "http://tempuri.org/ILibraryService/GetAuthorsResponse")]
        LibraryService.ContentCommunityAuthor[] GetAuthors();

        [OperationContract(Action = "http://tempuri.org/ILibraryService/GetAuthorsByService", ReplyAction = "http://tempuri.org/ILibraryService/GetAuthorsByServiceResponse")]
        LibraryService.ContentCommunityAuthor[] GetAuthorsByService(string sServiceKey);

        [OperationContract(Action = "http://tempuri.org/ILibraryService/GetLibraries", ReplyAction = "http://tempuri.org/ILibraryService/GetLibrariesResponse")]
        LibraryService.ContentCommunityLibrary[] GetLibraries(string sAuthorNumber);

        [OperationContract(Action = "http://tempuri.org/ILibraryService/GetLibraryByNumber", ReplyAction = "http://tempuri.org/ILibraryService/GetLibraryByNumberResponse")]
        LibraryService.ContentCommunityLibrary GetLibraryByNumber(string sAuthorNumber, string sLibraryNumber);

        [OperationContract(Action = "http://tempuri.org/ILibraryService/GetLibraryChangeLog", ReplyAction = "http://tempuri.org/ILibraryService/GetLibraryChangeLogResponse")]
        StoreChangeLog GetLibraryChangeLog(string sAuthorNumber, string sLibraryNumber, string sLibraryVersion);
    }

    /// <summary>
    /// The change log of a library, under the name 003's LibraryChangeLog has; 003's type declares no
    /// members (the client keeps these as extension data), and Mono reads an empty one as null.
    /// </summary>
    [DataContract(Name = "LibraryChangeLog", Namespace = "http://schemas.datacontract.org/2004/07/ContentCommunity.WCFServices.Entities")]
    public class StoreChangeLog
    {
        [DataMember]
        public string LibraryNumber { get; set; }

        [DataMember]
        public string Version { get; set; }
    }

    [ServiceContract(Name = "IAuthorService", Namespace = "http://tempuri.org/")]
    public interface IAuthors
    {
        [OperationContract(Action = "http://tempuri.org/IAuthorService/GetModuleFileVersion", ReplyAction = "http://tempuri.org/IAuthorService/GetModuleFileVersionResponse")]
        string GetModuleFileVersion(string sAuthorNumber, string sMajorMinorBase, int iPlatformID);

        [OperationContract(Action = "http://tempuri.org/IAuthorService/GetModuleFileName", ReplyAction = "http://tempuri.org/IAuthorService/GetModuleFileNameResponse")]
        string GetModuleFileName(string sAuthorNumber, string sMajorMinorBase, int iPlatformID);
    }

    [ServiceContract(Name = "ISearchLibraryService", Namespace = "http://tempuri.org/")]
    public interface ISearchLibraries
    {
        [OperationContract(Action = "http://tempuri.org/ISearchLibraryService/SearchAllLibrariesWithUser", ReplyAction = "http://tempuri.org/ISearchLibraryService/SearchAllLibrariesWithUserResponse")]
        SearchResult[] SearchAllLibrariesWithUser(string sServiceKey, string sSessionKey, string sTerm, int iFilterValue);
    }

    [ServiceContract(Name = "IDownloadLibraryService", Namespace = "http://tempuri.org/")]
    public interface IDownloads
    {
        [OperationContract(Action = "http://tempuri.org/IDownloadLibraryService/LogDownloadLibrary", ReplyAction = "http://tempuri.org/IDownloadLibraryService/LogDownloadLibraryResponse")]
        DownloadRequestResult LogDownloadLibrary(string sServiceKey, string sSessionKey, string sAuthorNumber, string sLibraryNumber);

        [OperationContract(Action = "http://tempuri.org/IDownloadLibraryService/LogDownloadLibraryPrices", ReplyAction = "http://tempuri.org/IDownloadLibraryService/LogDownloadLibraryPricesResponse")]
        DownloadRequestResult LogDownloadLibraryPrices(string sServiceKey, string sSessionKey, string sAuthorNumber, string sLibraryNumber);

        [OperationContract(Action = "http://tempuri.org/IDownloadLibraryService/LogDownloadLibraryProduct", ReplyAction = "http://tempuri.org/IDownloadLibraryService/LogDownloadLibraryProductResponse")]
        DownloadRequestResult LogDownloadLibraryProduct(string sServiceKey, string sSessionKey, string sAuthorNumber, string sLibraryNumber, string sPartNumber, string sGraphicFilename);
    }

    [ServiceContract(Name = "ILanguageService", Namespace = "http://tempuri.org/")]
    public interface ILanguages
    {
        [OperationContract(Action = "http://tempuri.org/ILanguageService/GetFeatureHTMLMessage", ReplyAction = "http://tempuri.org/ILanguageService/GetFeatureHTMLMessageResponse")]
        string GetFeatureHTMLMessage(string sServiceKey, string sSessionKey, string sCultureName, string sFeature);
    }

    [ServiceContract(Name = "ContentService", Namespace = "http://tempuri.org/")]
    public interface IMetroContent
    {
        [OperationContract(Action = "http://tempuri.org/ContentService/ListSuggestions", ReplyAction = "http://tempuri.org/ContentService/ListSuggestionsResponse")]
        MainResult ListSuggestions(string sServiceKey, string sSessionKey, int iCount, int iGraphicType);

        [OperationContract(Action = "http://tempuri.org/ContentService/ListNextSuggestions", ReplyAction = "http://tempuri.org/ContentService/ListNextSuggestionsResponse")]
        MainResult ListNextSuggestions(string sServiceKey, string sSessionKey, int iPage, int iCount, int iGraphicType);

        [OperationContract(Action = "http://tempuri.org/ContentService/ListNextRecent", ReplyAction = "http://tempuri.org/ContentService/ListNextRecentResponse")]
        MainResult ListNextRecent(string sServiceKey, string sSessionKey, int iOffset, int iCount, int iGraphicType);

        [OperationContract(Action = "http://tempuri.org/ContentService/ListRelated", ReplyAction = "http://tempuri.org/ContentService/ListRelatedResponse")]
        MainResult ListRelated(string sServiceKey, string sSessionKey, int iProductID, int iCount, int iGraphicType);

        [OperationContract(Action = "http://tempuri.org/ContentService/ListRelatedByPN", ReplyAction = "http://tempuri.org/ContentService/ListRelatedByPNResponse")]
        MainResult ListRelatedByPN(string sServiceKey, string sSessionKey, string sAuthorNumber, string sLibraryNumber, string sPartNumber, int iCount, int iGraphicType);

        [OperationContract(Action = "http://tempuri.org/ContentService/ListNextRelated", ReplyAction = "http://tempuri.org/ContentService/ListNextRelatedResponse")]
        MainResult ListNextRelated(string sServiceKey, string sSessionKey, int iProductID, int iPage, int iCount, int iGraphicType);

        [OperationContract(Action = "http://tempuri.org/ContentService/ListNextRelatedByPN", ReplyAction = "http://tempuri.org/ContentService/ListNextRelatedByPNResponse")]
        MainResult ListNextRelatedByPN(string sServiceKey, string sSessionKey, string sAuthorNumber, string sLibraryNumber, string sPartNumber, int iPage, int iCount, int iGraphicType);

        [OperationContract(Action = "http://tempuri.org/ContentService/ListTopForYou", ReplyAction = "http://tempuri.org/ContentService/ListTopForYouResponse")]
        MainResult ListTopForYou(string sServiceKey, string sSessionKey, int iCount, int iGraphicType);

        [OperationContract(Action = "http://tempuri.org/ContentService/ListNextTopForYou", ReplyAction = "http://tempuri.org/ContentService/ListNextTopForYouResponse")]
        MainResult ListNextTopForYou(string sServiceKey, string sSessionKey, int iPage, int iCount, int iGraphicType);

        [OperationContract(Action = "http://tempuri.org/ContentService/ListFavorites", ReplyAction = "http://tempuri.org/ContentService/ListFavoritesResponse")]
        MainResult ListFavorites(string sServiceKey, string sSessionKey, int iCount, int iGraphicType);

        [OperationContract(Action = "http://tempuri.org/ContentService/ListNextFavorites", ReplyAction = "http://tempuri.org/ContentService/ListNextFavoritesResponse")]
        MainResult ListNextFavorites(string sServiceKey, string sSessionKey, int iPage, int iCount, int iGraphicType);

        [OperationContract(Action = "http://tempuri.org/ContentService/GetDetail", ReplyAction = "http://tempuri.org/ContentService/GetDetailResponse")]
        ContentDetail GetDetail(string sServiceKey, string sSessionKey, int iContentID);

        [OperationContract(Action = "http://tempuri.org/ContentService/GetItem", ReplyAction = "http://tempuri.org/ContentService/GetItemResponse")]
        MainItem GetItem(string sServiceKey, string sSessionKey, string sAuthorNumber, string sLibraryNumber, string sNumber);

        [OperationContract(Action = "http://tempuri.org/ContentService/SearchContent", ReplyAction = "http://tempuri.org/ContentService/SearchContentResponse")]
        MainResult SearchContent(string sServiceKey, string sSessionKey, string sSearchCriteria, int iCount, int iGraphicType);

        [OperationContract(Action = "http://tempuri.org/ContentService/SearchNextContent", ReplyAction = "http://tempuri.org/ContentService/SearchNextContentResponse")]
        MainResult SearchNextContent(string sServiceKey, string sSessionKey, string sSearchCriteria, int iPage, int iCount, int iGraphicType);

        [OperationContract(Action = "http://tempuri.org/ContentService/LikeContent", ReplyAction = "http://tempuri.org/ContentService/LikeContentResponse")]
        void LikeContent(string sServiceKey, string sSessionKey, int iContentID, bool bLike);

        [OperationContract(Action = "http://tempuri.org/ContentService/LikeContentWithNumbers", ReplyAction = "http://tempuri.org/ContentService/LikeContentWithNumbersResponse")]
        void LikeContentWithNumbers(string sServiceKey, string sSessionKey, string sAuthorNumber, string sLibraryNumber, string sPartNumber, bool bLike);

        [OperationContract(Action = "http://tempuri.org/ContentService/LogOpenedContent", ReplyAction = "http://tempuri.org/ContentService/LogOpenedContentResponse")]
        void LogOpenedContent(string sServiceKey, string sSessionKey, int iContentID, int iViewCount);

        [OperationContract(Action = "http://tempuri.org/ContentService/LogOpenedContentWithNumbers", ReplyAction = "http://tempuri.org/ContentService/LogOpenedContentWithNumbersResponse")]
        void LogOpenedContentWithNumbers(string sServiceKey, string sSessionKey, string sAuthorNumber, string sLibraryNumber, string sPartNumber, int iViewCount);

        [OperationContract(Action = "http://tempuri.org/ContentService/LogUsedContent", ReplyAction = "http://tempuri.org/ContentService/LogUsedContentResponse")]
        void LogUsedContent(string sServiceKey, string sSessionKey, int iContentID);

        [OperationContract(Action = "http://tempuri.org/ContentService/LogUsedContentWithNumbers", ReplyAction = "http://tempuri.org/ContentService/LogUsedContentWithNumbersResponse")]
        void LogUsedContentWithNumbers(string sServiceKey, string sSessionKey, string sAuthorNumber, string sLibraryNumber, string sPartNumber);
    }

    [ServiceContract(Name = "ICloudRenderServices", Namespace = "http://tempuri.org/")]
    public interface IRenders
    {
        [OperationContract(Action = "http://tempuri.org/ICloudRenderServices/StartRenderRequest", ReplyAction = "http://tempuri.org/ICloudRenderServices/StartRenderRequestResponse")]
        RequestResult StartRenderRequest(string sServiceKey, string sSessionKey, string sAuthorNumber, string sLibraryNumber, string sPartNumber, string sAppliedOptions, int iWidth, int iHeight);

        [OperationContract(Action = "http://tempuri.org/ICloudRenderServices/GetRequestStatus", ReplyAction = "http://tempuri.org/ICloudRenderServices/GetRequestStatusResponse")]
        RequestResult GetRequestStatus(string sServiceKey, string sSessionKey, string sRequestNumber);

        [OperationContract(Action = "http://tempuri.org/ICloudRenderServices/GetRequestResultCount", ReplyAction = "http://tempuri.org/ICloudRenderServices/GetRequestResultCountResponse")]
        int GetRequestResultCount(string sServiceKey, string sSessionKey, string sRequestNumber);
    }

    [ServiceContract(Name = "ITypicalCloudRenderServices", Namespace = "http://tempuri.org/")]
    public interface ITypicalRenders
    {
        [OperationContract(Action = "http://tempuri.org/ITypicalCloudRenderServices/StartTypicalRenderRequestFromWarehouse", ReplyAction = "http://tempuri.org/ITypicalCloudRenderServices/StartTypicalRenderRequestFromWarehouseResponse")]
        TypicalRequestResult StartTypicalRenderRequestFromWarehouse(string sServiceKey, string sSessionKey, string sProjectID, int iWidth, int iHeight);

        [OperationContract(Action = "http://tempuri.org/ITypicalCloudRenderServices/GetTypicalRequestStatus", ReplyAction = "http://tempuri.org/ITypicalCloudRenderServices/GetTypicalRequestStatusResponse")]
        TypicalRequestResult GetTypicalRequestStatus(string sServiceKey, string sSessionKey, string sRequestNumber);
    }

    [ServiceContract(Name = "SelleVaningSoap", Namespace = "http://webservices.pelrenor.com/")]
    public interface IMail
    {
        [XmlSerializerFormat(SupportFaults = true)]
        [OperationContract(Action = "http://webservices.pelrenor.com/SendEmail", ReplyAction = "*")]
        bool SendEmail(string sMailAddresses, string sSubject, string sBodyMessage, bool bIsHtml);
    }

    [ServiceContract(Name = "PelreNorProductsSoap", Namespace = "http://webservices.pelrenor.com/")]
    public interface IProducts
    {
        [XmlSerializerFormat(SupportFaults = true)]
        [OperationContract(Action = "http://webservices.pelrenor.com/GetProductChangeLog", ReplyAction = "*")]
        BRAVAFEN_PRODUCT_CHANGE_LOG[] GetProductChangeLog(string sServiceKey, string sProductVersion);
    }

    /// <summary>
    /// The HTTP handlers (MetroItem.ashx, TextureImage.ashx, RenderResult.ashx, ContentOffers.ashx)
    /// and the public folder (author logos, thumbnails), answered on the services' own port.
    /// </summary>
    [ServiceContract]
    public interface IHandlers
    {
        [OperationContract]
        [WebGet(UriTemplate = "*")]
        Stream Get();
    }
}
