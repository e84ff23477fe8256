/*
 * Reads typical packages from inbox folders and copies their contents into a library. Packages are
 * gathered from each active location's inbox path or from folders the caller supplies. Groups are
 * loaded per package and given a loader that fetches their typicals. ImportToLibrary turns a group
 * into a posted classification and a typical into a posted library typical under a classification.
 * All reads go through the single ILocalTypicalDAO passed to the constructor, and posts go through
 * the manager that AuthorControllerManager returns for the library's location.
 */
using System.Collections.Generic;
using System.IO;
using Pelrimex = PELRIMEX.Core.Entities;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Entities.Typicals.LibraryTypicals;
using PELRIMEX.Core.DAO;
using PELRIMEX.Core.Services;
using PELRIMEX.Controller.Core.Entities;
using PELRIMEX.Requirements;

namespace PELRIMEX.Controller.Core.Services
{
    internal class TypicalInboxServices : ITypicalInboxServices, R0011, R0012, R0013
    {
        /// <summary>
        /// This DAO is shared by every method here and by each InboxTypicalsLoader created.
        /// </summary>
        private PELRIMEX.Core.DAO.ILocalTypicalDAO _objTypicalDAO;

        public TypicalInboxServices(PELRIMEX.Core.DAO.ILocalTypicalDAO objLocalTypicalDAO)
        {
            _objTypicalDAO = objLocalTypicalDAO;
        }

        public void ReadTypicalInboxPackages(List<PELRIMEX.Core.Entities.ATypicalInboxPackage> lstPackages)
        {
            // Packages from every active location are added to the same caller list, which is
            // never cleared here. Inactive locations are skipped.
            List<PELRIMEX.Core.Entities.ILOCATION> lstLocations = new List<PELRIMEX.Core.Entities.ILOCATION>();
            ServiceManager.Current.LocationServices.LoadLocations(lstLocations);
            foreach (PELRIMEX.Core.Entities.ILOCATION objLocation in lstLocations)
            {
                if (objLocation.IsActive)
                {
                    this._objTypicalDAO.LoadInboxPackages(lstPackages, ServiceManager.GetLocationInboxTypicalsPath(objLocation));
                }
            }
        }

        public void ReadTypicalInboxPackagesFromUserFolders(List<PELRIMEX.Core.Entities.ATypicalInboxPackage> lstPackages, System.Collections.Generic.List<string> lstPaths)
        {
            // Each path is passed on as given. The list is not checked, so a null lstPaths throws
            // when enumerated.
            foreach (string sPath in lstPaths)
            {
                this._objTypicalDAO.LoadInboxPackages(lstPackages, sPath);
            }
        }

        public void ReadPackageTypicalGroups(List<PELRIMEX.Core.Entities.ALocalTypicalGroup> lstGroups, PELRIMEX.Core.Entities.ATypicalInboxPackage objPackage)
        {
            _objTypicalDAO.LoadTypicalGroups(lstGroups, objPackage);

            // One loader, bound to this package, is shared by all groups. It is set on every group
            // in lstGroups, including any that were already in the list before this call.
            InboxTypicalsLoader objLoader = new InboxTypicalsLoader(objPackage, _objTypicalDAO);
            foreach (PELRIMEX.Core.Entities.ALocalTypicalGroup objGroup in lstGroups)
            {
                objGroup.SetTypicalChildrenLoader(objLoader);
            }
        }
       
        public PELRIMEX.Core.Entities.IEDITABLE_PRODUCT_CLASSIFICATION ImportToLibrary(PELRIMEX.Core.Entities.ALocalTypicalGroup objGroup, PELRIMEX.Core.Entities.IEDITABLE_PRODUCT_CLASSIFICATION objParent, PELRIMEX.Core.Entities.ILIBRARY objLibrary)
        {
            PELRIMEX_PRODUCT_CLASSIFICATION objNewClassification = new PELRIMEX_PRODUCT_CLASSIFICATION(objLibrary, objGroup.Number);
            objNewClassification.Name = objGroup.Name;
            objNewClassification.Parent = objParent;
            
            // The classification is posted before it is added to the parent's Children. With a
            // null parent it is posted but attached to no parent list.
            AuthorControllerManager.Current.GetManager(objLibrary.Location).ProductServices.Post(objNewClassification);
            if (objParent != null)
            {
                objParent.Children.Add(objNewClassification);
            }

            return objNewClassification;
        }
        public PELRIMEX.Core.Entities.IEDITABLE_TYPICAL ImportToLibrary(PELRIMEX.Core.Entities.ALocalTypical objTypical, PELRIMEX.Core.Entities.IEDITABLE_PRODUCT_CLASSIFICATION objClassification, PELRIMEX.Core.Entities.ILIBRARY objLibrary)
        {
            // A null classification returns null, and nothing is created or posted.
            if (objClassification != null)
            {
                PELRIMEX.Core.Entities.Typicals.LibraryTypicals.LibraryTypicalInfo objNewTypical = new LibraryTypicalInfo(objTypical.Name, objTypical.Number, objTypical.Description, objTypical.Project, objTypical.Thumbnail);
                PELRIMEX.Core.Entities.IEDITABLE_TYPICAL objResult = ServiceManager.Current.EntitiesFactory.LibraryTypicalFactory.CreateTypicalInstance(objNewTypical, objLibrary);
                // The order is: the typical is posted, then added to the classification's
                // Typicals, then the classification is posted again so that Post sees the new
                // child.
                AuthorControllerManager.Current.GetManager(objLibrary.Location).LibraryTypicalServices.Post(objResult);
                objClassification.Typicals.Add(objResult);
                AuthorControllerManager.Current.GetManager(objLibrary.Location).ProductServices.Post(objClassification);

                return objResult;
            }
            return null;
        }

        public void RemovePackage(ATypicalInboxPackage objPackage)
        {
            // The recursive delete removes the folder and everything in it. A missing folder is a
            // no-op rather than an error.
            if (Directory.Exists(objPackage.Path))
            {
                Directory.Delete(objPackage.Path, true);
            }
        }

        #region Inner class

        private class InboxTypicalsLoader : Pelrimex.ITypicalGroupChildrenLoader, R0027, R0004, R0001
        {
            private PELRIMEX.Core.Entities.ATypicalInboxPackage _objPackage;
            private PELRIMEX.Core.DAO.ILocalTypicalDAO _objTypicalDAO;

            public InboxTypicalsLoader(PELRIMEX.Core.Entities.ATypicalInboxPackage objPackage, PELRIMEX.Core.DAO.ILocalTypicalDAO objTypicalDAO)
            {
                _objPackage = objPackage;
                _objTypicalDAO = objTypicalDAO;
            }

            public void LoadLocalTypicals(ALocalTypicalGroup objGroup, System.Collections.Generic.IList<ALocalTypical> lstTypicals)
            {
                // The two-argument form passes true for bUsecache.
                LoadLocalTypicals(objGroup, lstTypicals, true);
            }

            public void LoadLocalTypicals(ALocalTypicalGroup objGroup, System.Collections.Generic.IList<ALocalTypical> lstTypicals, bool bUsecache)
            {
                // Typicals are loaded from the package captured at construction, not from one
                // passed in per call.
                _objTypicalDAO.LoadTypicals(objGroup, lstTypicals, _objPackage);
            }
        }

        #endregion 
    }
}
