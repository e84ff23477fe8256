using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Utils;
using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Core.DAO
{
    /// <summary>
    /// Contract for typicals stored inside a library. It takes the same requirement interfaces as
    /// ILibraryDAO.
    /// </summary>
    public interface ILibraryTypicalDAO : IIDSLocationAwareDAO, PELRIMEX.Core.Requirements.R_RALMETEC2013_0010, PELRIMEX.Core.Requirements.R_RALMETEC2013_0011, PELRIMEX.Core.Requirements.R_RALMETEC2013_0035, PELRIMEX.Core.Requirements.R_RALMETEC2013_0038
    {
        /// <summary>
        /// Retrieves a typical from the library
        /// </summary>
        /// <param name="objLibrary">Library to contain the typical</param>
        /// <param name="sNumber">Number of the typical</param>
        /// <returns>New instance of the typical</returns>
        IEDITABLE_TYPICAL GetTypical(ILIBRARY objLibrary, string sNumber);

        /// <summary>
        /// Loads all typicals inside the library
        /// </summary>
        /// <param name="lstTypicals">List of typicals {Entity - Typical}</param>
        /// <param name="objLibrary">Library to get typicals from</param>
        void LoadAllTypicals(IList<IEDITABLE_TYPICAL> lstTypicals, ILIBRARY objLibrary);

        /// <summary>
        /// Each LoadTypicalsBy* method fills the caller's list with the library's typicals that
        /// match the given criterion.
        /// </summary>
        void LoadTypicalsByName(IList<IEDITABLE_TYPICAL> lstTypicals, ILIBRARY objLibrary, string sName);

        /// <summary>
        /// Matches typicals whose main product is objProduct; LoadTypicalsByProduct below matches
        /// typicals that contain the product anywhere.
        /// </summary>
        void LoadTypicalsByMainProduct(IList<IEDITABLE_TYPICAL> lstTypicals, ILIBRARY objLibrary, IPRODUCT objProduct);

        void LoadTypicalsByProduct(IList<IEDITABLE_TYPICAL> lstTypicals, ILIBRARY objLibrary, IPRODUCT objProduct);

        /// <summary>
        /// Matches typicals against the given list of category strings.
        /// </summary>
        void LoadTypicalsByCategories(IList<IEDITABLE_TYPICAL> lstTypicals, ILIBRARY objLibrary, IList<string> lstCategories);

        /// <summary>
        /// Discards loaded state so the next call reads from the store again.
        /// </summary>
        void Refresh();
    }
}
