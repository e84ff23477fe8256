// Replacement for the live-update service that 018's OFCDynamicService calls: answers its seven SOAP
// operations at <prefix>LiveUpdater.asmx (namespace http://webservices.pelrenor.com/) and serves the
// packages it generates over HTTP, with range requests, at <prefix>files/<name>.
// Products are folders: <packages folder>/<product GUID>/<version>/<files>, with the product's
// name in <product GUID>/name.txt. The newest version folder is the current version; a package holds
// all its files, built with the Packager (PelreNor.Utilities.Packager) and serialized as the client
// reads it. Each serial number may take a given volume of updates: the bytes of the packages
// generated for it are counted against it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using PelreNor.Utilities.Packager;

namespace LiveUpdateServer
{
    public class UpdateServer
    {
        private const string CONST_S_NAMESPACE = "http://webservices.pelrenor.com/";
        private const string CONST_S_SOAP = "http://schemas.xmlsoap.org/soap/envelope/";
        private const string CONST_S_FILES = "/files/";

        private readonly HttpListener _objListener = new HttpListener();
        private readonly string _sPackagesFolder;
        private readonly string _sServiceKey;
        private readonly long _lVolumePerSerial;
        private readonly TextWriter _objLog;
        private readonly string _sGeneratedFolder = Path.Combine(Path.GetTempPath(), "LiveUpdateServer-" + Guid.NewGuid().ToString("N"));
        private readonly Dictionary<string, long> _dicUsedVolume = new Dictionary<string, long>();
        private readonly HashSet<string> _setGenerating = new HashSet<string>();

        public UpdateServer(string sPrefix, string sPackagesFolder, string sServiceKey, long lVolumePerSerial, TextWriter objLog)
        {
            _objListener.Prefixes.Add(sPrefix);
            _sPackagesFolder = sPackagesFolder;
            _sServiceKey = sServiceKey;
            _lVolumePerSerial = lVolumePerSerial;
            _objLog = TextWriter.Synchronized(objLog);
            Directory.CreateDirectory(_sGeneratedFolder);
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
            lock (this)
            {
                try
                {
                    Directory.Delete(_sGeneratedFolder, true);
                }
                catch (IOException)
                {
                    // A package is still being generated there.
                }
            }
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
                ThreadPool.QueueUserWorkItem(delegate { Answer(objContext); });
            }
        }

        private void Answer(HttpListenerContext objContext)
        {
            try
            {
                if (objContext.Request.Url.AbsolutePath.StartsWith(CONST_S_FILES))
                    ServeFile(objContext);
                else
                    AnswerSoap(objContext);
            }
            catch (Exception)
            {
                // The client went away while the answer was being written.
            }
            finally
            {
                objContext.Response.Close();
            }
        }

        #region Products
        private string GetProductFolder(string sProductGUID)
        {
            if (string.IsNullOrEmpty(sProductGUID) || sProductGUID.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                return null;
            string sFolder = Path.Combine(_sPackagesFolder, sProductGUID);
            return Directory.Exists(sFolder) ? sFolder : null;
        }

        /// <summary>
        /// The newest version folder of the product (compared as versions where they are ones);
        /// null for a product the server does not hold.
        /// </summary>
        private string GetCurrentVersion(string sProductGUID)
        {
            string sFolder = GetProductFolder(sProductGUID);
            if (sFolder == null)
                return null;
            string sCurrent = null;
            foreach (string sVersionFolder in Directory.GetDirectories(sFolder))
            {
                string sVersion = Path.GetFileName(sVersionFolder);
                if (sCurrent == null || CompareVersions(sVersion, sCurrent) > 0)
                    sCurrent = sVersion;
            }
            return sCurrent;
        }

        private static int CompareVersions(string sLeft, string sRight)
        {
            Version objLeft, objRight;
            if (Version.TryParse(sLeft, out objLeft) && Version.TryParse(sRight, out objRight))
                return objLeft.CompareTo(objRight);
            return string.CompareOrdinal(sLeft, sRight);
        }

        private string GetRequiredVersion(string sProductGUID)
        {
            string sVersion = GetCurrentVersion(sProductGUID);
            if (sVersion == null)
                throw new ServiceException("The product " + sProductGUID + " has no update package.");
            return sVersion;
        }

        private string[] GetPackageFiles(string sProductGUID, string sVersion)
        {
            return Directory.GetFiles(Path.Combine(GetProductFolder(sProductGUID), sVersion), "*", SearchOption.AllDirectories);
        }

        private OFCPckgHeader GetHeader(string sProductGUID)
        {
            string sVersion = GetRequiredVersion(sProductGUID);
            string sNameFile = Path.Combine(GetProductFolder(sProductGUID), "name.txt");
            OFCPckgHeader objHeader = new OFCPckgHeader();
            objHeader.ProductGUID = sProductGUID;
            objHeader.ProductName = File.Exists(sNameFile) ? File.ReadAllText(sNameFile).Trim() : sProductGUID;
            objHeader.VersionMajorCode = sVersion;
            foreach (string sFile in GetPackageFiles(sProductGUID, sVersion))
                objHeader.FullSize += (int)new FileInfo(sFile).Length;
            return objHeader;
        }

        /// <summary>
        /// The package of the product's current version: every file of its folder, at its path
        /// relative to that folder.
        /// </summary>
        private OFCPckg BuildPackage(string sProductGUID)
        {
            string sVersion = GetRequiredVersion(sProductGUID);
            string sRoot = Path.Combine(GetProductFolder(sProductGUID), sVersion);
            OFCPckg objPackage = new OFCPckg();
            foreach (string sFile in GetPackageFiles(sProductGUID, sVersion))
                objPackage.AddNewFile(new OFCPckgFile(sFile.Substring(sRoot.Length + 1), File.ReadAllBytes(sFile)));
            return objPackage;
        }

        private static string GetPackageFileName(string sProductGUID, string sVersion)
        {
            return sProductGUID + "_" + sVersion + ".pckg";
        }
        #endregion

        #region Eligibility
        private long GetUsedVolume(string sUserSerialNumber)
        {
            long lUsed;
            _dicUsedVolume.TryGetValue(sUserSerialNumber ?? string.Empty, out lUsed);
            return lUsed;
        }

        private UpdateEligibilityResult GetEligibility(string sUserSerialNumber, string sProductGUID)
        {
            UpdateEligibilityResult objResult = new UpdateEligibilityResult();
            long lUsed = GetUsedVolume(sUserSerialNumber);
            if (lUsed >= _lVolumePerSerial)
            {
                objResult.Status = UpdateEligibility.Blocked;
                objResult.Message = "The update volume of this serial number is used up.";
            }
            else if (GetCurrentVersion(sProductGUID) != null && lUsed + GetHeader(sProductGUID).FullSize > _lVolumePerSerial)
            {
                objResult.Status = UpdateEligibility.HasWarning;
                objResult.Message = "This update is larger than the update volume left to this serial number.";
            }
            return objResult;
        }

        /// <summary>
        /// Generates the package file on a thread of its own and returns its name at once; the
        /// client asks whether it is generated before it downloads it.
        /// </summary>
        private string StartGenerating(string sUserSerialNumber, string sProductGUID)
        {
            if (GetEligibility(sUserSerialNumber, sProductGUID).Status == UpdateEligibility.Blocked)
                throw new ServiceException("The update volume of this serial number is used up.");
            OFCPckgHeader objHeader = GetHeader(sProductGUID);
            string sName = GetPackageFileName(sProductGUID, objHeader.VersionMajorCode);
            _dicUsedVolume[sUserSerialNumber ?? string.Empty] = GetUsedVolume(sUserSerialNumber) + objHeader.FullSize;
            if (File.Exists(Path.Combine(_sGeneratedFolder, sName)) || _setGenerating.Contains(sName))
                return sName;

            _setGenerating.Add(sName);
            OFCPckg objPackage = BuildPackage(sProductGUID);
            new Thread(delegate ()
            {
                string sFile = Path.Combine(_sGeneratedFolder, sName);
                using (FileStream objStream = File.Create(sFile + ".tmp"))
                    new BinaryFormatter().Serialize(objStream, objPackage);
                File.Move(sFile + ".tmp", sFile);
                lock (this)
                    _setGenerating.Remove(sName);
            }).Start();
            return sName;
        }

        private bool IsGenerated(string sProductGUID)
        {
            string sName = GetPackageFileName(sProductGUID, GetRequiredVersion(sProductGUID));
            return !_setGenerating.Contains(sName) && File.Exists(Path.Combine(_sGeneratedFolder, sName));
        }
        #endregion

        #region SOAP
        private static XmlSerializer GetSerializer(string sElement, string sMember, Type objType)
        {
            XmlReflectionMember objMember = new XmlReflectionMember();
            objMember.MemberName = sMember;
            objMember.MemberType = objType;
            XmlMembersMapping objMapping = new XmlReflectionImporter(CONST_S_NAMESPACE).ImportMembersMapping(sElement, CONST_S_NAMESPACE, new XmlReflectionMember[] { objMember }, true);
            return XmlSerializer.FromMappings(new XmlMapping[] { objMapping })[0];
        }

        private static string GetArgument(XmlNode objCall, string sName)
        {
            foreach (XmlNode objNode in objCall.ChildNodes)
                if (objNode.LocalName == sName)
                    return objNode.InnerText;
            return null;
        }

        private void AnswerSoap(HttpListenerContext objContext)
        {
            object objResult;
            string sMethod = null;
            try
            {
                XmlDocument objRequest = new XmlDocument();
                objRequest.XmlResolver = null;
                objRequest.Load(objContext.Request.InputStream);
                XmlNode objCall = objRequest.GetElementsByTagName("Body", CONST_S_SOAP)[0].FirstChild;
                while (objCall.NodeType != XmlNodeType.Element)
                    objCall = objCall.NextSibling;
                sMethod = objCall.LocalName;
                _objLog.WriteLine("SOAP " + sMethod);
                if (GetArgument(objCall, "sServiceKey") != _sServiceKey)
                    throw new ServiceException("Invalid service key.");
                string sSerial = GetArgument(objCall, "sUserSerialNumber");
                string sProductGUID = GetArgument(objCall, "sProductGUID");
                lock (this)
                    objResult = Call(sMethod, sSerial, sProductGUID, GetArgument(objCall, "sProductLocalVersion"));
            }
            catch (Exception objException)
            {
                WriteFault(objContext.Response, objException is ServiceException ? "PelreNorException" : "soap:Client", objException.Message);
                return;
            }

            objContext.Response.ContentType = "text/xml; charset=utf-8";
            using (XmlWriter objWriter = XmlWriter.Create(objContext.Response.OutputStream))
            {
                objWriter.WriteStartElement("soap", "Envelope", CONST_S_SOAP);
                objWriter.WriteStartElement("Body", CONST_S_SOAP);
                GetSerializer(sMethod + "Response", sMethod + "Result", objResult.GetType()).Serialize(objWriter, new object[] { objResult });
                objWriter.WriteEndElement();
                objWriter.WriteEndElement();
            }
        }

        private object Call(string sMethod, string sSerial, string sProductGUID, string sLocalVersion)
        {
            switch (sMethod)
            {
                case "IsUserProductUpdateRequired":
                    string sCurrent = GetCurrentVersion(sProductGUID);
                    return sCurrent != null && sCurrent != sLocalVersion;
                case "GetUserProductUpdatePackageInfo":
                    return GetHeader(sProductGUID);
                case "GetUserProductUpdateEligibility":
                    return GetEligibility(sSerial, sProductGUID);
                case "StartGeneratingUserProductUpdatePackage2013":
                    return StartGenerating(sSerial, sProductGUID);
                case "IsUserProductUpdatePackageGenerating":
                    return _setGenerating.Contains(GetPackageFileName(sProductGUID, GetRequiredVersion(sProductGUID)));
                case "IsUserProductUpdatePackageGenerated":
                    return IsGenerated(sProductGUID);
                case "GetUserProductUpdatePackage":
                    return BuildPackage(sProductGUID);
            }
            throw new InvalidOperationException("Unknown method " + sMethod + ".");
        }

        private static void WriteFault(HttpListenerResponse objResponse, string sCode, string sMessage)
        {
            objResponse.StatusCode = 500;
            objResponse.ContentType = "text/xml; charset=utf-8";
            using (XmlWriter objWriter = XmlWriter.Create(objResponse.OutputStream))
            {
                objWriter.WriteStartElement("soap", "Envelope", CONST_S_SOAP);
                objWriter.WriteStartElement("Body", CONST_S_SOAP);
                objWriter.WriteStartElement("Fault", CONST_S_SOAP);
                objWriter.WriteElementString("faultcode", sCode);
                objWriter.WriteElementString("faultstring", sMessage);
                objWriter.WriteEndElement();
                objWriter.WriteEndElement();
                objWriter.WriteEndElement();
            }
        }
        #endregion

        #region Files
        /// <summary>
        /// Sends a generated package; a "Range: bytes=N-" or "bytes=N-M" request gets that part
        /// (206 with Content-Range).
        /// </summary>
        private void ServeFile(HttpListenerContext objContext)
        {
            string sRange = objContext.Request.Headers["Range"];
            _objLog.WriteLine("GET " + objContext.Request.Url.AbsolutePath + (sRange != null ? " " + sRange : string.Empty));
            string sFile = Path.Combine(_sGeneratedFolder, Path.GetFileName(Uri.UnescapeDataString(objContext.Request.Url.AbsolutePath.Substring(CONST_S_FILES.Length))));
            if (!File.Exists(sFile))
            {
                objContext.Response.StatusCode = 404;
                return;
            }

            using (FileStream objStream = File.OpenRead(sFile))
            {
                long lStart = 0;
                long lEnd = objStream.Length - 1;
                if (sRange != null && sRange.StartsWith("bytes="))
                {
                    string[] arrRange = sRange.Substring(6).Split('-');
                    lStart = long.Parse(arrRange[0]);
                    if (arrRange[1].Length > 0)
                        lEnd = Math.Min(lEnd, long.Parse(arrRange[1]));
                    if (lStart > lEnd)
                    {
                        objContext.Response.StatusCode = 416;
                        objContext.Response.AddHeader("Content-Range", "bytes */" + objStream.Length);
                        return;
                    }
                    objContext.Response.StatusCode = 206;
                    objContext.Response.AddHeader("Content-Range", "bytes " + lStart + "-" + lEnd + "/" + objStream.Length);
                }
                objContext.Response.ContentType = "application/octet-stream";
                objContext.Response.ContentLength64 = lEnd - lStart + 1;
                objStream.Position = lStart;
                byte[] arrBuffer = new byte[8192];
                long lLeft = lEnd - lStart + 1;
                while (lLeft > 0)
                {
                    int iRead = objStream.Read(arrBuffer, 0, (int)Math.Min(arrBuffer.Length, lLeft));
                    objContext.Response.OutputStream.Write(arrBuffer, 0, iRead);
                    lLeft -= iRead;
                }
            }
        }
        #endregion

        /// <summary>
        /// A refusal the service reports to the client as its own fault (code PelreNorException).
        /// </summary>
        private class ServiceException : Exception
        {
            public ServiceException(string sMessage)
                : base(sMessage)
            {
            }
        }
    }

    /// <summary>
    /// The answer of GetUserProductUpdateEligibility, in the shape the client reads.
    /// </summary>
    public class UpdateEligibilityResult
    {
        public string Message = string.Empty;
        public UpdateEligibility Status;
    }

    public enum UpdateEligibility
    {
        Updatable,
        HasWarning,
        Blocked
    }
}
