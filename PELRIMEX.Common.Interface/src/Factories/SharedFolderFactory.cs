/*
 * Creates shared folders and shared smart searches, returning null in place of an object when the
 * input fails a check. Folder names must be non-empty and at most 500 characters long. The
 * location given to a folder model is resolved through ServiceCache.GetLocation, taken either from
 * the argument or, for a nested folder, from the parent's location. Shared smart searches need a
 * non-empty name and at least one search condition.
 */
using PELRIMEX.Core;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Entities.Search;
using PELRIMEX.Core.Factories;
using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Common.Interface.Factories
{
    public class SharedFolderFactory : ISharedFolderFactory, R_RALMETEC2013_0023
                                                            , R_RALMETEC2013_0024
                                                            , R_RALMETEC2013_0025
                                                            , R_RALMETEC2013_0026
                                                            , R_RALMETEC2013_0031
                                                            , R_RALMETEC2013_0032
                                                            , R_RALMETEC2013_0037
    {
        public ISharedFolder CreateSharedFolder(string sNumber, string sName, ILOCATION objLocation)
        {
            // Worked example: a 500-character name passes the check, while a 501-character, empty
            // or null name returns null.
            if (string.IsNullOrEmpty(sName) || sName.Length > 500)
                return null;

            return new Models.ModelSharedFolder(sNumber, sName, Services.ServiceCache.GetLocation(objLocation));
        }

        public ISharedFolder CreateSharedFolder(string sNumber, string sName, ISharedFolder objParent)
        {
            if (string.IsNullOrEmpty(sName) || sName.Length > 500)
                return null;

            // objParent must be non-null because its Location is read. The child therefore takes
            // the parent's cached location.
            return new Models.ModelSharedFolder(sNumber, sName, Services.ServiceCache.GetLocation(objParent.Location), objParent);
        }

        public ISharedSmartSearch CreateSharedSmartSearch(string sNumber, string sName, ISearch objSearch, ILOCATION objLocation)
        {
            // Only emptiness of the name is checked here, not its length. objSearch must be
            // non-null, since its Conditions count is read.
            if (string.IsNullOrEmpty(sName) || objSearch.Conditions.Count == 0)
                return null;

            // objLocation is passed as given, not resolved through ServiceCache as the folder
            // overloads do.
            return new Models.ModelSharedSmartSearch(sNumber, sName, objSearch, objLocation);
        }
    }
}
