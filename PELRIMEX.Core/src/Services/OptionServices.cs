/*
 * Passes option, option group, option rule and limitation lookups for one location through to its
 * option DAO. The only exception is the display-number lookup, which searches a group's loaded
 * options in memory. The list methods fill collections that the caller supplies. The limitation
 * getters create and return a new list instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.DAO;

namespace PELRIMEX.Core.Services
{
    /// <summary>
    /// Built by LocationManager with the option DAO that the texture services also share.
    /// </summary>
    public class OptionServices
    {
        private PELRIMEX.Core.Entities.ILOCATION _objLocation;
        private PELRIMEX.Core.DAO.IOptionDAO _objOptionDAO;

        internal OptionServices(PELRIMEX.Core.Entities.ILOCATION objLocation,
            PELRIMEX.Core.DAO.IOptionDAO objOptionDAO)
        {
            _objLocation = objLocation;
            _objOptionDAO = objOptionDAO;
        }

        public PELRIMEX.Core.Entities.IOPTION GetOption(PELRIMEX.Core.Entities.ILIBRARY objLibrary, string sNumber)
        {
            return _objOptionDAO.GetOption(objLibrary, sNumber);
        }

        public PELRIMEX.Core.Entities.IOPTION GetOption(PELRIMEX.Core.Entities.ILIBRARY objLibrary,
            PELRIMEX.Core.Entities.IOPTION_GROUP objGroup, string sDisplayNumber)
        {
            // Searches the group's loaded Options instead of the DAO and returns null when none
            // match. Matching ignores case, and sDisplayNumber must not be null because Equals is
            // called on it.
            return objGroup.Options.FirstOrDefault(delegate(IOPTION objItem)
            { return sDisplayNumber.Equals(objItem.DisplayNumber,StringComparison.InvariantCultureIgnoreCase); });
        }

        public PELRIMEX.Core.Entities.IOPTION_GROUP GetOptionGroup(PELRIMEX.Core.Entities.ILIBRARY objLibrary, string sGroupNumber)
        {
            return _objOptionDAO.GetOptionGroup(objLibrary, sGroupNumber);
        }

        public IList<IOPTION_LIMITATION> GetLimitations(PELRIMEX.Core.Entities.IOPTION_RULE objRule)
        {
            IList<IOPTION_LIMITATION> lstLimitations = new List<IOPTION_LIMITATION>();
            _objOptionDAO.LoadOptionLimitationList(lstLimitations, objRule);
            return lstLimitations;
        }

        /// <summary>
        /// Looks up the rule by number first; if no rule matches, an empty list comes back rather
        /// than null.
        /// </summary>
        public IList<IOPTION_LIMITATION> GetLimitations(PELRIMEX.Core.Entities.ILIBRARY objLibrary, string sRuleNumber)
        {
            IList<IOPTION_LIMITATION> lstLimitations = new List<IOPTION_LIMITATION>();
            IOPTION_RULE objRule = _objOptionDAO.GetOptionRule(objLibrary, sRuleNumber);
            if (objRule == null)
            {
                return lstLimitations;
            }
            _objOptionDAO.LoadOptionLimitationList(lstLimitations, objRule);

            return lstLimitations;
        }


        public void LoadAllRules(IList<IEDITABLE_OPTION_RULE> lstOptionRules, ILIBRARY objLibrary)
        {
            _objOptionDAO.LoadOptionRules(lstOptionRules, objLibrary);
        }

        /// <summary>
        /// Fills two caller-supplied collections in one call: every option of the library first,
        /// then the groups in their hollowed form from the DAO.
        /// </summary>
        public void LoadAllGroupsHollowedAndOptions(ICollection<IEDITABLE_OPTION_GROUP> lstOptionGroups,
            IList<IEDITABLE_OPTION> lstOptions, ILIBRARY objLibrary)
        {
            _objOptionDAO.LoadOptionList(lstOptions, objLibrary);
            _objOptionDAO.LoadOptionGroupListHollowed(lstOptionGroups, objLibrary);
        }

        public void LoadAllGroups(ICollection<IEDITABLE_OPTION_GROUP> lstOptionGroups, ILIBRARY objLibrary)
        {
            _objOptionDAO.LoadOptionGroupList(lstOptionGroups, objLibrary);
        }

        /// <summary>
        /// Same DAO call as the first half of LoadAllGroupsHollowedAndOptions, without loading any
        /// groups.
        /// </summary>
        public void LoadlAllOptions(IList<IEDITABLE_OPTION> lstOptions, ILIBRARY objLibrary)
        {
            _objOptionDAO.LoadOptionList(lstOptions, objLibrary);
        }
    }
}
