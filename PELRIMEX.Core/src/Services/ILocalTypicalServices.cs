using System.Collections.Generic;

using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Observers;

namespace PELRIMEX.Core.Services
{
    /// <summary>
    /// The user's own typicals and their groups; ServiceManager hands it out as LocalTypicalServices.
    /// Refused requests go to the attached observers.
    /// </summary>
    public interface ILocalTypicalServices
    {
        /// <summary>
        /// Attached observers get both the change notifications and the errors for refused
        /// requests.
        /// </summary>
        void AttachObserver(ILocalTypicalManagerObserver objObserver);

        void DetachObserver(ILocalTypicalManagerObserver objObserver);

        #region Groups

        ALocalTypicalGroup CreateTypicalGroup(string sName);

        void LoadTypicalGroups(IList<ALocalTypicalGroup> lstGroups);

        void RemoveLocalGroup(ALocalTypicalGroup objGroup);

        #endregion

        #region Typicals

        ALocalTypical CreateTypical(ALocalTypicalGroup objGroup, string sName, string sDescription, IProject objProject, IThumbnail objThumbnail);

        ALocalTypical GetTypical(string sNumber);

        /// <summary>
        /// Checks by name, while GetTypical looks up by number.
        /// </summary>
        bool HasTypical(string sName);

        void RemoveLocalTypical(ALocalTypical objTypical);

        void ChangeGroupFromTypical(ALocalTypical objLocalTypical, ALocalTypicalGroup objNewGroup);

        void SendToContentControllerInbox(IList<ALocalTypical> lstTypicals);

        /// <summary>
        /// Both searches fill the list passed in rather than returning one, so the caller decides
        /// what that list does with each typical.
        /// </summary>
        void SearchTypicalsByMainProduct(IList<ITypical> lstTypicals, IPRODUCT objProduct);

        void SearchTypicalsByProduct(IList<ITypical> lstTypicals, IPRODUCT objProduct);

        #endregion
    }
}
