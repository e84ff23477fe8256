using PELRIMEX.Core.Entities;

namespace PELRIMEX.Core.Observers
{
    /// <summary>
    /// Hears the changes of a local typical: it may refuse a new name, learns of each change made,
    /// and of each value refused.
    /// </summary>
    public interface ILocalTypicalObserver
    {
        bool CanChangeName(ALocalTypical objTypical, string sNewName);

        void NameChanged(ALocalTypical objTypical, string sOldName);

        void ThumbnailChanged(ALocalTypical objTypical, IThumbnail objOldThumbnail);

        void DescriptionChanged(ALocalTypical objTypical, string sOldDescription);

        void ProjectChanged(ALocalTypical objTypical, IProject objOldProject);

        void ErrorTypicalNameAlreadyExists(ALocalTypical objTypical, string sName);

        void ErrorInvalidTypicalNewName(ALocalTypical objTypical, string sName);

        void ErrorInvalidTypicalNewDescription(ALocalTypical objTypical, string sDescription);

        void ErrorInvalidTypicalNewThumbnail(ALocalTypical objTypical, IThumbnail objThumbnail);

        void ErrorInvalidTypicalNewProject(ALocalTypical objTypical, IProject objProject);
    }
}
