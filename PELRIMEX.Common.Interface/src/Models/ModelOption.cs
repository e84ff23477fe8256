/*
 * Interface-layer subclass of FinishedOption with no members of its own. Its three constructors
 * pass an existing option, a library with an option number, or a library with a group and display
 * number straight to the base class.
 */
using PELRIMEX.Core;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.FinishedProduct;

namespace PELRIMEX.Common.Interface.Models
{
    public class ModelOption : FinishedOption
    {
        public ModelOption(IOPTION objOption)
            : base(objOption)
        {
        }

        public ModelOption(ILIBRARY objLibrary, string sOptionNumber)
            : base(objLibrary, sOptionNumber)
        {
        }

        public ModelOption(ILIBRARY objLibrary, IOPTION_GROUP objGroup, string sOptionDisplayNumber)
            : base(objLibrary, objGroup, sOptionDisplayNumber)
        {
        }
    }
}
