// Replacement for the absent FTP client library the downloaders share (FTPClient), written from its
// callers here over the framework's FtpWebRequest.
using System;
using System.IO;
using System.Net;

namespace PELRIMEX.Common.Interface
{
    /// <summary>
    /// FTP client the downloaders share: OpenDownload starts a transfer into a local file (resuming
    /// a partial one), and each DoDownload call moves one chunk. Built on the framework's
    /// FtpWebRequest; a server reply that fails is thrown with its reply code first, e.g. "550 ...".
    /// </summary>
    public class FTPClient
    {
        #region Private members

        private const int CONST_I_BUFFER_SIZE = 2048;

        private string _sServer;
        private string _sUser;
        private string _sPassword;

        private FtpWebResponse _objResponse;
        private Stream _objRemoteStream;
        private FileStream _objLocalStream;
        private byte[] _arrBuffer = new byte[CONST_I_BUFFER_SIZE];

        private long _lBytesTotal;
        private long _lFileSize;

        #endregion

        /// <summary>
        /// When true, the downloaders disconnect once a download ends.
        /// </summary>
        public bool closeAfterDownload;

        #region Constructor

        /// <summary>
        /// Nothing is sent until the first request.
        /// </summary>
        /// <param name="sServer">Server root, e.g. ftp://files.example/</param>
        public FTPClient(string sServer, string sUser, string sPassword)
        {
            _sServer = sServer;
            _sUser = sUser;
            _sPassword = sPassword;
        }

        #endregion

        #region Properties

        /// <summary>
        /// True while a transfer is open.
        /// </summary>
        public bool IsConnected
        {
            get { return _objRemoteStream != null; }
        }

        /// <summary>
        /// Bytes of the current file held locally so far, the resumed part included.
        /// </summary>
        public long BytesTotal
        {
            get { return _lBytesTotal; }
        }

        /// <summary>
        /// Size of the file being downloaded, as the server reports it.
        /// </summary>
        public long FileSize
        {
            get { return _lFileSize; }
        }

        #endregion

        #region Public methods

        public long GetFileSize(string sRemoteFile)
        {
            FtpWebRequest objRequest = CreateRequest(sRemoteFile, WebRequestMethods.Ftp.GetFileSize);
            using (FtpWebResponse objResponse = GetResponse(objRequest))
            {
                return objResponse.ContentLength;
            }
        }

        public void OpenDownload(string sRemoteFile, string sLocalFile, bool bResume)
        {
            Disconnect();

            _lFileSize = GetFileSize(sRemoteFile);
            _lBytesTotal = 0;

            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(sLocalFile)));
            FileInfo objLocalInfo = new FileInfo(sLocalFile);
            if (bResume && objLocalInfo.Exists && objLocalInfo.Length <= _lFileSize)
            {
                _lBytesTotal = objLocalInfo.Length;
            }

            _objLocalStream = new FileStream(sLocalFile, _lBytesTotal > 0 ? FileMode.Append : FileMode.Create, FileAccess.Write);
            if (_lBytesTotal == _lFileSize && _lFileSize > 0)
            {
                // Nothing left to read: the transfer is open and ends at the first DoDownload.
                _objRemoteStream = Stream.Null;
                return;
            }

            FtpWebRequest objRequest = CreateRequest(sRemoteFile, WebRequestMethods.Ftp.DownloadFile);
            objRequest.ContentOffset = _lBytesTotal;
            try
            {
                _objResponse = GetResponse(objRequest);
                _objRemoteStream = _objResponse.GetResponseStream();
            }
            catch
            {
                Disconnect();
                throw;
            }
        }

        /// <summary>
        /// Moves one chunk from the server to the local file.
        /// </summary>
        /// <returns>The bytes moved; 0 when the file is complete (the transfer is then closed).</returns>
        public long DoDownload()
        {
            if (_objRemoteStream == null)
                return 0;

            int iRead = _objRemoteStream.Read(_arrBuffer, 0, _arrBuffer.Length);
            if (iRead <= 0)
            {
                CloseTransfer();
                return 0;
            }

            _objLocalStream.Write(_arrBuffer, 0, iRead);
            _lBytesTotal += iRead;
            return iRead;
        }

        public void Disconnect()
        {
            CloseTransfer();
        }

        #endregion

        #region Private methods

        private void CloseTransfer()
        {
            if (_objRemoteStream != null)
            {
                _objRemoteStream.Close();
                _objRemoteStream = null;
            }
            if (_objResponse != null)
            {
                _objResponse.Close();
                _objResponse = null;
            }
            if (_objLocalStream != null)
            {
                _objLocalStream.Close();
                _objLocalStream = null;
            }
        }

        private FtpWebRequest CreateRequest(string sRemoteFile, string sMethod)
        {
            string sServer = _sServer.EndsWith("/") ? _sServer : _sServer + "/";
            FtpWebRequest objRequest = (FtpWebRequest)WebRequest.Create(new Uri(new Uri(sServer), sRemoteFile.Replace('\\', '/').TrimStart('/')));
            objRequest.Method = sMethod;
            objRequest.UseBinary = true;
            objRequest.Proxy = null;
            objRequest.Credentials = new NetworkCredential(_sUser, _sPassword);
            return objRequest;
        }

        /// <summary>
        /// Rethrows a failed reply with the FTP reply code at the start of the message.
        /// </summary>
        private static FtpWebResponse GetResponse(FtpWebRequest objRequest)
        {
            try
            {
                return (FtpWebResponse)objRequest.GetResponse();
            }
            catch (WebException excError)
            {
                FtpWebResponse objResponse = excError.Response as FtpWebResponse;
                if (objResponse == null)
                    throw;

                string sCode = ((int)objResponse.StatusCode).ToString();
                string sDescription = (objResponse.StatusDescription ?? string.Empty).Trim();
                objResponse.Close();
                throw new WebException(sDescription.StartsWith(sCode) ? sDescription : sCode + " " + sDescription, excError);
            }
        }

        #endregion
    }
}
