/*
 * Works out prices for library products and their options, and finds libraries whose pricing
 * metadata needs updating. Price lookups go through the pricing DAO; a missing price counts as 0
 * and a missing option price leaves the running total unchanged. A configured product is priced by
 * starting from the product's base price and then adding each selected option along its chain of
 * sub-options, as either a fixed amount or a percentage of the total so far. The update check and
 * the metadata download both refuse read-only locations by throwing UnauthorizedAccessException.
 */
using System;
using System.Collections.Generic;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.DAO;
using PELRIMEX.Core.Utils;
using PELRIMEX.Core.Utils.IOLongPaths;
using System.Linq;

namespace PELRIMEX.Core.Services
{
    public class PricingServices
    {
        private ILOCATION _objLocation;
        private ILibraryDAO _objLibraryDAO;
        private IPricingDAO _objDAO;

        internal PricingServices(ILOCATION objLocation, ILibraryDAO objLibraryDAO, IPricingDAO objDAO)
        {
            _objLocation = objLocation;
            _objLibraryDAO = objLibraryDAO;
            _objDAO = objDAO;
        }

        /*
         * Returns a list of the Libraries in the Location whose prices need to be updated
         */
        public ICollection<ILIBRARY> GetAvailablePricesMetadataUpdates()
        {
            // Read-only locations are rejected before any library is examined.
            if (_objLocation.Access == LocationAccess.Read)
            {
                throw new UnauthorizedAccessException("Can't download to a read only Location");
            }
            
            List<IEDITABLE_AUTHOR> lstMyAuthors = new List<IEDITABLE_AUTHOR>();
            _objLibraryDAO.LoadAuthors(lstMyAuthors);
            
            ICollection<ILIBRARY> lstInstalled = new List<ILIBRARY>();

            List<IEDITABLE_LIBRARY> lstMyLibraries;
            ILIBRARY_PRICES_INFO objPricesInfo;
            foreach (IEDITABLE_AUTHOR objAuthor in lstMyAuthors)
            {
                lstMyLibraries = new List<IEDITABLE_LIBRARY>();
                _objLibraryDAO.LoadLibraries(lstMyLibraries, objAuthor);
                
                // Libraries with pricing switched off are never returned.
                foreach (IEDITABLE_LIBRARY objInstalledLibrary in lstMyLibraries.Where(objInstalledLibrary => objInstalledLibrary.IsPricingON))
                {
                    objPricesInfo = _objDAO.GetPricesInfo(objInstalledLibrary);
                    if(objPricesInfo != null)
                    {
                        // A library is returned when the stored metadata date is not newer than or
                        // the same as the library's own prices metadata date, as judged by
                        // IsNewerOrSameDateTime.
                        if(!DateTimeUtils.IsNewerOrSameDateTime(objPricesInfo.MetadataDateUTC, objInstalledLibrary.PricesMetadataDateUTC))
                        {
                            lstInstalled.Add(objInstalledLibrary);
                        }                        
                    }
                    else
                    {
                        // No stored prices info means the prices were never fetched, so the
                        // library is returned.
                        lstInstalled.Add(objInstalledLibrary);
                    }
                }
            }

            return lstInstalled;
        } 

        public void LoadPriceZones(IList<IEDITABLE_PRICE_ZONE> lstPriceZones, ILIBRARY objLibrary)
        {
            _objDAO.LoadPriceZones(lstPriceZones, objLibrary);
        }

        public void LoadOptionPrices(IList<IEDITABLE_OPTION_PRICE> lstPrices, ILIBRARY objLibrary, IOPTION_GROUP objGroup, IOPTION objOption)
        {
            _objDAO.LoadOptionPrices(lstPrices, objLibrary, objGroup, objOption);
        }

        public void LoadProductPrices(IList<IEDITABLE_PRODUCT_PRICE> lstPrices, ILIBRARY objLibrary, IPRODUCT objProduct)
        {
            _objDAO.LoadProductPrices(lstPrices, objLibrary, objProduct);
        }

        public void LoadAllOptionPrices(IList<IEDITABLE_OPTION_PRICE> lstPrices, ILIBRARY objLibrary)
        {
            _objDAO.LoadOptionPriceList(lstPrices, objLibrary);
        }

        public void LoadAllProductPrices(IList<IEDITABLE_PRODUCT_PRICE> lstPrices, ILIBRARY objLibrary)
        {
            _objDAO.LoadProductPriceList(lstPrices, objLibrary);
        }

        public double GetProductPrice(IPRODUCT objProduct, IPRICE_ZONE objZone)
        {
            // The price is looked up in the product's own library for the given zone.
            IPRODUCT_PRICE objPrice = _objDAO.GetProductPrice(objProduct.Library, objProduct, objZone);
            if (objPrice != null)
            {
                return objPrice.Price;
            } 
            // A missing price gives 0, the same result as a stored price of 0.
            return 0;
        }

        public double GetProductPrice(IPRODUCT objProduct, IPRICE_ZONE objZone, IList<ISelectedOption> lstSelectedOptions)
        {
            double dProductPrice = GetProductPrice(objProduct, objZone);
            // Entry i of lstSelectedOptions belongs to the rule's group i, so the list must not
            // have more entries than objProduct.Rule.Groups; a null entry adds nothing.
            for (int i = 0; i < lstSelectedOptions.Count; ++i)
            {
                ISelectedOption objSelectedOption = lstSelectedOptions[i];
                IOPTION_GROUP objGroup = objProduct.Rule.Groups[i];
                // Follows one selection down its sub-options; each level is priced against the
                // sub-group of the option chosen one level above.
                while (objSelectedOption != null)
                {
                    // Each option is applied to the running total. Example: base 100, a fixed +10
                    // option gives 110, then a 10% sub-option gives 110 + 11 = 121.
                    dProductPrice = CalculateProductAndOptionPrice(dProductPrice, objProduct.Library, objGroup, objSelectedOption.Option, objZone);

                    objGroup = objSelectedOption.GetSubGroup();
                    objSelectedOption = objSelectedOption.SelectedSubOption;
                }
            }

            return dProductPrice;
        }

        private double CalculateProductAndOptionPrice(double dProductPrice, ILIBRARY objLibrary, IOPTION_GROUP objGroup, IOPTION objOption, IPRICE_ZONE objZone)
        {
            double dPrice = dProductPrice;

            IOPTION_PRICE objOptionPriceInfo = GetOptionPriceInfo(objLibrary, objGroup, objOption, objZone);
            if (objOptionPriceInfo == null)
            {
                // An option with no price entry leaves the total unchanged.
                return dPrice;
            }

            if (!objOptionPriceInfo.IsPercentage)
            {
                dPrice = dPrice + objOptionPriceInfo.Price;
            }
            else
            {
                // The percentage applies to the total passed in, which already holds earlier
                // options, so percentages compound.
                dPrice = dPrice + (dProductPrice * objOptionPriceInfo.Price) / 100;
            }

            return dPrice;
        }

        public double GetOptionPrice(ILIBRARY objLibrary, IOPTION_GROUP objGroup, IOPTION objOption, IPRICE_ZONE objZone)
        {
            IOPTION_PRICE objPrice = GetOptionPriceInfo(objLibrary, objGroup, objOption, objZone);
            if (objPrice != null)
            {
                // Returns the stored amount as is, whether it is a fixed amount or a percentage.
                return objPrice.Price;
            } 
            // Returns 0 when no price exists for this option and zone.
            return 0;
        }

        public bool GetIsPercentageOptionPrice(ILIBRARY objLibrary, IOPTION_GROUP objGroup, IOPTION objOption, IPRICE_ZONE objZone)
        {
            IOPTION_PRICE objPrice = GetOptionPriceInfo(objLibrary, objGroup, objOption, objZone);
            if (objPrice != null)
            {
                return objPrice.IsPercentage;
            }
            // False when no price exists, so a missing entry looks like a fixed price of 0.
            return false;
        }

        public IOPTION_PRICE GetOptionPriceInfo(ILIBRARY objLibrary, IOPTION_GROUP objGroup, IOPTION objOption, IPRICE_ZONE objZone)
        {
            return _objDAO.GetOptionPrice(objLibrary, objGroup, objOption, objZone);
        }

        /*
         * Downloads the pricing metadata of the library into its extended "prices" path
         */
        public bool DownloadPricingMetadata(string sAuthorNumber, string sLibraryNumber, ILibraryPriceMetadataDownloader objDownloader)
        {

            // Downloads are refused for read-only locations, before any path is built.
            if (_objLocation.Access == LocationAccess.Read)
            {
                throw new UnauthorizedAccessException("Can't download to a read only Location");
            }

            // Metadata goes into the library's extended path under the "prices" name, built from
            // the location, author number and library number.
            string sDownloadPath = ServiceManager.GetCurrentLocationLibraryExtendedPath(_objLocation, sAuthorNumber, sLibraryNumber, "prices");
            // The downloader does the transfer; its success flag is what this method returns.
            bool bOk = objDownloader.DownloadExtendedMetadata(_objLocation, sAuthorNumber, sLibraryNumber, sDownloadPath);
            if(!bOk)
            {
                return false;
            }
            return true;
        }
    }
}
