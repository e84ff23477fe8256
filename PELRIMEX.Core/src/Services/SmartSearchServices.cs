using System;
using System.Collections.Generic;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.DAO;
using PELRIMEX.Core.Entities.Search;
using PELRIMEX.Core.Errors;
using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Core.Services
{
    /// <summary>
    /// This service handles the services for handling the Smart searches
    /// </summary>
    public class SmartSearchServices : R_RALMETEC2013_0017, R_RALMETEC2013_0018, R_RALMETEC2013_0019, R_RALMETEC2013_0020,
        R_RALMETEC2013_0021, R_RALMETEC2013_0022
    {
        private ILOCATION _objLocation; 
        private ISmartSearchDAO _objSmartSearchDAO;

        /// <summary>
        /// Creates the smart search services for a Location
        /// </summary>
        /// <param name="objLocation">The Location where to save the data</param>
        /// <param name="objSmartSearchDAO">The DAO to use</param>
        internal SmartSearchServices(ILOCATION objLocation, ISmartSearchDAO objSmartSearchDAO)
        {
            _objLocation = objLocation;    
            _objSmartSearchDAO = objSmartSearchDAO;
        }

        #region R017 R022

        /// <summary>
        /// It actually stores a new smart search
        /// </summary>
        /// <param name="objSearch">The search data (definition of the search)</param>
        /// <param name="sName">The name to indentify the search</param>
        /// <returns>The new smart search, with a generated number to retrieve it from a known place</returns>
        public ISmartSearch SaveNewSearch(ISearch objSearch, string sName)
        {
            // Location availability is checked before the name, so an unavailable location wins
            // over a bad name.
            bool bCanWriteToLocation = CanWriteToLocation(_objLocation);
            ISmartSearch objSmartSearch = null;

            if (bCanWriteToLocation)
            {
                bool bValidSearchName = IsValidSearchName(sName);

                if (bValidSearchName)
                {
                    // Cloned so the stored search does not change when the caller keeps editing
                    // objSearch.
                    ISearch objSearchCopy = objSearch.Clone();

                    // Gets a uniqye number for the search number
                    string sNumber = GetNewSmartSearchNumber();

                    objSmartSearch = ServiceManager.Current.EntitiesFactory.SmartSearchFactory
                        .CreateSmartSearch(sNumber, sName, objSearchCopy, _objLocation);

                    _objSmartSearchDAO.Post(objSmartSearch);
                }
                else
                {
                    throw new InvalidSmartSearchNameException();
                }
            }
            else
            {
                throw new InvalidLocationException();
            }

            // Never null here: every failure path throws first.
            return objSmartSearch;
        }

        /// <summary>
        /// Posts a smart search. The service must take care of inserting or updating acordingly to the data
        /// </summary>
        /// <param name="objSmartSearch">The smart search to post</param>
        public void Post(ISmartSearch objSmartSearch)
        {
            if (CanWriteToLocation(_objLocation))
            {
                // Updates are held to the same name rule as new searches.
                if (IsValidSearchName(objSmartSearch.Name))
                {
                    _objSmartSearchDAO.Post(objSmartSearch);
                }
                else
                {
                    throw new InvalidSmartSearchNameException();
                }
            }
            else
            {
                throw new InvalidLocationException();
            }
        }

        /// <summary>
        /// Removes a search from the local location
        /// </summary>
        /// <param name="objSavedSearch">The search to remove</param>
        public void Remove(ISmartSearch objSavedSearch)
        {
            if (CanWriteToLocation(_objLocation))
            {
                _objSmartSearchDAO.Remove(objSavedSearch);
            }
            else
            {
                throw new InvalidLocationException();
            }
        }

        /// <summary>
        /// Loads all the searches of the current Location
        /// </summary>
        /// <param name="lstSmartSearches">The list of search to load to</param>
        public void LoadSmartSearches(IList<ISmartSearch> lstSmartSearches)
        {
            _objSmartSearchDAO.LoadAll(lstSmartSearches);
        }

        #endregion

        #region Private auxililary methods

        /// <summary>
        /// Checks if a search name is valid
        /// </summary>
        /// <param name="sName">The name to check for validity</param>
        /// <returns>True if it is a valid name. False otherwise</returns>
        private bool IsValidSearchName(string sName)
        {
            // Up to 500 characters are allowed, one more than for folder names; a null name throws
            // NullReferenceException.
            bool bIsValid = sName.Length <= 500;

            return bIsValid;
        }

        /// <summary>
        /// Determines if the current location can be written to
        /// </summary>
        /// <returns>True if the location is available</returns>
        private bool CanWriteToLocation(ILOCATION objLocation)
        {
            // Only availability is checked; read-only access is not considered.
            return objLocation.IsAvailable;
        }

        /// <summary>
        /// Creates a new smart search number
        /// </summary>
        /// <returns>The new generated number for a smart search</returns>
        private string GetNewSmartSearchNumber()
        {
            string sNumber = Guid.NewGuid().ToString();
            
            return sNumber;
        }

        #endregion
    }
}
