/*
 * Builds a SOAP client for the given endpoint over a basic HTTP binding with no security, streamed
 * text encoding, and size limits raised to int.MaxValue. Each call makes a new binding and client,
 * so every caller holds its own client.
 */
using System;
using System.ServiceModel;

namespace PELRIMEX.Warehouse.Client
{
    static class WarehouseWS
    {
        const int CONST_I_MAX_WEBSERVICE_SIZE = int.MaxValue;

        static public PELRIMEXWarehouseWS.WarehouseClient GetWarehouseWS(string sWSEndpointAddress)
        {
            BasicHttpBinding objBindings = new BasicHttpBinding(BasicHttpSecurityMode.None);

            objBindings.Name = "PELRIMEXWarehouseWS";
            // TimeSpan(4, 1, 0) is 4 hours and 1 minute. The same value is reused for the open,
            // receive and send timeouts.
            objBindings.CloseTimeout = new TimeSpan(4, 1, 0);
            objBindings.OpenTimeout = objBindings.CloseTimeout;
            objBindings.ReceiveTimeout = objBindings.CloseTimeout;
            objBindings.SendTimeout = objBindings.CloseTimeout;
            objBindings.HostNameComparisonMode = HostNameComparisonMode.WeakWildcard;
            objBindings.AllowCookies = false;
            objBindings.BypassProxyOnLocal = false;
            objBindings.MaxBufferSize = CONST_I_MAX_WEBSERVICE_SIZE;
            objBindings.MaxBufferPoolSize = int.MaxValue;
            objBindings.MaxReceivedMessageSize = int.MaxValue;
            objBindings.MessageEncoding = WSMessageEncoding.Text;
            // In streamed mode MaxBufferSize only has to hold the message headers, while
            // MaxReceivedMessageSize bounds the whole message.
            objBindings.TransferMode = TransferMode.Streamed;
            objBindings.UseDefaultWebProxy = true;
            objBindings.ReaderQuotas.MaxDepth = 128;
            objBindings.ReaderQuotas.MaxStringContentLength = CONST_I_MAX_WEBSERVICE_SIZE;
            objBindings.ReaderQuotas.MaxArrayLength = CONST_I_MAX_WEBSERVICE_SIZE;
            objBindings.ReaderQuotas.MaxBytesPerRead = CONST_I_MAX_WEBSERVICE_SIZE;
            objBindings.ReaderQuotas.MaxNameTableCharCount = CONST_I_MAX_WEBSERVICE_SIZE;
            // With security mode None, no message security is applied, so the UserName credential
            // type and algorithm suite set below are not used.
            objBindings.Security.Mode = BasicHttpSecurityMode.None;
            objBindings.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
            objBindings.Security.Transport.ProxyCredentialType = HttpProxyCredentialType.None;
            objBindings.Security.Transport.Realm = "";
            objBindings.Security.Message.ClientCredentialType = BasicHttpMessageCredentialType.UserName;
            objBindings.Security.Message.AlgorithmSuite = System.ServiceModel.Security.SecurityAlgorithmSuite.Default;
            
            return new PELRIMEXWarehouseWS.WarehouseClient(objBindings, new EndpointAddress(sWSEndpointAddress));
        }
    }
}
