/*
 * Saves price zones, option prices and product prices through a controller pricing DAO, and loads
 * them through a read-side pricing DAO. After each save, the owning library gets a fresh UTC
 * prices date. The library is then posted through the library DAO, and the pricing DAO is told to
 * update its price info from it. Commit and abort are passed only to the controller pricing DAO.
 */
using System;
using System.Collections.Generic;
using PELRIMEX.Core;
using PELRIMEX.Core.DAO;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Services;
using PELRIMEX.Core.Utils;
using PELRIMEX.Controller.Core.DAO;
using System.IO.Packaging;

namespace PELRIMEX.Controller.Core.Services
{
    public sealed class ControllerPricingServices
    {
        ILOCATION _objLocation;
        IControllerLibraryDAO _objLibraryDAO;
        IPricingDAO _objDAO;

        IControllerPricingDAO _objControllerDAO;

        HashSet<String> _lstAlreadyCheckedImageFiles;

        internal ControllerPricingServices(ILOCATION objLocation, IPricingDAO objDAO, IControllerPricingDAO objControllerDAO, IControllerLibraryDAO objLibraryDAO)
        {
            _objLocation = objLocation;
            _objDAO = objDAO;
            _objControllerDAO = objControllerDAO;
            _objLibraryDAO = objLibraryDAO;
            _lstAlreadyCheckedImageFiles = new HashSet<string>();
        }

        /// <summary>
        /// Updates the library's price info (mainly the current prices date)
        /// </summary>
        /// <param name="objLibrary">Library. Can be ILIBRARY or IEDITABLE_LIBRARY.</param>
        private void UpdatePricesInfo(ILIBRARY objLibrary)
        {
            // load the library if it is not read/write
            IEDITABLE_LIBRARY objEditableLibrary = null;
            // An editable library is changed in place; any other library is fetched again by its
            // number and its author's number so that it can be modified and posted.
            if (objLibrary is IEDITABLE_LIBRARY)
            {
                objEditableLibrary = objLibrary as IEDITABLE_LIBRARY;
            }
            else
            {
                objEditableLibrary = (_objLibraryDAO as ILibraryDAO).GetLibrary(objLibrary.Number, (_objLibraryDAO as ILibraryDAO).GetAuthor(objLibrary.Author.Number));
            }

            // DateTime.Now.ToUniversalTime() stores the moment of the save in UTC, whatever the
            // machine's local time zone.
            objEditableLibrary.PricesMetadataDateUTC = DateTime.Now.ToUniversalTime();
            // The library is posted before the pricing DAO reads it, so the price info is
            // refreshed from a library that already has the new date.
            this._objLibraryDAO.PostLibrary(objEditableLibrary);

            this._objDAO.UpdatePricesInfo(objEditableLibrary);
        }

        public void Post(IEDITABLE_PRICE_ZONE objPriceZone)
        {
            this._objControllerDAO.PostPriceZone(objPriceZone);
            // The price zone is saved first; the library date is stamped only if that save returns
            // without throwing.
            this.UpdatePricesInfo(objPriceZone.Library);
        }

        public void Post(IEDITABLE_OPTION_PRICE objPrice)
        {
            this._objControllerDAO.PostOptionPrice(objPrice);
            // Like a price zone, each option price saved here also re-stamps and re-posts its
            // library.
            this.UpdatePricesInfo(objPrice.Library);
        }

        public void Post(IEDITABLE_PRODUCT_PRICE objPrice)
        {
            this._objControllerDAO.PostProductPrice(objPrice);
            this.UpdatePricesInfo(objPrice.Library);
        }

        public void LoadPriceZones(IList<IEDITABLE_PRICE_ZONE> lstPriceZones, ILIBRARY objLibrary)
        {
            this._objDAO.LoadPriceZones(lstPriceZones, objLibrary);
        }

        public void LoadOptionPrices(IList<IEDITABLE_OPTION_PRICE> lstPrices, ILIBRARY objLibrary, IOPTION_GROUP objGroup, IOPTION objOption)
        {
            this._objDAO.LoadOptionPrices(lstPrices, objLibrary, objGroup, objOption);
        }

        public void LoadProductPrices(IList<IEDITABLE_PRODUCT_PRICE> lstPrices, ILIBRARY objLibrary, IPRODUCT objProduct)
        {
            this._objDAO.LoadProductPrices(lstPrices, objLibrary, objProduct);
        }

        public void CommitChanges()
        {
            // Only the controller pricing DAO is committed; the library post made in
            // UpdatePricesInfo goes through the library DAO.
            this._objControllerDAO.Commit();    
        }

        public void AbortChanges()
        {
            this._objControllerDAO.Abort();
        }
    }
}
