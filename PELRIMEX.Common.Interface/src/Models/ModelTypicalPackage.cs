/*
 * Declares ModelTypicalPackage, which passes number, path, computer and author unchanged to
 * ATypicalInboxPackage.
 */
using PELRIMEX.Core.Entities;

namespace PELRIMEX.Common.Interface.Models
{
    public class ModelTypicalPackage : ATypicalInboxPackage
    {
        public ModelTypicalPackage(string sNumber, string sPath, string sComputer, string sAuthor)
            : base(sNumber, sPath, sComputer, sAuthor)
        {
        }
    }
}
