/*
 * Manages typicals and typical groups kept in local storage, through one DAO, and reports outcomes
 * to the manager observers registered in _lstObservers. Create and remove operations check names,
 * validity or emptiness first, persist through the DAO, and then notify observers of list changes;
 * when a check fails, each observer gets an error callback and the create methods return null. The
 * service also observes every group and typical it creates or loads: it hands itself to groups as
 * their children loader, and each loaded or created typical gets it attached as an observer. Later
 * name, thumbnail, description and project edits are then saved through the DAO, and their errors
 * are forwarded to the manager observers. New groups, typicals and inbox packages are numbered
 * with GUID strings.
 */
using System;
using System.Collections.Generic;
using PELRIMEX.Core.DAO;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Observers;
using PELRIMEX.Core.Utils.IOLongPaths;
using PELRIMEX.Core.Utils;
using PELRIMEX.Requirements;

namespace PELRIMEX.Core.Services
{
    internal class LocalTypicalServices : ILocalTypicalServices, ITypicalGroupChildrenLoader, ILocalTypicalGroupObserver, ILocalTypicalObserver, R0002, R0027, R0004, R0001, R0005, R0006, R0010
    {
        private ILocalTypicalDAO _objTypicalDAO;
        /// <summary>
        /// Manager observers that receive list-change, error and inbox notifications; each observer
        /// appears at most once because AttachObserver checks Contains first.
        /// </summary>
        private List<ILocalTypicalManagerObserver> _lstObservers = new List<ILocalTypicalManagerObserver>();

        public LocalTypicalServices(ILocalTypicalDAO objTypicalDAO)
        {
            _objTypicalDAO = objTypicalDAO;
        }

        /**
         * Attach observer only of it is not in the list
         */
        public void AttachObserver(ILocalTypicalManagerObserver objObserver)
        {
            if (!_lstObservers.Contains(objObserver))
            {
                _lstObservers.Add(objObserver);
            }
        }

        /// <summary>
        /// Detaching an observer that was never attached does nothing.
        /// </summary>
        public void DetachObserver(ILocalTypicalManagerObserver objObserver)
        {
            if (_lstObservers.Contains(objObserver))
            {
                _lstObservers.Remove(objObserver);
            }
        }

        #region [Generate Random Numbers]

        /*
         * Generates a random number for local typicals
         */
        private string GenerateRandomNumber()
        {
            // Uses the standard GUID text form, a 36-character string in five hyphen-separated hex
            // groups, so numbers do not depend on existing groups or typicals.
            string sRandom = Guid.NewGuid().ToString();
            return sRandom;
        }

        #endregion

        public ALocalTypicalGroup CreateTypicalGroup(string sName)
        {           
            // A name that is already taken is reported as a duplicate even if it would also fail
            // IsValidName, because the duplicate check runs first.
            bool bNameExists = HasTypicalGroup(sName);
            if (!bNameExists)
            {
                bool bNameValidation = ALocalTypicalGroup.IsValidName(sName);
                if (bNameValidation)
                {
                    string sNumber = this.GenerateRandomNumber();
                    ALocalTypicalGroup objNewTypicalGroup = ServiceManager.Current.EntitiesFactory.LocalTypicalFactory.CreateGroupInstance(sNumber, sName);
                    // The loader is set before saving so the group can load its typicals through
                    // this service, which attaches this service as an observer to each one.
                    objNewTypicalGroup.SetTypicalChildrenLoader(this);
                    _objTypicalDAO.SaveGroup(objNewTypicalGroup);
                    // Attached after the save, so later renames of this group reach
                    // ILocalTypicalGroupObserver.NameChanged and are saved again.
                    objNewTypicalGroup.AttachObserver(this);

                    foreach (ILocalTypicalManagerObserver objObserver in _lstObservers)
                    {
                        // Observers learn of the new group only after it has been saved.
                        objObserver.GroupListChanged();
                    }

                    return objNewTypicalGroup;
                }
                else
                {
                    foreach (ILocalTypicalManagerObserver objObserver in _lstObservers)
                    {
                        // Invalid name: each observer gets the error and the method returns null,
                        // with nothing saved.
                        objObserver.ErrorInvalidNewGroupName(sName);
                    }
                }
            }
            else
            {
                foreach (ILocalTypicalManagerObserver objObserver in _lstObservers)
                {
                    // Duplicate name: each observer gets the error and the method returns null.
                    objObserver.ErrorGroupNameAlreadyExists(sName);
                }
            }

            return null;
        }

        public bool HasTypicalGroup(string sName)
        {           
            return _objTypicalDAO.HasTypicalGroup(sName);
        }

        public void LoadTypicalGroups(IList<ALocalTypicalGroup> lstGroups)
        {
            // The DAO fills the caller's list, and every group in it is then wired to this
            // service, including any group already in the list before the call.
            _objTypicalDAO.LoadTypicalGroups(lstGroups);
           
            foreach (ALocalTypicalGroup objGroup in lstGroups)
            {
                objGroup.SetTypicalChildrenLoader(this);
                objGroup.AttachObserver(this);
            }
        }

        public void RemoveLocalGroup(ALocalTypicalGroup objGroup)
        {
            // Only a group without typicals can be removed; otherwise observers get
            // ErrorGroupNotEmpty and the group stays.
            bool bHasTypicals = objGroup.HasTypicals();
            if (!bHasTypicals)
            {
                // Detached before removal so a later rename of the removed group does not reach
                // NameChanged and save it again.
                objGroup.DetachObserver(this);
                _objTypicalDAO.RemoveGroup(objGroup);

                foreach (ILocalTypicalManagerObserver objObserver in _lstObservers)
                {
                    objObserver.GroupListChanged();
                }
            }
            else
            {
                foreach (ILocalTypicalManagerObserver objObserver in _lstObservers)
                {
                    objObserver.ErrorGroupNotEmpty(objGroup);
                }
            }
        }

        public ALocalTypical CreateTypical(ALocalTypicalGroup objGroup, string sName, string sDescription, IProject objProject, IThumbnail objThumbnail)
        {            
            // Uniqueness is checked through the DAO's HasTypical with the name alone, not within
            // objGroup.
            bool bNameExists = HasTypical(sName);
            if (!bNameExists)
            {
                bool bNameValidation = ALocalTypical.IsValidName(sName);
                bool bThumbnailValidation = ALocalTypical.IsValidThumbnail(objThumbnail);
                bool bDescriptionValidation = ALocalTypical.IsValidDescription(sDescription);
                bool bProjectValidation = ALocalTypical.IsValidProject(objProject);
               
                // All four checks must pass; every check is computed first, so one failure does
                // not skip the others.
                if (bNameValidation && bThumbnailValidation && bDescriptionValidation && bProjectValidation)
                {
                    string sNumber = this.GenerateRandomNumber();
                    ALocalTypical objTypical = ServiceManager.Current.EntitiesFactory.LocalTypicalFactory.CreateTypicalInstance(objGroup, sNumber, sName, sDescription, objProject, objThumbnail);
                    // The typical is saved before it joins the group, and the group is then saved
                    // again so it also records the new member.
                    _objTypicalDAO.SaveTypical(objTypical);
                    objTypical.AttachObserver(this);

                    objGroup.AddTypical(objTypical);
                    _objTypicalDAO.SaveGroup(objGroup);

                    foreach (ILocalTypicalManagerObserver objObserver in _lstObservers)
                    {
                        // Observers are told which group's typical list changed.
                        objObserver.TypicalListChanged(objGroup);
                    }

                    return objTypical;
                }
                
                // Only one error is reported, for the first failing check in the order name,
                // thumbnail, description.
                if (!bNameValidation)
                {
                    foreach (ILocalTypicalManagerObserver objObserver in _lstObservers)
                    {
                        objObserver.ErrorInvalidNewTypicalName(sName);
                    }
                }
                else if (!bThumbnailValidation)
                {
                    foreach (ILocalTypicalManagerObserver objObserver in _lstObservers)
                    {
                        objObserver.ErrorInvalidNewTypicalThumbnail(objThumbnail);
                    }
                }
                else if (!bDescriptionValidation)
                {
                    foreach (ILocalTypicalManagerObserver objObserver in _lstObservers)
                    {
                        objObserver.ErrorInvalidNewTypicalDesc(sDescription);
                    }
                }
            }
            else
            {
                foreach (ILocalTypicalManagerObserver objObserver in _lstObservers)
                {
                    objObserver.ErrorTypicalNameAlreadyExists(sName);
                }
            }

            return null;
        }

        public ALocalTypical GetTypical(string sNumber)
        {
            return _objTypicalDAO.GetTypical(sNumber);
        }

        public bool HasTypical(string sName)
        {
            return _objTypicalDAO.HasTypical(sName);
        }

        public void RemoveLocalTypical(ALocalTypical objTypical)
        {
            // Detached first so this service stops saving the typical once it has been removed.
            objTypical.DetachObserver(this);

            // The group is read before removal because it is needed afterward to reload and
            // notify.
            ALocalTypicalGroup objGroup = objTypical.Group;
            _objTypicalDAO.RemoveTypical(objTypical);

            // The group reloads its typicals instead of removing this one from its list directly.
            objGroup.ReloadTypicals();

            foreach (ILocalTypicalManagerObserver objObserver in _lstObservers)
            {
                objObserver.TypicalListChanged(objGroup);
            }
        }

        public void ChangeGroupFromTypical(ALocalTypical objLocalTypical, ALocalTypicalGroup objNewGroup)
        {
            // The old group, if any, is saved without the typical before the new group is saved
            // with it. Observers are not notified of this move.
            ALocalTypicalGroup objOldGroup = objLocalTypical.Group;

            if (objOldGroup != null)
            {
                objOldGroup.RemoveTypical(objLocalTypical);
                // Saved before the new group changes, so the DAO never sees the typical listed in
                // both groups.
                _objTypicalDAO.SaveGroup(objOldGroup);
            }

            // The typical's Group is set before it is added, so the new group holds a typical that
            // already points back to it.
            objLocalTypical.Group = objNewGroup;
            objNewGroup.AddTypical(objLocalTypical);
            _objTypicalDAO.SaveGroup(objNewGroup);
        }

        public void SendToContentControllerInbox(IList<ALocalTypical> lstTypicals)
        {
            // Each send creates a new package folder named by a new GUID under the main location's
            // inbox typicals path.
            string sPackageNumber = Guid.NewGuid().ToString();
            string sPackageDirectory = ZlpPathHelper.Combine(ServiceManager.Current.GetMainLocationInboxTypicalsPath(), sPackageNumber);

            string sFromUser = string.Format(@"{0}\{1}", Environment.UserDomainName, Environment.UserName);
            string sFromMachineName = Environment.MachineName;
            ATypicalInboxPackage objPackage = ServiceManager.Current.EntitiesFactory.LocalTypicalFactory.CreateInboxPackage(sPackageNumber, sPackageDirectory, sFromMachineName, sFromUser);

            // All typicals in the list are exported into the one package.
            _objTypicalDAO.ExportTypical(lstTypicals, objPackage);

            foreach (ILocalTypicalManagerObserver objObserver in _lstObservers)
            {
                // Observers are notified with the same list after the export call returns.
                objObserver.TypicalSentToInbox(lstTypicals);
            }
        }

        public void SearchTypicalsByMainProduct(IList<ITypical> lstTypicals, IPRODUCT objProduct)
        {
            // Unlike the library service, this searches local storage in one DAO call, with no
            // walk over authors or libraries.
            _objTypicalDAO.LoadTypicalsByMainProduct(lstTypicals, objProduct);
        }

        public void SearchTypicalsByProduct(IList<ITypical> lstTypicals, IPRODUCT objProduct)
        {
            _objTypicalDAO.LoadTypicalsByProduct(lstTypicals, objProduct);
        }

        #region ITypicalGroupChildrenLoader Members

        void ITypicalGroupChildrenLoader.LoadLocalTypicals(ALocalTypicalGroup objGroup, IList<ALocalTypical> lstTypicals)
        {
            // After the DAO fills the list, every typical in it gets this service attached, so
            // edits made through the group's typicals are saved.
            _objTypicalDAO.LoadTypicals(objGroup, lstTypicals);
            foreach (ALocalTypical obj in lstTypicals)
            {
                obj.AttachObserver(this);
            }
        }

        void ITypicalGroupChildrenLoader.LoadLocalTypicals(ALocalTypicalGroup objGroup, IList<ALocalTypical> lstTypicals, bool bUseCache)
        {
            // Same as the overload above, but lets the caller choose whether the DAO may use its
            // cache.
            _objTypicalDAO.LoadTypicals(objGroup, lstTypicals, bUseCache);
            foreach (ALocalTypical obj in lstTypicals)
            {
                obj.AttachObserver(this);
            }
        }

        #endregion

        #region ILocalTypicalGroupObserver Members

        bool ILocalTypicalGroupObserver.CanChangeName(ALocalTypicalGroup objGroup, string sNewName)
        {
            // A group rename is allowed only when no stored group already has the new name.
            return !_objTypicalDAO.HasTypicalGroup(sNewName);
        }

        void ILocalTypicalGroupObserver.NameChanged(ALocalTypicalGroup objGroup, string sOldName)
        {
            // The new name is persisted by saving the whole group; sOldName is not used.
            _objTypicalDAO.SaveGroup(objGroup);
        }

        void ILocalTypicalGroupObserver.ErrorGroupNameAlreadyExists(ALocalTypicalGroup objGroup, string sName)
        {
            foreach (ILocalTypicalManagerObserver objObserver in _lstObservers)
            {
                // Group-level errors are forwarded without the group, matching the error raised by
                // CreateTypicalGroup.
                objObserver.ErrorGroupNameAlreadyExists(sName);
            }
        }

        void ILocalTypicalGroupObserver.ErrorInvalidGroupNewName(ALocalTypicalGroup objGroup, string sName)
        {
            foreach (ILocalTypicalManagerObserver objObserver in _lstObservers)
            {
                objObserver.ErrorInvalidGroupName(objGroup, sName);
            }
        }

        #endregion

        #region ILocalTypicalObserver Members


        bool ILocalTypicalObserver.CanChangeName(ALocalTypical objTypical, string sNewName)
        {
            // A typical rename is allowed only when no stored typical already has the new name.
            return !_objTypicalDAO.HasTypical(sNewName);
        }

        void ILocalTypicalObserver.NameChanged(ALocalTypical objTypical, string sOldName)
        {
            // Each property change below persists the whole typical; the old value passed in is
            // not used.
            _objTypicalDAO.SaveTypical(objTypical);
        }

        void ILocalTypicalObserver.ThumbnailChanged(ALocalTypical objTypical, IThumbnail objOldThumbnail)
        {
            _objTypicalDAO.SaveTypical(objTypical);
        }

        void ILocalTypicalObserver.DescriptionChanged(ALocalTypical objTypical, string sOldDescription)
        {
            _objTypicalDAO.SaveTypical(objTypical);
        }

        void ILocalTypicalObserver.ProjectChanged(ALocalTypical objTypical, IProject objOldProject)
        {
            _objTypicalDAO.SaveTypical(objTypical);
        }

        void ILocalTypicalObserver.ErrorTypicalNameAlreadyExists(ALocalTypical objTypical, string sName)
        {
            foreach (ILocalTypicalManagerObserver objObserver in _lstObservers)
            {
                // Forwarded in the same form CreateTypical uses for a duplicate name, without the
                // typical.
                objObserver.ErrorTypicalNameAlreadyExists(sName);
            }
        }

        void ILocalTypicalObserver.ErrorInvalidTypicalNewName(ALocalTypical objTypical, string sName)
        {
            foreach (ILocalTypicalManagerObserver objObserver in _lstObservers)
            {
                // The remaining errors keep the typical, so observers can tell which existing
                // typical failed to change.
                objObserver.ErrorInvalidTypicalName(objTypical, sName);
            }
        }

        void ILocalTypicalObserver.ErrorInvalidTypicalNewDescription(ALocalTypical objTypical, string sDescription)
        {
            foreach (ILocalTypicalManagerObserver objObserver in _lstObservers)
            {
                objObserver.ErrorInvalidTypicalDescription(objTypical, sDescription);
            }
        }

        void ILocalTypicalObserver.ErrorInvalidTypicalNewThumbnail(ALocalTypical objTypical, IThumbnail objThumbnail)
        {
            foreach (ILocalTypicalManagerObserver objObserver in _lstObservers)
            {
                objObserver.ErrorInvalidTypicalThumbnail(objTypical, objThumbnail);
            }
        }

        void ILocalTypicalObserver.ErrorInvalidTypicalNewProject(ALocalTypical objTypical, IProject objProject)
        {
            foreach (ILocalTypicalManagerObserver objObserver in _lstObservers)
            {
                objObserver.ErrorInvalidTypicalProject(objTypical, objProject);
            }
        }

        #endregion
    }
}
