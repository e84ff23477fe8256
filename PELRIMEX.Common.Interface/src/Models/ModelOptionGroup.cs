/*
 * Subclass of FinishedOptionGroup with no members of its own. It is built from an existing option
 * group or from a library and group number, both forwarded to the base.
 */
using PELRIMEX.Core;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.FinishedProduct;

namespace PELRIMEX.Common.Interface.Models
{
    public class ModelOptionGroup : FinishedOptionGroup
    {
        public ModelOptionGroup(IOPTION_GROUP objGroup)
            :base(objGroup)
        {}

        public ModelOptionGroup(ILIBRARY objLibrary, string sGroupNumber)
            :base(objLibrary, sGroupNumber)
        {}
    }
}
