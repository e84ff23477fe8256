using System;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Requirements;
using System.Collections.Generic;

namespace PELRIMEX.Core.DAO
{
    /// <summary>
    /// Contract for shared folders. A folder can hold subfolders, library items and shared smart
    /// searches.
    /// </summary>
    public interface ISharedFolderDAO : PELRIMEX.Core.Requirements.R_RALMETEC2013_0023, PELRIMEX.Core.Requirements.R_RALMETEC2013_0024, PELRIMEX.Core.Requirements.R_RALMETEC2013_0025, PELRIMEX.Core.Requirements.R_RALMETEC2013_0026,
        PELRIMEX.Core.Requirements.R_RALMETEC2013_0027, PELRIMEX.Core.Requirements.R_RALMETEC2013_0028, PELRIMEX.Core.Requirements.R_RALMETEC2013_0029, PELRIMEX.Core.Requirements.R_RALMETEC2013_0030, PELRIMEX.Core.Requirements.R_RALMETEC2013_0031, 
        PELRIMEX.Core.Requirements.R_RALMETEC2013_0032, PELRIMEX.Core.Requirements.R_RALMETEC2013_0033, PELRIMEX.Core.Requirements.R_RALMETEC2013_0034, PELRIMEX.Core.Requirements.R_RALMETEC2013_0035, PELRIMEX.Core.Requirements.R_RALMETEC2013_0036,
        PELRIMEX.Core.Requirements.R_RALMETEC2013_0037,PELRIMEX.Core.Requirements.R_RALMETEC2013_0038,PELRIMEX.Core.Requirements.R_RALMETEC2013_0039
    {
        /// <summary>
        /// Persists a SharedFolder for the first time or unconditionally updates it in the database. If the SharedFolder.Title is null or empty an Exception is thrown.
        /// </summary>
        /// <param name="objFolder">The SharedFolder to persist. Its SharedFolder.Title must not be null or empty.</param>
        void Post(ISharedFolder objFolder);
        
        /// <summary>
        /// Adds a library item under a specific SharedFolder.
        /// </summary>
        /// <param name="objFolder">The SharedFolder under which the item will be added.</param>
        /// <param name="objItem">The library item to add.</param>
        void AddItem(ISharedFolder objFolder, ILIBRARY_ITEM objItem);

        /// <summary>
        /// Loads all the root SharedFolders from the database.
        /// </summary>
        /// <param name="lstFolders">List of SharedFolders {Entity - SharedFolder}</param>
        void LoadRootFolders(IList<ISharedFolder> lstFolders);

        /// <summary>
        /// Loads all the children SharedFolders of a given SharedFolder.
        /// </summary>
        /// <param name="lstFolders">List of SharedFolders {Entity - SharedFolder}</param>
        /// <param name="objParentFolder"> The parent SharedFolder of the ones being loaded.</param>
        void LoadSubFolders(IList<ISharedFolder> lstFolders, ISharedFolder objParentFolder);

        /// <summary>
        /// Loads all the Shared Smart Searches under a given SharedFolder.
        /// </summary>
        /// <param name="objFolder">The SharedFolder under which the searches will be added.</param>
        /// <param name="lstSearches">List of SharedSmartSearches {Entity - SharedSmartSearch}</param>
        void LoadSearches(ISharedFolder objFolder, IList<ISharedSmartSearch> lstSearches);

        /// <summary>
        /// Gets a SharedFolder from the database.
        /// </summary>
        /// <param name="sNumber">The number of the SharedFolder to get.</param>
        /// <returns></returns>
        ISharedFolder GetSharedFolder(string sNumber);

        /// <summary>
        /// Checks if a library item is a child of a SharedFolder.
        /// </summary>
        /// <param name="objFolder">The SharedFolder that may contain the library item.</param>
        /// <param name="objItem">The library item that possibly is in the folder.</param>
        /// <returns></returns>
        bool Contains(ISharedFolder objFolder, ILIBRARY_ITEM objItem);

        /// <summary>
        /// Filters out not visible shared folders from the given list.
        /// </summary>
        /// <param name="lstFolders">List of shared folders.</param>
        void FilterNotVisibleFolders(IList<ISharedFolder> lstFolders);

        /// <summary>
        /// Changes a SharedFolder's visibility.
        /// </summary>
        /// <param name="objFolder">The SharedFolder to change.</param>
        /// <param name="bVisible">wheter the folder should be visible or not.</param>
        void ChangeFolderVisibility(ISharedFolder objFolder, bool bVisible);

        /// <summary>
        /// Remove a SharedFolder from the database.
        /// </summary>
        /// <param name="objFolder">The SharedFolder to be removed.</param>
        void Remove(ISharedFolder objFolder);

        /// <summary>
        /// Removes the Library Item from the Shared Folder structure
        /// </summary>
        /// <param name="objFolder">folder to remove the item from reference</param>
        /// <param name="objItem">item to remove reference to</param>
        void RemoveItem(ISharedFolder objFolder, ILIBRARY_ITEM objItem);

        /// <summary>
        /// Loads all the library items that are child of a SharedFolder.
        /// </summary>
        /// <param name="objFolder">The SharedFolder that is the parent of the library items.</param>
        /// <param name="lstItems">List of LibraryItems {Entity - LibraryItem}</param>
        /// <param name="evGetProduct">Method to solve products from SharedFolder.EXTS_Product</param>
        /// <param name="evGetTypical">Method to solve typicals from SharedFolder.EXTS_Typical</param>
        void LoadItems(ISharedFolder objFolder, IList<ILIBRARY_ITEM> lstItems, GetProductEventHandler evGetProduct, GetTypicalEventHandler evGetTypical);

        /// <summary>
        /// Persists a Shared Smart Search for the first time or unconditionally updates it in the database. If the SavedFolder.Title is null or empty an Exception is thrown.
        /// </summary>
        /// <param name="objSearch">The Shared Smart Search to persist. Its SharedFolder.Title must not be null or empty.</param>
        void Post(ISharedSmartSearch objSearch);

        /// <summary>
        /// Removes the Library Item from the Shared Folder structure
        /// </summary>
        /// <param name="objFolder">folder to remove the item from reference</param>
        /// <param name="objItem">item to remove reference to</param>
        void RemoveItem(ISharedFolder objFolder, ISharedSmartSearch objItem);

        /// <summary>
        /// Adds a Shared Smart Search under a specific SharedFolder.
        /// </summary>
        /// <param name="objFolder">The SharedFolder under which the item will be added.</param>
        /// <param name="objItem">The library item to add.</param>
        void AddItem(ISharedFolder objFolder, ISharedSmartSearch objItem);

        /// <summary>
        /// Remove a Shared Smart Search from the database.
        /// </summary>
        /// <param name="objSearch">The Shared Smart Search to be removed.</param>
        void Remove(ISharedSmartSearch objSearch);

        /// <summary>
        /// Loads all the folders that contain the Shared Smart Search
        /// </summary>
        /// <param name="lstFolders">List of Shared Folders {Entity - SharedFolder}</param>
        void LoadReferecingFolders(IList<ISharedFolder> lstFolders, ISharedSmartSearch objSearch);

    }
}
