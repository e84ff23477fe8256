/*
 * Gives XML data-access classes bound to one ILOCATION the file paths they share, and keeps
 * library timestamps on the library file itself. The constructor stores the location and creates
 * its directory. The path helpers combine ServiceManager root paths with fixed file and folder
 * names. A library's modification date is the last write time of its library.xml, so
 * UpdateLibraryModificationDate and both date getters serialize on one static lock. Caching
 * control is left to subclasses.
 */
using System;
using System.IO;
using System.Threading;

using PELRIMEX.Core.DAO;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Services;
using PELRIMEX.Core.Utils.IOLongPaths;

namespace PELRIMEX.Core.DAO.XmlDAO
{
    public abstract class AXMLLocationAwareDAO : IIDSLocationAwareDAO
    {
        private const string CONST_S_LIBRARY_XML_FILENAME = "library.xml";
        protected const string CONST_S_LIBRARY_RESOURCES_FOLDER = "Resources";
        protected const string CONST_S_LIBRARY_RESOURCES_PRODUCTS_FOLDER = "Products";
        protected const string CONST_S_LIBRARY_RESOURCES_FINISH_OPTIONS_FOLDER = "Options";
        protected const string CONST_S_LIBRARY_RESOURCES_TYPICALS_FOLDER = "Typicals";

        protected const string CONST_S_LIBRARY_RESOURCES_MAIN_FILE = "LibraryResource.xml";
        protected const string CONST_S_LIBRARY_RESOURCES_MAIN_FILE_LOCAL = "LibraryResource.Local.xml";

        /// <summary>
        /// Static, so the retry loop and the date reads exclude one another across all instances of
        /// every subclass, not only calls on one object.
        /// </summary>
        private static readonly object _objLocker = new object();

        protected ILOCATION _objLocation;

		protected AXMLLocationAwareDAO(ILOCATION objLocation)
        {
            _objLocation = objLocation;
            // The location path is treated as a directory and is created on each construction,
            // before the helpers below build paths under it.
            ZlpIOHelper.CreateDirectory(objLocation.Path);
        }

        protected string GetAuthorLocationFile(IAUTHOR objAuthor)
        {
            return GetAuthorLocationFile(objAuthor.Number);
        }

        protected string GetAuthorLocationFile(String sAuthorNumber)
        {
            return System.IO.Path.Combine(ServiceManager.GetAuthorRootLocation(_objLocation,sAuthorNumber), @"author.xml");
        }

        protected string GetAuthorImgFile(IAUTHOR objAuthor)
        {
            return GetAuthorImgFile(objAuthor.Number);
        }

        protected string GetAuthorImgFile(String sAuthorNumber)
        {
            return System.IO.Path.Combine(ServiceManager.GetAuthorRootLocation(_objLocation, sAuthorNumber), @"logo_thumb.gif");
        }

        protected string GetCurrentLocationLibraryFile(ILIBRARY objLibrary)
        {
            return GetCurrentLocationLibraryFile(objLibrary.Author.Number, objLibrary.Number);
        }

        protected string GetCurrentLocationLibraryFile(String sAuthorNumber, String sLibraryNumber)
        {
            return GetCurrentLocationLibraryFile(ServiceManager.GetCurrentLocationLibraryCommonPath(_objLocation, sAuthorNumber, sLibraryNumber));
        }

        protected string GetCurrentLocationLibraryFile(String sLibraryDirectory)
        {
            return System.IO.Path.Combine(sLibraryDirectory, CONST_S_LIBRARY_XML_FILENAME);
        }

        protected string GetLibraryResourcesRootFolder(ILIBRARY objLibrary)
        {
            // The resource root is based on the library's extended path, not on the common path
            // used for library.xml. ServiceManager receives only the library here, not
            // _objLocation.
            string sLibraryExtPath = ServiceManager.GetCurrentLocationLibraryExtendedPath(objLibrary);
            string sResourceFolder = ZlpPathHelper.Combine(sLibraryExtPath, CONST_S_LIBRARY_RESOURCES_FOLDER);
            return sResourceFolder;
        }

        protected string GetLibraryResourceFolder(IEDITABLE_LIBRARY_RESOURCE objLibraryResource)
        {
            string sResourcesFolder = GetLibraryResourcesRootFolder(objLibraryResource.Library);
            // Each resource lives in its own subfolder named by its Number: Resources/<Number>.
            sResourcesFolder = ZlpPathHelper.Combine(sResourcesFolder, objLibraryResource.Number);
            return sResourcesFolder;
        }

        protected string GetLibraryResourceXMLFile(IEDITABLE_LIBRARY_RESOURCE objLibraryResource)
        {
            string sResourceFolder = GetLibraryResourceFolder(objLibraryResource);
            return GetLibraryResourceXMLFile(sResourceFolder);
        }

        /// <summary>
        /// Returns LibraryResource.xml when it exists, otherwise LibraryResource.Local.xml,
        /// otherwise null, so callers must handle null when neither file is present.
        /// </summary>
        protected string GetLibraryResourceXMLFile(string sLibraryResourceFolder)
        {
            string sMainFile = ZlpPathHelper.Combine(sLibraryResourceFolder, CONST_S_LIBRARY_RESOURCES_MAIN_FILE);
            if (!ZlpIOHelper.FileExists(sMainFile))
            {
                //If not main file, try with Local one...
                sMainFile = ZlpPathHelper.Combine(sLibraryResourceFolder, CONST_S_LIBRARY_RESOURCES_MAIN_FILE_LOCAL);
                if (!ZlpIOHelper.FileExists(sMainFile))
                {
                    //Not even local file found
                    return null;
                }
            }

            return sMainFile;
        }

        protected void UpdateLibraryModificationDate(ILIBRARY objLibrary)
        {
            string sFilePath = GetCurrentLocationLibraryFile(objLibrary);
            // A missing library file is not created; the call just returns, and
            // GetLibraryModificationDate keeps reporting its default for that library.
            if (!ZlpIOHelper.FileExists(sFilePath))
            {
                return;
            }

            int iRetries;
            //Lock during entire execution time so no one interferes into it for granted
            lock (_objLocker)
            {
                //Retry at 250 times in case file is being created/updated in another thread...
                //Even a crazy number of retries aren't enough for guarantee that a file will be accesible
                for (iRetries = 0; iRetries < 250; iRetries++)
                {
                    // Only IOException is retried; any other exception propagates out of the lock.
                    // On success the break skips the sleep. In the worst case the lock is held for
                    // about 250 × 20 ms = 5 s, after which the method returns without signalling
                    // that the timestamp was not set.
                    try
                    {
                        // The time is stored as UTC so it compares directly with the value read by
                        // GetLibraryModificationDate through GetLastWriteTimeUtc.
                        File.SetLastWriteTimeUtc(sFilePath, DateTime.Now.ToUniversalTime());
                        break;
                    }
                    catch (IOException)
                    {
                        //Just retry...
                    }
                    //Give it a chance
                    Thread.Sleep(20);
                }
            }
        }

        /// <summary>
        /// Returns 1900-01-01 UTC when library.xml is absent. The read takes the same lock as the
        /// retry loop in UpdateLibraryModificationDate, so it waits while an update is in progress.
        /// </summary>
        protected DateTime GetLibraryModificationDate(ILIBRARY objLibrary)
        {
            //Jan 1st. 1900 as default value
            DateTime objRet = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);

            //Lock during entire execution time so no one interferes into it for granted
            lock (_objLocker)
            {
                string sFilePath = GetCurrentLocationLibraryFile(objLibrary);
                if (ZlpIOHelper.FileExists(sFilePath))
                {
                    objRet = File.GetLastWriteTimeUtc(sFilePath);
                }
            }
            return objRet;
        }

        /// <summary>
        /// Uses the same default and lock as GetLibraryModificationDate but reads the creation
        /// time, which UpdateLibraryModificationDate does not touch.
        /// </summary>
        protected DateTime GetLibraryCreationDate(ILIBRARY objLibrary)
        {
            //Jan 1st. 1900 as default value
            DateTime objRet = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);

            //Lock during entire execution time so no one interferes into it for granted
            lock (_objLocker)
            {
                string sFilePath = GetCurrentLocationLibraryFile(objLibrary);
                if (ZlpIOHelper.FileExists(sFilePath))
                {
                    objRet = File.GetCreationTimeUtc(sFilePath);
                }
            }
            return objRet;
        }

        public abstract void DisableCaching();

        public abstract void EnableCaching();

        #region IIDSLocationAwareDAO Members

        public ILOCATION DAOLocation
        {
            get
            {
                return _objLocation;
            }
        }

        #endregion
    }

}
