// Plain stand-in for the sign-in service (the contract of 003's MelnoNia.Client.NetWS client): it
// opens the sessions the warehouse accepts, for the users kept in the warehouse folder.
using System.Runtime.Serialization;
using System.ServiceModel;

namespace WarehouseServer
{
    [ServiceContract(Name = "INETLoginService", Namespace = "http://tempuri.org/")]
    public interface INETLoginService
    {
        /// <summary>
        /// Opens a session for the user; null when the e-mail or the password is wrong.
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/INETLoginService/Login", ReplyAction = "http://tempuri.org/INETLoginService/LoginResponse")]
        NETSessionInfo Login(string sServiceKey, string sUser, string sPassword);
    }

    [DataContract(Name = "NETSessionInfo", Namespace = "http://schemas.datacontract.org/2004/07/MelnoNia.Client.NetWS")]
    public class NETSessionInfo
    {
        [DataMember]
        public string Key { get; set; }

        [DataMember]
        public NETUserInfo User { get; set; }
    }

    [DataContract(Name = "NETUserInfo", Namespace = "http://schemas.datacontract.org/2004/07/MelnoNia.Client.NetWS")]
    public class NETUserInfo
    {
        [DataMember]
        public string Email { get; set; }

        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public string Name { get; set; }
    }
}
