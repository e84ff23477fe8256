/*
 * Downloads an author's texture metadata archive into a temp folder and extracts it into a path
 * given by the caller. DownloadAuthorTexturesMetadata first checks the call against the
 * TextureMetadataDownloadInfo bound at construction. It then builds the remote and temp paths and
 * starts the Downloader. The listener callbacks raise the download events and start a Compressor,
 * whose callbacks raise the decompression events and delete the temp archive. The boolean result
 * comes from _excError, which the failure callbacks write and each call clears first, together
 * with the cancellation flag.
 */
using System;
using System.IO;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Services;

namespace PELRIMEX.Common.Interface
{
    public class TextureMetadataDownloader : IAuthorTexturesDownloader, IDownloadListener<TextureMetadataDownloadInfo>
    {
        #region Internal classes...

        public enum Phase
        {
            Downloading,
            Decompressing
        }

        #endregion

        #region Consts...

        /// <summary>
        /// Resolved once, during type initialization. It must stay above _objSharedFTPClient,
        /// because static initializers run in textual order.
        /// </summary>
        private static readonly string CONST_S_FTP_SERVER = Services.ServiceRegistryCommon.GetServerAddress(Services.ServiceRegistryCommon.CONST_S_CLOUD_FTP_SERVER_REG_KEY, "ftp://cloud.example/");
        private const string CONST_S_FTP_USER = "<FTP_USER>";
        private const string CONST_S_FTP_PASS = "<FTP_PASSWORD>";

        private static readonly string CONST_S_HTTP_SERVER = Services.ServiceRegistryCommon.GetServerAddress(Services.ServiceRegistryCommon.CONST_S_CLOUD_HTTP_SERVER_REG_KEY, "http://cloud.example");
        private const string CONST_S_HTTP_USER = "";
        private const string CONST_S_HTTP_PASS = "";


        /// <summary>
        /// For example, author "0042" gives the remote path "0042/Textures.tar.gz".
        /// </summary>
        private const string CONST_S_AUTHOR_PATH_FILE_FORMAT = "{0}/{1}";
        private const string CONST_S_AUTHOR_TEXTURES_METATADA_FILE = "Textures.tar.gz";

        #endregion

        #region Static fields...

        /// <summary>
        /// A class-wide connection, separate from the one in TextureDownloader, reused by instances
        /// constructed with bUseSharedConnection set to true.
        /// </summary>
        private static FTPClient _objSharedFTPClient = new FTPClient(CONST_S_FTP_SERVER, CONST_S_FTP_USER, CONST_S_FTP_PASS);

        #endregion

        #region Events...

        /// <summary>
        /// Explicit accessors keep each handler list in a field that is null-checked before
        /// invoking. The events below repeat this pattern.
        /// </summary>
        private ProgressFinishedHandler<TextureMetadataDownloadInfo> _evDownloadFinished;
        public event ProgressFinishedHandler<TextureMetadataDownloadInfo> OnDownloadFinished
        {
            add { _evDownloadFinished = (ProgressFinishedHandler<TextureMetadataDownloadInfo>)Delegate.Combine(_evDownloadFinished, value); }
            remove { _evDownloadFinished = (ProgressFinishedHandler<TextureMetadataDownloadInfo>)Delegate.Remove(_evDownloadFinished, value); }
        }

        private ProgressFailedHandler<TextureMetadataDownloadInfo> _evDownloadFailed;
        public event ProgressFailedHandler<TextureMetadataDownloadInfo> OnDownloadFailed
        {
            add { _evDownloadFailed = (ProgressFailedHandler<TextureMetadataDownloadInfo>)Delegate.Combine(_evDownloadFailed, value); }
            remove { _evDownloadFailed = (ProgressFailedHandler<TextureMetadataDownloadInfo>)Delegate.Remove(_evDownloadFailed, value); }
        }

        private ProgressChangedHandler<TextureMetadataDownloadInfo> _evDownloadProgressChanged;
        public event ProgressChangedHandler<TextureMetadataDownloadInfo> OnDownloadProgressChanged
        {
            add { _evDownloadProgressChanged = (ProgressChangedHandler<TextureMetadataDownloadInfo>)Delegate.Combine(_evDownloadProgressChanged, value); }
            remove { _evDownloadProgressChanged = (ProgressChangedHandler<TextureMetadataDownloadInfo>)Delegate.Remove(_evDownloadProgressChanged, value); }
        }



        /// <summary>
        /// The decompression events pass _objAuthorDownloadInfo rather than the download info's
        /// Tag.
        /// </summary>
        private ProgressFinishedHandler<TextureMetadataDownloadInfo> _evDecompressFinished;
        public event ProgressFinishedHandler<TextureMetadataDownloadInfo> OnDecompressFinished
        {
            add { _evDecompressFinished = (ProgressFinishedHandler<TextureMetadataDownloadInfo>)Delegate.Combine(_evDecompressFinished, value); }
            remove { _evDecompressFinished = (ProgressFinishedHandler<TextureMetadataDownloadInfo>)Delegate.Remove(_evDecompressFinished, value); }
        }

        private ProgressFailedHandler<TextureMetadataDownloadInfo> _evDecompressFailed;
        public event ProgressFailedHandler<TextureMetadataDownloadInfo> OnDecompressFailed
        {
            add { _evDecompressFailed = (ProgressFailedHandler<TextureMetadataDownloadInfo>)Delegate.Combine(_evDecompressFailed, value); }
            remove { _evDecompressFailed = (ProgressFailedHandler<TextureMetadataDownloadInfo>)Delegate.Remove(_evDecompressFailed, value); }
        }

        private ProgressChangedHandler<TextureMetadataDownloadInfo> _evDecompressProgressChanged;
        public event ProgressChangedHandler<TextureMetadataDownloadInfo> OnDecompressProgressChanged
        {
            add { _evDecompressProgressChanged = (ProgressChangedHandler<TextureMetadataDownloadInfo>)Delegate.Combine(_evDecompressProgressChanged, value); }
            remove { _evDecompressProgressChanged = (ProgressChangedHandler<TextureMetadataDownloadInfo>)Delegate.Remove(_evDecompressProgressChanged, value); }
        }


        #endregion

        #region Private fields...



        private Downloader<TextureMetadataDownloadInfo> _objActualDownloader;
        /// <summary>
        /// The library this instance serves. Every download call is checked against it.
        /// </summary>
        private TextureMetadataDownloadInfo _objAuthorDownloadInfo;
        /// <summary>
        /// The extraction destination, used as given rather than as its parent folder.
        /// </summary>
        private string _sDownloadTargetAuhtorTexturesMetadataPath;
        /// <summary>
        /// Replaced on each download call. CancelDownload and both Compressor handlers read its
        /// temp path.
        /// </summary>
        private DownloadInfo<TextureMetadataDownloadInfo> _objDownloadInfo;
        
        /// <summary>
        /// Written by the failure callbacks and cleared at the start of each download call.
        /// </summary>
        private Exception _excError;

        #endregion

        #region Constructors...

        /// <summary>
        /// Builds a private Downloader with its own FTP credentials and passes this instance as the
        /// listener argument.
        /// </summary>
        public TextureMetadataDownloader(TextureMetadataDownloadInfo objAuthorDownloadInfo)
        {
            _objAuthorDownloadInfo = objAuthorDownloadInfo;
            _objActualDownloader = new Downloader<TextureMetadataDownloadInfo>(CONST_S_FTP_SERVER, CONST_S_FTP_USER, CONST_S_FTP_PASS,
                                                                               CONST_S_HTTP_SERVER, CONST_S_HTTP_USER, CONST_S_HTTP_PASS, false, this);
        }

        /// <summary>
        /// When true, the Downloader reuses the static _objSharedFTPClient. When false, it matches
        /// the one-argument constructor.
        /// </summary>
        public TextureMetadataDownloader(TextureMetadataDownloadInfo objAuthorDownloadInfo, bool bUseSharedConnection)
        {
            _objAuthorDownloadInfo = objAuthorDownloadInfo;
            if (bUseSharedConnection)
            {
                _objActualDownloader = new Downloader<TextureMetadataDownloadInfo>(_objSharedFTPClient, CONST_S_HTTP_SERVER, CONST_S_HTTP_USER, CONST_S_HTTP_PASS, false, this);
            }
            else
            {
                _objActualDownloader = new Downloader<TextureMetadataDownloadInfo>(CONST_S_FTP_SERVER, CONST_S_FTP_USER, CONST_S_FTP_PASS,
                                                                                   CONST_S_HTTP_SERVER, CONST_S_HTTP_USER, CONST_S_HTTP_PASS, false, this);
            }
        }

        #endregion

        #region Methods...

        /// <summary>
        /// Must follow a download call, because it flags the DownloadInfo that call created. Once
        /// the flag is set, the call returns false.
        /// </summary>
        public void CancelDownload()
        {
            _objDownloadInfo.CancellationPending = true;
        }

        #endregion

        #region IAuthorTexturesDownloader implementation

        /// <summary>
        /// Returns true only when no failure has been recorded and no cancellation has been flagged
        /// by the time Download returns.
        /// </summary>
        bool IAuthorTexturesDownloader.DownloadAuthorTexturesMetadata(ILOCATION objTargetLocation, string sAuthorNumber, string sTargetAuthorTexturesMetadataPath)
        {
            // check we have been invoked from the current library
            if (!_objAuthorDownloadInfo.IsEqual(objTargetLocation, sAuthorNumber))
            {
                // IsEqual compares the location by reference and the number by value. The throw
                // sits outside the try, so a mismatch reaches the caller as an exception.
                throw new UnauthorizedAccessException("Wrong downloader, you should create a new one for each library");
            }
            _sDownloadTargetAuhtorTexturesMetadataPath = sTargetAuthorTexturesMetadataPath;
            // Cleared so that an error left over from an earlier call on this instance does not
            // fail this one.
            _excError = null;
            try
            {
                // Download the file in the temp directory, then uncompress it to the target path.
                string sRemotePath = String.Format(CONST_S_AUTHOR_PATH_FILE_FORMAT, sAuthorNumber, CONST_S_AUTHOR_TEXTURES_METATADA_FILE);
                // GetDirectoryName of "0042/Textures.tar.gz" is "0042", so the archive goes into a
                // 0042 subfolder of the temp folder, mirroring the remote layout.
                string sTempPath = Path.Combine(Path.GetTempPath(), Path.GetDirectoryName(sRemotePath));
                // Both branches give the full path, and CreateDirectory also creates any missing
                // parent folders.
                if (Directory.Exists(sTempPath))
                {
                    sTempPath = new DirectoryInfo(sTempPath).FullName;
                }
                else
                {
                    sTempPath = Directory.CreateDirectory(sTempPath).FullName;
                }
                string sTempLocalPath = Path.Combine(sTempPath, CONST_S_AUTHOR_TEXTURES_METATADA_FILE);
                // Built before Download, so that CancelDownload and the Compressor handlers can
                // find the temp file.
                _objDownloadInfo = new DownloadInfo<TextureMetadataDownloadInfo>(_objAuthorDownloadInfo, sRemotePath, sTempLocalPath);

                // The download operation...
                _objActualDownloader.Download(_objDownloadInfo);

                // Reflects only the callbacks that ran before Download returned.
                return _excError == null && !(_objDownloadInfo.CancellationPending);

            }
            catch (Exception)
            {
                // Exceptions from building paths, creating directories or the transfer all become
                // false, with no event raised.
                return false;
            }
        }

        #endregion

        #region IDownloadListener implementation

        /// <summary>
        /// Raises the download-finished event, then extracts the temp archive straight into the
        /// target path.
        /// </summary>
        void IDownloadListener<TextureMetadataDownloadInfo>.DownloadFinished(DownloadInfo<TextureMetadataDownloadInfo> objInfo)
        {
            if (_evDownloadFinished != null) _evDownloadFinished(objInfo.Tag);

            Compressor objCompressor = new Compressor();
            objCompressor.ProgressFinished += objCompressor_ProgressFinished;
            objCompressor.ProgressChanged += objCompressor_ProgressChanged;
            objCompressor.ProgressFailed += objCompressor_ProgressFailed;
            try
            {
                objCompressor.DecompressFile(objInfo.TempDownloadFullPath, _sDownloadTargetAuhtorTexturesMetadataPath);
            }
            catch (Exception exc)
            {
                // Thrown errors reuse the failure handler, so OnDecompressFailed fires and
                // _excError is set.
                objCompressor_ProgressFailed(objCompressor, exc);
            }
        }

        void IDownloadListener<TextureMetadataDownloadInfo>.DownloadFailed(DownloadInfo<TextureMetadataDownloadInfo> objInfo, Exception excError)
        {
            // Recorded before subscribers run, so a download call still in progress sees the
            // failure.
            _excError = excError;
            if (_evDownloadFailed != null) _evDownloadFailed(objInfo.Tag, excError);
        }

        void IDownloadListener<TextureMetadataDownloadInfo>.DownloadProgressChanged(DownloadInfo<TextureMetadataDownloadInfo> objInfo, int iPctRead)
        {
            if (_evDownloadProgressChanged != null) _evDownloadProgressChanged(objInfo.Tag, iPctRead);
        }

        /// <summary>
        /// Only logs the error. It changes no state and raises no event.
        /// </summary>
        void IDownloadListener<TextureMetadataDownloadInfo>.LogPossibleExpectedError(Exception excError)
        {
            Services.ServiceLogger.LogError(excError);
        }

        #endregion

        #region Privates...

        private void objCompressor_ProgressChanged(Compressor objItem, int iPctRead)
        {
            if (_evDecompressProgressChanged != null) _evDecompressProgressChanged(_objAuthorDownloadInfo, iPctRead);
        }

        private void objCompressor_ProgressFailed(Compressor objItem, Exception excError)
        {
            // If extraction fails before Download returns, this makes the download call report
            // false.
            _excError = excError;

            // Delete local file in case of failures unzipping it...
            try
            {
                // Delete errors are swallowed, so the failure event below still fires.
                if (File.Exists(_objDownloadInfo.TempDownloadFullPath))
                {
                    File.Delete(_objDownloadInfo.TempDownloadFullPath);
                }
            }
            catch { }
            if (_evDecompressFailed != null) _evDecompressFailed(_objAuthorDownloadInfo, excError);
        }

        private void objCompressor_ProgressFinished(Compressor objItem)
        {
            // Delete local file after unzip...
            try
            {
                // The archive is removed before OnDecompressFinished fires, so subscribers cannot
                // rely on it still existing. A failed delete is ignored, and the event still
                // fires.
                if (File.Exists(_objDownloadInfo.TempDownloadFullPath))
                {
                    File.Delete(_objDownloadInfo.TempDownloadFullPath);
                }
            }
            catch { }

            if (_evDecompressFinished != null) _evDecompressFinished(_objAuthorDownloadInfo);
        }

        #endregion
    }
}
