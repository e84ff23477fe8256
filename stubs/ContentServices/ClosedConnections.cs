// Part of the replacement servers (stubs/ContentServices, and stubs/WarehouseServer, which links this
// file): every reply of their WCF services closes its connection. Mono's HTTP listener can lose a reply
// on a connection it reuses, and the client then waits out its timeout.
using System.Collections.ObjectModel;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace ContentServices
{
    public class ClosedConnections : IServiceBehavior, IDispatchMessageInspector
    {
        public void ApplyDispatchBehavior(ServiceDescription objDescription, ServiceHostBase objHost)
        {
            foreach (ChannelDispatcher objChannel in objHost.ChannelDispatchers)
            {
                foreach (EndpointDispatcher objEndpoint in objChannel.Endpoints)
                {
                    objEndpoint.DispatchRuntime.MessageInspectors.Add(this);
                }
            }
        }

        public void BeforeSendReply(ref Message objReply, object objState)
        {
            object objProperty;
            if (!objReply.Properties.TryGetValue(HttpResponseMessageProperty.Name, out objProperty))
            {
                objProperty = new HttpResponseMessageProperty();
                objReply.Properties.Add(HttpResponseMessageProperty.Name, objProperty);
            }
            ((HttpResponseMessageProperty)objProperty).Headers[HttpResponseHeader.Connection] = "close";
        }

        public object AfterReceiveRequest(ref Message objRequest, IClientChannel objChannel, InstanceContext objContext)
        {
            return null;
        }

        public void AddBindingParameters(ServiceDescription objDescription, ServiceHostBase objHost, Collection<ServiceEndpoint> colEndpoints, BindingParameterCollection colParameters)
        {
        }

        public void Validate(ServiceDescription objDescription, ServiceHostBase objHost)
        {
        }
    }
}
