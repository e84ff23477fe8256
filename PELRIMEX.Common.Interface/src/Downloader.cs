/*
 * Fetches the file described by a DownloadInfo over FTP and HTTP, trying one protocol first and
 * the other only when the first returns false. Each attempt builds a fresh protocol downloader and
 * attaches private handlers that pass finished and progress events on to the main listener; the
 * handlers are detached in a finally block. Transfer errors are wrapped in a protocol-specific
 * exception and sent to LogPossibleExpectedError. A locked-file exception goes to the listener's
 * DownloadFailed instead. The connection settings, lock flag and listener are fixed at
 * construction and shared by every Download call.
 */
using System;

namespace PELRIMEX.Common.Interface
{
public class Downloader <T>
	{
		/// <summary>
		/// FTPDownloader swaps the requested file's extension for this one to find the lock file
		/// beside it.
		/// </summary>
		public const string G_S_FILE_LOCK_EXTENSION = "lck";

		private IDownloadListener<T> _objMainListener;
		/// <summary>
		/// Stays null when the first constructor gets a null or empty FTP server.
		/// </summary>
		private FTPClient _objFTPClient;
		private string _sHTTPServer;
		private string _sHTTPUser;
		private string _sHTTPPass;
		/// <summary>
		/// Passed to every protocol downloader; when true, a lock check runs before the transfer.
		/// </summary>
		private bool _bCheckLock;

		/// <summary>
		/// Creates its own FTP client, but only when an FTP server is given.
		/// </summary>
		public Downloader(string sFTPServer, string sFTPUser, string sFTPPass, string sHTTPServer, string sHTTPUser, string sHTTPPass, bool bCheckLock,IDownloadListener<T> objMainListener)
		{
            _objMainListener = objMainListener;

			if(!string.IsNullOrEmpty(sFTPServer))
				_objFTPClient = new FTPClient(sFTPServer, sFTPUser, sFTPPass);

			_sHTTPServer = sHTTPServer;
			_sHTTPUser = sHTTPUser;
			_sHTTPPass = sHTTPPass;
			_bCheckLock = bCheckLock;
		}

        /// <summary>
        /// Reuses a client supplied by the caller; the client is stored as given, without a null
        /// check.
        /// </summary>
        public Downloader(FTPClient objFTPClient, string sHTTPServer, string sHTTPUser, string sHTTPPass, bool bCheckLock, IDownloadListener<T> objMainListener)
        {
            _objMainListener = objMainListener;
            _objFTPClient = objFTPClient;

            _sHTTPServer = sHTTPServer;
            _sHTTPUser = sHTTPUser;
            _sHTTPPass = sHTTPPass;
            _bCheckLock = bCheckLock;
        }

		/// <summary>
		/// Tries FTP first.
		/// </summary>
		public bool Download(DownloadInfo<T> objDownloadInfo)
		{
			return Download(objDownloadInfo, true);
		}

		/// <summary>
		/// Returns the result of the last protocol tried. For example, with bStartWithFTP false: if
		/// HTTP returns false, FTP is tried and its result is returned; if HTTP returns true, FTP
		/// is never attempted.
		/// </summary>
		public bool Download(DownloadInfo<T> objDownloadInfo, bool bStartWithFTP)
		{
			if (bStartWithFTP)
			{
				// With no FTP client configured (empty FTP server in the first constructor), FTP
				// is skipped and HTTP is the only attempt; a false from FTP also falls through to
				// HTTP.
				if (_objFTPClient == null || !DownloadUsingFTP(objDownloadInfo))
					return DownloadUsingHTTP(objDownloadInfo);
			}
			else
			{
				// When starting with HTTP, a failed HTTP attempt falls back to FTP; the FTP client
				// is not checked for null on this path.
				if (!DownloadUsingHTTP(objDownloadInfo))
					return DownloadUsingFTP(objDownloadInfo);
			}

			// Reached only when the first protocol tried succeeded, so the fallback is never
			// attempted after a success.
			return true;
		}
		/// <summary>
		/// A new FTPDownloader is built for each attempt, around the shared FTP client and this
		/// call's DownloadInfo.
		/// </summary>
		private bool DownloadUsingFTP(DownloadInfo<T> objDownloadInfo)
		{
			FTPDownloader<T> objFTPDownloader = new FTPDownloader<T>(_objFTPClient, _bCheckLock, objDownloadInfo);

            objFTPDownloader.OnDownloadFailed += _objFTPDownloader_OnDownloadFailed;
            objFTPDownloader.OnDownloadProgressChanged += _objFTPDownloader_OnDownloadProgressChanged;
            objFTPDownloader.OnDownloadFinished += _objFTPDownloader_OnDownloadFinished;
			try
			{
				return objFTPDownloader.Download();
			}
			catch (DownloadFileLockedException excError)
			{
                // A locked file bypasses the logging handler and is reported to the listener as a
                // failure. Returning false still lets Download try the other protocol.
                _objMainListener.DownloadFailed(objDownloadInfo, excError);
				return false;
			}
			catch (Exception excError)
			{
				// Any other exception that escapes FTPDownloader.Download is logged the same way
				// as its failed event.
				_objFTPDownloader_OnDownloadFailed(objDownloadInfo, excError);
				return false;
			}
			finally
			{
				// Detaches the handlers whether Download returned normally or threw.
				objFTPDownloader.OnDownloadFailed -= _objFTPDownloader_OnDownloadFailed;
				objFTPDownloader.OnDownloadProgressChanged -= _objFTPDownloader_OnDownloadProgressChanged;
                objFTPDownloader.OnDownloadFinished -= _objFTPDownloader_OnDownloadFinished;
			}
		}
		/// <summary>
		/// Mirrors the FTP path, but the HTTPDownloader is built from the stored HTTP server and
		/// credentials.
		/// </summary>
		private bool DownloadUsingHTTP(DownloadInfo<T> objDownloadInfo)
		{
			HTTPDownloader<T> objHTTPDownloader = new HTTPDownloader<T>(_sHTTPServer, _sHTTPUser, _sHTTPPass, _bCheckLock, objDownloadInfo);

            objHTTPDownloader.OnDownloadFailed += _objHTTPDownloader_OnDownloadFailed;
            objHTTPDownloader.OnDownloadProgressChanged += _objHTTPDownloader_OnDownloadProgressChanged;
            objHTTPDownloader.OnDownloadFinished += _objHTTPDownloader_OnDownloadFinished;
			try
			{
				return objHTTPDownloader.Download();
			}
			catch (DownloadFileLockedException excError)
			{
			    // A locked file is reported directly as a failure, exactly as on the FTP path.
			    _objMainListener.DownloadFailed(objDownloadInfo, excError);
				return false;
			}
			catch (Exception excError)
			{
				_objHTTPDownloader_OnDownloadFailed(objDownloadInfo, excError);
				return false;
			}
			finally
			{
				objHTTPDownloader.OnDownloadFailed -= _objHTTPDownloader_OnDownloadFailed;
                objHTTPDownloader.OnDownloadProgressChanged -= _objHTTPDownloader_OnDownloadProgressChanged;
                objHTTPDownloader.OnDownloadFinished -= _objHTTPDownloader_OnDownloadFinished;
			}
		}

        #region call to main listener

        /// <summary>
        /// Forwards FTP completion unchanged; FTPDownloader does not raise this event for a
        /// cancelled download.
        /// </summary>
        void _objFTPDownloader_OnDownloadFinished(DownloadInfo<T> objDownloadInfo)
        {
            _objMainListener.DownloadFinished(objDownloadInfo);
        }

        /// <summary>
        /// FTPDownloader drops repeated percentages, so the listener sees only changes.
        /// </summary>
        void _objFTPDownloader_OnDownloadProgressChanged(DownloadInfo<T> objDownloadInfo, int iPctRead)
        {
            _objMainListener.DownloadProgressChanged(objDownloadInfo, iPctRead);
        }

        /// <summary>
        /// Builds a log message with the file's paths and bytes read; the original exception is
        /// kept as the inner exception. A null info still produces a message rather than throwing
        /// here.
        /// </summary>
        void _objFTPDownloader_OnDownloadFailed(DownloadInfo<T> objDownloadInfo, Exception excError)
        {
            string sErrorMessage;
            if (objDownloadInfo == null)
            {
                sErrorMessage = "There was an error trying to download via FTP connection, and the objDownloadInfo is NULL. See inner exception for more information.";
            }
            else
            {
                sErrorMessage = string.Format("There was an error trying to download via FTP connection. RelativePath: [{0}], TempDownloadFullPath: [{1}], Bytes Read: [{2}]. See inner exception for more information.", objDownloadInfo.RelativePath, objDownloadInfo.TempDownloadFullPath, objDownloadInfo.TotalRead);
            }
            // The error goes to LogPossibleExpectedError rather than DownloadFailed, so a failed
            // FTP attempt is only logged. Download may still succeed over HTTP afterwards.
            _objMainListener.LogPossibleExpectedError(new FTPDownloadFailedException(sErrorMessage, excError));
        }

        void _objHTTPDownloader_OnDownloadFinished(DownloadInfo<T> objDownloadInfo)
        {
            _objMainListener.DownloadFinished(objDownloadInfo);
        }

        void _objHTTPDownloader_OnDownloadProgressChanged(DownloadInfo<T> objDownloadInfo, int iPctRead)
        {
            _objMainListener.DownloadProgressChanged(objDownloadInfo, iPctRead);
        }

        /// <summary>
        /// Same message format as the FTP handler, wrapped in an HTTPDownloadFailedException
        /// instead.
        /// </summary>
        void _objHTTPDownloader_OnDownloadFailed(DownloadInfo<T> objDownloadInfo, Exception excError)
        {
            string sErrorMessage;
            if (objDownloadInfo == null)
            {
                sErrorMessage = "There was an error trying to download via HTTP connection, and the objDownloadInfo is NULL. See inner exception for more information.";
            }
            else
            {
                sErrorMessage = string.Format("There was an error trying to download via HTTP connection. RelativePath: [{0}], TempDownloadFullPath: [{1}], Bytes Read: [{2}]. See inner exception for more information.", objDownloadInfo.RelativePath, objDownloadInfo.TempDownloadFullPath, objDownloadInfo.TotalRead);
            }
            _objMainListener.LogPossibleExpectedError(new HTTPDownloadFailedException(sErrorMessage, excError));
        }

        #endregion
	}

	/// <summary>
	/// Signals that a lock file exists beside the requested file; callers catch it separately from
	/// transfer errors.
	/// </summary>
	public class DownloadFileLockedException : Exception
	{
		/// <summary>
		/// Carries no message or inner exception; its type alone marks the lock.
		/// </summary>
		public DownloadFileLockedException()
		{ }
	}

    /// <summary>
    /// Wraps an FTP transfer failure with a message naming the file's paths and bytes read.
    /// </summary>
    public class FTPDownloadFailedException : Exception
    {
        public FTPDownloadFailedException(string sMessage, Exception objInnerException)
            : base(sMessage, objInnerException)
        { }
    }

    /// <summary>
    /// The HTTP counterpart of FTPDownloadFailedException.
    /// </summary>
    public class HTTPDownloadFailedException : Exception
    {
        public HTTPDownloadFailedException(string sMessage, Exception objInnerException)
            : base(sMessage, objInnerException)
        { }
    }
}
