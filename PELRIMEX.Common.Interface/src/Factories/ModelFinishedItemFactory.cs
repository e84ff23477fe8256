/*
 * Implements the core finished-product factory by returning interface-layer model subclasses for
 * option group positions, option groups, options, selected options and finished items. Each
 * overload hands its arguments unchanged to the matching model constructor, so core code that
 * assembles a finished product through the factory receives these model types. There is no
 * caching, and every call returns a new object.
 */
using PELRIMEX.Common.Interface.Models;
using PELRIMEX.Core;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.FinishedProduct;
using PELRIMEX.Core.Factories;

namespace PELRIMEX.Common.Interface.Factories
{
    public class ModelFinishedItemFactory : IFinishedProductFactory
    {
        public FinishedOptionGroupPosition CreatePosition(FinishedOptionGroup objGroup)
        {
            return new ModelOptionGroupPosition(objGroup);
        }

        public FinishedOptionGroup CreateGroup(ILIBRARY objLibrary, string sGroupNumber)
        {
            return new ModelOptionGroup(objLibrary, sGroupNumber);
        }

        /// <summary>
        /// Wraps an existing option group, whereas the overload above builds one from a library and
        /// a group number.
        /// </summary>
        public FinishedOptionGroup CreateGroup(IOPTION_GROUP objGroup)
        {
            return new ModelOptionGroup(objGroup);
        }

        public FinishedOption CreateOption(ILIBRARY objLibrary, string sOptionNumber)
        {
            return new ModelOption(objLibrary, sOptionNumber);
        }
        /// <summary>
        /// Builds the option from its library, its group and a display number rather than from an
        /// option number alone.
        /// </summary>
        public FinishedOption CreateOption(ILIBRARY objLibrary, IOPTION_GROUP objGroup, string sOptionDisplayNumber)
        {
            return new ModelOption(objLibrary, objGroup, sOptionDisplayNumber);
        }
        public FinishedOption CreateOption(IOPTION objOption)
        {
            return new ModelOption(objOption);
        }

        public FinishedSelectedOption CreateSelectedOption(FinishedOption objOptionModel)
        {
            return new ModelSelectedOption(objOptionModel);
        }

        public FinishedItem CreateItem(string sHandle, IPRODUCT objProduct)
        {
            return new ModelFinishedProduct(sHandle, objProduct);
        }

        /// <summary>
        /// Same as the overload above, but also passes the finish value string on to the
        /// ModelFinishedProduct constructor.
        /// </summary>
        public FinishedItem CreateItem(string sHandle, IPRODUCT objProduct, string sFinishValue)
        {
            return new ModelFinishedProduct(sHandle, objProduct, sFinishValue);
        }
    }
}
