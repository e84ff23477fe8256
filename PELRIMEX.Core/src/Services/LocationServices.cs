/*
 * Manages the list of storage locations and enforces the rule that there is at most one ReadWrite
 * main location. Each change method looks up the location through the location DAO and runs its
 * checks in a fixed order. On every return path it reports exactly one outcome to each registered
 * listener instead of throwing. The possible outcomes are: not found, path missing, unreadable,
 * unwritable, duplicate name or path, or success with the saved location. Read and write checks
 * probe the real folder by listing it, or by creating and deleting a test file and directory.
 * Successful probes are remembered in static, case-insensitive caches that every instance shares.
 * LoadLocations combines these checks with the active flag to decide which locations are
 * available.
 */
using System;
using System.IO;
using System.Collections.Generic;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.DAO;
using PELRIMEX.Core.Utils;

namespace PELRIMEX.Core.Services
{
    public class LocationServices
    {
        /// <summary>
        /// Names of the throwaway file and directory that HasWritePrivilegies creates inside the
        /// probed folder and then deletes.
        /// </summary>
        private const string CONST_S_WRITE_PRIVILEGIES_TEST_FILENAME = "ofcdwp.test";
        private const string CONST_S_WRITE_PRIVILEGIES_TEST_DIRECTORYNAME = "ofcdwp";

        private PELRIMEX.Core.DAO.ILocationDAO _objDAO;
        /// <summary>
        /// One list per listener interface. Every change method notifies all listeners in its list
        /// in insertion order.
        /// </summary>
        private List<IAddNewLocationListener> _lstSaveNewListeners;
        private List<IChangeLocationListener> _lstChangeListeners;
        private List<IRemoveLocationListener> _lstRemoveListeners;

        /// <summary>
        /// Set only by LoadLocations; it stays null until that runs, or if no active location has
        /// ReadWrite access.
        /// </summary>
        private ILOCATION _objMainLocation;


        /// <summary>
        /// Only the DAO is stored; no locations are loaded until LoadLocations is called.
        /// </summary>
        internal LocationServices(PELRIMEX.Core.DAO.ILocationDAO objDAO)
        {
            _lstSaveNewListeners = new List<IAddNewLocationListener>();
            _lstChangeListeners = new List<IChangeLocationListener>();
            _lstRemoveListeners = new List<IRemoveLocationListener>();

            _objDAO = objDAO;
        }

        /// <summary>
        /// Only the single location DAO is affected; the static path caches used by the privilege
        /// checks stay filled.
        /// </summary>
        internal void DisableAllCaching()
        {
            if (_objDAO != null)
            {
                _objDAO.DisableCaching();
            }
        }

        internal void EnableAllCaching()
        {
            if (_objDAO != null)
            {
                _objDAO.EnableCaching();
            }
        }

        /// <summary>
        /// The same listener can be added twice, and it is then notified twice per event.
        /// </summary>
        public void AddListener(IAddNewLocationListener objListener)
        { _lstSaveNewListeners.Add(objListener); }

        public void AddListener(IChangeLocationListener objListener)
        { _lstChangeListeners.Add(objListener); }

        public void AddListener(IRemoveLocationListener objListener)
        { _lstRemoveListeners.Add(objListener); }



        /// <summary>
        /// List.Remove takes out only the first matching entry. Any exception it throws is logged
        /// rather than propagated.
        /// </summary>
        public void RemoveListener(IAddNewLocationListener objListener)
        {
            try { _lstSaveNewListeners.Remove(objListener); }
            catch (Exception objException)
            { ServiceLoggerAncestor.TryLogError(objException); }
        }

        public void RemoveListener(IChangeLocationListener objListener)
        {
            try { _lstChangeListeners.Remove(objListener); }
            catch (Exception objException)
            { ServiceLoggerAncestor.TryLogError(objException); }
        }

        public void RemoveListener(IRemoveLocationListener objListener)
        {
            try { _lstRemoveListeners.Remove(objListener); }
            catch (Exception objException)
            { ServiceLoggerAncestor.TryLogError(objException); }
        }


        /// <summary>
        /// Returns the DAO object as is, without the availability wrapper that LoadLocations adds,
        /// and null if the number is unknown.
        /// </summary>
        internal ILOCATION GetLocation(string sLocationNumber)
        {
            return _objDAO.GetLocationByNumber(sLocationNumber);
        }

        /// <summary>
        /// Returns whatever the last LoadLocations call found; it does not query the DAO again.
        /// </summary>
        public ILOCATION GetMainLocation()
        {
            return _objMainLocation;
        }

        /// <summary>
        /// Appends to the caller's collection without clearing it, so passing a non-empty list
        /// keeps the old entries next to the new ones.
        /// </summary>
        public void LoadLocations(ICollection<ILOCATION> lstLocations)
        {
            // We NEED to load the locations here, as this is the place we do the "validation"
            // if the locations are "read" or "write" access, and also if the locations can
            // really be accessed.
            // While there can still be exceptions when actually reading things from the
            // locations where the file doesn't exist or the access has changed, this is
            // the primary opportunity to set default state for the locations.
            List<ILOCATION> lstLocationsFromDAO = new List<ILOCATION>();
            _objDAO.LoadLocations(lstLocationsFromDAO);
            // Cleared first so a reload that finds no active ReadWrite location leaves no stale
            // main location.
            _objMainLocation = null;
            foreach (ILOCATION objLocation in lstLocationsFromDAO)
            {
                // Inactive locations are never probed and are always reported as unavailable.
                bool bIsAvailable = false;
                // we only test if the folder can be seen if the "isActive" attribute is
                // set to true, else it's just a "waste of time" checking for read/write privilegies
                // of a location that the user has disabled!
                if (objLocation.IsActive)
                {
                    // A readable folder is enough for a Read location to count as available.
                    bIsAvailable = HasReadPrivilegies(objLocation.Path);
                    // There can only be one "main location", and it is the
                    // location that the user has granted WRITE privilegies to.
                    //
                    // There will be no other locations that the user has granted
                    // write privilegies while the "main location" is defined.
                    if (objLocation.Access == LocationAccess.ReadWrite)
                    {
                        // If several active locations were ReadWrite, each one overwrites this
                        // field, so the last in DAO order becomes main.
                        _objMainLocation = objLocation;

                        // the location is only accessible if we can actually
                        // write to it (and assuming that we can read it)
                        bIsAvailable = bIsAvailable &&
                            HasWritePrivilegies(objLocation.Path);
                    }
                }
                // Wraps the DAO location so IsAvailable reflects the checks above; inactive
                // locations are added too, marked unavailable.
                lstLocations.Add(new Location(objLocation, bIsAvailable));
            }
        }


        /// <summary>
        /// Possible outcomes: LocationDoesntExists, NameAlreadyExists, or LocationChanged with the
        /// object returned by the save.
        /// </summary>
        public void ChangeName(string sLocationNumber, string sNewName)
        {
            ILOCATION objLocation = _objDAO.GetLocationByNumber(sLocationNumber);
            if (objLocation == null)
            {
                _lstChangeListeners.ForEach(
                    (delegate(IChangeLocationListener objItem) { objItem.LocationDoesntExists(); }));
                return;
            }

            ILOCATION objNameVerificationLocation = _objDAO.GetLocationByName(sNewName);
            // The name may already belong to this same location, whose number is compared
            // case-insensitively, so saving an unchanged name succeeds.
            if (objNameVerificationLocation != null &&
                !objNameVerificationLocation.Number.Equals(sLocationNumber, StringComparison.InvariantCultureIgnoreCase))
            {
                _lstChangeListeners.ForEach(
                    (delegate(IChangeLocationListener objItem) { objItem.NameAlreadyExists(); }));
                return;
            }

            
            // Only the name changes; path, access and active flag are written back unchanged.
            objLocation = _objDAO.SaveLocation(sLocationNumber, sNewName,
                objLocation.Path, objLocation.Access, objLocation.IsActive);

            _lstChangeListeners.ForEach(
                (delegate(IChangeLocationListener objItem) { objItem.LocationChanged(objLocation); }));
        }

        /// <summary>
        /// Sets the flag on the caller's object before saving, so that object changes even if the
        /// save later throws. Existence and folder access are not checked here.
        /// </summary>
        public void ChangeActive(ILOCATION objLocation, bool bNewActive)
        {
            objLocation.IsActive = bNewActive;
            objLocation = _objDAO.SaveLocation(objLocation.Number, objLocation.Name,
                objLocation.Path, objLocation.Access, objLocation.IsActive);
            _lstChangeListeners.ForEach(
                (delegate(IChangeLocationListener objItem) { objItem.LocationChanged(objLocation); }));
        }

        /// <summary>
        /// Checks run in a fixed order: location exists, folder exists, folder readable, path
        /// unused by another location, and folder writable when the location is ReadWrite. Only the
        /// first failure is reported.
        /// </summary>
        public void ChangePath(string sLocationNumber, string sNewPath)
        {
            ILOCATION objLocation = _objDAO.GetLocationByNumber(sLocationNumber);
            if (objLocation == null)
            {
                _lstChangeListeners.ForEach(
                    (delegate(IChangeLocationListener objItem) { objItem.LocationDoesntExists(); }));
                return;
            }
            // Existence is tested on the path as given, before it is turned into an absolute path.
            if (!Directory.Exists(sNewPath))
            {
                _lstChangeListeners.ForEach(
                    (delegate(IChangeLocationListener objItem) { objItem.PathNotFound(); }));
                return;
            }
            //HACK: 1/04/2012 - Always using absolute paths for the location paths,
            // thus avoiding a few an errors in the system (BSR-2187)
            sNewPath = new DirectoryInfo(sNewPath).FullName;

            // From here on every check and the save use the absolute form, so a relative input is
            // resolved against the process's current directory.
            if (!HasReadPrivilegies(sNewPath))
            {
                _lstChangeListeners.ForEach(
                    (delegate(IChangeLocationListener objItem) { objItem.PathInnaccessibleToRead(); }));
                return;
            }

            // A match is ignored when it is this same location, so re-saving its current path is
            // allowed.
            ILOCATION objPathVerificationLocation = _objDAO.GetLocationByPath(sNewPath);
            if (objPathVerificationLocation != null &&
                !objPathVerificationLocation.Number.Equals(sLocationNumber, StringComparison.InvariantCultureIgnoreCase))
            {
                _lstChangeListeners.ForEach(
                    (delegate(IChangeLocationListener objItem) { objItem.PathAlreadyExists(); }));
                return;
            }

            // Only a ReadWrite location needs write access at the new path; a Read location is
            // saved after the read check alone.
            if (objLocation.Access == LocationAccess.ReadWrite && !HasWritePrivilegies(sNewPath))
            {
                _lstChangeListeners.ForEach(
                    (delegate(IChangeLocationListener objItem) { objItem.PathInnaccessibleToWrite(); }));
                return;
            }

            // Name, access and active flag are kept; the path is the absolute one computed above.
            ILOCATION objSavedLocation = _objDAO.SaveLocation(objLocation.Number, objLocation.Name,
                sNewPath, objLocation.Access, objLocation.IsActive);
            _lstChangeListeners.ForEach(
                (delegate(IChangeLocationListener objItem) { objItem.LocationChanged(objSavedLocation); }));
        }

        /// <summary>
        /// Returns true only when the save ran. It returns false for an unknown number, or when
        /// ReadWrite is requested but the folder is not both writable and readable.
        /// </summary>
        public bool ChangeAccess(string sLocationNumber, LocationAccess objNewAccess)
        {
            ILOCATION objLocation = _objDAO.GetLocationByNumber(sLocationNumber);
            if (objLocation == null)
            {
                _lstChangeListeners.ForEach(
                    (delegate(IChangeLocationListener objItem) { objItem.LocationDoesntExists(); }));
                return false;
            }

            // Switching to Read needs no folder check, so even the main location can be set to
            // Read, leaving no ReadWrite location.
            if (objNewAccess == LocationAccess.ReadWrite)
            {
                if (HasWritePrivilegies(objLocation.Path) && HasReadPrivilegies(objLocation.Path))
                {
                    // Demotes every stored location, this one included, before the save below, so
                    // that afterwards only this location is ReadWrite.
                    ChangeAllLocationsToReadAccess();
                }
                else
                {
                    _lstChangeListeners.ForEach(
                        (delegate(IChangeLocationListener objItem) { objItem.PathInnaccessibleToWrite(); }));
                    return false;
                }
            }

            // Must run after the demotion; saved earlier, the loop above would overwrite the new
            // access with Read.
            ILOCATION objSavedLocation = _objDAO.SaveLocation(objLocation.Number, objLocation.Name,
                objLocation.Path, objNewAccess, objLocation.IsActive);
            _lstChangeListeners.ForEach(
                (delegate(IChangeLocationListener objItem) { objItem.LocationChanged(objSavedLocation); }));
            return true;
        }

        /// <summary>
        /// The current ReadWrite location cannot be removed; another location must take write
        /// access first.
        /// </summary>
        public void RemoveLocation(string sLocationNumber)
        {
            ILOCATION objLocation = _objDAO.GetLocationByNumber(sLocationNumber);
            if (objLocation == null)
            {
                _lstRemoveListeners.ForEach(
                    (delegate(IRemoveLocationListener objItem) { objItem.LocationDoesntExists(); }));
                return;
            }

            if (objLocation.Access == LocationAccess.ReadWrite)
            {
                _lstRemoveListeners.ForEach(
                    (delegate(IRemoveLocationListener objItem) { objItem.CantRemoveCurrentWriteLocation(); }));
                return;
            }

            _objDAO.RemoveLocation(sLocationNumber);
            _lstRemoveListeners.ForEach(
                (delegate(IRemoveLocationListener objItem) { objItem.LocationRemoved(objLocation); }));
        }

        /// <summary>
        /// Checks run in this order: folder exists, readable, path unused, name unused, and
        /// writable if ReadWrite. The first failure is the only outcome reported.
        /// </summary>
        public void SaveNewLocation(string sName, string sPath, LocationAccess objAccess)
        {
            if (!Directory.Exists(sPath))
            {
                _lstSaveNewListeners.ForEach(
                    (delegate(IAddNewLocationListener objItem) { objItem.PathNotFound(); }));
                return;
            }
            //HACK: 1/04/2012 - Always using absolute paths for the location paths,
            // thus avoiding a few an errors in the system (BSR-2187)
            sPath = new DirectoryInfo(sPath).FullName;

            if (!HasReadPrivilegies(sPath))
            {
                _lstSaveNewListeners.ForEach(
                    (delegate(IAddNewLocationListener objItem) { objItem.PathInnaccessibleToRead(); }));
                return;
            }

            // The duplicate check uses the absolute path, so the same folder given in relative and
            // absolute form is found as one.
            if (_objDAO.GetLocationByPath(sPath) != null)
            {
                _lstSaveNewListeners.ForEach(
                    (delegate(IAddNewLocationListener objItem) { objItem.PathAlreadyExists(); }));
                return;
            }

            // Unlike ChangeName, there is no self-exclusion here because the location does not
            // exist yet.
            if (_objDAO.GetLocationByName(sName) != null)
            {
                _lstSaveNewListeners.ForEach(
                    (delegate(IAddNewLocationListener objItem) { objItem.NameAlreadyExists(); }));
                return;
            }

            // Read access was already confirmed above, so only write access is probed here before
            // the other locations are demoted.
            if (objAccess == LocationAccess.ReadWrite)
            {
                if (HasWritePrivilegies(sPath))
                {
                    ChangeAllLocationsToReadAccess();
                }
                else
                {
                    _lstSaveNewListeners.ForEach(
                        (delegate(IAddNewLocationListener objItem) { objItem.PathInnaccessibleToWrite(); }));
                    return;
                }
            }

            // A new GUID string becomes the location number; new locations are always saved as
            // active.
            string sNumber = Guid.NewGuid().ToString();
            ILOCATION objSavedLocation = _objDAO.SaveLocation(sNumber, sName, sPath, objAccess, true);
            _lstSaveNewListeners.ForEach(
                (delegate(IAddNewLocationListener objItem) { objItem.LocationSaved(objSavedLocation); }));
        }

        /// <summary>
        /// Uses the same cached probe as the internal checks, so a path that was readable once
        /// keeps reporting true.
        /// </summary>
        public Boolean CheckReadAccess(string sPath)
        {
            return HasReadPrivilegies(sPath);
        }

        // ================ INTERNAL METHODS =========================

        private void ChangeAllLocationsToReadAccess()
        {
            // First, if is defined a "main location", all locations will be changed to READ access.
            List<ILOCATION> lstLocations = new List<ILOCATION>();
            // Reloads every stored location from the DAO and saves each one as Read, including
            // inactive ones, without notifying any listener.
            _objDAO.LoadLocations(lstLocations);
            foreach (ILOCATION objCurrentLocation in lstLocations)
            {
                _objDAO.SaveLocation(objCurrentLocation.Number,objCurrentLocation.Name,
                    objCurrentLocation.Path, LocationAccess.Read, objCurrentLocation.IsActive);
            }
        }

        /// <summary>
        /// Static, so every LocationServices instance shares it; keys ignore case, and only
        /// successful probes are stored.
        /// </summary>
        private static Dictionary<string, bool> _mapSafeReadPaths = new Dictionary<string, bool>(StringComparer.InvariantCultureIgnoreCase);
        /// <summary>
        /// Returns true from the cache without touching the disk. Otherwise it lists the folder's
        /// top-level subdirectories; any exception means false and is logged.
        /// </summary>
        private bool HasReadPrivilegies(string sPath)
        {
            // Adding to increase performance, for packages 9.2.0.0, ticket RALMETEC-2013-0123
            if (_mapSafeReadPaths.ContainsKey(sPath))
            {
                return true;
            }

            try
            {
                // The returned list is discarded; the call serves only to prove the folder can be
                // listed.
                Directory.GetDirectories(sPath, "*.*", SearchOption.TopDirectoryOnly);
                // Only successes are cached, so a failed path is probed again on the next call.
                _mapSafeReadPaths[sPath] = true;
                return true;
            }
            catch (IOException objIOException)
            {
                ServiceLoggerAncestor.TryLogMessage("*** WARNING: the current user does not have READ PRIVILEGES " +
                    "to the path [" + sPath + "]. The IO Exception message was [" + objIOException.Message + "]");
                return false;
            }
            catch (System.Security.SecurityException objSecurityException)
            {
                ServiceLoggerAncestor.TryLogMessage("*** WARNING: the current user does not have READ PRIVILEGES " +
                    "to the path [" + sPath + "]. The Security Exception message was [" + objSecurityException.Message + "]");
                return false;
            }
            catch (Exception objException)
            {
                ServiceLoggerAncestor.TryLogMessage("*** WARNING: the current user does not have READ PRIVILEGES " +
                    "to the path [" + sPath + "]. The GENERIC Exception message was [" + objException.Message + "]. See details below.");
                ServiceLoggerAncestor.TryLogError(objException);
                return false;
            }
        }

        // Adding to increase performance, for packages 9.2.0.0, ticket RALMETEC-2013-0123
        private static Dictionary<string, bool> _mapSafeWritePaths = new Dictionary<string, bool>(StringComparer.InvariantCultureIgnoreCase);
        /// <summary>
        /// Returns true from the cache, or after writing and deleting a test file and then creating
        /// and deleting a test directory in the folder; any exception means false and is logged.
        /// </summary>
        private bool HasWritePrivilegies(string sPath)
        {
            // Adding to increase performance, for packages 9.2.0.0, ticket RALMETEC-2013-0123
            if (_mapSafeWritePaths.ContainsKey(sPath))
            {
                return true;
            }

            try
            {
                string sTestFilename = Path.Combine(
                    sPath, CONST_S_WRITE_PRIVILEGIES_TEST_FILENAME);
                // Both file and directory creation must succeed; being able to create one kind
                // alone counts as no write access.
                File.WriteAllText(sTestFilename, "test");
                File.Delete(sTestFilename);

                string sTestDirectoryName = Path.Combine(
                    sPath, CONST_S_WRITE_PRIVILEGIES_TEST_DIRECTORYNAME);
                Directory.CreateDirectory(sTestDirectoryName);
                Directory.Delete(sTestDirectoryName);

                // Recorded only after all four operations succeed; a cached entry is never
                // rechecked or removed while the process runs.
                _mapSafeWritePaths[sPath] = true;
                return true;
            }
            catch (IOException objIOException)
            {
                ServiceLoggerAncestor.TryLogMessage("*** WARNING: the current user does not have WRITE PRIVILEGES " +
                    "to the path [" + sPath + "]. The IO Exception message was [" + objIOException.Message + "]");
                return false;
            }
            catch (UnauthorizedAccessException objUnauthorizedAccessException)
            {
                ServiceLoggerAncestor.TryLogMessage("*** WARNING: the current user does not have WRITE PRIVILEGES " +
                    "to the path [" + sPath + "]. The Security Exception message was [" + objUnauthorizedAccessException.Message + "]");
                return false;
            }
            catch (Exception objException)
            {
                ServiceLoggerAncestor.TryLogMessage("*** WARNING: the current user does not have WRITE PRIVILEGES " +
                    "to the path [" + sPath + "]. The GENERIC Exception message was [" + objException.Message + "]. See details below.");
                ServiceLoggerAncestor.TryLogError(objException);
                return false;
            }
        }

        #region Location

        /// <summary>
        /// Read-only view over a DAO location that replaces IsAvailable with the value
        /// LoadLocations computed; every other property reads the wrapped object.
        /// </summary>
        private class Location : ILOCATION
        {
            private ILOCATION _objLocation;
            private bool _bIsAvailable;

            public Location(ILOCATION objLocation, bool bIsAvailable)
            {
                _objLocation = objLocation;
                _bIsAvailable = bIsAvailable;
            }

            public string Number { get { return _objLocation.Number; } }
            public string Name { get { return _objLocation.Name; } }
            public string Path { get { return _objLocation.Path; } }
            public LocationAccess Access { get { return _objLocation.Access; } }
            /// <summary>
            /// Fixed when the wrapper is built; later changes to the folder or the active flag do
            /// not update it.
            /// </summary>
            public bool IsAvailable { get { return _bIsAvailable; } }
            public bool IsActive
            {
                get { return _objLocation.IsActive; }
                // Writes through to the wrapped DAO object, but does not save it; ChangeActive
                // does the saving.
                set { _objLocation.IsActive = value; }
            }
        }
        #endregion

        #region Location listeners

        /// <summary>
        /// Callbacks for SaveNewLocation; exactly one of them runs for each listener on each call
        /// that returns normally.
        /// </summary>
        public interface IAddNewLocationListener
        {
            void PathNotFound();
            void PathInnaccessibleToRead();
            void PathInnaccessibleToWrite();
            void NameAlreadyExists();
            void PathAlreadyExists();
            void LocationSaved(ILOCATION objLocation);
        }

        /// <summary>
        /// Callbacks shared by ChangeName, ChangeActive, ChangePath and ChangeAccess; each method
        /// uses only the subset matching its own checks.
        /// </summary>
        public interface IChangeLocationListener
        {
            void LocationDoesntExists();
            void PathNotFound();
            void PathInnaccessibleToRead();
            void PathInnaccessibleToWrite();
            void PathAlreadyExists();
            void NameAlreadyExists();
            void LocationChanged(ILOCATION objLocation);
        }

        /// <summary>
        /// Callbacks for RemoveLocation: not found, refused because the location is ReadWrite, or
        /// removed.
        /// </summary>
        public interface IRemoveLocationListener
        {
            void LocationDoesntExists();
            void CantRemoveCurrentWriteLocation();
            void LocationRemoved(ILOCATION objLocation);
        }


        #endregion

    }
}
