/*
 * Downloads one remote file through an FTP client into the temp path given by a DownloadInfo, and
 * reports percentage progress and the outcome through events. Download resets the progress marker,
 * runs DoDownload, and then raises the finished event unless cancellation was requested. A
 * locked-file exception goes back to the caller, while any other failure raises the failed event
 * and returns false. DoDownload pulls chunks until the client returns zero, passing byte totals to
 * a progress strategy that calls back into ReportProgress.
 */
using System;
using System.IO;
using System.Net;

namespace PELRIMEX.Common.Interface
{
	public class FTPDownloader<T> : IReportProgress
	{
		/// <summary>
		/// Starts at -1, which no real percentage equals, so the first report after a reset always
		/// fires.
		/// </summary>
		private int _iCurrentPct = -1;
		private FTPClient _objClient;
		private bool _bCheckLock = true;

		private DownloadInfo<T> _objDownloadInfo;

		private const int CONST_I_BUFFER_SIZE = 2048;


        public event ProgressFinishedHandler<DownloadInfo<T>> OnDownloadFinished;
        public event ProgressFailedHandler<DownloadInfo<T>> OnDownloadFailed;
        public event ProgressChangedHandler<DownloadInfo<T>> OnDownloadProgressChanged;

        public FTPDownloader(string sServer, string sUser, string sPassword, bool bCheckLock, DownloadInfo<T> objDownloadInfo)
		{
			_objClient = new FTPClient(sServer, sUser, sPassword);
			_objDownloadInfo = objDownloadInfo;
			_bCheckLock = bCheckLock;
		}

		public FTPDownloader(FTPClient objFTPClient, bool bCheckLock, DownloadInfo<T> objDownloadInfo)
		{
			_objClient = objFTPClient;
			_objDownloadInfo = objDownloadInfo;
			_bCheckLock = bCheckLock;
		}

		public void ReportProgress(int iPctRead)
		{
			// Repeated percentages are dropped: if the strategy reports 42, 42, 43, only two
			// events are raised.
			if (_iCurrentPct == iPctRead)
				return;

			_iCurrentPct = iPctRead;
			if(OnDownloadProgressChanged!=null)
                OnDownloadProgressChanged(_objDownloadInfo, iPctRead);
		}

		public bool Download()
		{
			bool bReturn;
			
            try
			{
                _iCurrentPct = -1;

                DoDownload();

                // A cancelled download still returns true but raises neither the finished nor the
                // failed event.
                if (!_objDownloadInfo.CancellationPending)
                {
                    if(OnDownloadFinished!=null)
                        OnDownloadFinished(_objDownloadInfo);
                }

				bReturn = true;
			}
			catch (DownloadFileLockedException excError)
			{
				// Lock errors skip OnDownloadFailed and are left for the caller to handle.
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
            // The disconnect is done here because this throw sits outside the try/finally below.
            if (_bCheckLock && IsFileLocked())
            {                
                if (_objClient.closeAfterDownload && _objClient.IsConnected)
                    _objClient.Disconnect();

                throw new DownloadFileLockedException();
            }

		    try
			{
                _objClient.OpenDownload(_objDownloadInfo.RelativePath, _objDownloadInfo.TempDownloadFullPath, true);
                // The strategy is built from the size the client holds after OpenDownload, so it
                // must be created after that call.
                ProgressStrategy objStrategy = GetStrategy((int)_objClient.FileSize);

				while (_objClient.DoDownload() > 0)
				{
					objStrategy.DoReportProgress(_objClient.BytesTotal);
                    if (_objDownloadInfo.CancellationPending)
                        break;
				}
                if (_objDownloadInfo.CancellationPending)
                {
                    return;
                }

                // The final 100 reports completion even if the strategy's last report fell short
                // of it.
                ReportProgress(100);
			}
            finally
            {
                if (_objClient.closeAfterDownload && _objClient.IsConnected)
                    _objClient.Disconnect();
            }
		}

        private bool IsFileLocked()
        {
            try
            {
                // A lock is a file at the same path with the lock extension. Any size above zero
                // counts as locked, so an empty lock file does not block.
                long lLockSize = _objClient.GetFileSize(Path.ChangeExtension(_objDownloadInfo.RelativePath, Downloader<T>.G_S_FILE_LOCK_EXTENSION));
                return lLockSize > 0;
            }
            catch (Exception excError)
            {
                // FTP reply 550 means the file is unavailable, so a missing lock file reads as
                // unlocked. Other errors are rethrown.
                if (excError.Message.StartsWith("550"))
                    return false;

                throw excError;
            }
        }

		/// <summary>
		/// Sends an FTP SIZE command with no proxy in binary mode and returns the length from the
		/// response.
		/// </summary>
		private long GetContentLengthThroughFtp(Uri objRequestURI, ICredentials objCredential)
		{
			FtpWebRequest objFTPWebRequest = null;
			FtpWebResponse objFTPWebResponse = null;

			try
			{
				objFTPWebRequest = ((FtpWebRequest)WebRequest.Create(objRequestURI));
				objFTPWebRequest.Method = "SIZE";
				objFTPWebRequest.Proxy = null;
				objFTPWebRequest.UseBinary = true;

				if (objCredential != null)
					objFTPWebRequest.Credentials = objCredential;

				objFTPWebResponse = ((FtpWebResponse)objFTPWebRequest.GetResponse());
				long lReturn = objFTPWebResponse.ContentLength;

				return lReturn;
			}
			finally
			{
				if (objFTPWebResponse != null)
					objFTPWebResponse.Close();
			}
		}

		/// <summary>
		/// Reads up to iBufferSize bytes and adds the count to the running total. A count of zero
		/// marks the end of the stream.
		/// </summary>
		private void DoReadRemoteStream(Stream objRemoteStream, int iBufferSize, byte[] arrBuffer, ref int iReadCount, ref int iTotalRead)
		{
			iReadCount = objRemoteStream.Read(arrBuffer, 0, iBufferSize);
			iTotalRead += iReadCount;
		}

		private ProgressStrategy GetStrategy(int iTotal)
		{
			// Passes this instance so the strategy can call ReportProgress.
			return ProgressStrategyFactory.GetProgressStrategy(this, iTotal);
		}
	}
}
