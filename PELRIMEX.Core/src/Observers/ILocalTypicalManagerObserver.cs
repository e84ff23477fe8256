using System.Collections.Generic;

using PELRIMEX.Core.Entities;

namespace PELRIMEX.Core.Observers
{
    /// <summary>
    /// Hears what the local typical services did: list changes, typicals sent to the inbox, and every
    /// request they refused.
    /// </summary>
    public interface ILocalTypicalManagerObserver
    {
        #region Changes

        void GroupListChanged();

        void TypicalListChanged(ALocalTypicalGroup objGroup);

        /// <summary>
        /// The whole batch that was sent arrives as one list.
        /// </summary>
        void TypicalSentToInbox(IList<ALocalTypical> lstTypicals);

        #endregion

        #region Errors

        /// <summary>
        /// The New variants report input for an item not yet created, so they carry only the
        /// rejected value. The others also name the existing group or typical.
        /// </summary>
        void ErrorInvalidNewGroupName(string sName);

        void ErrorInvalidGroupName(ALocalTypicalGroup objGroup, string sName);

        void ErrorGroupNameAlreadyExists(string sName);

        void ErrorGroupNotEmpty(ALocalTypicalGroup objGroup);

        void ErrorInvalidNewTypicalName(string sName);

        void ErrorInvalidNewTypicalThumbnail(IThumbnail objThumbnail);

        void ErrorInvalidNewTypicalDesc(string sDescription);

        void ErrorInvalidTypicalName(ALocalTypical objTypical, string sName);

        void ErrorInvalidTypicalThumbnail(ALocalTypical objTypical, IThumbnail objThumbnail);

        void ErrorInvalidTypicalDescription(ALocalTypical objTypical, string sDescription);

        void ErrorInvalidTypicalProject(ALocalTypical objTypical, IProject objProject);

        void ErrorTypicalNameAlreadyExists(string sName);

        #endregion
    }
}
