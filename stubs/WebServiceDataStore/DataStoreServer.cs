// Replacement for the web-service data store (the server behind 016's GSIWebServiceDataSource):
// answers the SOAP calls Get, GetList and Save at <url>/<command>.asmx, in the namespace
// "PririNor.WebService", keeping each command's rows in memory. Every call must carry the key
// the store was started with.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;

namespace WebServiceDataStore
{
    public class DataStoreServer
    {
        private const string CONST_S_NAMESPACE = "PririNor.WebService";
        private const string CONST_S_SOAP = "http://schemas.xmlsoap.org/soap/envelope/";
        private const string CONST_S_XSI = "http://www.w3.org/2001/XMLSchema-instance";

        private readonly HttpListener _objListener = new HttpListener();
        private readonly string _sEncryptedKey;
        private readonly Dictionary<string, List<Dictionary<string, string>>> _dicTables = new Dictionary<string, List<Dictionary<string, string>>>();
        private int _iLastID;

        public DataStoreServer(string sPrefix, string sEncryptedKey)
        {
            _objListener.Prefixes.Add(sPrefix);
            _sEncryptedKey = sEncryptedKey;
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
                lock (_dicTables)
                    Answer(objContext);
            }
        }

        #region SOAP
        private static XmlSerializer GetSerializer(string sElement, string sMember, Type objType)
        {
            XmlReflectionMember objMember = new XmlReflectionMember();
            objMember.MemberName = sMember;
            objMember.MemberType = objType;
            XmlMembersMapping objMapping = new XmlReflectionImporter().ImportMembersMapping(sElement, CONST_S_NAMESPACE, new XmlReflectionMember[] { objMember }, true);
            return XmlSerializer.FromMappings(new XmlMapping[] { objMapping })[0];
        }

        private static XmlElement GetElement(XmlNode objParent, string sName)
        {
            foreach (XmlNode objNode in objParent.ChildNodes)
                if (objNode.LocalName == sName)
                    return (XmlElement)objNode;
            return null;
        }

        /// <summary>
        /// The text of a string argument; null when it is missing or nil.
        /// </summary>
        private static string GetArgument(XmlNode objCall, string sName)
        {
            XmlElement objElement = GetElement(objCall, sName);
            if (objElement == null || objElement.GetAttribute("nil", CONST_S_XSI) == "true")
                return null;
            return objElement.InnerText;
        }

        /// <summary>
        /// An ArrayList argument whose items are name/value arrays (fields or parameters).
        /// </summary>
        private static List<string[]> GetPairs(XmlNode objCall, string sName)
        {
            List<string[]> lstPairs = new List<string[]>();
            XmlElement objList = GetElement(objCall, sName);
            if (objList == null)
                return lstPairs;
            foreach (XmlNode objItem in objList.ChildNodes)
            {
                if (objItem.NodeType != XmlNodeType.Element)
                    continue;
                List<string> lstValues = new List<string>();
                foreach (XmlNode objValue in objItem.ChildNodes)
                    if (objValue.NodeType == XmlNodeType.Element)
                        lstValues.Add(((XmlElement)objValue).GetAttribute("nil", CONST_S_XSI) == "true" ? null : objValue.InnerText);
                lstPairs.Add(lstValues.ToArray());
            }
            return lstPairs;
        }

        private void Answer(HttpListenerContext objContext)
        {
            string sCommand = Path.GetFileNameWithoutExtension(objContext.Request.Url.AbsolutePath);
            XmlDocument objRequest = new XmlDocument();
            objRequest.XmlResolver = null;
            object objResult;
            string sMethod = null;
            try
            {
                objRequest.Load(objContext.Request.InputStream);
                XmlNode objCall = objRequest.GetElementsByTagName("Body", CONST_S_SOAP)[0].FirstChild;
                while (objCall.NodeType != XmlNodeType.Element)
                    objCall = objCall.NextSibling;
                sMethod = objCall.LocalName;
                CheckKey(GetArgument(objCall, "sEncryptedKey"));
                if (sMethod == "Get")
                    objResult = Get(sCommand, GetArgument(objCall, "sID"));
                else if (sMethod == "GetList")
                    objResult = GetList(sCommand, GetPairs(objCall, "objParameters"));
                else if (sMethod == "Save")
                    objResult = Save(sCommand, GetPairs(objCall, "objFields"), GetArgument(objCall, "sID"));
                else
                    throw new InvalidOperationException("Unknown method " + sMethod + ".");
            }
            catch (Exception objException)
            {
                WriteFault(objContext.Response, objException.Message);
                return;
            }

            objContext.Response.ContentType = "text/xml; charset=utf-8";
            using (XmlWriter objWriter = XmlWriter.Create(objContext.Response.OutputStream))
            {
                objWriter.WriteStartElement("soap", "Envelope", CONST_S_SOAP);
                objWriter.WriteStartElement("Body", CONST_S_SOAP);
                GetSerializer(sMethod + "Response", sMethod + "Result", sMethod == "Save" ? typeof(string) : typeof(DataSet))
                    .Serialize(objWriter, new object[] { objResult });
                objWriter.WriteEndElement();
                objWriter.WriteEndElement();
            }
            objContext.Response.Close();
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

        private void CheckKey(string sEncryptedKey)
        {
            if (sEncryptedKey != _sEncryptedKey)
                throw new UnauthorizedAccessException("Invalid encrypted key.");
        }
        #endregion

        #region Store
        private List<Dictionary<string, string>> GetRows(string sCommand)
        {
            List<Dictionary<string, string>> lstRows;
            if (!_dicTables.TryGetValue(sCommand, out lstRows))
            {
                lstRows = new List<Dictionary<string, string>>();
                _dicTables[sCommand] = lstRows;
            }
            return lstRows;
        }

        /// <summary>
        /// One table named after the command: the ID column, then every field saved to it.
        /// </summary>
        private DataSet ToDataSet(string sCommand, IEnumerable<Dictionary<string, string>> lstRows)
        {
            DataTable objTable = new DataTable(sCommand);
            objTable.Columns.Add("ID");
            foreach (Dictionary<string, string> dicRow in GetRows(sCommand))
                foreach (string sField in dicRow.Keys)
                    if (!objTable.Columns.Contains(sField))
                        objTable.Columns.Add(sField);
            foreach (Dictionary<string, string> dicRow in lstRows)
            {
                DataRow objRow = objTable.NewRow();
                foreach (KeyValuePair<string, string> objField in dicRow)
                    objRow[objField.Key] = (object)objField.Value ?? DBNull.Value;
                objTable.Rows.Add(objRow);
            }
            DataSet objDataSet = new DataSet("DataStore");
            objDataSet.Tables.Add(objTable);
            return objDataSet;
        }

        private DataSet Get(string sCommand, string sID)
        {
            return ToDataSet(sCommand, GetRows(sCommand).FindAll(dicRow => dicRow["ID"] == sID));
        }

        /// <summary>
        /// The rows whose fields equal every parameter (its name without the leading @).
        /// </summary>
        private DataSet GetList(string sCommand, List<string[]> lstParameters)
        {
            return ToDataSet(sCommand, GetRows(sCommand).FindAll(dicRow =>
            {
                foreach (string[] aParameter in lstParameters)
                {
                    string sValue;
                    if (!dicRow.TryGetValue(aParameter[0].TrimStart('@'), out sValue) || sValue != aParameter[1])
                        return false;
                }
                return true;
            }));
        }

        /// <summary>
        /// No ID stores a new row under the next ID; an ID stores the fields into that row.
        /// Returns the row's ID.
        /// </summary>
        private string Save(string sCommand, List<string[]> lstFields, string sID)
        {
            List<Dictionary<string, string>> lstRows = GetRows(sCommand);
            Dictionary<string, string> dicRow = string.IsNullOrEmpty(sID) ? null : lstRows.Find(dicItem => dicItem["ID"] == sID);
            if (dicRow == null)
            {
                dicRow = new Dictionary<string, string>();
                dicRow["ID"] = string.IsNullOrEmpty(sID) ? (++_iLastID).ToString() : sID;
                lstRows.Add(dicRow);
            }
            foreach (string[] aField in lstFields)
                if (aField[0] != "ID")
                    dicRow[aField[0]] = aField[1];
            return dicRow["ID"];
        }
        #endregion
    }
}
