using System.Collections.Generic;
using System.Linq;

using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Services;
using PELRIMEX.Core.DAO;
using PELRIMEX.Controller.Core.DAO;
using PELRIMEX.Controller.Core.Entities;

namespace PELRIMEX.Controller.Core.Services
{
     /// <summary>
    /// defines services relative to Typicals in the Author
    /// </summary>
    public interface IControllerLibraryTypicalServices
    {
        /// <summary>
        /// Create a new typical in a library. The given typical should not exist. (R0010)
        /// </summary>
        /// <param name="objTypical">the typical to create/save</param>
        /// <returns>true if creation was succesful</returns>
        bool Post(IEDITABLE_TYPICAL objTypical);

        /// <summary>
        /// Delete a typical from a library. (R0010)
        /// </summary>
        /// <param name="objTypical">the typical to delete</param>
        /// <param name="objParentClassification">the parent classification, null if deleting from a symbol library</param>
        /// <returns>true if the typical has been deleted.</returns>
        bool Delete(IEDITABLE_TYPICAL objTypical, IEDITABLE_PRODUCT_CLASSIFICATION objParentClassification);

        /// <summary>
        /// Get the list of classifications of a specified typical. (R0010)
        /// </summary>
        /// <param name="lstClassifications">A list containing all the classifications of the typical</param>
        /// <param name="objTypical">the typical to read classifications of</param>
        void LoadTypicalClassifications(System.Collections.Generic.IList<IEDITABLE_PRODUCT_CLASSIFICATION> lstClassifications, IEDITABLE_TYPICAL objTypical);

        /// <summary>
        /// Gets the entire list of typicals in a given library
        /// </summary>
        /// <param name="lstTypicals">the list of typical for the given library</param>
        /// <param name="objLibrary">The library to retrieve the typicals from</param>
        void LoadAllTypicals(System.Collections.Generic.IList<IEDITABLE_TYPICAL> lstTypicals, ILIBRARY objLibrary);
     }
}
