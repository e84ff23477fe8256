using PELRIMEX.Core.Entities;

namespace PELRIMEX.Core.Observers
{
    /// <summary>
    /// Hears the renames of a local typical group: it may refuse a new name, learns of the change,
    /// and of each name refused.
    /// </summary>
    public interface ILocalTypicalGroupObserver
    {
        bool CanChangeName(ALocalTypicalGroup objGroup, string sNewName);

        void NameChanged(ALocalTypicalGroup objGroup, string sOldName);

        void ErrorGroupNameAlreadyExists(ALocalTypicalGroup objGroup, string sName);

        void ErrorInvalidGroupNewName(ALocalTypicalGroup objGroup, string sName);
    }
}
