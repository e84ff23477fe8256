using System;
using System.Collections.Generic;

namespace PELRIMEX.Core.Entities
{
    /// <summary>
    /// A parameter family that holds, for each product part number, the values of its named
    /// parameters.
    /// </summary>
    public interface IPRODUCT_FAMILY : IIDSEntity
    {
        ILIBRARY Library { get; }

        String Computer { get; }

        /// <summary>
        /// Held as a string, not as a Guid.
        /// </summary>
        String GUID { get; }

        String Name { get; }

        String Version { get; }

        /// <summary>
        /// Returns whether or not this family has the specified parameter.
        /// </summary>
        /// <param name="sName">The name of the parameter.</param>
        /// <returns>Returns true if the parameter is specified, false otherwise.</returns>
        Boolean ContainsParameter(String sName);

        /// <summary>
        /// Returns whether or not this family has the specified product.
        /// </summary>
        /// <param name="sPartNumber">The part number of the product.</param>
        /// <returns>Returns true if the product is specified, false otherwise.</returns>
        Boolean ContainsProduct(String sPartNumber);

        /// <summary>
        /// Returns the parameter with the specified name.
        /// </summary>
        /// <param name="sName">The name of the parameter</param>
        /// <returns>The found parameter or <code>null</code> if there is no parameter with the specified name.</returns>
        IPRODUCT_PARAMETER GetParameter(String sName);

        /// <summary>
        /// Returns an enumerable of all parameters.
        /// </summary>
        /// <returns>The enumerable.</returns>
        IEnumerable<IPRODUCT_PARAMETER> GetParameters();

        /// <summary>
        /// Returns an enumerable containing all the names and values
        ///   of the parameters for the product with the specified
        ///   part number.
        /// </summary>
        /// <param name="sPartNumber">The part number.</param>
        /// <returns>The enumerable.</returns>
        IEnumerable<KeyValuePair<String,String>> GetProductParameters(String sPartNumber);
        
        /// <summary>
        /// Returns an enumerable of all products.
        /// </summary>
        /// <returns>The enumerable.</returns>
        IEnumerable<String> GetProducts();
    }
}
