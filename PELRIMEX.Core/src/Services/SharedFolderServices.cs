using System;
using System.Collections.Generic;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.DAO;
using PELRIMEX.Core.Errors;
using PELRIMEX.Core.Requirements;
using PELRIMEX.Core.Entities.Search;

namespace PELRIMEX.Core.Services
{
    /// <summary>
    /// This service handles the services for handling the SharedFolders
    /// </summary>
    public class SharedFolderServices : R_RALMETEC2013_0023, R_RALMETEC2013_0024, R_RALMETEC2013_0025,
        R_RALMETEC2013_0026, R_RALMETEC2013_0027, R_RALMETEC2013_0028, R_RALMETEC2013_0029, R_RALMETEC2013_0030, R_RALMETEC2013_0031,
        R_RALMETEC2013_0032, R_RALMETEC2013_0033, R_RALMETEC2013_0034, R_RALMETEC2013_0035, R_RALMETEC2013_0036, R_RALMETEC2013_0037, 
        R_RALMETEC2013_0038, R_RALMETEC2013_0039
    {
        private ILOCATION _objLocation;
        private ISharedFolderDAO _objSharedFolderDAO;
        private ILibraryDAO _objLibraryDAO;
        private ILibraryTypicalDAO _objTypicalDAO;

        /// <summary>
        /// Creates the shared folder services for a Location
        /// </summary>
        /// <param name="objLocation">The Location where to save the data</param>
        /// <param name="objSharedFolderDAO">The DAO to use</param>
        /// <param name="objLibraryDAO">The library DAO used to resolve products</param>
        /// <param name="objTypicalDAO">The typical DAO used to resolve typicals</param>
        internal SharedFolderServices(ILOCATION objLocation, ISharedFolderDAO objSharedFolderDAO, 
            ILibraryDAO objLibraryDAO, ILibraryTypicalDAO objTypicalDAO)
        {
            _objLocation = objLocation;
            _objSharedFolderDAO = objSharedFolderDAO;
            _objLibraryDAO = objLibraryDAO;
            _objTypicalDAO = objTypicalDAO;
        }

        #region R033

        /// <summary>
        /// Creates a new shared folder NUMBER
        /// </summary>
        /// <returns>The new number</returns>
        private string GetNewSharedFolderNumber()
        {
            return Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Creates a new smart search number
        /// </summary>
        /// <returns>The new generated number for a smart search</returns>
        private string GetNewSharedSearchNumber()
        {
            return Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Checks if the sName is valid for being used as a folder name
        /// </summary>
        /// <param name="sName">The name to check for being a valid folder name</param>
        /// <returns>True if sName is valid. False otherwise</returns>
        private bool IsValidFolderName(string sName)
        {
            // Names of up to 499 characters are accepted; a null name throws
            // NullReferenceException here rather than a name error.
            return sName.Length < 500;
        }

        /// <summary>
        /// Determines if the current location can be written to
        /// </summary>
        /// <returns>True if the location is available</returns>
        private bool CanWriteToLocation(ILOCATION objLocation)
        {
            // Only availability is checked; a read-only location still counts as writable here.
            return objLocation.IsAvailable;        
        }

        /// <summary>
        /// Creates a new shared folder in the current location
        /// </summary>
        /// <param name="sName">The name to use for the new SharedFolder</param>
        /// <returns>The created new folder</returns>
        /// <exception cref="InvalidLocationException">When the current selected Location is not able to accept this operation</exception>
        public ISharedFolder CreateNewSharedFolder(string sName)
        {
            // Location is checked before the name, so an unavailable location reports
            // InvalidLocationException even for a bad name.
            if (CanWriteToLocation(_objLocation))
            {
                if (IsValidFolderName(sName))
                {
                    // Numbers are fresh GUID strings, so two folders with the same name never
                    // collide.
                    string sNewNumber = GetNewSharedFolderNumber();
                    ISharedFolder objNewSharedFolder = ServiceManager.Current.EntitiesFactory.SharedFolderFactory.
                        CreateSharedFolder(sNewNumber, sName, _objLocation);
                    // The folder is persisted before being returned; a DAO failure means nothing
                    // is returned.
                    _objSharedFolderDAO.Post(objNewSharedFolder);

                    return objNewSharedFolder;
                }
                else
                {
                    throw new InvalidSharedFolderNameException();
                }
            }
            else
            {
                throw new InvalidLocationException();
            }
        }

        /// <inheritdoc/>
        public ISharedFolder CreateNewSharedFolder(string sName, ISharedFolder objParent)
        {
            if (CanWriteToLocation(_objLocation))
            {
                if (IsValidFolderName(sName))
                {
                    string sNewNumber = GetNewSharedFolderNumber();
                    // The folder is created under objParent rather than at the location root.
                    ISharedFolder objNewSharedFolder = ServiceManager.Current.EntitiesFactory.
                        SharedFolderFactory.CreateSharedFolder(sNewNumber, sName, objParent);
                    _objSharedFolderDAO.Post(objNewSharedFolder);

                    return objNewSharedFolder;
                }
                else
                {
                    throw new InvalidSharedFolderNameException();
                }
            }
            else
            {
                throw new InvalidLocationException();
            }
        }

        /// <summary>
        /// Loads the root folders of the current Location
        /// </summary>
        /// <param name="lstFolders">The list where the folders will be placed</param>
        public void LoadRootFolders(IList<ISharedFolder> lstFolders)
        {
            _objSharedFolderDAO.LoadRootFolders(lstFolders);
        }

        /// <summary>
        /// Loads the root folders of the current Location that are visible
        /// </summary>
        /// <param name="lstFolders">The list where the folders will be placed</param>
        public void LoadVisibleRootFolders(IList<ISharedFolder> lstFolders)
        {
            // Loads every root folder and then strips the hidden ones from the same list.
            _objSharedFolderDAO.LoadRootFolders(lstFolders);
            _objSharedFolderDAO.FilterNotVisibleFolders(lstFolders);
        }

        /// <summary>
        /// Loads the subfolders of a specified folder
        /// </summary>
        /// <param name="lstFolders">The list where the sub folders will be placed</param>
        /// <param name="objParentFolder">The folder from where the sub folders will be selected</param>
        public void LoadSubFolders(IList<ISharedFolder> lstFolders, ISharedFolder objParentFolder)
        {
            _objSharedFolderDAO.LoadSubFolders(lstFolders, objParentFolder);
        }

        /// <summary>
        /// This method posts a folder
        /// </summary>
        /// <param name="objFolder">The folder to post</param>
        public void Post(ISharedFolder objFolder)
        {
            if (CanWriteToLocation(_objLocation))
            {
                _objSharedFolderDAO.Post(objFolder);
            }
            else
            {
                throw new InvalidLocationException();
            }
        }

        #endregion

        #region Cataloge & Searches R020

        /// <summary>
        /// Adds the library item to the folder
        /// </summary>
        /// <param name="objFolder">The folder</param>
        /// <param name="objItem">The library product or typical</param>
        public void AddItem(ISharedFolder objFolder, ILIBRARY_ITEM objItem)
        {
            if (CanWriteToLocation(_objLocation))
            {
                // Adding an item already in the folder throws instead of silently succeeding.
                bool bContains = _objSharedFolderDAO.Contains(objFolder, objItem);
                if (!bContains)
                {
                    _objSharedFolderDAO.AddItem(objFolder, objItem);
                }
                else
                {
                    throw new ItemAlreadyAddedToFolderException();
                }
            }
            else
            {
                throw new InvalidLocationException();
            }
        }

        /// <summary>
        /// Removes the library item to the folder
        /// </summary>
        /// <param name="objFolder">The folder</param>
        /// <param name="objItem">The library product or typical</param>
        public void RemoveItem(ISharedFolder objFolder, ILIBRARY_ITEM objItem)
        {
            if (CanWriteToLocation(_objLocation))
            {
                // Removing an item not in the folder throws rather than being a no-op.
                bool bContains = _objSharedFolderDAO.Contains(objFolder, objItem);
                if (bContains)
                {
                    _objSharedFolderDAO.RemoveItem(objFolder, objItem);
                }
                else
                {
                    throw new ItemDoesNotExistsInFolderException();
                }
            }
            else
            {
                throw new InvalidLocationException();
            }
        }

        #endregion

        #region Searches R021

        public ISharedSmartSearch CopySearchToFolder(ISharedFolder objFolder, ISmartSearch objSmartSearch)
        {
            if (CanWriteToLocation(_objLocation))
            {
                string sSearchName = objSmartSearch.Name;
                ISearch objSearch = objSmartSearch.Search;

                // The search definition is cloned so later edits to the personal search do not
                // change the shared copy.
                ISearch objSearchCopy = objSearch.Clone();

                // Uses the folder number generator; both generators return a new GUID string.
                string sNumber = GetNewSharedFolderNumber();

                ISharedSmartSearch objNewSharedSmartSearch = ServiceManager.Current.EntitiesFactory
                    .SharedFolderFactory.CreateSharedSmartSearch(sNumber, sSearchName, objSearchCopy, _objLocation);

                // The shared search must exist before it can be linked into the folder.
                _objSharedFolderDAO.Post(objNewSharedSmartSearch);
                _objSharedFolderDAO.AddItem(objFolder, objNewSharedSmartSearch);

                return objNewSharedSmartSearch;
            }
            else
            {
                throw new InvalidLocationException();
            }
        }

        /// <inheritdoc/>
        public void MoveSearch(ISharedSmartSearch objSharedSearch, 
            ISharedFolder objFolderSource, ISharedFolder objFolderDestination)
        {
            if (CanWriteToLocation(_objLocation))
            {
                // Removal comes first; if adding to the destination fails, the search is left in
                // neither folder.
                _objSharedFolderDAO.RemoveItem(objFolderSource, objSharedSearch);
                _objSharedFolderDAO.AddItem(objFolderDestination, objSharedSearch);
            }
            else
            {
                throw new InvalidLocationException();
            }
        }

        /// <summary>
        /// Actual removal of de searchs only when there are no references to it
        /// </summary>
        /// <param name="objFolder">The folder to remove the search from</param>
        /// <param name="objSharedSearch">The shared search to remove</param>
        public void RemoveSearch(ISharedFolder objFolder, ISharedSmartSearch objSharedSearch)
        {
            if (CanWriteToLocation(_objLocation))
            {
                // The link is removed first so this folder is no longer counted among the
                // references.
                _objSharedFolderDAO.RemoveItem(objFolder, objSharedSearch);

                List<ISharedFolder> lstSharedFolders = new List<ISharedFolder>();
                _objSharedFolderDAO.LoadReferecingFolders(lstSharedFolders, objSharedSearch);
                int iCount = lstSharedFolders.Count;

                // The search itself is deleted only once no folder references it; otherwise it
                // stays for the remaining folders.
                if (iCount == 0)
                {
                    _objSharedFolderDAO.Remove(objSharedSearch);
                }
            }
            else
            {
                throw new InvalidLocationException();
            }
        }

        #endregion

        #region Folder visibility R032

        /// <summary>
        /// Toggles the visibility of a folder
        /// </summary>
        /// <param name="objFolder">The folder to toggle visibility</param>
        /// <param name="bVisible">If should be visible</param>
        public void ChangeFolderVisibility(ISharedFolder objFolder, bool bVisible)
        {
            // Only Root folders can be marked visible and NOT visible
            if (objFolder.Parent == null)
            {
                _objSharedFolderDAO.ChangeFolderVisibility(objFolder, bVisible);
            }
            else
            {
                throw new FolderVisibilityAccessDeniedException();
            }
        }

        #endregion

        #region Folder deletion R024

        /// <summary>
        /// Removes a shared folder
        /// </summary>
        /// <param name="objFolder">The folder to remove</param>
        public void RemoveFolder(ISharedFolder objFolder)
        {
            if (CanWriteToLocation(_objLocation))
            {
                // A folder is deleted only when it has no items, searches or subfolders; otherwise
                // FolderNotEmptyException is thrown and nothing is removed.
                List<ILIBRARY_ITEM> lstItems = new List<ILIBRARY_ITEM>();
                List<ISharedFolder> lstFolder = new List<ISharedFolder>();
                List<ISharedSmartSearch> lstSearches = new List<ISharedSmartSearch>();

                // Items are resolved through the product and typical lookups, so entries that no
                // longer resolve may not be counted.
                _objSharedFolderDAO.LoadItems(objFolder, lstItems, _objLibraryDAO.GetProduct, _objTypicalDAO.GetTypical);
                _objSharedFolderDAO.LoadSearches(objFolder, lstSearches);                
                _objSharedFolderDAO.LoadSubFolders(lstFolder, objFolder);
                int iCountItems = lstItems.Count;
                int iCountFolders = lstFolder.Count;
                int iCountSearches = lstSearches.Count;
                
                if (iCountFolders == 0 && iCountItems == 0 && iCountSearches == 0)
                {
                    _objSharedFolderDAO.Remove(objFolder);
                }
                else
                {
                    throw new FolderNotEmptyException();
                }
            }
            else
            {
                throw new InvalidLocationException();
            }
        }

        #endregion

        #region Folder consultation R025

        /// <summary>
        /// Loads the items in a folder
        /// </summary>
        /// <param name="objFolder">The folder to read from</param>
        /// <param name="lstItems">The list where the items will be loaded</param>
        public void LoadFolderItems(ISharedFolder objFolder, IList<ILIBRARY_ITEM> lstItems)
        {
            // The DAO resolves stored references into products or typicals through these two
            // lookups.
            _objSharedFolderDAO.LoadItems(objFolder, lstItems,
                _objLibraryDAO.GetProduct, _objTypicalDAO.GetTypical); 
        }

        /// <summary>
        /// Loads the smart searches in a folder
        /// </summary>
        /// <param name="objFolder">The folder to read from</param>
        /// <param name="lstSearches">The list where the searches will be loaded</param>
        public void LoadFolderSearches(ISharedFolder objFolder, IList<ISharedSmartSearch> lstSearches)
        {
            _objSharedFolderDAO.LoadSearches(objFolder, lstSearches);
        }

        /// <summary>
        /// Gets a shared folder by its number
        /// </summary>
        /// <param name="sNumber">The shared folder number to load</param>
        /// <returns>The shared folder with that number</returns>
        public ISharedFolder GetSharedFolder(string sNumber)
        {
            return _objSharedFolderDAO.GetSharedFolder(sNumber);
        }

        #endregion
    }
}
