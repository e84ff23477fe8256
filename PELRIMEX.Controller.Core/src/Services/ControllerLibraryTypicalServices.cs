using System;
using System.Collections.Generic;
using System.Linq;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.DAO;
using PELRIMEX.Controller.Core.DAO;
using PELRIMEX.Controller.Core.Entities;

namespace PELRIMEX.Controller.Core.Services
{
    /// <summary>
    /// This Class is for communicating Typicals with DAOs. 
    /// Used accross modules and UI layers.
    /// </summary>
    internal class ControllerLibraryTypicalServices : IControllerLibraryTypicalServices
    {
        #region Variables
        private IControllerLibraryTypicalDAO _objControllerTypicalDAO;
        private ILibraryTypicalDAO _objLibraryTypicalDAO;

        private IControllerLibraryDAO _objControllerLibraryDAO;
        private ILibraryDAO _objLibraryDAO;
        #endregion

        #region Constructors
        public ControllerLibraryTypicalServices(ILOCATION objLocation,
															IControllerLibraryTypicalDAO objControllerTypicalDAO,
                                                            ILibraryTypicalDAO objLibraryTypicalDAO,
                                                            IControllerLibraryDAO objControllerLibraryDAO,
                                                            ILibraryDAO objLibraryDAO)
        {
            _objControllerTypicalDAO = objControllerTypicalDAO;
            _objLibraryTypicalDAO = objLibraryTypicalDAO;

            _objLibraryDAO = objLibraryDAO;
            _objControllerLibraryDAO = objControllerLibraryDAO;
        }
        #endregion

        #region IControllerLibraryTypicalServices Members

        /// <summary>
        /// Saves an existing or new IEDITABLE_TYPICAL.
        /// Requires a transaction
        /// </summary>
        /// <param name="objTypical">The IEDITABLE_TYPICAL object to be saved</param>
        public bool Post(IEDITABLE_TYPICAL objTypical)
        {
            List<IEDITABLE_TYPICAL> lstTypicals = new List<IEDITABLE_TYPICAL>();
            // Typical names must be unique in a library. Two or more typicals with this name mean
            // a conflict, so nothing is saved.
            _objLibraryTypicalDAO.LoadTypicalsByName(lstTypicals, objTypical.Library, objTypical.Name);//The name should always be loaded, if it's not then the object is invalid or the library is not loaded
            if (lstTypicals.Count > 1)
            {
                return false;
            }
            // A single match is allowed only if it is this same typical, compared by number
            // ignoring case; renaming onto another typical's name returns false.
            if (lstTypicals.Count == 1)
            {
                if (lstTypicals[0].Number.Equals(objTypical.Number, StringComparison.InvariantCultureIgnoreCase) == false)
                {
                    return false;
                }
            }

            _objControllerTypicalDAO.PostTypical(objTypical);
            return true;
        }

        /// <summary>
        /// Removes an existing IEDITABLE_TYPICAL.
        /// Requires a transaction
        /// </summary>
        public bool Delete(IEDITABLE_TYPICAL objTypical, IEDITABLE_PRODUCT_CLASSIFICATION objParentClassification)
        {
            //It should not remove it if there is any relation with a classification no loaded in the current launch.
            bool bResult = true;
            List < IEDITABLE_PRODUCT_CLASSIFICATION> lstClassifications = new List<IEDITABLE_PRODUCT_CLASSIFICATION>();
            // The typical itself is only removed when no classification uses it, or the only one
            // is the parent. If it is shared, only the link from the parent is dropped.
            _objLibraryDAO.LoadClassificationsByTypical(lstClassifications, objTypical.Library, objTypical.Number);
            if ((lstClassifications.Count == 0) || (lstClassifications.Count == 1) && (lstClassifications[0].Number.Equals(objParentClassification.Number, StringComparison.InvariantCultureIgnoreCase) == true))
            {
                bResult = _objControllerTypicalDAO.RemoveTypical(objTypical);
            }

            // If the removal fails, the parent classification is left unchanged.
            if (bResult == false)
            {
                return bResult;
            }

            // Even when the typical is kept because other classifications use it, the parent drops
            // it and is saved again.
            IEDITABLE_TYPICAL objRemove = objParentClassification.Typicals.FirstOrDefault(objItem => objItem.Number.ToLower() == objTypical.Number.ToLower());
            if (objRemove != null)
            {
                objParentClassification.Typicals.Remove(objRemove);
                _objControllerLibraryDAO.PostClassification(objParentClassification);
            }
            return true;
        }

        public void LoadTypicalClassifications(IList<IEDITABLE_PRODUCT_CLASSIFICATION> lstClassifications, IEDITABLE_TYPICAL objTypical)
        {
            _objLibraryDAO.LoadClassificationsByTypical(lstClassifications, objTypical.Library, objTypical.Number);
        }

        /// <summary>
        /// Loads all PELRIMEX_TYPICALs belonging to the given parent library.
        /// </summary>
        /// <param name="lstTypicals">The collection you want populated.</param>
        /// <param name="objLibrary">The library the PELRIMEX_TYPICAL belong to</param>
        public void LoadAllTypicals(IList<IEDITABLE_TYPICAL> lstTypicals, ILIBRARY objLibrary)
        {
            _objLibraryTypicalDAO.LoadAllTypicals(lstTypicals, objLibrary);
        }

        #endregion
    }
    
}
