/*
 * Downloads one library's extended metadata archive into a temp folder, then unpacks it into a
 * folder the caller gives, and reports each stage through events. DownloadExtendedMetadata checks
 * the request against the ExtendedMetadataDownloadInfo given at construction, builds the remote
 * and temp paths, and hands a DownloadInfo wrapper to a Downloader, which reports back through
 * this class's listener methods. When the download finishes, the listener starts a Compressor on
 * the temp file, and the Compressor's finish or failure handlers delete that file and raise the
 * decompress events. The download and decompress failure callbacks both store their exception in
 * _excError, which together with the wrapper's cancel flag decides the bool that
 * DownloadExtendedMetadata returns. A subclass supplies the archive file name through the
 * constructor.
 */
using System;
using System.IO;
using PELRIMEX.Core;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Services;
using PELRIMEX.Common.Interface.Services;

namespace PELRIMEX.Common.Interface
{
    public abstract class ExtendedMetadataDownloader : ILibraryExtendedMetadataDownloader, IDownloadListener<ExtendedMetadataDownloadInfo>
    {

        #region shared stuff
        /// <summary>
        /// Server addresses are read once for the type through ServiceRegistryCommon, with a
        /// fallback default. The user and password constants are passed unchanged to each
        /// Downloader or FTPClient built here.
        /// </summary>
        private static readonly string CONST_S_FTP_SERVER = Services.ServiceRegistryCommon.GetServerAddress(Services.ServiceRegistryCommon.CONST_S_FILES_FTP_SERVER_REG_KEY, "ftp://files.example/");
        private const string CONST_S_FTP_USER = "<FTP_USER>";
        private const string CONST_S_FTP_PASS = "<FTP_PASSWORD>";
        private static readonly string CONST_S_HTTP_SERVER = Services.ServiceRegistryCommon.GetServerAddress(Services.ServiceRegistryCommon.CONST_S_FILES_HTTP_SERVER_REG_KEY, "http://files.example");
        private const string CONST_S_HTTP_USER = "";
        private const string CONST_S_HTTP_PASS = "";

        /// <summary>
        /// Remote path of the archive is built from author number, library number and file name,
        /// e.g. "A1/L7/Prices.tar.gz".
        /// </summary>
        private const string CONST_S_LIBRARY_PATH_FILE_FORMAT = "{0}/{1}/{2}";

        /// <summary>
        /// One FTP client serves the whole class and is used by every instance built with
        /// bUseSharedConnection set to true. Other instances get a Downloader built from the
        /// address and credentials instead.
        /// </summary>
        private static FTPClient _objSharedFTPClient = new FTPClient(CONST_S_FTP_SERVER, CONST_S_FTP_USER, CONST_S_FTP_PASS);
        #endregion


        #region enums

        public enum Phase
        {
            Downloading,
            Decompressing
        }

        #endregion

        #region Events

        /// <summary>
        /// Triggered when the download is finished
        /// </summary>
        public event ProgressFinishedHandler<ExtendedMetadataDownloadInfo> OnDownloadFinished;

        /// <summary>
        /// Triggered when the download failed
        /// </summary>
        public event ProgressFailedHandler<ExtendedMetadataDownloadInfo> OnDownloadFailed;

        /// <summary>
        /// Triggered when the download progress changed
        /// </summary>
        public event ProgressChangedHandler<ExtendedMetadataDownloadInfo> OnDownloadProgressChanged;
        
        /// <summary>
        /// Triggered when the library has been decompressed
        /// </summary>
        public event ProgressFinishedHandler<ExtendedMetadataDownloadInfo> OnDecompressFinished;

        /// <summary>
        /// Triggered when the library got a decompression error
        /// </summary>
        public event ProgressFailedHandler<ExtendedMetadataDownloadInfo> OnDecompressFailed;

        /// <summary>
        /// Triggered when the library decompresing progress changed
        /// </summary>
        public event ProgressChangedHandler<ExtendedMetadataDownloadInfo> OnDecompressProgressChanged;
        
        #endregion

        #region data members

        private Downloader<ExtendedMetadataDownloadInfo> _objActualDownloader;
        private ExtendedMetadataDownloadInfo _objActualDownloadInfo;
        /// <summary>
        /// Created anew by each DownloadExtendedMetadata call. CancelDownload and the compressor
        /// handlers read it, so they act on the most recent download.
        /// </summary>
        private DownloadInfo<ExtendedMetadataDownloadInfo> _objDownloadInfoWrapper;

        /// <summary>
        /// Set by DownloadExtendedMetadata and read later by the DownloadFinished callback as the
        /// folder the archive is unpacked into.
        /// </summary>
        private string _sDownloadTargetPath;
        private readonly string _sExtendedTargetFileName;
        /// <summary>
        /// Last failure recorded by the download or decompress failure callbacks. A non-null value
        /// makes the result check in DownloadExtendedMetadata return false.
        /// </summary>
        private Exception _excError;
        #endregion

        #region constructors
        /// <summary>
        /// <c>ctor</c> used to downloader library extended metadata
        /// </summary>
        /// <param name="objDownloadInfo">Library that will be downloaded</param>
        /// <param name="sExtendedTargetFileName">The name of the download file (NOTE: NOT the full path)</param>
        public ExtendedMetadataDownloader(ExtendedMetadataDownloadInfo objDownloadInfo, string sExtendedTargetFileName)
        {
            _objActualDownloadInfo = objDownloadInfo;
            _sExtendedTargetFileName = sExtendedTargetFileName;

            // Passing this registers the instance as the listener, so the Downloader's finish,
            // fail and progress calls arrive in the explicit IDownloadListener methods below.
            _objActualDownloader = new Downloader<ExtendedMetadataDownloadInfo>(CONST_S_FTP_SERVER, CONST_S_FTP_USER, CONST_S_FTP_PASS,
                                                 CONST_S_HTTP_SERVER, CONST_S_HTTP_USER, CONST_S_HTTP_PASS,
                                                 false, this);

        }

        /// <summary>
        /// <c>ctor</c> used to downloader library extended metadata
        /// </summary>
        /// <param name="objDownloadInfo">Library that will be downloaded</param>
        /// <param name="sExtendedTargetFileName">The name of the download file (NOTE: NOT the full path)</param>
        /// <param name="bUseSharedConnection">If this is true the downloader will use the SAME connection for ALL parallel downloading</param>
        public ExtendedMetadataDownloader(ExtendedMetadataDownloadInfo objDownloadInfo, string sExtendedTargetFileName, bool bUseSharedConnection) 
        {
            _objActualDownloadInfo = objDownloadInfo;
            _sExtendedTargetFileName = sExtendedTargetFileName;
            
            // With true, the static shared FTP client is handed in in place of the FTP address and
            // credentials. The HTTP settings are the same either way.
            if (bUseSharedConnection)
            {
                _objActualDownloader = new Downloader<ExtendedMetadataDownloadInfo>(_objSharedFTPClient, CONST_S_HTTP_SERVER, CONST_S_HTTP_USER, CONST_S_HTTP_PASS, false, this);
            }
            else
            {
                _objActualDownloader = new Downloader<ExtendedMetadataDownloadInfo>(CONST_S_FTP_SERVER, CONST_S_FTP_USER, CONST_S_FTP_PASS,
                                            CONST_S_HTTP_SERVER, CONST_S_HTTP_USER, CONST_S_HTTP_PASS,
                                            false, this);
            }
        }
        #endregion

        #region public methods


        public void CancelDownload()
        {
            // Only sets the flag on the wrapper from the latest DownloadExtendedMetadata call, so
            // that call must have run first. The Downloader is left to notice the flag, and a set
            // flag also makes the result of DownloadExtendedMetadata false.
            _objDownloadInfoWrapper.CancellationPending = true;
        }

        public bool DownloadExtendedMetadata(ILOCATION objTargetLocation, string sAuthorNumber, string sLibraryNumber, string sTargetPath)
        {
            // Each instance serves one library. A request whose location number, author or library
            // number differs from the construction-time info, ignoring case, is rejected with
            // UnauthorizedAccessException, which is thrown before the try block and so reaches the
            // caller.
            if (!_objActualDownloadInfo.IsEqual(objTargetLocation, sAuthorNumber, sLibraryNumber))
            {
                throw new UnauthorizedAccessException("Wrong downloader, you should create a new one for each library");
            }

            _sDownloadTargetPath = sTargetPath;

            try
            {
                var sDownloadPathNoTmp = string.Format(CONST_S_LIBRARY_PATH_FILE_FORMAT, sAuthorNumber, sLibraryNumber, _sExtendedTargetFileName);
                // Mirrors the remote folder under the user's temp path. For "A1/L7/Prices.tar.gz"
                // the directory part A1/L7 is appended to the temp folder.
                var sTempLibDownloadFilePath = Path.Combine(Path.GetTempPath(), Path.GetDirectoryName(sDownloadPathNoTmp));
                // Files from cloud will be stored in sTempLibDownloadFilePath
                // Create directory if it doesn't exist.
                if (Directory.Exists(sTempLibDownloadFilePath))
                {
                    // Either branch ends with the absolute folder path. That path then forms the
                    // local file path handed to the wrapper.
                    sTempLibDownloadFilePath = new DirectoryInfo(sTempLibDownloadFilePath).FullName;
                }
                else
                {
                    var objDirInfo = Directory.CreateDirectory(sTempLibDownloadFilePath);
                    sTempLibDownloadFilePath = objDirInfo.FullName;
                }

                var sTempLibDownloadFileFullPath = Path.Combine(sTempLibDownloadFilePath, _sExtendedTargetFileName);

                _objDownloadInfoWrapper = new DownloadInfo<ExtendedMetadataDownloadInfo>(_objActualDownloadInfo, sDownloadPathNoTmp, sTempLibDownloadFileFullPath);
                // The listener callbacks may set _excError during this call. The return value
                // reads _excError and the cancel flag as they stand when Download returns.
                _objActualDownloader.Download(_objDownloadInfoWrapper);

                return (_excError == null && !_objDownloadInfoWrapper.CancellationPending);
            }
            catch (Exception)
            {
                // Any exception while building folders or starting the download becomes false and
                // is not logged here.
                return false;
            }
        }

        #endregion

        #region upload listener implementation
        /// <summary>
        /// Raises OnDownloadFinished with the wrapper's Tag, then unpacks the temp archive into
        /// _sDownloadTargetPath. The download-finished event therefore fires before decompression
        /// starts.
        /// </summary>
        void IDownloadListener<ExtendedMetadataDownloadInfo>.DownloadFinished(DownloadInfo<ExtendedMetadataDownloadInfo> objInfo)
        {
            if (OnDownloadFinished != null)
            {
                OnDownloadFinished(objInfo.Tag);
            }

            //start decompressing step
            Compressor objCompressor = new Compressor();
            objCompressor.ProgressFinished += objCompressor_ProgressFinished;
            objCompressor.ProgressChanged += objCompressor_ProgressChanged;
            objCompressor.ProgressFailed += objCompressor_ProgressFailed;

            try
            {
                // ALWAYS unpack the downloaded file to the target library location. The helper inside will know how to treat it !!!
                objCompressor.DecompressFile(objInfo.TempDownloadFullPath, _sDownloadTargetPath);
            }
            catch (Exception excInner)
            {
                // A synchronous exception is routed to the same failure handler the Compressor
                // uses, so the temp file is removed and OnDecompressFailed fires either way.
                objCompressor_ProgressFailed(objCompressor, excInner);
            }
        }
        

        void IDownloadListener<ExtendedMetadataDownloadInfo>.DownloadFailed(DownloadInfo<ExtendedMetadataDownloadInfo> objInfo, Exception excError)
        {
            // Stored before raising the event so the bool from DownloadExtendedMetadata reflects
            // the failure.
            _excError = excError;
            if (OnDownloadFailed != null)
            {
                OnDownloadFailed(objInfo.Tag, excError);
            }
        }

        void IDownloadListener<ExtendedMetadataDownloadInfo>.DownloadProgressChanged(DownloadInfo<ExtendedMetadataDownloadInfo> objInfo, int iPctRead)
        {
            if (OnDownloadProgressChanged != null)
            {
                OnDownloadProgressChanged(objInfo.Tag, iPctRead);
            }
        }

        /// <summary>
        /// Only logs. Unlike download or decompress failures, these errors are not stored in
        /// _excError and do not change the result.
        /// </summary>
        void IDownloadListener<ExtendedMetadataDownloadInfo>.LogPossibleExpectedError(Exception excError)
        {
            ServiceLogger.LogError(excError);
        }
        #endregion

        #region compressor events
        private void objCompressor_ProgressChanged(Compressor objItem, int iPctRead)
        {
            if (OnDecompressProgressChanged != null)
            {
                // Reports the construction-time info rather than a wrapper Tag, because the
                // Compressor callbacks carry no download info.
                OnDecompressProgressChanged(_objActualDownloadInfo, iPctRead);
            }
        }

        private void objCompressor_ProgressFailed(Compressor objItem, Exception excError)
        {
            // Recorded in _excError like a download failure, so the result check sees it.
            _excError = excError;

            // Deleting the temp archive is best effort. Any error is ignored so that
            // OnDecompressFailed still fires.
            try
            {
                if (File.Exists(_objDownloadInfoWrapper.TempDownloadFullPath))
                {
                    File.Delete(_objDownloadInfoWrapper.TempDownloadFullPath);
                }
            }
            catch
            {
            }

            if (OnDecompressFailed != null)
            {
                OnDecompressFailed(_objActualDownloadInfo, excError);
            }
        }

        private void objCompressor_ProgressFinished(Compressor objItem)
        {
            // The unpacked content now sits at the target, so the temp archive is removed. A
            // failed delete is ignored and does not block OnDecompressFinished.
            try
            {
                if (File.Exists(_objDownloadInfoWrapper.TempDownloadFullPath))
                {
                    File.Delete(_objDownloadInfoWrapper.TempDownloadFullPath);
                }
            }
            catch
            {
            }

            if (OnDecompressFinished != null)
            {
                OnDecompressFinished(_objActualDownloadInfo);
            }
        }
        #endregion

    }
}
