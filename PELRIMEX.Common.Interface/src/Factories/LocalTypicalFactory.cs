/*
 * Supplies the core local typical factory with interface-layer models. Each method builds a new
 * model from its arguments and returns it as the core abstract type, whether for groups, typicals
 * within a group, or inbox packages. Nothing here validates, caches or reuses objects.
 */
using PELRIMEX.Core;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Factories;
using PELRIMEX.Requirements;

namespace PELRIMEX.Common.Interface.Factories
{
    public class LocalTypicalFactory : ILocalTypicalFactory, R0002, R0027, R0004, R0001
    {
        public ALocalTypicalGroup CreateGroupInstance(string sNumber, string sName)
        {
            return new Models.ModelLocalTypicalGroup(sNumber, sName);
        }

        public ALocalTypical CreateTypicalInstance(ALocalTypicalGroup objGroup, string sNumber, string sName, string sDescription, IProject objProject, IThumbnail objThumbnail)
        {
            // ModelLocalTypical takes the thumbnail before the project, the reverse of this
            // method's parameter order.
            return new Models.ModelLocalTypical(objGroup, sNumber, sName, sDescription, objThumbnail, objProject);
        }

        public ATypicalInboxPackage CreateInboxPackage(string sNumber, string sPath, string sComputer, string sAuthor)
        {
            // Number, path, computer and author are passed in the same order the method receives
            // them.
            return new Models.ModelTypicalPackage(sNumber,sPath,sComputer,sAuthor);
        }
    }
}
