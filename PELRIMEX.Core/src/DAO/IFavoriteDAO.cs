/*
 * Declares storage for favorite groups and for the product and project favorites linked to them.
 * Groups are fetched by number, loaded into a list the caller supplies (with or without cache),
 * checked for links, saved, exported to or imported from a disk root path, and removed. Project
 * favorites can carry an IDSIProject and preview image bytes, which can be loaded back. An event
 * reports changes made outside the system.
 */
using System;
using System.Collections.Generic;
using PELRIMEX.Core.Entities;

namespace PELRIMEX.Core.DAO {
    public interface IFavoriteDAO {
        event EventHandler OnFavoritesChangedOutsideSystem;

        PELRIMEXFavoriteGroup GetGroup(string sGroupNumber);
        void LoadGroups(IList<PELRIMEXFavoriteGroup> lstGroups);
        void LoadGroups(IList<PELRIMEXFavoriteGroup> lstGroups, bool bUseCache);

        bool IsObjectLinkedToAnyGroup(string sFavoriteObjectNumber);
        bool IsObjectLinkedToGroup(string sFavoriteObjectNumber, string sGroupNumber);

        void SaveGroup(PELRIMEXFavoriteGroup objGroup);
        void SaveGroupToDisk(PELRIMEXFavoriteGroup objGroup, string sTargetRootPath);
        void ReadGroupsFromDisk(string sSourceFileRootPath);

        void SaveFavorite(PELRIMEXProductFavorite objFavorite);
        void SaveFavorite(PELRIMEXProjectFavorite objFavorite);
        void SaveFavorite(PELRIMEXProjectFavorite objFavorite, IDSIProject objProject, byte[] arrImageBytes);
        void SaveFavorite(PELRIMEXProjectFavorite objFavorite, byte[] arrImageBytes);

        void Remove(IIDSFavorite objFavorite);
        void Remove(PELRIMEXFavoriteGroup objGroup);

        void LoadProject(PELRIMEXProjectFavorite objFavorite, IDSIProject objProject);
        byte[] GetPreviewImage(PELRIMEXProjectFavorite objFavorite);
    }
}
