namespace PELRIMEX.Common.Interface.MetroContentService
{

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class ContentServiceClient : System.ServiceModel.ClientBase<ContentService>, ContentService
    {

        public ContentServiceClient() {
        }

        public ContentServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }

        public ContentServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }

        public ContentServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }

        public ContentServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        public MainResult ListSuggestions(string sServiceKey, string sSessionKey, int iCount, int iGraphicType) {
            return base.Channel.ListSuggestions(sServiceKey, sSessionKey, iCount, iGraphicType);
        }

        public MainResult ListNextSuggestions(string sServiceKey, string sSessionKey, int iPage, int iCount, int iGraphicType) {
            return base.Channel.ListNextSuggestions(sServiceKey, sSessionKey, iPage, iCount, iGraphicType);
        }

        public MainResult ListRecent(string sServiceKey, string sSessionKey, int iCount, int iGraphicType) {
            return base.Channel.ListRecent(sServiceKey, sSessionKey, iCount, iGraphicType);
        }

        public MainResult ListNextRecent(string sServiceKey, string sSessionKey, int iOffset, int iCount, int iGraphicType) {
            return base.Channel.ListNextRecent(sServiceKey, sSessionKey, iOffset, iCount, iGraphicType);
        }

        public MainResult ListRelated(string sServiceKey, string sSessionKey, int iProductID, int iCount, int iGraphicType) {
            return base.Channel.ListRelated(sServiceKey, sSessionKey, iProductID, iCount, iGraphicType);
        }

        public MainResult ListRelatedByPN(string sServiceKey, string sSessionKey, string sAuthorNumber, string sLibraryNumber, string sPartNumber, int iCount, int iGraphicType) {
            return base.Channel.ListRelatedByPN(sServiceKey, sSessionKey, sAuthorNumber, sLibraryNumber, sPartNumber, iCount, iGraphicType);
        }

        public MainResult ListNextRelated(string sServiceKey, string sSessionKey, int iProductID, int iPage, int iCount, int iGraphicType) {
            return base.Channel.ListNextRelated(sServiceKey, sSessionKey, iProductID, iPage, iCount, iGraphicType);
        }

        public MainResult ListNextRelatedByPN(string sServiceKey, string sSessionKey, string sAuthorNumber, string sLibraryNumber, string sPartNumber, int iPage, int iCount, int iGraphicType) {
            return base.Channel.ListNextRelatedByPN(sServiceKey, sSessionKey, sAuthorNumber, sLibraryNumber, sPartNumber, iPage, iCount, iGraphicType);
        }

        public MainResult ListTopForYou(string sServiceKey, string sSessionKey, int iCount, int iGraphicType) {
            return base.Channel.ListTopForYou(sServiceKey, sSessionKey, iCount, iGraphicType);
        }

        public MainResult ListNextTopForYou(string sServiceKey, string sSessionKey, int iPage, int iCount, int iGraphicType) {
            return base.Channel.ListNextTopForYou(sServiceKey, sSessionKey, iPage, iCount, iGraphicType);
        }

        public MainResult ListFavorites(string sServiceKey, string sSessionKey, int iCount, int iGraphicType) {
            return base.Channel.ListFavorites(sServiceKey, sSessionKey, iCount, iGraphicType);
        }

        public MainResult ListNextFavorites(string sServiceKey, string sSessionKey, int iPage, int iCount, int iGraphicType) {
            return base.Channel.ListNextFavorites(sServiceKey, sSessionKey, iPage, iCount, iGraphicType);
        }

        public MainResult ListAuthorContents(string sServiceKey, string sSessionKey, string sAuthorNumber, int iCount, int iGraphicType) {
            return base.Channel.ListAuthorContents(sServiceKey, sSessionKey, sAuthorNumber, iCount, iGraphicType);
        }

        public MainResult ListNextAuthorContents(string sServiceKey, string sSessionKey, string sAuthorNumber, int iPage, int iCount, int iGraphicType) {
            return base.Channel.ListNextAuthorContents(sServiceKey, sSessionKey, sAuthorNumber, iPage, iCount, iGraphicType);
        }

        public ContentDetail GetDetail(string sServiceKey, string sSessionKey, int iContentID) {
            return base.Channel.GetDetail(sServiceKey, sSessionKey, iContentID);
        }

        public AuthorDetail GetAuthorDetail(string sServiceKey, string sSessionKey, string sAuthorNumber) {
            return base.Channel.GetAuthorDetail(sServiceKey, sSessionKey, sAuthorNumber);
        }

        public MainItem GetItem(string sServiceKey, string sSessionKey, string sAuthorNumber, string sLibraryNumber, string sNumber) {
            return base.Channel.GetItem(sServiceKey, sSessionKey, sAuthorNumber, sLibraryNumber, sNumber);
        }

        public MainResult SearchContent(string sServiceKey, string sSessionKey, string sSearchCriteria, int iCount, int iGraphicType) {
            return base.Channel.SearchContent(sServiceKey, sSessionKey, sSearchCriteria, iCount, iGraphicType);
        }

        public MainResult SearchNextContent(string sServiceKey, string sSessionKey, string sSearchCriteria, int iPage, int iCount, int iGraphicType) {
            return base.Channel.SearchNextContent(sServiceKey, sSessionKey, sSearchCriteria, iPage, iCount, iGraphicType);
        }

        public MainResult SearchAuthorContent(string sServiceKey, string sSessionKey, string sAuthorNumber, string sSearchCriteria, int iCount, int iGraphicType) {
            return base.Channel.SearchAuthorContent(sServiceKey, sSessionKey, sAuthorNumber, sSearchCriteria, iCount, iGraphicType);
        }

        public MainResult SearchNextAuthorContent(string sServiceKey, string sSessionKey, string sAuthorNumber, string sSearchCriteria, int iPage, int iCount, int iGraphicType) {
            return base.Channel.SearchNextAuthorContent(sServiceKey, sSessionKey, sAuthorNumber, sSearchCriteria, iPage, iCount, iGraphicType);
        }

        public void LikeContent(string sServiceKey, string sSessionKey, int iContentID, bool bLike) {
            base.Channel.LikeContent(sServiceKey, sSessionKey, iContentID, bLike);
        }

        public void DisLikeContent(string sServiceKey, string sSessionKey, int iContentID, bool bDisLike) {
            base.Channel.DisLikeContent(sServiceKey, sSessionKey, iContentID, bDisLike);
        }

        public void LikeContentWithNumbers(string sServiceKey, string sSessionKey, string sAuthorNumber, string sLibraryNumber, string sPartNumber, bool bLike) {
            base.Channel.LikeContentWithNumbers(sServiceKey, sSessionKey, sAuthorNumber, sLibraryNumber, sPartNumber, bLike);
        }

        public void DisLikeContentWithNumbers(string sServiceKey, string sSessionKey, string sAuthorNumber, string sLibraryNumber, string sPartNumber, bool bDisLike) {
            base.Channel.DisLikeContentWithNumbers(sServiceKey, sSessionKey, sAuthorNumber, sLibraryNumber, sPartNumber, bDisLike);
        }

        public void LikeAuthor(string sServiceKey, string sSessionKey, string sAuthorNumber, bool bLike) {
            base.Channel.LikeAuthor(sServiceKey, sSessionKey, sAuthorNumber, bLike);
        }

        public void DisLikeAuthor(string sServiceKey, string sSessionKey, string sAuthorNumber, bool bDisLike) {
            base.Channel.DisLikeAuthor(sServiceKey, sSessionKey, sAuthorNumber, bDisLike);
        }

        public void LogOpenedContent(string sServiceKey, string sSessionKey, int iContentID, int iViewCount) {
            base.Channel.LogOpenedContent(sServiceKey, sSessionKey, iContentID, iViewCount);
        }

        public void LogOpenedContentWithNumbers(string sServiceKey, string sSessionKey, string sAuthorNumber, string sLibraryNumber, string sPartNumber, int iViewCount) {
            base.Channel.LogOpenedContentWithNumbers(sServiceKey, sSessionKey, sAuthorNumber, sLibraryNumber, sPartNumber, iViewCount);
        }

        public void LogUsedContent(string sServiceKey, string sSessionKey, int iContentID) {
            base.Channel.LogUsedContent(sServiceKey, sSessionKey, iContentID);
        }

        public void LogUsedContentWithNumbers(string sServiceKey, string sSessionKey, string sAuthorNumber, string sLibraryNumber, string sPartNumber) {
            base.Channel.LogUsedContentWithNumbers(sServiceKey, sSessionKey, sAuthorNumber, sLibraryNumber, sPartNumber);
        }

        public string[] RelatedImageUrls(string sServiceKey, string sSessionKey, int iContentID) {
            return base.Channel.RelatedImageUrls(sServiceKey, sSessionKey, iContentID);
        }

        public void SendImageSearchResults(string sServiceKey, string sSessionKey, int iContentID, int iPage, string[] arrUrls) {
            base.Channel.SendImageSearchResults(sServiceKey, sSessionKey, iContentID, iPage, arrUrls);
        }

        public void PinFavoriteContentImage(string sServiceKey, string sSessionKey, int iContentID, string sUrl) {
            base.Channel.PinFavoriteContentImage(sServiceKey, sSessionKey, iContentID, sUrl);
        }

        public void InappropriateContentImage(string sServiceKey, string sSessionKey, int iContentID, string sUrl) {
            base.Channel.InappropriateContentImage(sServiceKey, sSessionKey, iContentID, sUrl);
        }
    }
}
