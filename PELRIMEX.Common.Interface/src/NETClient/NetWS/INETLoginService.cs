// Replacement for the absent MelnoNia client library (the vendor's sign-in client), written from
// its callers in this part: the contract of the sign-in service.
namespace MelnoNia.Client.NetWS {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="NetWS.INETLoginService")]
    public interface INETLoginService {
        
        /// <summary>
        /// Opens a session for the user; null when the e-mail or the password is wrong.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INETLoginService/Login", ReplyAction="http://tempuri.org/INETLoginService/LoginResponse")]
        NETSessionInfo Login(string sServiceKey, string sUser, string sPassword);
    }
}
