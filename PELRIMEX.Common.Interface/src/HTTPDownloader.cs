using System;
using System.IO;
using System.Net;

namespace PELRIMEX.Common.Interface
{
    /// <summary>
    /// Downloads one file over HTTP, the counterpart of FTPDownloader: the same lock check, events
    /// and progress strategies. An existing partial file is resumed with a Range request.
    /// </summary>
    public class HTTPDownloader<T> : IReportProgress
    {
        /// <summary>
        /// Starts at -1 so the first report, even of 0 percent, is never dropped as a duplicate.
        /// </summary>
        private int _iCurrentPct = -1;
        private string _sServer;
        private string _sUser;
        private string _sPassword;
        private bool _bCheckLock = true;

        private DownloadInfo<T> _objDownloadInfo;

        private const int CONST_I_BUFFER_SIZE = 2048;

        public event ProgressFinishedHandler<DownloadInfo<T>> OnDownloadFinished;
        public event ProgressFailedHandler<DownloadInfo<T>> OnDownloadFailed;
        public event ProgressChangedHandler<DownloadInfo<T>> OnDownloadProgressChanged;

        public HTTPDownloader(string sServer, string sUser, string sPassword, bool bCheckLock, DownloadInfo<T> objDownloadInfo)
        {
            _sServer = sServer;
            _sUser = sUser;
            _sPassword = sPassword;
            _bCheckLock = bCheckLock;
            _objDownloadInfo = objDownloadInfo;
        }

        public void ReportProgress(int iPctRead)
        {
            if (_iCurrentPct == iPctRead)
                return;

            _iCurrentPct = iPctRead;
            if (OnDownloadProgressChanged != null)
                OnDownloadProgressChanged(_objDownloadInfo, iPctRead);
        }

        /// <summary>
        /// Same contract as FTPDownloader.Download: false after a failure (reported through
        /// OnDownloadFailed), a locked file throws DownloadFileLockedException.
        /// </summary>
        public bool Download()
        {
            bool bReturn;

            try
            {
                _iCurrentPct = -1;

                DoDownload();

                if (!_objDownloadInfo.CancellationPending)
                {
                    if (OnDownloadFinished != null)
                        OnDownloadFinished(_objDownloadInfo);
                }

                bReturn = true;
            }
            catch (DownloadFileLockedException excError)
            {
                throw excError;
            }
            catch (Exception excError)
            {
                if (OnDownloadFailed != null)
                    OnDownloadFailed(_objDownloadInfo, excError);
                bReturn = false;
            }

            return bReturn;
        }

        private void DoDownload()
        {
            if (_bCheckLock && IsFileLocked())
                throw new DownloadFileLockedException();

            Uri objRequestURI = GetUri(_objDownloadInfo.RelativePath);
            HttpWebRequest objRequest = CreateRequest(objRequestURI);

            FileInfo objTargetInfo = new FileInfo(_objDownloadInfo.TempDownloadFullPath);
            long lInitialOffset = 0;
            if (objTargetInfo.Exists && objTargetInfo.Length > 0)
            {
                lInitialOffset = objTargetInfo.Length;
                objRequest.AddRange(lInitialOffset);
            }

            using (HttpWebResponse objResponse = GetResponse(objRequest, lInitialOffset))
            {
                // A server that ignores the range sends the whole file, which is then written anew.
                if (objResponse == null || objResponse.StatusCode != HttpStatusCode.PartialContent)
                    lInitialOffset = 0;

                if (objResponse == null)
                {
                    ReportProgress(100);
                    return;
                }

                // Without a length (a chunked reply) only the closing 100 percent is reported.
                ProgressStrategy objStrategy = objResponse.ContentLength > 0 ? ProgressStrategyFactory.GetProgressStrategy(this, lInitialOffset + objResponse.ContentLength) : null;

                Directory.CreateDirectory(Path.GetDirectoryName(_objDownloadInfo.TempDownloadFullPath));
                using (Stream objReadStream = objResponse.GetResponseStream())
                using (FileStream objWriteStream = new FileStream(_objDownloadInfo.TempDownloadFullPath, lInitialOffset > 0 ? FileMode.Append : FileMode.Create, FileAccess.Write))
                {
                    byte[] arrBuffer = new byte[CONST_I_BUFFER_SIZE];
                    _objDownloadInfo.TotalRead = lInitialOffset;

                    int iReadCount;
                    while ((iReadCount = objReadStream.Read(arrBuffer, 0, CONST_I_BUFFER_SIZE)) > 0)
                    {
                        objWriteStream.Write(arrBuffer, 0, iReadCount);
                        _objDownloadInfo.TotalRead += iReadCount;
                        if (objStrategy != null)
                            objStrategy.DoReportProgress(_objDownloadInfo.TotalRead);
                        if (_objDownloadInfo.CancellationPending)
                            return;
                    }
                }
            }

            ReportProgress(100);
        }

        /// <summary>
        /// A local file that already holds the whole remote file gets 416 for its range: nothing is
        /// left to read, so null is returned.
        /// </summary>
        private HttpWebResponse GetResponse(HttpWebRequest objRequest, long lInitialOffset)
        {
            try
            {
                return (HttpWebResponse)objRequest.GetResponse();
            }
            catch (WebException excError)
            {
                HttpWebResponse objResponse = excError.Response as HttpWebResponse;
                if (lInitialOffset > 0 && objResponse != null && objResponse.StatusCode == HttpStatusCode.RequestedRangeNotSatisfiable)
                {
                    objResponse.Close();
                    return null;
                }
                throw;
            }
        }

        /// <summary>
        /// The lock is a file with the same path and the lock extension; only a non-empty lock
        /// counts, and a missing one (404) means unlocked.
        /// </summary>
        private bool IsFileLocked()
        {
            HttpWebRequest objRequest = CreateRequest(GetUri(Path.ChangeExtension(_objDownloadInfo.RelativePath, Downloader<T>.G_S_FILE_LOCK_EXTENSION)));
            objRequest.Method = "HEAD";
            try
            {
                using (HttpWebResponse objResponse = (HttpWebResponse)objRequest.GetResponse())
                {
                    return objResponse.ContentLength > 0;
                }
            }
            catch (WebException excError)
            {
                HttpWebResponse objResponse = excError.Response as HttpWebResponse;
                if (objResponse != null && objResponse.StatusCode == HttpStatusCode.NotFound)
                    return false;

                throw;
            }
        }

        private Uri GetUri(string sRelativePath)
        {
            string sServer = _sServer.EndsWith("/") ? _sServer : _sServer + "/";
            return new Uri(new Uri(sServer), sRelativePath.Replace('\\', '/').TrimStart('/'));
        }

        private HttpWebRequest CreateRequest(Uri objRequestURI)
        {
            HttpWebRequest objRequest = (HttpWebRequest)WebRequest.Create(objRequestURI);
            if (!string.IsNullOrEmpty(_sUser))
                objRequest.Credentials = new NetworkCredential(_sUser, _sPassword);
            return objRequest;
        }
    }
}
