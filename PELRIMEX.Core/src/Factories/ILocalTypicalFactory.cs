using PELRIMEX.Core.Entities;

namespace PELRIMEX.Core.Factories
{
    /// <summary>
    /// Creates the user's local typical groups, typicals and inbox packages.
    /// </summary>
    public interface ILocalTypicalFactory
    {
        ALocalTypicalGroup CreateGroupInstance(string sNumber, string sName);

        ALocalTypical CreateTypicalInstance(ALocalTypicalGroup objGroup, string sNumber, string sName, string sDescription, IProject objProject, IThumbnail objThumbnail);

        ATypicalInboxPackage CreateInboxPackage(string sNumber, string sPath, string sComputer, string sAuthor);
    }
}
