namespace PELRIMEX.Common.Interface.MetroContentService {
    
    
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="MetroContentService.ContentService")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface ContentService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ContentService/ListSuggestions", ReplyAction="http://tempuri.org/ContentService/ListSuggestionsResponse")]
        MainResult ListSuggestions(string sServiceKey, string sSessionKey, int iCount, int iGraphicType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ContentService/ListNextSuggestions", ReplyAction="http://tempuri.org/ContentService/ListNextSuggestionsResponse")]
        MainResult ListNextSuggestions(string sServiceKey, string sSessionKey, int iPage, int iCount, int iGraphicType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ContentService/ListRecent", ReplyAction="http://tempuri.org/ContentService/ListRecentResponse")]
        MainResult ListRecent(string sServiceKey, string sSessionKey, int iCount, int iGraphicType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ContentService/ListNextRecent", ReplyAction="http://tempuri.org/ContentService/ListNextRecentResponse")]
        MainResult ListNextRecent(string sServiceKey, string sSessionKey, int iOffset, int iCount, int iGraphicType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ContentService/ListRelated", ReplyAction="http://tempuri.org/ContentService/ListRelatedResponse")]
        MainResult ListRelated(string sServiceKey, string sSessionKey, int iProductID, int iCount, int iGraphicType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ContentService/ListRelatedByPN", ReplyAction="http://tempuri.org/ContentService/ListRelatedByPNResponse")]
        MainResult ListRelatedByPN(string sServiceKey, string sSessionKey, string sAuthorNumber, string sLibraryNumber, string sPartNumber, int iCount, int iGraphicType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ContentService/ListNextRelated", ReplyAction="http://tempuri.org/ContentService/ListNextRelatedResponse")]
        MainResult ListNextRelated(string sServiceKey, string sSessionKey, int iProductID, int iPage, int iCount, int iGraphicType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ContentService/ListNextRelatedByPN", ReplyAction="http://tempuri.org/ContentService/ListNextRelatedByPNResponse")]
        MainResult ListNextRelatedByPN(string sServiceKey, string sSessionKey, string sAuthorNumber, string sLibraryNumber, string sPartNumber, int iPage, int iCount, int iGraphicType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ContentService/ListTopForYou", ReplyAction="http://tempuri.org/ContentService/ListTopForYouResponse")]
        MainResult ListTopForYou(string sServiceKey, string sSessionKey, int iCount, int iGraphicType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ContentService/ListNextTopForYou", ReplyAction="http://tempuri.org/ContentService/ListNextTopForYouResponse")]
        MainResult ListNextTopForYou(string sServiceKey, string sSessionKey, int iPage, int iCount, int iGraphicType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ContentService/ListFavorites", ReplyAction="http://tempuri.org/ContentService/ListFavoritesResponse")]
        MainResult ListFavorites(string sServiceKey, string sSessionKey, int iCount, int iGraphicType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ContentService/ListNextFavorites", ReplyAction="http://tempuri.org/ContentService/ListNextFavoritesResponse")]
        MainResult ListNextFavorites(string sServiceKey, string sSessionKey, int iPage, int iCount, int iGraphicType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ContentService/ListAuthorContents", ReplyAction="http://tempuri.org/ContentService/ListAuthorContentsResponse")]
        MainResult ListAuthorContents(string sServiceKey, string sSessionKey, string sAuthorNumber, int iCount, int iGraphicType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ContentService/ListNextAuthorContents", ReplyAction="http://tempuri.org/ContentService/ListNextAuthorContentsResponse")]
        MainResult ListNextAuthorContents(string sServiceKey, string sSessionKey, string sAuthorNumber, int iPage, int iCount, int iGraphicType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ContentService/GetDetail", ReplyAction="http://tempuri.org/ContentService/GetDetailResponse")]
        ContentDetail GetDetail(string sServiceKey, string sSessionKey, int iContentID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ContentService/GetAuthorDetail", ReplyAction="http://tempuri.org/ContentService/GetAuthorDetailResponse")]
        AuthorDetail GetAuthorDetail(string sServiceKey, string sSessionKey, string sAuthorNumber);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ContentService/GetItem", ReplyAction="http://tempuri.org/ContentService/GetItemResponse")]
        MainItem GetItem(string sServiceKey, string sSessionKey, string sAuthorNumber, string sLibraryNumber, string sNumber);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ContentService/SearchContent", ReplyAction="http://tempuri.org/ContentService/SearchContentResponse")]
        MainResult SearchContent(string sServiceKey, string sSessionKey, string sSearchCriteria, int iCount, int iGraphicType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ContentService/SearchNextContent", ReplyAction="http://tempuri.org/ContentService/SearchNextContentResponse")]
        MainResult SearchNextContent(string sServiceKey, string sSessionKey, string sSearchCriteria, int iPage, int iCount, int iGraphicType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ContentService/SearchAuthorContent", ReplyAction="http://tempuri.org/ContentService/SearchAuthorContentResponse")]
        MainResult SearchAuthorContent(string sServiceKey, string sSessionKey, string sAuthorNumber, string sSearchCriteria, int iCount, int iGraphicType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ContentService/SearchNextAuthorContent", ReplyAction="http://tempuri.org/ContentService/SearchNextAuthorContentResponse")]
        MainResult SearchNextAuthorContent(string sServiceKey, string sSessionKey, string sAuthorNumber, string sSearchCriteria, int iPage, int iCount, int iGraphicType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ContentService/LikeContent", ReplyAction="http://tempuri.org/ContentService/LikeContentResponse")]
        void LikeContent(string sServiceKey, string sSessionKey, int iContentID, bool bLike);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ContentService/DisLikeContent", ReplyAction="http://tempuri.org/ContentService/DisLikeContentResponse")]
        void DisLikeContent(string sServiceKey, string sSessionKey, int iContentID, bool bDisLike);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ContentService/LikeContentWithNumbers", ReplyAction="http://tempuri.org/ContentService/LikeContentWithNumbersResponse")]
        void LikeContentWithNumbers(string sServiceKey, string sSessionKey, string sAuthorNumber, string sLibraryNumber, string sPartNumber, bool bLike);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ContentService/DisLikeContentWithNumbers", ReplyAction="http://tempuri.org/ContentService/DisLikeContentWithNumbersResponse")]
        void DisLikeContentWithNumbers(string sServiceKey, string sSessionKey, string sAuthorNumber, string sLibraryNumber, string sPartNumber, bool bDisLike);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ContentService/LikeAuthor", ReplyAction="http://tempuri.org/ContentService/LikeAuthorResponse")]
        void LikeAuthor(string sServiceKey, string sSessionKey, string sAuthorNumber, bool bLike);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ContentService/DisLikeAuthor", ReplyAction="http://tempuri.org/ContentService/DisLikeAuthorResponse")]
        void DisLikeAuthor(string sServiceKey, string sSessionKey, string sAuthorNumber, bool bDisLike);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ContentService/LogOpenedContent", ReplyAction="http://tempuri.org/ContentService/LogOpenedContentResponse")]
        void LogOpenedContent(string sServiceKey, string sSessionKey, int iContentID, int iViewCount);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ContentService/LogOpenedContentWithNumbers", ReplyAction="http://tempuri.org/ContentService/LogOpenedContentWithNumbersResponse")]
        void LogOpenedContentWithNumbers(string sServiceKey, string sSessionKey, string sAuthorNumber, string sLibraryNumber, string sPartNumber, int iViewCount);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ContentService/LogUsedContent", ReplyAction="http://tempuri.org/ContentService/LogUsedContentResponse")]
        void LogUsedContent(string sServiceKey, string sSessionKey, int iContentID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ContentService/LogUsedContentWithNumbers", ReplyAction="http://tempuri.org/ContentService/LogUsedContentWithNumbersResponse")]
        void LogUsedContentWithNumbers(string sServiceKey, string sSessionKey, string sAuthorNumber, string sLibraryNumber, string sPartNumber);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ContentService/RelatedImageUrls", ReplyAction="http://tempuri.org/ContentService/RelatedImageUrlsResponse")]
        string[] RelatedImageUrls(string sServiceKey, string sSessionKey, int iContentID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ContentService/SendImageSearchResults", ReplyAction="http://tempuri.org/ContentService/SendImageSearchResultsResponse")]
        void SendImageSearchResults(string sServiceKey, string sSessionKey, int iContentID, int iPage, string[] arrUrls);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ContentService/PinFavoriteContentImage", ReplyAction="http://tempuri.org/ContentService/PinFavoriteContentImageResponse")]
        void PinFavoriteContentImage(string sServiceKey, string sSessionKey, int iContentID, string sUrl);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ContentService/InappropriateContentImage", ReplyAction="http://tempuri.org/ContentService/InappropriateContentImageResponse")]
        void InappropriateContentImage(string sServiceKey, string sSessionKey, int iContentID, string sUrl);
    }
}
namespace PELRIMEX.Common.Interface.MetroContentService {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ContentType", Namespace="http://schemas.datacontract.org/2004/07/ContentCommunity.WCFServices.Metro")]
    public enum ContentType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Product = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Typical = 2,
    }
}
