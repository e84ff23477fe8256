/*
 * Resolves author numbers to authors with a static cache that all instances share, keyed
 * case-insensitively, and gives each location an instance that wraps its library DAO.
 * FindAuthorName reads the cache first. On a miss it loads every location and asks each available,
 * active location's manager for the author through that location's GetAuthor, then caches the
 * first hit. RemoveAuthor deletes the author through the DAO and then drops its cache entry, so
 * the next FindAuthorName searches the locations again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELRIMEX.Core.DAO;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Utils.IOLongPaths;

namespace PELRIMEX.Core.Services
{
    public class AuthorServices
    {
        /// <summary>
        /// With the case-insensitive comparer, "A1" and "a1" share one entry. Only successful
        /// lookups are stored, so an unknown number is searched again on every call.
        /// </summary>
        private static Dictionary<string, IAUTHOR> _mapAuthorByNumber = new Dictionary<string, IAUTHOR>(StringComparer.InvariantCultureIgnoreCase);

        public static string FindAuthorName(string sAuthorNumber)
        {
            // A null sAuthorNumber makes the Dictionary lookup throw ArgumentNullException before
            // any location is searched.
            if (_mapAuthorByNumber.ContainsKey(sAuthorNumber))
            {
                return _mapAuthorByNumber[sAuthorNumber].Name;
            }

            IList<ILOCATION> lstLocations = new List<ILOCATION>();
            ServiceManager.Current.LocationServices.LoadLocations(lstLocations);

            ILOCATION objLocation;
            LocationManager objManager;
            IAUTHOR objAuthor;
            string sName;

            foreach (ILOCATION objLocationItem in lstLocations)
            {
                objLocation = objLocationItem;

                if (objLocation.IsAvailable && objLocation.IsActive)
                {
                    try
                    {
                        // If a manager can't be obtained for a location, that location is skipped
                        // and the search goes on with the next one.
                        objManager = ServiceManager.Current.GetManager(objLocation);
                    }
                    catch
                    {
                        continue;
                    }

                    if (objManager != null)
                    {
                        objAuthor = objManager.AuthorServices.GetAuthor(sAuthorNumber);

                        if (objAuthor != null)
                        {
                            // Only the first location that has the author is used and cached. When
                            // several locations share a number, the order in which LoadLocations
                            // fills the list decides which author is returned.
                            _mapAuthorByNumber[sAuthorNumber] = objAuthor;
                            sName = objAuthor.Name;
                            return sName;
                        }
                    }
                }
            }

            // Reached when no location has the author. The miss is not cached.
            return null;
        }

        private ILOCATION _objLocation;
        private ILibraryDAO _objLibraryDAO;

        internal AuthorServices(ILOCATION objLocation, ILibraryDAO objLibraryDAO)
        {
            _objLocation = objLocation;
            _objLibraryDAO = objLibraryDAO;
        }

        public void LoadAuthors(IList<IAUTHOR> lstAuthors)
        {
            GenericDualList<IEDITABLE_AUTHOR, IAUTHOR> subLstAuthors = new GenericDualList<IEDITABLE_AUTHOR, IAUTHOR>(lstAuthors);
            _objLibraryDAO.LoadAuthors(subLstAuthors);
        }

        public IAUTHOR GetAuthor(string sAuthorNumber)
        {
            // Reads only this location's DAO and neither reads nor fills the static cache.
            return _objLibraryDAO.GetAuthor(sAuthorNumber);
        }

        public IAUTHOR GetAuthorByCode(string sManufacturerCode)
        {
            // Loads every author of the location and scans them in order, returning the first
            // case-insensitive ManufacturerCode match or null. sManufacturerCode is the receiver
            // of Equals, so a null code throws as soon as one author is loaded.
            List<IEDITABLE_AUTHOR> lstAuthors = new List<IEDITABLE_AUTHOR>();
            _objLibraryDAO.LoadAuthors(lstAuthors);

            return lstAuthors.FirstOrDefault(
                objItem => sManufacturerCode.Equals(
                    objItem.ManufacturerCode, StringComparison.InvariantCultureIgnoreCase));
        }

        public bool DownloadModuleFile(
            string sAuthorNumber, string sMajorMinorBase, int iPlatformID, string sFileName, 
            IModuleFileDownloader objDownloader)
        {
            // Read-only locations are rejected before any path is built or the downloader is
            // called.
            if (_objLocation.Access == LocationAccess.Read)
            {
                throw new UnauthorizedAccessException("Can't download to a read only Location");
            }

            // The file goes into this location's module folder for the author and platform, with
            // sFileName appended. The downloader's bool result is returned unchanged.
            string sCurrentLocationAuthorModulesPath =
                ServiceManager.GetCurrentLocationAuthorModulesPath(_objLocation, sAuthorNumber, iPlatformID);

            return objDownloader.DownloadModuleFile(
                _objLocation, sAuthorNumber, sMajorMinorBase, iPlatformID, 
                ZlpPathHelper.Combine(sCurrentLocationAuthorModulesPath, sFileName));
        }

        /// <summary>
        /// This method removes the author from the local library
        /// </summary>
        /// <param name="objAuthor">The author to remove</param>
        public void RemoveAuthor(IAUTHOR objAuthor)
        {
            // First remove author from the DAO local library
            _objLibraryDAO.RemoveAuthor(objAuthor);

            // Remove from the local Authors number/Author cache.
            if (_mapAuthorByNumber.ContainsKey(objAuthor.Number))
            {
                _mapAuthorByNumber.Remove(objAuthor.Number); 
            }
        }
    }
}
