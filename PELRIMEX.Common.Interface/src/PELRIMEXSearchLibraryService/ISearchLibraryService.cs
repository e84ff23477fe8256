namespace PELRIMEX.Common.Interface.PELRIMEXSearchLibraryService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="PELRIMEXSearchLibraryService.ISearchLibraryService")]
    public interface ISearchLibraryService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISearchLibraryService/SearchAllLibraries", ReplyAction="http://tempuri.org/ISearchLibraryService/SearchAllLibrariesResponse")]
        SearchResult[] SearchAllLibraries(string sTerm, int iFilterValue);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISearchLibraryService/SearchAllLibrariesWithUser", ReplyAction="http://tempuri.org/ISearchLibraryService/SearchAllLibrariesWithUserResponse")]
        SearchResult[] SearchAllLibrariesWithUser(string sServiceKey, string sSessionKey, string sTerm, int iFilterValue);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISearchLibraryService/SearchAuthorLibraries", ReplyAction="http://tempuri.org/ISearchLibraryService/SearchAuthorLibrariesResponse")]
        SearchResult[] SearchAuthorLibraries(string sTerm, string sAuthorNumber, int iFilterValue);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISearchLibraryService/SearchLibrary", ReplyAction="http://tempuri.org/ISearchLibraryService/SearchLibraryResponse")]
        SearchResult[] SearchLibrary(string sTerm, string sAuthorNumber, string sLibraryNumber, int iFilterValue);
    }
}
