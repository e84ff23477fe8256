using System.Collections.Generic;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Requirements;
using PELRIMEX.Core.Utils;
namespace PELRIMEX.Core.DAO
{
    /// <summary>
    /// Contract for price zones and product and option prices within one library. A price is
    /// identified by its item together with its price zone.
    /// </summary>
    public interface IPricingDAO : IIDSLocationAwareDAO
    {
        /// <summary>
        /// Fetches the price zone with the given number.
        /// </summary>
        IEDITABLE_PRICE_ZONE GetPriceZone(ILIBRARY objLibrary, string sNumber);

        /// <summary>
        /// Loads all the price zones from the library.
        /// </summary>
        void LoadPriceZones(IList<IEDITABLE_PRICE_ZONE> lstPriceZones, ILIBRARY objLibrary);

        /// <summary>
        /// Loads all of an option's prices.
        /// </summary>
        void LoadOptionPrices(ICollection<IEDITABLE_OPTION_PRICE> lstProductPrices, ILIBRARY objLibrary, IOPTION_GROUP objGroup, IOPTION objOption);

        /// <summary>
        /// Loads all of a product's prices.
        /// </summary>
        void LoadProductPrices(ICollection<IEDITABLE_PRODUCT_PRICE> lstProductPrices, ILIBRARY objLibrary, IPRODUCT objProduct);

        /// <summary>
        /// Loads all option prices from the library.
        /// </summary>
        void LoadOptionPriceList(IList<IEDITABLE_OPTION_PRICE> lstPrices, ILIBRARY objLibrary);

        /// <summary>
        /// Loads all product prices from the library.
        /// </summary>
        void LoadProductPriceList(IList<IEDITABLE_PRODUCT_PRICE> lstPrices, ILIBRARY objLibrary);

        /// <summary>
        /// Fetches the price of the given product for the given price zone.
        /// </summary>
        IEDITABLE_PRODUCT_PRICE GetProductPrice(ILIBRARY objLibrary, IPRODUCT objProduct, IPRICE_ZONE objPriceZone);

        /// <summary>
        /// Fetches the price of the given option for the given price zone.
        /// </summary>
        IEDITABLE_OPTION_PRICE GetOptionPrice(ILIBRARY objLibrary, IOPTION_GROUP objGroup, IOPTION objOption, IPRICE_ZONE objPriceZone);

        /// <summary>
        /// Returns the library's pricing information.
        /// </summary>
        ILIBRARY_PRICES_INFO GetPricesInfo(ILIBRARY objLibrary);

        /// <summary>
        /// Updates the library's pricing information.
        /// </summary>
        ILIBRARY_PRICES_INFO UpdatePricesInfo(ILIBRARY objLibrary);

        /// <summary>
        /// Returns the number of prices in the library.
        /// </summary>
        int GetTotalPricesCount(ILIBRARY objLibrary);
    }
}
