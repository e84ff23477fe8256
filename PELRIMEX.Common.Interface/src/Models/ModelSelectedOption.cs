/*
 * Subclass of FinishedSelectedOption that only passes the chosen option model to the base
 * constructor.
 */
using PELRIMEX.Core;
using PELRIMEX.Core.FinishedProduct;

namespace PELRIMEX.Common.Interface.Models
{
    public class ModelSelectedOption : FinishedSelectedOption
    {
        public ModelSelectedOption(FinishedOption objOptionModel)
            : base(objOptionModel)
        {
        }
    }
}
