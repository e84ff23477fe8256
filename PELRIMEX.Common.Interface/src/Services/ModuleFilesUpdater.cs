/*
 * Downloads updated module files after the host's update check and tells the user when a restart
 * is needed. A ModuleFileDownloaderExtension built from the constructor's product version, name
 * and platform ID tries one download per author of the main service location. If any download
 * reports Downloaded, a top-most message box asks for a restart of the product. The app and
 * library update hooks do nothing.
 */
using System.Collections.Generic;
using PELRIMEX.Common.Interface.Classes;
using PELRIMEX.Common.Interface.Properties;
using PelreNor;
using System.Windows.Forms;

namespace PELRIMEX.Common.Interface.Services
{
    public class ModuleFilesUpdater:IServiceUpdaterPlugin
    {
        private string _sProductVersion;
        private string _sProductName;
        private int _iPlatformID;

        public ModuleFilesUpdater(string sProductVersion, string sProductName, int iPlatformID)
        {
            _sProductVersion = sProductVersion;
            _sProductName = sProductName;
            _iPlatformID = iPlatformID;
        }

        public void AdditionalCheckForAppUpdates(LiveUpdateStatus objResult)
        {
        }

        public void AdditionalCheckForUpdates()
        {
            // Every author is still tried after the first download succeeds. The flag only makes
            // sure a single restart message is shown, however many files changed.
            var hasChangedAnything = false;
            var downloader = new ModuleFileDownloaderExtension(_sProductVersion, _sProductName, _iPlatformID);
            foreach (var objAuthor in ServiceCache.MainLocation.Authors)
            {
                if (downloader.DownloadModuleFile(ServiceCache.MainLocation.Location, objAuthor.Number) == ModuleFileDownloaderExtension.DownloadStatus.Downloaded)
                {
                    
                    hasChangedAnything = true;
                }
            }

            // Results other than Downloaded, such as a file that is already current, leave the
            // flag unset, so no message is shown.
            if(hasChangedAnything)
            {
                TopMostMessageBox.Show(string.Format(Resources.ModuleUpdater_RestartNeeded, _sProductName), Resources.ModuleUpdater_RestartNeededTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        public void AdditionalCheckForLibraryUpdates(List<PELRIMEXLibraryService.ContentCommunityLibrary> lstUpdatedLibraries)
        {
        }
    }
}
