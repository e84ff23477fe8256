/*
 * Downloads one module file for an author, version base and platform into a temp folder, then
 * copies it to the full file path the caller asks for. DownloadModuleFile builds the remote and
 * temp paths, removes any earlier temp copy, and hands a DownloadInfo wrapper to a Downloader,
 * which calls back into this class's public listener methods. The finish callback raises
 * OnDownloadFinished and then copies the file. The download failure, copy failure and logged-error
 * paths all store their exception in _excError, which ErrorMessage exposes and which decides the
 * bool DownloadModuleFile returns.
 */
using System;
using PELRIMEX.Core;
using System.IO;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Services;
using PELRIMEX.Core.Utils.IOLongPaths;
using PELRIMEX.Common.Interface.Services;

namespace PELRIMEX.Common.Interface
{
    public class ModuleFileDownloader : IModuleFileDownloader, IDownloadListener<ExtendedMetadataDownloadInfo>
    {

        #region shared stuff
        private static readonly string CONST_S_FTP_SERVER = Services.ServiceRegistryCommon.GetServerAddress(Services.ServiceRegistryCommon.CONST_S_FILES_FTP_SERVER_REG_KEY, "ftp://files.example/");
        private const string CONST_S_FTP_USER = "<FTP_INTERNAL_USER>";
        private const string CONST_S_FTP_PASS = "<FTP_INTERNAL_PASSWORD>";
        private static readonly string CONST_S_HTTP_SERVER = Services.ServiceRegistryCommon.GetServerAddress(Services.ServiceRegistryCommon.CONST_S_FILES_HTTP_SERVER_REG_KEY, "http://files.example");
        private const string CONST_S_HTTP_USER = "";
        private const string CONST_S_HTTP_PASS = "";

        /// <summary>
        /// Remote path is built from author number, version base, platform id and file name. For
        /// example, "A1", "3.2", 5 and "mod.dbx" give "A1/3.2/5/mod.dbx".
        /// </summary>
        private const string CONST_S_MODULE_PATH_FILE_FORMAT = "{0}/{1}/{2}/{3}";


        /// <summary>
        /// Static, so all instances constructed with bUseSharedConnection true use this one client.
        /// It is separate from the client in ExtendedMetadataDownloader.
        /// </summary>
        private static FTPClient _objSharedFTPClient = new FTPClient(CONST_S_FTP_SERVER, CONST_S_FTP_USER, CONST_S_FTP_PASS);

        #endregion

        #region Events

        public event ProgressFinishedHandler<ExtendedMetadataDownloadInfo> OnDownloadFinished;
        public event ProgressFailedHandler<ExtendedMetadataDownloadInfo> OnDownloadFailed;
        public event ProgressChangedHandler<ExtendedMetadataDownloadInfo> OnDownloadProgressChanged;

        #endregion


        #region Fields

        ExtendedMetadataDownloadInfo _objCurrentDownloadInfo;
        Downloader<ExtendedMetadataDownloadInfo> _objCurrentDownloader;

        DownloadInfo<ExtendedMetadataDownloadInfo> _objDownloadInfoWrapper;
        /// <summary>
        /// The final destination file path. DownloadFinished copies the temp file here.
        /// </summary>
        string _sDownloadTargetPath;

        /// <summary>
        /// Set by DownloadFailed, by a failed copy in DownloadFinished, or by
        /// LogPossibleExpectedError. DownloadModuleFile and ErrorMessage read it.
        /// </summary>
        private Exception _excError;

        #endregion



        #region Constructors

        /// <summary>
        /// <c>ctor</c> used to downloader module files
        /// </summary>
        /// <param name="objDownloadInfo">Module that will be downloaded</param>
        public ModuleFileDownloader(ExtendedMetadataDownloadInfo objDownloadInfo)
        {
            _objCurrentDownloadInfo = objDownloadInfo;

            // Passing this makes the instance the listener for the Downloader's callbacks below.
            _objCurrentDownloader = new Downloader<ExtendedMetadataDownloadInfo>(CONST_S_FTP_SERVER, CONST_S_FTP_USER, CONST_S_FTP_PASS,
                                                 CONST_S_HTTP_SERVER, CONST_S_HTTP_USER, CONST_S_HTTP_PASS,
                                                 false, this);
        }

        /// <summary>
        /// <c>ctor</c> used to downloader module files
        /// </summary>
        /// <param name="objDownloadInfo">Module that will be downloaded</param>
        /// <param name="bUseSharedConnection">If this is true the downloader will use the SAME connection for ALL parallel downloading</param>
        public ModuleFileDownloader(ExtendedMetadataDownloadInfo objDownloadInfo, bool bUseSharedConnection) 
        {
            _objCurrentDownloadInfo = objDownloadInfo;
            
            if (bUseSharedConnection)
            {
                _objCurrentDownloader = new Downloader<ExtendedMetadataDownloadInfo>(_objSharedFTPClient, CONST_S_HTTP_SERVER, CONST_S_HTTP_USER, CONST_S_HTTP_PASS, false, this);
            }
            else
            {
                _objCurrentDownloader = new Downloader<ExtendedMetadataDownloadInfo>(CONST_S_FTP_SERVER, CONST_S_FTP_USER, CONST_S_FTP_PASS,
                                            CONST_S_HTTP_SERVER, CONST_S_HTTP_USER, CONST_S_HTTP_PASS,
                                            false, this);
            }
        }
        #endregion



        #region IModuleFileDowloader children members
        public bool DownloadModuleFile(ILOCATION objTargetLocation, string sAuthorNumber, string sMajorMinorBase, int iPlatformID, string sTargetModuleFullFilePath)
        {
            _sDownloadTargetPath = sTargetModuleFullFilePath;
            // Only the file name is taken from the target path. The remote and temp folders are
            // rebuilt from the other arguments.
            var sModuleFileName = ZlpPathHelper.GetFileNameFromFilePath(sTargetModuleFullFilePath);
            var sTempDestinationFilePath = string.Empty;

            try
            {
                var sDownloadPathNoTmp = string.Format(CONST_S_MODULE_PATH_FILE_FORMAT, sAuthorNumber, sMajorMinorBase, iPlatformID, sModuleFileName);
                // Temp folders live under RALMETECModules in the temp path. For the example above,
                // the directory part A1/3.2/5 is appended there and the file mod.dbx is placed
                // inside.
                var sTempDestinationBasePath = Path.Combine(Path.GetTempPath(), string.Format("RALMETECModules\\{0}", Path.GetDirectoryName(sDownloadPathNoTmp)));
                // Files from cloud will be stored in sTempDestinationBasePath
                // Create directory if it doesn't exist.
                if (Directory.Exists(sTempDestinationBasePath))
                {
                    sTempDestinationBasePath = new DirectoryInfo(sTempDestinationBasePath).FullName;
                }
                else
                {
                    var objDirInfo = Directory.CreateDirectory(sTempDestinationBasePath);
                    sTempDestinationBasePath = objDirInfo.FullName;
                }
                
                sTempDestinationFilePath = Path.Combine(sTempDestinationBasePath, sModuleFileName);

                if (ZlpIOHelper.FileExists(sTempDestinationFilePath))
                {
                    // A file left from an earlier download is removed first, so the later copy to
                    // the target comes from this download.
                    ZlpIOHelper.DeleteFile(sTempDestinationFilePath);
                }
                
                _objDownloadInfoWrapper = new DownloadInfo<ExtendedMetadataDownloadInfo>(_objCurrentDownloadInfo, sDownloadPathNoTmp, sTempDestinationFilePath);
                _objCurrentDownloader.Download(_objDownloadInfoWrapper);

                // False if any callback stored an error, or the cancel flag is set, by the time
                // Download returns.
                return (_excError == null && !_objDownloadInfoWrapper.CancellationPending);
            }
            catch (Exception excInner)
            {
                // Both paths are logged. sTempDestinationFilePath is still empty if the failure
                // came before it was built.
                ServiceLogger.LogMessage(string.Format("***ERROR downloading module file [{0}] to [{1}]. See details below.", sTempDestinationFilePath, _sDownloadTargetPath));
                ServiceLogger.LogError(excInner);
                return false;
            }
        }


        /// <summary>
        /// Raises OnDownloadFinished before copying, so listeners hear of success even if the copy
        /// that follows fails.
        /// </summary>
        public void DownloadFinished(DownloadInfo<ExtendedMetadataDownloadInfo> objInfo)
        {
            if (OnDownloadFinished != null)
            {
                OnDownloadFinished(objInfo.Tag);
            }

            try
            {
                // Copies rather than moves, so the temp file stays in the temp folder. The true
                // argument is passed through to the helper's CopyFile.
                PELRIMEX.Core.Utils.IOLongPaths.ZlpIOHelper.CopyFile(objInfo.TempDownloadFullPath, _sDownloadTargetPath, true);
            }
            catch (Exception e)
            {
                ServiceLogger.LogMessage(string.Format("*** ERROR copying the final DBX file [{0}] to the location at [{1}]. See details below.", objInfo.TempDownloadFullPath, _sDownloadTargetPath));
                ServiceLogger.LogError(e);

                // Storing the copy error lets the result check in DownloadModuleFile and
                // ErrorMessage see it, although OnDownloadFinished has already fired.
                _excError = e;
            }
        }

        public void DownloadFailed(DownloadInfo<ExtendedMetadataDownloadInfo> objInfo, Exception excError)
        {
            _excError = excError;
            if (OnDownloadFailed != null)
            {
                OnDownloadFailed(objInfo.Tag, excError);
            }
        }

        public void DownloadProgressChanged(DownloadInfo<ExtendedMetadataDownloadInfo> objInfo, int iPctRead)
        {
            if (OnDownloadProgressChanged != null)
            {
                OnDownloadProgressChanged(objInfo.Tag, iPctRead);
            }
        }

        /// <summary>
        /// Unlike the extended metadata downloader, these errors are also stored, so they make the
        /// download count as failed.
        /// </summary>
        public void LogPossibleExpectedError(Exception excError)
        {
            ServiceLogger.LogError(excError);
            _excError = excError;
        }

        public string ErrorMessage
        {
            // Empty string when no error has been recorded, otherwise the stored exception's
            // message.
            get { return _excError != null ? _excError.Message : string.Empty; }
        }


        #endregion
    }
}
