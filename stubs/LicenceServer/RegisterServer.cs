// Stand-in for the licence server (PelreNorRegister.asmx) that 011's PelreNorRegister client calls.
// It holds no licences, so it refuses every call: CheckProductActivation and
// TryGenerateActivationCode answer the status UNKNOWNSERIALNUMBER with no activation code, and
// InactivateLicense answers a SOAP fault. Any other request (the connection test) gets an empty
// page.
using System;
using System.Net;
using System.Threading;
using System.Xml;

namespace LicenceServer
{
    public class RegisterServer
    {
        private const string CONST_S_NAMESPACE = "http://tempuri.org/";
        private const string CONST_S_SOAP = "http://schemas.xmlsoap.org/soap/envelope/";

        private readonly HttpListener _objListener = new HttpListener();

        public RegisterServer(string sPrefix)
        {
            _objListener.Prefixes.Add(sPrefix);
        }

        public void Start()
        {
            _objListener.Start();
            Thread objThread = new Thread(Listen);
            objThread.IsBackground = true;
            objThread.Start();
        }

        public void Stop()
        {
            _objListener.Close();
        }

        private void Listen()
        {
            while (_objListener.IsListening)
            {
                HttpListenerContext objContext;
                try
                {
                    objContext = _objListener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Answer(objContext);
                }
                catch (Exception objException)
                {
                    Console.Error.WriteLine(objException.Message);
                }
            }
        }

        private void Answer(HttpListenerContext objContext)
        {
            if (objContext.Request.HttpMethod != "POST")
            {
                objContext.Response.Close();
                return;
            }

            string sMethod;
            string sSerialNumber;
            try
            {
                XmlDocument objRequest = new XmlDocument();
                objRequest.XmlResolver = null;
                objRequest.Load(objContext.Request.InputStream);
                XmlNode objCall = objRequest.GetElementsByTagName("Body", CONST_S_SOAP)[0].FirstChild;
                while (objCall.NodeType != XmlNodeType.Element)
                    objCall = objCall.NextSibling;
                sMethod = objCall.LocalName;
                XmlNode objSerial = objCall["sSerialNumber", CONST_S_NAMESPACE];
                sSerialNumber = objSerial == null ? "" : objSerial.InnerText;
            }
            catch (Exception objException)
            {
                WriteFault(objContext.Response, "Invalid request: " + objException.Message);
                return;
            }

            if (sMethod == "CheckProductActivation" || sMethod == "TryGenerateActivationCode")
            {
                WriteResult(objContext.Response, sMethod, "UNKNOWNSERIALNUMBER");
            }
            else if (sMethod == "InactivateLicense")
            {
                WriteFault(objContext.Response, "Unknown serial number " + sSerialNumber + ".");
            }
            else
            {
                WriteFault(objContext.Response, "Unknown method " + sMethod + ".");
            }
        }

        private static void WriteResult(HttpListenerResponse objResponse, string sMethod, string sStatus)
        {
            objResponse.ContentType = "text/xml; charset=utf-8";
            using (XmlWriter objWriter = XmlWriter.Create(objResponse.OutputStream))
            {
                objWriter.WriteStartElement("soap", "Envelope", CONST_S_SOAP);
                objWriter.WriteStartElement("Body", CONST_S_SOAP);
                objWriter.WriteStartElement(sMethod + "Response", CONST_S_NAMESPACE);
                objWriter.WriteStartElement(sMethod + "Result", CONST_S_NAMESPACE);
                objWriter.WriteElementString("ActivateStatus", CONST_S_NAMESPACE, sStatus);
                objWriter.WriteElementString("ActivationCode", CONST_S_NAMESPACE, "");
                objWriter.WriteEndElement();
                objWriter.WriteEndElement();
                objWriter.WriteEndElement();
                objWriter.WriteEndElement();
            }
            objResponse.Close();
        }

        private static void WriteFault(HttpListenerResponse objResponse, string sMessage)
        {
            objResponse.StatusCode = 500;
            objResponse.ContentType = "text/xml; charset=utf-8";
            using (XmlWriter objWriter = XmlWriter.Create(objResponse.OutputStream))
            {
                objWriter.WriteStartElement("soap", "Envelope", CONST_S_SOAP);
                objWriter.WriteStartElement("Body", CONST_S_SOAP);
                objWriter.WriteStartElement("Fault", CONST_S_SOAP);
                objWriter.WriteElementString("faultcode", "soap:Client");
                objWriter.WriteElementString("faultstring", sMessage);
                objWriter.WriteEndElement();
                objWriter.WriteEndElement();
                objWriter.WriteEndElement();
            }
            objResponse.Close();
        }
    }
}
