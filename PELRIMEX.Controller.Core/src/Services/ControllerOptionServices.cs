/*
 * Gives controller code one entry point for option data: it reads options, groups and rules from a
 * shared option DAO and writes or removes them through a controller option DAO. Deleting an
 * option, group or rule first clears every reference that the loaded records hold to it, posts
 * each changed record, and only then removes the item itself. Products that use a rule are reached
 * through the library DAO. Posts and removals made through the controller DAO stay pending until
 * CommitChanges or AbortChanges. Caching on/off calls are passed only to the read-side option DAO.
 */
using System;
using System.Collections.Generic;
using PELRIMEX.Core;
using PELRIMEX.Core.DAO;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Services;
using System.Linq;
using PELRIMEX.Core.Utils;
using PELRIMEX.Controller.Core.DAO;
using System.IO.Packaging;

namespace PELRIMEX.Controller.Core.Services
{
    public sealed class ControllerOptionServices
    {
        ILOCATION _objLocation;
        IOptionDAO _objOptionDAO;
        IControllerOptionDAO _objControllerOptionDAO;
        IControllerLibraryDAO _objControllerLibraryDAO;

        HashSet<String> _lstAlreadyCheckedImageFiles;

        /// <summary>
        /// All four DAOs come from the caller and none is checked for null, so a missing one fails
        /// only when a method first uses it.
        /// </summary>
        internal ControllerOptionServices(ILOCATION objLocation, IOptionDAO objOptionDAO, IControllerOptionDAO objControllerOptionDAO, IControllerLibraryDAO objControllerLibraryDAO)
        {
            _objLocation = objLocation;
            _objOptionDAO = objOptionDAO;
            _objControllerOptionDAO = objControllerOptionDAO;
            _objControllerLibraryDAO = objControllerLibraryDAO;
            _lstAlreadyCheckedImageFiles = new HashSet<string>();
        }

        public void LoadOptionRules(IList<IEDITABLE_OPTION_RULE> lstRules, ILIBRARY objLibrary)
        {
            _objOptionDAO.LoadOptionRules(lstRules, objLibrary);
        }

        public void SearchOptions(IList<IEDITABLE_OPTION> lstOptions, ILIBRARY objLibrary, String sDisplayNumberSearched, String sDescriptionSearched)
        {
            // Only the case where both criteria are null is rejected; one null criterion is passed
            // on to the DAO unchanged.
            if (sDisplayNumberSearched == null && sDescriptionSearched == null)
            {
                throw new ArgumentNullException();
            }

            _objOptionDAO.LoadOptionList(lstOptions, objLibrary, sDisplayNumberSearched, sDescriptionSearched);
        }

        public IEDITABLE_OPTION GetOption(ILIBRARY objLibrary, String sNumber)
        {
            return _objOptionDAO.GetOption(objLibrary, sNumber);
        }

        public IEDITABLE_OPTION_GROUP GetOptionGroup(ILIBRARY objLibrary, String sGroupNumber)
        {
            return _objOptionDAO.GetOptionGroup(objLibrary, sGroupNumber);
        }

        public IEDITABLE_OPTION_RULE GetOptionRule(ILIBRARY objLibrary, String sNumber)
        {
            return _objOptionDAO.GetOptionRule(objLibrary, sNumber);
        }

        public void Post(IEDITABLE_OPTION objOption)
        {
            _objControllerOptionDAO.PostOption(objOption);
        }

        public void Post(IEDITABLE_OPTION_GROUP objGroup)
        {
            _objControllerOptionDAO.PostOptionGroup(objGroup);
        }

        public void Post(IOPTION_LIMITATION objLimitation)
        {
            _objControllerOptionDAO.PostOptionLimitation(objLimitation);
        }

        public void Post(IEDITABLE_OPTION_RULE objRule)
        {
            _objControllerOptionDAO.PostOptionRule(objRule);
        }

        public void Delete(IOPTION_LIMITATION objLimitation)
        {
            // The library is read from the limitation itself, so the caller gives only the
            // limitation.
            _objControllerOptionDAO.RemoveOptionLimitation(objLimitation.Library, objLimitation);
        }

        public void Delete(IOPTION objOption)
        {
            List<IEDITABLE_OPTION_GROUP> lstGroups = new List<IEDITABLE_OPTION_GROUP>();
            // Loads only the groups in the option's library that refer to the option's number; if
            // there are none, the loop is skipped and the option is removed straight away.
            this._objControllerOptionDAO.LoadGroupList(lstGroups, objOption.Library, objOption.Number);

            // remove the option from all groups
            IEDITABLE_OPTION objEditableOption = (IEDITABLE_OPTION)objOption;
            // Walks the loaded groups from last to first; each group drops the option from its own
            // Options collection and is posted at once, so lstGroups itself is never resized.
            for (Int32 iIndex = lstGroups.Count - 1; iIndex > -1; iIndex--)
            {
                IEDITABLE_OPTION_GROUP objEditableGroup = lstGroups[iIndex];
                objEditableGroup.Options.Remove(objEditableOption);
                this._objControllerOptionDAO.PostOptionGroup(objEditableGroup);
            }

            // Removal comes after the groups are posted, so no saved group is left listing an
            // option number that no longer exists.
            this._objControllerOptionDAO.RemoveOption(objOption.Library, objOption.Number);
        }

        public void Delete(IOPTION_GROUP objGroup)
        {
            List<IEDITABLE_OPTION_RULE> lstRules = new List<IEDITABLE_OPTION_RULE>();
            // Rules that list this group and options whose sub group is this group are both loaded
            // before anything changes.
            this._objControllerOptionDAO.LoadRuleList(lstRules, objGroup.Library, objGroup.Number);

            List<IEDITABLE_OPTION> lstSubOptions = new List<IEDITABLE_OPTION>();
            this._objControllerOptionDAO.LoadOptionList(lstSubOptions, objGroup.Library, objGroup.Number);

            // remove the group from all rules
            IEDITABLE_OPTION_GROUP objEditableGroup = (IEDITABLE_OPTION_GROUP)objGroup;
            for (Int32 iIndex = lstRules.Count - 1; iIndex > -1; iIndex--)
            {
                IEDITABLE_OPTION_RULE objEditableRule = lstRules[iIndex];
                objEditableRule.Groups.Remove(objEditableGroup);
                this._objControllerOptionDAO.PostOptionRule(objEditableRule);
            }

            // remove the group references from sub options
            for (Int32 iIndex = lstSubOptions.Count - 1; iIndex > -1; iIndex--)
            {
                IEDITABLE_OPTION objOption = lstSubOptions[iIndex];
                // Clearing SubGroup leaves the option itself in place; only its link to the
                // deleted group goes.
                objOption.SubGroup = null;
                this._objControllerOptionDAO.PostOption(objOption);
            }
            // The group is removed last, after every rule and sub option that pointed at it has
            // been posted without it.
            this._objControllerOptionDAO.RemoveOptionGroup(objGroup.Library, objGroup.Number);
        }

        public void Delete(IOPTION_RULE objRule)
        {
            // retrieve the products that uses this rule,
            // in order to remove the reference
            List<IEDITABLE_PRODUCT> lstProducts = new List<IEDITABLE_PRODUCT>();
            this._objControllerLibraryDAO.LoadProductsListByRule(lstProducts, objRule.Library, objRule.Number);
            for (Int32 iIndex = lstProducts.Count - 1; iIndex > -1; iIndex--)
            {
                IEDITABLE_PRODUCT objProduct = lstProducts[iIndex];
                // The product stays in the library with no rule; only its reference to the deleted
                // rule is cleared before the rule is removed.
                objProduct.Rule = null;
                this._objControllerLibraryDAO.PostProduct(objProduct);
            }

            this._objControllerOptionDAO.RemoveOptionRule(objRule.Library, objRule.Number);
        }

        public void DisableCaching()
        {
            _objOptionDAO.DisableCaching();
        }

        public void EnableCaching()
        {
            _objOptionDAO.EnableCaching();
        }

        public void CommitChanges()
        {
            // Commit and Abort act only on the controller option DAO, where the posts and removals
            // above are made.
            this._objControllerOptionDAO.Commit();
        }

        public void AbortChanges()
        {
            this._objControllerOptionDAO.Abort();
        }
    }
}
