using System;
using System.Collections.Generic;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Requirements;
using PELRIMEX.Core.Utils;

namespace PELRIMEX.Core.DAO
{
    /// <summary>
    /// Contract for options, option groups, option rules and limitations within one library.
    /// </summary>
    public interface IOptionDAO : IIDSLocationAwareDAO
    {
        /// <summary>
        /// Fetches the option from the library with its group.
        /// </summary>
        /// <param name="objLibrary"></param>
        /// <param name="sOptionNumber"></param>
        /// <returns>Option</returns>
        IEDITABLE_OPTION GetOption(ILIBRARY objLibrary, string sOptionNumber);

        /// <summary>
        /// Fetches the option rule from the library.
        /// </summary>
        /// <param name="objLibrary"></param>
        /// <param name="sNumber"></param>
        /// <returns></returns>
        IEDITABLE_OPTION_RULE GetOptionRule(ILIBRARY objLibrary, string sNumber);

        /// <summary>
        /// Group numbers are resolved within the given library.
        /// </summary>
        IEDITABLE_OPTION_GROUP GetOptionGroup(ILIBRARY objLibrary, string sGroupNumber);

        /// <summary>
        /// Loads all the option rules from the library.
        /// </summary>
        /// <param name="lstRules"></param>
        /// <param name="objLibrary"></param>
        void LoadOptionRules(IList<IEDITABLE_OPTION_RULE> lstRules, ILIBRARY objLibrary);
        /// <summary>
        /// Paged load. iPage selects the page and iMaxResultsCount sets the page size.
        /// </summary>
        void LoadOptionRules(IList<IEDITABLE_OPTION_RULE> lstRules, ILIBRARY objLibrary, Int32 iPage, Int32 iMaxResultsCount);
        /// <summary>
        /// Loads only the rules whose description matches sDescription.
        /// </summary>
        void LoadOptionRules(IList<IEDITABLE_OPTION_RULE> lstRules, ILIBRARY objLibrary, string sDescription);

        /// <summary>
        /// Loads all option names and their display number from the library.
        /// </summary>
        /// <param name="lstOptions"></param>
        /// <param name="objLibrary"></param>
        /// <param name="sDisplayNumber"></param>
        /// <param name="sDescription"></param>
        void LoadOptionList(IList<IEDITABLE_OPTION> lstOptions, ILIBRARY objLibrary, string sDisplayNumber, string sDescription);

        /// <summary>
        /// Loads all option names and their display number from the library.
        /// </summary>
        /// <param name="lstOptions"></param>
        /// <param name="objLibrary"></param>
        void LoadOptionList(IList<IEDITABLE_OPTION> lstOptions, ILIBRARY objLibrary);

        /// <summary>
        /// Loads al option groups without any of their options from the library.
        /// </summary>
        /// <param name="lstGroups"></param>
        /// <param name="objLibrary"></param>
        void LoadOptionGroupListHollowed(ICollection<IEDITABLE_OPTION_GROUP> lstGroups, ILIBRARY objLibrary);

        /// <summary>
        /// Loads option limitations contained in the option rule.
        /// </summary>
        /// <param name="lstLimitations"></param>
        /// <param name="objRule"></param>
        void LoadOptionLimitationList(IList<IOPTION_LIMITATION> lstLimitations, IOPTION_RULE objRule);

        /// <summary>
        /// Loads option groups contained in the option rule.
        /// </summary>
        /// <param name="lstOptionGroups"></param>
        /// <param name="objRule"></param>
        void LoadOptionGroupList(ICollection<IEDITABLE_OPTION_GROUP> lstOptionGroups, IOPTION_RULE objRule);

        /// <summary>
        /// Loads all option groups (the hollowed version with no mains or limitations) of the library.
        /// </summary>
        /// <param name="lstOptionGroups"></param>
        /// <param name="objLibrary"></param>
        void LoadOptionGroupList(ICollection<IEDITABLE_OPTION_GROUP> lstOptionGroups, ILIBRARY objLibrary);

        /// <summary>
        /// Return option group count of the Library.
        /// </summary>
        /// <param name="objLibrary"></param>
        int GetAllGroupsCount(ILIBRARY objLibrary);

        /// <summary>
        /// Indicates whether the library has options.
        /// </summary>
        /// <param name="objLibrary"><see cref="ILIBRARY"/></param>
        /// <returns></returns>
        bool HasOptions(ILIBRARY objLibrary);

        /// <summary>
        /// Indicates whether the library has option rules.
        /// </summary>
        /// <param name="objLibrary"></param>
        /// <returns></returns>
        bool HasOptionRules(ILIBRARY objLibrary);

        /// <summary>
        /// Indicates whether the library has option groups.
        /// </summary>
        bool HasOptionGroups(ILIBRARY objLibrary);

        /// <summary>
        /// Indicates whether the library has option limitations.
        /// </summary>
        /// <param name="objLibrary"></param>
        /// <returns></returns>
        bool HasOptionLimitations(ILIBRARY objLibrary);

        /// <summary>
        /// Returns the date of the latest change to the library's options.
        /// </summary>
        DateTime GetOptionsLastModificationDate(ILIBRARY objLibrary);

        /// <summary>
        /// Switches caching on with a cache limited to iCacheSize.
        /// </summary>
        void EnableCachingWithSize(Int32 iCacheSize);

        /// <summary>
        /// Returns the count of changes recorded for the library's options.
        /// </summary>
        Int32 GetTotalChangesCount(ILIBRARY objLibrary);
    }
}
