// Replacement for the absent MelnoNia client library (the vendor's sign-in client), written from
// its callers in this part: the client of the sign-in service.
namespace MelnoNia.Client.NetWS
{

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class NETLoginServiceClient : System.ServiceModel.ClientBase<INETLoginService>, INETLoginService
    {

        public NETLoginServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        public NETSessionInfo Login(string sServiceKey, string sUser, string sPassword) {
            return base.Channel.Login(sServiceKey, sUser, sPassword);
        }
    }
}
