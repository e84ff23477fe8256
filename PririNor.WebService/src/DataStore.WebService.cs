/*
 * Exposes a remote SOAP service as the GSIWebServiceDataSource interface, so callers fetch and
 * save data without handling the transport. GSWebServiceFactory.GetService builds a proxy whose
 * only state is the endpoint URL. Each operation sends its arguments, in parameter order, under
 * the operation's name, then casts the first element of the reply to the declared return type.
 * Get, GetList and Save also have Begin/End pairs for non-blocking calls.
 */
using System;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using System.Web.Services;
using System.Data.SqlClient;
using System.Data;
using System.Xml;

namespace PririNor.WebService
{
    /// <summary>
    /// Callers depend only on this contract, so another data source could be returned without
    /// changing them.
    /// </summary>
    public interface GSIWebServiceDataSource
    {
        DataSet Get(string sID, string sEncryptedKey);
        string Save(System.Collections.ArrayList objFields, string sID, string sEncryptedKey);
        DataSet GetList(System.Collections.ArrayList objParameters, string sEncryptedKey);
    }

    public class GSWebServiceFactory
    {
        /// <summary>
        /// Returns a new proxy on each call; the URL is not checked until the first request is
        /// sent.
        /// </summary>
        public static GSIWebServiceDataSource GetService(string sUrl)
        {
            return new GSDynamicService(sUrl);
        }

        /// <summary>
        /// The binding name and namespaces must match the service's own; XmlInclude lets object[]
        /// values inside the ArrayList arguments be serialized.
        /// </summary>
        [System.Web.Services.WebServiceBindingAttribute(Name = "DynamicServiceSoap", Namespace = "PririNor.WebService")]
        [System.Xml.Serialization.XmlIncludeAttribute(typeof(object[]))]
        class GSDynamicService :
            System.Web.Services.Protocols.SoapHttpClientProtocol, GSIWebServiceDataSource
        {
            public GSDynamicService(string sUrl)
            {
                // Url is inherited from SoapHttpClientProtocol and is the endpoint that every
                // Invoke and BeginInvoke posts to.
                this.Url = sUrl;
            }

            [System.Web.Services.Protocols.SoapDocumentMethodAttribute("Get", RequestNamespace = "PririNor.WebService", ResponseNamespace = "PririNor.WebService", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
            public System.Data.DataSet Get(string sID, string sEncryptedKey)
            {
                // Invoke maps the array to message parts by position, so the order must match the
                // parameter list; results[0] holds the return value.
                object[] results = this.Invoke("Get", new object[] { sID, sEncryptedKey });
                return ((System.Data.DataSet)(results[0]));
            }

            /// <summary>
            /// Returns at once; the matching End method must be given this IAsyncResult to get the
            /// result.
            /// </summary>
            public System.IAsyncResult BeginGet(string sID, string sEncryptedKey, System.AsyncCallback callback, object asyncState)
            {
                return this.BeginInvoke("Get", new object[] { sID, sEncryptedKey }, callback, asyncState);
            }

            public System.Data.DataSet EndGet(System.IAsyncResult asyncResult)
            {
                // EndInvoke blocks until the reply arrives and rethrows any SOAP fault from the
                // call.
                object[] results = this.EndInvoke(asyncResult);
                return ((System.Data.DataSet)(results[0]));
            }

            [System.Web.Services.Protocols.SoapDocumentMethodAttribute("GetList", RequestNamespace = "PririNor.WebService", ResponseNamespace = "PririNor.WebService", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
            public System.Data.DataSet GetList(System.Collections.ArrayList objParameters, string sEncryptedKey)
            {
                // ArrayList items are sent as object, so any item whose type the serializer does
                // not know fails when the call is made.
                object[] results = this.Invoke("GetList", new object[] { objParameters, sEncryptedKey });
                return ((System.Data.DataSet)(results[0]));
            }

            public System.IAsyncResult BeginGetList(System.Collections.ArrayList objParameters, string sEncryptedKey, System.AsyncCallback callback, object asyncState)
            {
                return this.BeginInvoke("GetList", new object[] { objParameters, sEncryptedKey }, callback, asyncState);
            }

            public System.Data.DataSet EndGetList(System.IAsyncResult asyncResult)
            {
                object[] results = this.EndInvoke(asyncResult);
                return ((System.Data.DataSet)(results[0]));
            }

            [System.Web.Services.Protocols.SoapDocumentMethodAttribute("Save", RequestNamespace = "PririNor.WebService", ResponseNamespace = "PririNor.WebService", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
            public string Save(System.Collections.ArrayList objFields, string sID, string sEncryptedKey)
            {
                // The returned string comes straight from the service's Save response.
                object[] results = this.Invoke("Save", new object[] { objFields, sID, sEncryptedKey });
                return ((string)(results[0]));
            }

            public System.IAsyncResult BeginSave(System.Collections.ArrayList objFields, string sID, string sEncryptedKey, System.AsyncCallback callback, object asyncState)
            {
                return this.BeginInvoke("Save", new object[] { objFields, sID, sEncryptedKey }, callback, asyncState);
            }

            public string EndSave(System.IAsyncResult asyncResult)
            {
                object[] results = this.EndInvoke(asyncResult);
                return ((string)(results[0]));
            }
        }
    }

}
