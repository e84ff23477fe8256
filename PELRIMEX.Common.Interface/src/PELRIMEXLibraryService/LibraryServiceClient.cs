namespace PELRIMEX.Common.Interface.PELRIMEXLibraryService
{

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class LibraryServiceClient : System.ServiceModel.ClientBase<ILibraryService>, ILibraryService
    {

        public LibraryServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        public ContentCommunityAuthor[] GetAuthors() {
            return base.Channel.GetAuthors();
        }

        public ContentCommunityAuthor[] GetAuthorsByService(string sServiceKey) {
            return base.Channel.GetAuthorsByService(sServiceKey);
        }

        public ContentCommunityAuthor GetAuthorByNumber(string sNumber) {
            return base.Channel.GetAuthorByNumber(sNumber);
        }

        public ContentCommunityLibrary[] GetLibraries(string sAuthorNumber) {
            return base.Channel.GetLibraries(sAuthorNumber);
        }

        public ContentCommunityLibrary GetLibraryByNumber(string sAuthorNumber, string sLibraryNumber) {
            return base.Channel.GetLibraryByNumber(sAuthorNumber, sLibraryNumber);
        }

        public ContentCommunityLibrary[] GetLibrariesByNumber(string[] arrLibrariesNumber) {
            return base.Channel.GetLibrariesByNumber(arrLibrariesNumber);
        }

        public ContentCommunityInfo GetLibraryInfo(string sAuthorNumber, string sLibraryNumber, string cdVersion) {
            return base.Channel.GetLibraryInfo(sAuthorNumber, sLibraryNumber, cdVersion);
        }

        public LibraryChangeLog GetLibraryChangeLog(string sAuthorNumber, string sLibraryNumber, string sLibraryVersion) {
            return base.Channel.GetLibraryChangeLog(sAuthorNumber, sLibraryNumber, sLibraryVersion);
        }

        public void SetLibraryVisibility(string sLibraryNumber, PlatformType objPlatformType, bool bHide) {
            base.Channel.SetLibraryVisibility(sLibraryNumber, objPlatformType, bHide);
        }

        public ContentPlatformVisibility GetLibraryVisibility(string sLibraryNumber, PlatformType objPlatformType) {
            return base.Channel.GetLibraryVisibility(sLibraryNumber, objPlatformType);
        }

        public void ChangeLibraryActiveFlag(string sLibraryNumber, bool bChangeToActive) {
            base.Channel.ChangeLibraryActiveFlag(sLibraryNumber, bChangeToActive);
        }
    }
}
