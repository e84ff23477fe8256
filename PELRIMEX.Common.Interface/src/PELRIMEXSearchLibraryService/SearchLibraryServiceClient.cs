namespace PELRIMEX.Common.Interface.PELRIMEXSearchLibraryService
{

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class SearchLibraryServiceClient : System.ServiceModel.ClientBase<ISearchLibraryService>, ISearchLibraryService
    {

        public SearchLibraryServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        public SearchResult[] SearchAllLibraries(string sTerm, int iFilterValue) {
            return base.Channel.SearchAllLibraries(sTerm, iFilterValue);
        }

        public SearchResult[] SearchAllLibrariesWithUser(string sServiceKey, string sSessionKey, string sTerm, int iFilterValue) {
            return base.Channel.SearchAllLibrariesWithUser(sServiceKey, sSessionKey, sTerm, iFilterValue);
        }

        public SearchResult[] SearchAuthorLibraries(string sTerm, string sAuthorNumber, int iFilterValue) {
            return base.Channel.SearchAuthorLibraries(sTerm, sAuthorNumber, iFilterValue);
        }

        public SearchResult[] SearchLibrary(string sTerm, string sAuthorNumber, string sLibraryNumber, int iFilterValue) {
            return base.Channel.SearchLibrary(sTerm, sAuthorNumber, sLibraryNumber, iFilterValue);
        }
    }
}
