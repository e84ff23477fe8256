using PELRIMEX.Core.Entities;
using PELRIMEX.Core.FinishedProduct;

namespace PELRIMEX.Core.Factories
{
    /// <summary>
    /// Creates the entities of the finished-product configurator; DefaultFinishedProductFactory is the
    /// plain one.
    /// </summary>
    public interface IFinishedProductFactory
    {
        FinishedOptionGroupPosition CreatePosition(FinishedOptionGroup objGroup);

        FinishedOptionGroup CreateGroup(IOPTION_GROUP objGroup);

        /// <summary>
        /// There are two lookups by library: one by option number alone, the other by display
        /// number within an option group.
        /// </summary>
        FinishedOption CreateOption(ILIBRARY objLibrary, string sOptionNumber);

        FinishedOption CreateOption(ILIBRARY objLibrary, IOPTION_GROUP objGroup, string sOptionDisplayNumber);

        FinishedOption CreateOption(IOPTION objOption);

        /// <summary>
        /// Builds a selected option, using an existing option as its model.
        /// </summary>
        FinishedSelectedOption CreateSelectedOption(FinishedOption objOptionModel);

        FinishedItem CreateItem(string sHandle, IPRODUCT objProduct, string sFinishValue);
    }
}
