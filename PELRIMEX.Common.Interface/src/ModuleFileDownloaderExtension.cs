using System;
using System.Collections.Generic;
using System.Linq;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Common.Interface.Properties;
using System.IO;
using PELRIMEX.Core.Services;
using PELRIMEX.Core.Utils;
using PELRIMEX.Common.Interface.Classes;
using PELRIMEX.Core.Utils.IOLongPaths;

namespace PELRIMEX.Common.Interface
{
    /// <summary>
    /// Hooks module downloads into the library download: it fetches the module for the running
    /// product's major.minor and platform, then tells the user when a restart is needed.
    /// </summary>
    public class ModuleFileDownloaderExtension: ILibraryDownloaderExtension
    {
        //Variable to control if the restart message was already shown
        static Boolean _bMessageAlreadyShown = false;

        private String _sLastErrorMessage;

        /// <summary>
        /// Constructor provided
        /// </summary>
        /// <param name="sProductVersion">Full product version Ex: 50.0.2.15588</param>
        public ModuleFileDownloaderExtension(String sProductVersion, String sProductName, Int32 iPlatformID)
        {
            _sProductVersion = sProductVersion;
            _sProductName = sProductName;
            _iPlatformID = iPlatformID;
        }

        /// <summary>
        /// Shared by every instance, so one download per key is tracked across the whole process.
        /// Keys compare case-insensitively and only the key matters; the value just repeats it.
        /// </summary>
        static Dictionary<String, String> _mapModulesBeingDownloaded = new Dictionary<String, String>(StringComparer.InvariantCultureIgnoreCase);

        /// <summary>
        /// Returns Skiped when the version cannot be parsed, the server has no module, another
        /// download of the same key is running, or the local copy is already current. Returns
        /// Downloaded or Failed otherwise.
        /// </summary>
        public DownloadStatus DownloadModuleFile(PELRIMEX.Core.Entities.ILOCATION objLocation, String sAuthorNumber)
        {
            // Only major.minor selects the module on the server. For example, "50.0.2.15588" gives
            // "50.0".
            String sMajorMinor = GetMajorMinor(_sProductVersion);
            if (String.IsNullOrEmpty(sMajorMinor))
            {
                // Show error message
                TopMostMessageBox.Show(
                    String.Format(Resources.LibraryDownloader_ErrorGettingProductMajorMinor, _sProductVersion),
                    Resources.LibraryDownloader_ErrorGettingProductMajorMinorTitle,
                    System.Windows.Forms.MessageBoxButtons.OK, 
                    System.Windows.Forms.MessageBoxIcon.Exclamation);

                return DownloadStatus.Skiped;
            }

            // First, prepare the objects to be used during the download

            // Information about the download
            ExtendedMetadataDownloadInfo objInfo = new ExtendedMetadataDownloadInfo(objLocation, sAuthorNumber, String.Empty);

            // Check server file presence and version
            String sServerVersion = ServiceWeb.GetModuleFileVersion(sAuthorNumber, sMajorMinor, _iPlatformID);
            String sModuleFileName = ServiceWeb.GetModuleFileName(sAuthorNumber, sMajorMinor, _iPlatformID);
            // A skipped module still raises the finished events so that listeners counting the
            // extra step from GetAditionalSteps see it complete.
            Boolean bSkip;
            lock (_mapModulesBeingDownloaded)
            {
                bSkip = String.IsNullOrEmpty(sServerVersion) || String.IsNullOrEmpty(sModuleFileName) ||
                    IsAlreadyDownloading(sAuthorNumber, sMajorMinor, _iPlatformID);
                if (!bSkip)
                {
                    // Lock/add
                    AddDownload(sAuthorNumber, sMajorMinor, _iPlatformID);
                }
            }
            if (bSkip)
            {
                // If no file is available or the file is already being downloaded...
                objDownloader_OnDownloadFinished(objInfo);
                objDownloader_OnDecompressFinished(objInfo);

                return DownloadStatus.Skiped;
            }
        
            // Check if the file is already here

            // Determine the module path
            String sLocalVersion = String.Empty;
            // The folder is created when missing so the downloader has a target. With no local
            // file, sLocalVersion stays empty and the download is treated as required.
            String sModulePath = ServiceManager.GetCurrentLocationAuthorModulesPath(objLocation, sAuthorNumber, _iPlatformID);
            ZlpDirectoryInfo objDirInfo = new ZlpDirectoryInfo(sModulePath);
            if (objDirInfo.Exists)
            {
                // Get the file
                ZlpFileInfo[] objFiles = objDirInfo.GetFiles(sModuleFileName);
                if (objFiles.Length > 0)
                {
                    // Only the first match is read. A file without a version resource yields an
                    // empty or null FileVersion, which forces a download.
                    sLocalVersion = System.Diagnostics.FileVersionInfo.GetVersionInfo(objFiles[0].FullName).FileVersion;
                }
            }
            else
            {
                // Create the dir
                ZlpIOHelper.CreateDirectory(sModulePath);
            }

            // Check if it is necessary to download the file
            if (IsModuleDownloadRequired(sServerVersion, sLocalVersion) <= 0)
            {
                // Unlock/remove
                RemoveDownload(sAuthorNumber, sMajorMinor, _iPlatformID);

                // Raises both the download and the decompress finished events
                objDownloader_OnDownloadFinished(objInfo);

                // If not, no need to go any forward
                return DownloadStatus.Skiped;
            }

            // Create the object with all the download information
            ModuleFileDownloader objDownloader = new ModuleFileDownloader(objInfo);
            objDownloader.OnDownloadFailed += new ProgressFailedHandler<ExtendedMetadataDownloadInfo>(objDownloader_OnDownloadFailed);
            objDownloader.OnDownloadFinished += new ProgressFinishedHandler<ExtendedMetadataDownloadInfo>(objDownloader_OnDownloadFinished);
            objDownloader.OnDownloadProgressChanged += new ProgressChangedHandler<ExtendedMetadataDownloadInfo>(objDownloader_OnDownloadProgressChanged);

            // Download the file
            try
            {
                // The finally below removes the key whether the call returns true, returns false
                // or throws, so a failed module can be tried again later.
                if (ServiceCache.MainLocation.Manager.AuthorServices.DownloadModuleFile(sAuthorNumber, sMajorMinor, _iPlatformID, sModuleFileName, objDownloader))
                {
                    // Cleared so a later failure report never shows the text of an earlier one.
                    _sLastErrorMessage = String.Empty;
                    return DownloadStatus.Downloaded;
                }
                else
                {
                    // Kept for the failure message built in DownloadExtendedMetadata, which only
                    // receives the status.
                    _sLastErrorMessage = objDownloader.ErrorMessage;
                    return DownloadStatus.Failed;
                }
            }
            finally
            {
                // Unlock/remove
                RemoveDownload(sAuthorNumber, sMajorMinor, _iPlatformID);
            }
        }

        /// <summary>
        /// Adds the IDs of a module being downloaded to a list just to be sure other threads 
        /// will not try to download the same module.
        /// </summary>
        /// <param name="sAuthorNumber"></param>
        /// <param name="sMajorMinorBase"></param>
        /// <param name="iPlatformID"></param>
        private void AddDownload(String sAuthorNumber, String sMajorMinorBase, Int32 iPlatformID)
        {
            String sKey = GetModuleKey(sAuthorNumber, sMajorMinorBase, iPlatformID);
            // The check keeps Add from throwing when the key is already present.
            if (!_mapModulesBeingDownloaded.ContainsKey(sKey))
            {
                _mapModulesBeingDownloaded.Add(sKey, sKey);
            }
        }

        /// <summary>
        /// Removes the IDs of a module from the list meaning the download is complete for that module file.
        /// </summary>
        /// <param name="sAuthorNumber"></param>
        /// <param name="sMajorMinorBase"></param>
        /// <param name="iPlatformID"></param>
        private void RemoveDownload(String sAuthorNumber, String sMajorMinorBase, Int32 iPlatformID)
        {
            String sKey = GetModuleKey(sAuthorNumber, sMajorMinorBase, iPlatformID);
            // The check makes removing an absent key harmless, for example on a second
            // RemoveDownload.
            lock (_mapModulesBeingDownloaded)
            {
                if (_mapModulesBeingDownloaded.ContainsKey(sKey))
                {
                    _mapModulesBeingDownloaded.Remove(sKey);
                }
            }
        }

        /// <summary>
        /// Checks if a download for this module is being made now by another thread.
        /// </summary>
        /// <param name="sAuthorNumber"></param>
        /// <param name="sMajorMinorBase"></param>
        /// <param name="iPlatformID"></param>
        /// <returns></returns>
        private Boolean IsAlreadyDownloading(String sAuthorNumber, String sMajorMinorBase, Int32 iPlatformID)
        {
            String sKey = GetModuleKey(sAuthorNumber, sMajorMinorBase, iPlatformID);
            return _mapModulesBeingDownloaded.ContainsKey(sKey);
        }

        /// <summary>
        /// The key identifies one module per author, product major.minor and platform. For example,
        /// author "A1", "50.0" and platform 3 give "A1-50.0-3".
        /// </summary>
        private String GetModuleKey(String sAuthorNumber, String sMajorMinorBase, Int32 iPlatformID)
        {
            return String.Format("{0}-{1}-{2}", sAuthorNumber, sMajorMinorBase, iPlatformID);
        }

        /// <summary>
        /// Informs the amount of aditional steps this extension will take in order to show progress to the user
        /// </summary>
        /// <returns></returns>
        public int GetAditionalSteps()
        {
            // Only one step: Download
            return 1;
        }

        public enum DownloadStatus: Int32
        {
            Skiped,
            Downloaded,
            Failed
        }

        /// <summary>
        /// Called right after the download of the library is complete.
        /// </summary>
        /// <param name="objLocation"></param>
        /// <param name="sAuthorNumber"></param>
        /// <param name="sAuthorName"></param>
        /// <param name="sLibraryNumber"></param>
        /// <param name="sLibraryName"></param>
        public void DownloadExtendedMetadata(PELRIMEX.Core.Entities.ILOCATION objLocation, String sAuthorNumber, String sAuthorName, String sLibraryNumber, String sLibraryName)
        {
            // First, download the corresponding module
            DownloadStatus eStatus = DownloadModuleFile(objLocation, sAuthorNumber);

            switch (eStatus)
            {
                case DownloadStatus.Downloaded:
                    // Notify the user a restart is needed
                    ShowRestartMsg();
                    break;

                case DownloadStatus.Failed:
                    // Inform the error
                    {
                        // Recomputed here because DownloadModuleFile returns only a status and not
                        // the file name used in the message.
                        String sMajorMinor = GetMajorMinor(_sProductVersion);

                        String sServerVersion = ServiceWeb.GetModuleFileVersion(sAuthorNumber, sMajorMinor, _iPlatformID);
                        String sModuleFileName = ServiceWeb.GetModuleFileName(sAuthorNumber, sMajorMinor, _iPlatformID);

                        // Show
                        TopMostMessageBox.Show(
                            String.Format(Resources.LibraryDownloader_ModuleFileDownloadFailed, sLibraryName, sAuthorName, sModuleFileName, _sLastErrorMessage),
                            Resources.LibraryDownloader_ModuleFileDownloadFailedTitle,
                            System.Windows.Forms.MessageBoxButtons.OK,
                            System.Windows.Forms.MessageBoxIcon.Exclamation);
                    }
                    break;

                case DownloadStatus.Skiped:
                    // In this case, we need to check if the AEC or MEP are current location files
                    // in order to notify about a restart is needed too.
                    {
                        // Check if the current library already has metadata downloaded
                        String sAECDir = ServiceManager.GetCurrentLocationLibraryAECPath(objLocation, sAuthorNumber, sLibraryNumber);
                        String sMEPDir = ServiceManager.GetCurrentLocationLibraryMEPPath(objLocation, sAuthorNumber, sLibraryNumber);
                        ZlpDirectoryInfo objMEPDir = new ZlpDirectoryInfo(sMEPDir);
                        ZlpDirectoryInfo objAECDir = new ZlpDirectoryInfo(sAECDir);

                        // On the skipped path a restart is still requested when library metadata
                        // folders already exist and the host process is acad.exe, since a module
                        // present on disk may not be loaded yet.
                        if (objAECDir.Exists || objMEPDir.Exists)
                        {
                            // If current module is already loaded into AutoCad show the restart message
                            String sCurrentProcessFileName = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
                            // Lowercased so that, for example, "ACAD.EXE" still matches.
                            sCurrentProcessFileName = Path.GetFileName(sCurrentProcessFileName).ToLower();
                            
                            if (sCurrentProcessFileName == "acad.exe") //AutoCad
                            {
                                ShowRestartMsg();
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Shows the restart message for the user if it was not shown before.
        /// </summary>
        private void ShowRestartMsg()
        {
            // The flag is static, so the message appears at most once per process, even across
            // instances and libraries.
            if (!_bMessageAlreadyShown)
            {
                // Avoid calling this msg more than once
                _bMessageAlreadyShown = true;

                TopMostMessageBox.Show(
                    String.Format(Resources.LibraryDownloader_RestartNeeded, _sProductName),
                    Resources.LibraryDownloader_RestartNeededTitle,
                    System.Windows.Forms.MessageBoxButtons.OK, 
                    System.Windows.Forms.MessageBoxIcon.Asterisk);
            }
        }

        private String _sProductVersion;
        private String _sProductName;
        private Int32 _iPlatformID;

        /// <summary>
        /// Gets the major an minor values from the version string
        /// </summary>
        /// <param name="sServerVersion"></param>
        /// <returns></returns>
        private String GetMajorMinor(String sServerVersion)
        {
            // Commas are accepted as separators as well as dots, and empty parts are dropped. For
            // example, "50,0,2,15588" and "50..0.2.15588" both split into four parts.
            String[] asVersion = sServerVersion.Replace(".", ",").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            // Fewer than four parts returns an empty string, and the caller then shows an error
            // and skips.
            if (asVersion.Length < 4)
            {
                // Version format is not Major.Minor.Build.Revision
                ServiceLogger.LogMessage(String.Format("***ERROR trying to get the DBX file version. The system was not able to verify the server file version. Value: [{0}]. Aborting download.", sServerVersion));
                
                return String.Empty;
            }

            try
            {
                // Get major and minor values
                Int32 iMajor = Convert.ToInt32(asVersion[0]);
                Int32 iMinor = Convert.ToInt32(asVersion[1]);

                return String.Format("{0}.{1}", iMajor, iMinor);
            }
            catch (Exception ex)
            {
                // Version format is not Major.Minor.Build.Revision
                ServiceLogger.LogMessage(String.Format("*** ERROR converting the string [{0}] into major/minor numbers due to errors in int conversion. See details below.", sServerVersion));
                ServiceLogger.LogError(ex);
                
                return String.Empty;
            }
        }

        /// <summary>
        /// Check if the file to be downloaded is newer or not that the current local one
        /// </summary>
        /// <param name="sServerVersion"></param>
        /// <param name="sLocalVersion"></param>
        /// <returns></returns>
        private int IsModuleDownloadRequired(String sServerVersion, String sLocalVersion)
        {
            //Major values to be evaluated
            Int32 iServerMajor = 0;

            //Minor values to be evaluated
            Int32 iServerMinor = 0;

            //Build values to be evaluated
            Int32 iServerBuild = 0;

            //Revision values to be evaluated
            Int32 iServerRevision = 0;


            //Major values to be evaluated
            Int32 iLocalMajor = 0;

            //Minor values to be evaluated
            Int32 iLocalMinor = 0;

            //Build values to be evaluated
            Int32 iLocalBuild = 0;

            //Revision values to be evaluated
            Int32 iLocalRevision = 0;


            //Check the source with files in the server
            {
                // No local file, or no readable local version, means the module must be
                // downloaded.
                if (String.IsNullOrEmpty(sLocalVersion))
                {
                    return 1;
                }

                String[] asVersion = sServerVersion.Replace(".", ",").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (asVersion.Length < 4)
                {
                    // Version format is not Major.Minor.Build.Revision
                    ServiceLogger.LogMessage(String.Format("***ERROR trying to download a DBX file. The system was not able to verify the server file version. Value: [{0}]. Aborting download. (local version: [{1}]).", sServerVersion, sLocalVersion));
                    // -1 stops the download when the server version cannot be read.
                    return -1;
                }

                // Get values
                iServerMajor = Convert.ToInt32(asVersion[0]);
                iServerMinor = Convert.ToInt32(asVersion[1]);
                iServerBuild = Convert.ToInt32(asVersion[2]);
                iServerRevision = Convert.ToInt32(asVersion[3]);
            }

            //Check the local file version
            {
                String[] asVersion = sLocalVersion.Replace(".", ",").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                // An unreadable local version is treated as older, so the server copy replaces it.
                if (asVersion.Length < 4)
                {
                    // Version format is not Major.Minor.Build.Revision
                    return 1;
                }

                // Get values
                iLocalMajor = Convert.ToInt32(asVersion[0]);
                iLocalMinor = Convert.ToInt32(asVersion[1]);
                iLocalBuild = Convert.ToInt32(asVersion[2]);
                iLocalRevision = Convert.ToInt32(asVersion[3]);
            }

            if (iServerMajor != iLocalMajor)
            {
                return iServerMajor.CompareTo(iLocalMajor);
            }

            if (iServerMinor != iLocalMinor)
            {
                return iServerMinor.CompareTo(iLocalMinor);
            }

            if (iServerBuild != iLocalBuild)
            {
                return iServerBuild.CompareTo(iLocalBuild);
            }

            if (iServerRevision != iLocalRevision)
            {
                return iServerRevision.CompareTo(iLocalRevision);
            }

            // Everything matches
            return 0;
        }

        #region Download Events

        public event ProgressFinishedHandler<ExtendedMetadataDownloadInfo> OnDownloadFinished;
        public event ProgressFailedHandler<ExtendedMetadataDownloadInfo> OnDownloadFailed;
        public event ProgressChangedHandler<ExtendedMetadataDownloadInfo> OnDownloadProgressChanged;

        private void objDownloader_OnDownloadProgressChanged(ExtendedMetadataDownloadInfo objItem, int iPctRead)
        {
            // Handle event
            if (OnDownloadProgressChanged != null)
            {
                OnDownloadProgressChanged(objItem, iPctRead);
            }
        }

        public event ProgressFinishedHandler<ExtendedMetadataDownloadInfo> OnDecompressFinished;
        public event ProgressFailedHandler<ExtendedMetadataDownloadInfo> OnDecompressFailed;
        public event ProgressChangedHandler<ExtendedMetadataDownloadInfo> OnDecompressProgressChanged;

        private void objDownloader_OnDecompressProgressChanged(ExtendedMetadataDownloadInfo objItem, int iPctRead)
        {
            // Handle event
            if (OnDecompressProgressChanged != null)
            {
                OnDecompressProgressChanged(objItem, iPctRead);
            }
        }

        /// <summary>
        /// The module download has no separate decompress stage, so finishing the download also
        /// raises the decompress finished event.
        /// </summary>
        private void objDownloader_OnDownloadFinished(ExtendedMetadataDownloadInfo objItem)
        {
            // Handle event
            if (OnDownloadFinished != null)
            {
                OnDownloadFinished(objItem);
            }

            // Call the decompress and conclude here
            objDownloader_OnDecompressFinished(objItem);
        }
        private void objDownloader_OnDecompressFinished(ExtendedMetadataDownloadInfo objItem)
        {
            // Handle event
            if (OnDecompressFinished != null)
            {
                OnDecompressFinished(objItem);
            }
        }

        private void objDownloader_OnDownloadFailed(ExtendedMetadataDownloadInfo objItem, Exception excError)
        {
            //Handle event
            if (OnDownloadFailed != null)
            {
                OnDownloadFailed(objItem, excError);
            }
        }
        private void objDownloader_OnDecompressFailed(ExtendedMetadataDownloadInfo objItem, Exception excError)
        {
            //Handle event
            if (OnDecompressFailed != null)
            {
                OnDecompressFailed(objItem, excError);
            }
        }
        #endregion
    }
}
