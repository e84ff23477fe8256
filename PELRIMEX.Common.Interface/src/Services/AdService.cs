/*
 * Picks the advertisement to show for a product seed, rotating through that seed's ads and spacing
 * showings out in time, and refreshes the ad package from a server. NextAd starts at a rotation
 * index stored on disk, skips ads outside their release window, ads that are disabled and ads
 * shown too recently, then records each showing in an audience file kept per ad and per seed.
 * CheckForAdsUpdates downloads a package to the temp folder; if it differs from the current one,
 * the ads directory is emptied, refilled, and the cached package is dropped.
 */
using System;
using System.ComponentModel;
using System.IO;
using PELRIMEX.Core.Entities.Advertisement;
using System.Net;
using PELRIMEX.Core.Services;
using Microsoft.Win32;
using System.Linq;
using System.Globalization;

namespace PELRIMEX.Common.Interface.Services
{
    public static class AdService
    {
        /// <summary>
        /// Compared against the whole days between now and the last stored update time.
        /// </summary>
        static int CONST_ADS_UPDATE_INTERVAL = 1; //in days
        /// <summary>
        /// Registry property that holds the time of the last applied package update.
        /// </summary>
        static string CONST_S_ADSUPDATE_REG_KEY = "lastadsupdate";
        /// <summary>
        /// Built once, when the class is first used, from the server address in the registry; a
        /// later registry change takes effect only in a new process.
        /// </summary>
        static string CONST_S_UPDATE_ADS_URL = ServiceRegistryCommon.GetServerAddress(ServiceRegistryCommon.CONST_S_ADS_SERVER_REG_KEY, "http://ads.example/") + "ContentCommunity.WCF/Handlers/ContentOffers.ashx?v=2.0";
        /// <summary>
        /// The temp file that a download lands in before it is moved into the ads directory.
        /// </summary>
        static string CONST_S_TEMP_XML_NAME = "7BDF6B89-C615-4141-A33B-5573E975679A.xml";
        /// <summary>
        /// Cached package, loaded on the first access to DataPackage and dropped by ResetAds.
        /// </summary>
        static PELRIMEXDataPackageAd dataPackage = null;

        #region Public Members

        /// <summary>
        /// Returns null when the seed has no ads, when the seed-wide break has not passed, when no
        /// ad passes ValidationFilter, or when an exception is thrown and logged.
        /// </summary>
        public static PELRIMEXAd NextAd(int productSeed)
        {
            try
            {
                PELRIMEXAd currentAd = null;
                int index = 0;
                // Stored rotation index; it is 0 when the seed has no readable index file.
                var currentAdIndex = GetIndexer(productSeed);
                if (DataPackage.AdMatrix.ContainsKey(productSeed) && ValidSessionInterval(productSeed))
                {
                    var adCollection = DataPackage.AdMatrix[productSeed];
                    // Each ad is tried at most once: index counts the attempts while
                    // currentAdIndex walks cyclically. With 3 ads and a stored index of 2, ad 2 is
                    // tried first and the index wraps to 0; if ad 2 fails, ad 0 and then ad 1 are
                    // tried.
                    while (currentAd == null && index < adCollection.Count)
                    {
                        var objAd1 = adCollection[currentAdIndex];
                        currentAdIndex++;
                        // The index is advanced before the check, so the value saved below points
                        // at the ad after the chosen one, and the next call starts there.
                        if (currentAdIndex < 0 || currentAdIndex >= adCollection.Count) { currentAdIndex = 0; }
                        if (ValidationFilter(objAd1, productSeed))
                        {
                            currentAd = objAd1;
                            // Both writes happen only for the chosen ad; when no ad passes, the
                            // index and audience files stay unchanged.
                            SaveAudience(currentAd, productSeed);
                            SetIndexer(productSeed, currentAdIndex);
                        }
                        index++;
                    }
                }
                return currentAd;
            }
            catch (Exception ex)
            {
                ServiceLoggerAncestor.TryLogMessage("*** ERROR trying to get the next Advertising. See details below.");
                ServiceLoggerAncestor.TryLogError(ex);
                return null;
            }
        }

        /// <summary>
        /// Enforces the package-wide break between showings for a seed, allowing a showing if the
        /// seed has no readable record. Example: with Break 300 and the newest record 120 seconds
        /// old, diff is 120 and no ad is shown.
        /// </summary>
        private static bool ValidSessionInterval(int seed)
        {
            DateTime lastAudience;
            var validBreak = true;
            if (LoadLastAudience(seed, out lastAudience))
            {
                // Convert.ToInt32 rounds the elapsed time to the nearest whole second.
                int diff = Convert.ToInt32((DateTime.Now - lastAudience).TotalSeconds);
                validBreak = (diff >= DataPackage.Sessions.Break);
            }
            return validBreak;
        }

        private static bool ValidationFilter(PELRIMEXAd ad, int seed)
        {
            var result = true;
            var dateTime = DateTime.Now;
            // Release and Deadline are both inclusive, so an ad is valid at exactly either
            // instant.
            if (DateTime.Compare(dateTime, ad.Release) < 0 ||
                DateTime.Compare(dateTime, ad.Deadline) > 0 ||
                !ad.Enabled || !TimeBreakValidation(ad, seed))
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Per-ad break: with Break 60 and this ad last shown for this seed 90 seconds ago, diff is
        /// 90 and the ad may be shown; an ad with no record is allowed.
        /// </summary>
        private static bool TimeBreakValidation(PELRIMEXAd ad, int seed)
        {
            DateTime lastAudience;
            var validBreak = true;
            if (LoadLastAudience(ad, seed, out lastAudience))
            {
                int diff = Convert.ToInt32((DateTime.Now - lastAudience).TotalSeconds);
                validBreak = (diff >= ad.Break);
            }
            return validBreak;
        }

        #endregion

        #region Manage Ads

        /// <summary>
        /// Gets the PELRIMEXDataPackageAd of the current Service Session.
        /// </summary>
        public static PELRIMEXDataPackageAd DataPackage
        {
            get
            {
                // Loads from the default ads directory on the first access, or on the first access
                // after ResetAds.
                if (dataPackage == null)
                {
                    dataPackage = new PELRIMEXDataPackageAd(PELRIMEXDataPackageAd.CONST_S_DEFAULT_ADS_DIR);
                }
                return dataPackage;
            }
        }

        public static void ResetAds()
        {
            dataPackage = null;
        }

        /// <summary>
        /// Starts an asynchronous download once at least CONST_ADS_UPDATE_INTERVAL days lie between
        /// now and the last update. The absolute difference is used, so a stored time in the future
        /// also counts by its distance. The method returns at once, and DownloadXmlCompleted
        /// handles the result.
        /// </summary>
        public static void CheckForAdsUpdates()
        {
            var dateDiff = GetLastAdsUpdate();
            var extractedDays = ((DateTime.Now > dateDiff ? DateTime.Now - dateDiff : dateDiff - DateTime.Now).TotalDays);
            if (extractedDays >= CONST_ADS_UPDATE_INTERVAL)
            {
                var xmlClient = new WebClient();
                xmlClient.DownloadFileCompleted += DownloadXmlCompleted;
                // Each download writes to the same temp file, overwriting any earlier one.
                xmlClient.DownloadFileAsync(new Uri(CONST_S_UPDATE_ADS_URL), Path.Combine(Path.GetTempPath(), CONST_S_TEMP_XML_NAME));
            }
        }

        private static void DownloadXmlCompleted(object sender, AsyncCompletedEventArgs e)
        {
            var senderClient = sender as WebClient;
            // Unhooked first so that the client no longer refers to this handler after it has run.
            senderClient.DownloadFileCompleted -= DownloadXmlCompleted;
            try
            {
                if (e.Error == null)
                {
                    var package = new PELRIMEXDataPackageAd(Path.Combine(Path.GetTempPath(), CONST_S_TEMP_XML_NAME));
                    // The package is replaced when the current one has no ads or its Id or
                    // Released differs from the download. Otherwise nothing is moved and no update
                    // time is stored, so the next check downloads again.
                    var currentPackage = new PELRIMEXDataPackageAd(PELRIMEXDataPackageAd.CONST_S_DEFAULT_ADS_DIR);
                    ///Validar se arquivo que acabou de chegar é realmente diferente do que já está
                    if (currentPackage.Ads.Count == 0 || currentPackage.Id != package.Id || currentPackage.Released != package.Released)
                    {
                        var packageFile = Path.Combine(PELRIMEXDataPackageAd.CONST_S_DEFAULT_ADS_DIR, package.Id + ".xml");
                        // Rejects a package id whose file name resolves outside the ads directory,
                        // for example one containing "..", before anything is deleted.
                        if (!IsInsideDir(PELRIMEXDataPackageAd.CONST_S_DEFAULT_ADS_DIR, packageFile))
                        {
                            throw new InvalidDataException("Invalid advertising package id: " + package.Id);
                        }
                        // Emptying the directory also removes the audience and index files, so
                        // rotation and break timing restart with the new package. The move must
                        // come after this step, or the new package file would be deleted.
                        PrepareDir(PELRIMEXDataPackageAd.CONST_S_DEFAULT_ADS_DIR);
                        File.Move(Path.Combine(Path.GetTempPath(), CONST_S_TEMP_XML_NAME), packageFile);
                        // Images are downloaded synchronously; if one throws, the catch below logs
                        // it, no update time is stored, and a later check downloads again.
                        DownloadAllImages(package);
                        SetLastAdsUpdate();
                        // Dropping the cache makes the next DataPackage access load the new file.
                        ResetAds();
                    }
                }
                else
                {
                    ServiceLoggerAncestor.TryLogMessage("*** ERROR trying to download advertising file. See details below.");
                    ServiceLoggerAncestor.TryLogError(e.Error);
                }
            }
            catch (Exception ex)
            {
                ServiceLoggerAncestor.TryLogMessage("*** ERROR trying to download advertising file. See details below.");
                ServiceLoggerAncestor.TryLogError(ex);
            }
        }

        /// <summary>
        /// Existing image files are kept unless replace is true; after PrepareDir the directory is
        /// empty, so every image is downloaded.
        /// </summary>
        private static void DownloadAllImages(PELRIMEXDataPackageAd package, bool replace = false)
        {
            foreach (var banner in package.Banners)
            {
                var localCopy = Path.Combine(PELRIMEXDataPackageAd.CONST_S_DEFAULT_ADS_DIR, banner.ImageName);
                if (!IsInsideDir(PELRIMEXDataPackageAd.CONST_S_DEFAULT_ADS_DIR, localCopy))
                {
                    ServiceLoggerAncestor.TryLogMessage("*** ERROR invalid advertising image name: " + banner.ImageName);
                    continue;
                }
                if (!File.Exists(localCopy) || (File.Exists(localCopy) && replace != false))
                {
                    WebClient imageClient = new WebClient();
                    imageClient.DownloadFile(banner.ImageURL, localCopy);
                }
            }
        }

        /// <summary>
        /// True when path, once made absolute, lies under dir; the comparison ignores case, and an
        /// empty or null dir means the current directory.
        /// </summary>
        private static bool IsInsideDir(string dir, string path)
        {
            // Appending exactly one separator to the base makes "C:\ads" reject "C:\ads2\x" while
            // it still accepts "C:\ads\x".
            var baseDir = Path.GetFullPath(string.IsNullOrEmpty(dir) ? "." : dir)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
        }

        private static void SetLastAdsUpdate()
        {
            // The invariant culture matches the culture used by TryParse in GetLastAdsUpdate.
            ServiceRegistryCommon.SetRegProperty(CONST_S_ADSUPDATE_REG_KEY, DateTime.Now.ToString(CultureInfo.InvariantCulture));
        }

        private static DateTime GetLastAdsUpdate()
        {
            var lastDate = ServiceRegistryCommon.GetRegProperty(CONST_S_ADSUPDATE_REG_KEY);
            DateTime lastDateParsed;
            if (DateTime.TryParse(lastDate, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out lastDateParsed))
            {
                return lastDateParsed;
            }
            // With an interval of 1 day this fallback is two days ago, so CheckForAdsUpdates
            // downloads whenever no valid time is stored.
            return DateTime.Now.AddDays((CONST_ADS_UPDATE_INTERVAL * -1) - 1);
        }

        /// <summary>
        /// Creates the directory if it is missing, then deletes every file and subdirectory in it.
        /// </summary>
        private static void PrepareDir(string dir)
        {
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            var directoryInfo = new DirectoryInfo(dir);
            foreach (var subDir in directoryInfo.GetDirectories())
            {
                subDir.Delete(true);
            }
            foreach (var file in directoryInfo.GetFiles())
            {
                file.Delete();
            }
        }

        #endregion

        #region Audience Traffic

        private static bool LoadLastAudience(int seed, out DateTime dateTime)
        {
            return LoadLastAudience(seed, PELRIMEXDataPackageAd.CONST_S_DEFAULT_ADS_DIR, out dateTime);
        }

        private static bool LoadLastAudience(PELRIMEXAd ad, int seed, out DateTime dateTime)
        {
            return LoadLastAudience(ad, seed, PELRIMEXDataPackageAd.CONST_S_DEFAULT_ADS_DIR, out dateTime);
        }

        /// <summary>
        /// Finds the newest recorded showing for a seed across all ads by reading the last line of
        /// every "*_seed.ofcaud" file; empty or unparsable files are skipped. Returns true only if
        /// at least one date parsed.
        /// </summary>
        private static bool LoadLastAudience(int seed, string path, out DateTime dateTimeParam)
        {
            DateTime? dateTime = null;
            bool isValidDateTime = false;
            if (Directory.Exists(path))
            {
                var fileNames = Directory.GetFiles(path, string.Concat("*_", seed, ".ofcaud"), SearchOption.TopDirectoryOnly);
                foreach (var filePath in fileNames)
                {
                    var content = File.ReadAllLines(filePath);
                    if (content != null && content.Count() > 0)
                    {
                        var lastDateStr = content.Last();
                        DateTime parsedDateTime;
                        if(DateTime.TryParse(lastDateStr, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out parsedDateTime))
                        {
                            isValidDateTime = true;
                            if (!dateTime.HasValue || DateTime.Compare(dateTime.Value, parsedDateTime) <= 0)
                            {
                                dateTime = parsedDateTime;
                            }
                        }
                    }
                }
            }
            if (!dateTime.HasValue)
            {
                // Used only when nothing parsed; the method then returns false, and the caller
                // ignores this date.
                dateTime = DateTime.Now.AddSeconds(DataPackage.Sessions.Break * -1);
            }
            dateTimeParam = dateTime.Value;
            return isValidDateTime;
        }

        private static bool LoadLastAudience(PELRIMEXAd ad, int seed, string path, out DateTime dateTime)
        {
            // One audience file per ad and seed, with one timestamp per line appended by
            // SaveAudience; only the last line is read.
            var path1 = Path.Combine(path, string.Concat(ad.Id, "_", seed, ".ofcaud"));
            bool isValidDateTime = false;
            // The out value stays at now if the file is missing or empty, while a failed parse
            // sets it to DateTime.MinValue; callers use it only when true is returned.
            dateTime = DateTime.Now;
            if (File.Exists(path1))
            {
                var content = File.ReadAllLines(path1);
                if (content != null && content.Count() > 0)
                {
                    var lastDateStr = content.Last();
                    if (DateTime.TryParse(lastDateStr, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out dateTime))
                    {
                        isValidDateTime = true;
                    }
                }
            }
            return isValidDateTime;
        }

        private static void SaveAudience(PELRIMEXAd ad, int seed)
        {
            SaveAudience(ad, seed, PELRIMEXDataPackageAd.CONST_S_DEFAULT_ADS_DIR);
        }

        private static void SaveAudience(PELRIMEXAd ad, int seed, string path)
        {
            // Opened in append mode, so the file keeps one line for every showing.
            using (var writer = new StreamWriter(Path.Combine(path, string.Concat(ad.Id, "_", seed, ".ofcaud")), true))
            {
                // The invariant culture matches the culture used by TryParse in LoadLastAudience.
                writer.WriteLine(DateTime.Now.ToString(CultureInfo.InvariantCulture));
            }
        }

        private static int GetIndexer(int productSeed)
        {
            return GetIndexer(productSeed, PELRIMEXDataPackageAd.CONST_S_DEFAULT_ADS_DIR);
        }

        private static void SetIndexer(int productSeed, int currentAdIndex)
        {
            SetIndexer(productSeed, currentAdIndex, PELRIMEXDataPackageAd.CONST_S_DEFAULT_ADS_DIR);
        }

        private static int GetIndexer(int productSeed, string path)
        {
            // The rotation file holds a single integer. Missing, empty or unparsable content gives
            // 0, and the trailing newline written by SetIndexer is accepted because int.TryParse
            // allows surrounding white space.
            var path1 = Path.Combine(path, string.Concat(productSeed, ".ofcidx"));
            var l_idx = 0;
            if (File.Exists(path1))
            {
                var content = File.ReadAllText(path1);
                int parsedNum;
                if(content != null && content.Length > 0 && int.TryParse(content, out parsedNum))
                {
                    l_idx = parsedNum;
                }
            }
            return l_idx;
        }

        private static void SetIndexer(int productSeed, int currentAdIndex, string path)
        {
            // Opened for overwrite, so the file holds only the latest index.
            using (var writer = new StreamWriter(Path.Combine(path, string.Concat(productSeed, ".ofcidx")), false))
            {
                writer.WriteLine(currentAdIndex);
            }
        }

        #endregion
    }
}
