/*
 * Subclass of FinishedOptionGroupPosition that only forwards the given option group to the base
 * constructor.
 */
using PELRIMEX.Core;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.FinishedProduct;

namespace PELRIMEX.Common.Interface.Models
{
    public class ModelOptionGroupPosition : FinishedOptionGroupPosition
    {
        public ModelOptionGroupPosition(FinishedOptionGroup objGroup)
            :base(objGroup)
        {}
    }
}
