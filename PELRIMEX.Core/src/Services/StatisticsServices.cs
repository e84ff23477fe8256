/*
 * Gives each location a statistics service that forwards usage logging and paged item lists to a
 * statistics DAO. The two recent-item validation loaders build a callback that the DAO invokes
 * with an author number, a library number and an item number. The callback resolves the author and
 * then the library through the library DAO. It then resolves a typical through the typical DAO or
 * a product through ProductServices, passes each item it finds to the caller's action, and skips
 * any step that returns null without raising an error.
 */
using System;
using System.Collections.Generic;
using PELRIMEX.Core.DAO;
using PELRIMEX.Core.Entities;

namespace PELRIMEX.Core.Services
{
    public class StatisticsServices
    {
        private ILOCATION _objLocation;
        private IStatisticsDAO _objStatisticsDAO;
        private ILibraryDAO _objLibraryDAO;
        private ILibraryTypicalDAO _objLibraryTypicalDAO;
        private ProductServices _objProductServices;

        internal StatisticsServices(
            ILOCATION objLocation, IStatisticsDAO objStatisticsDAO, ILibraryDAO objLibraryDAO,
            ILibraryTypicalDAO objLibraryTypicalDAO, ProductServices objProductServices)
        {
            _objLocation = objLocation;
            _objStatisticsDAO = objStatisticsDAO;
            _objLibraryDAO = objLibraryDAO;
            _objLibraryTypicalDAO = objLibraryTypicalDAO;
            _objProductServices = objProductServices;
        }

        /// <summary>
        /// iOffset and iPage are passed through unchanged; the DAO fills lstItems.
        /// </summary>
        public void LoadSuggestedItems(IList<ILIBRARY_ITEM> lstItems, int iOffset, int iPage)
        {
            _objStatisticsDAO.LoadSuggestedItems(lstItems, iOffset, iPage);
        }

        public void LoadTopItems(IList<ILIBRARY_ITEM> lstItems, int iOffset, int iPage)
        {
            _objStatisticsDAO.LoadTopItems(lstItems, iOffset, iPage);
        }

        public void LoadRecentItems(IList<ILIBRARY_ITEM> lstItems, int iOffset, int iPage)
        {
            _objStatisticsDAO.LoadRecentItems(lstItems, iOffset, iPage);
        }

        public void LoadRecentItemsValidationTypical(IList<ILIBRARY_ITEM> lstItems, Action<IEDITABLE_TYPICAL> insertionTyp, int iOffset, int iPage)
        {
            // The DAO calls this once for each entry it validates, passing the author number,
            // library number and typical number as strings.
            Action<string, string, string> insertionMethod = delegate(string authorNumber,
                string libraryNumber, string number)
            {
                // An unknown author ends this entry quietly, so the library and typical lookups
                // are never made for it.
                IEDITABLE_AUTHOR objAuthor = _objLibraryDAO.GetAuthor(authorNumber);
                if (objAuthor == null)
                {
                    return;
                }

                // The library is looked up together with the author resolved above, and a null
                // result also ends this entry.
                IEDITABLE_LIBRARY objLibrary = _objLibraryDAO.GetLibrary(libraryNumber, objAuthor);
                if (objLibrary == null)
                {
                    return;
                }

                IEDITABLE_TYPICAL objTypical = null;
                objTypical = _objLibraryTypicalDAO.GetTypical(objLibrary, number);
                
                // Only typicals that resolve reach insertionTyp; missing ones are dropped without
                // notice.
                if (objTypical != null)
                {
                    insertionTyp(objTypical);
                }
            };

            // Both lstItems and the callback go to the DAO, which decides which entries to
            // resolve.
            _objStatisticsDAO.LoadRecentItemsValidation(lstItems, insertionMethod, iOffset, iPage);
        }

        public void LoadRecentItemsValidationProduct(IList<ILIBRARY_ITEM> lstItems, Action<IPRODUCT> insertionProd, int iOffset, int iPage)
        {
            Action<string, string, string> insertionMethod = delegate(string authorNumber,
                string libraryNumber, string number)
            {
                IEDITABLE_AUTHOR objAuthor = _objLibraryDAO.GetAuthor(authorNumber);
                if (objAuthor == null)
                {
                    return;
                }

                IEDITABLE_LIBRARY objLibrary = _objLibraryDAO.GetLibrary(libraryNumber, objAuthor);
                if (objLibrary == null)
                {
                    return;
                }

                IPRODUCT objProduct = null;
                // The product is resolved through ProductServices with the library found above,
                // not through a DAO as in the typical path.
                objProduct = _objProductServices.GetProduct(number, objLibrary);

                if (objProduct != null)
                {
                    // Only products that resolve reach insertionProd; a null result is skipped.
                    insertionProd(objProduct);
                }
            };

            // Uses the same DAO call as the typical loader; only the callback differs.
            _objStatisticsDAO.LoadRecentItemsValidation(lstItems, insertionMethod, iOffset, iPage);
        }

        public void LoadRelatedItems(IList<ILIBRARY_ITEM> lstItems, ILIBRARY_ITEM objItem, int iOffset, int iPage)
        {
            // Loads items related to objItem, paged by the same offset and page arguments.
            _objStatisticsDAO.LoadRelatedItems(lstItems, objItem, iOffset, iPage);
        }

        public void LogUse(IList<ILIBRARY_ITEM> lstPreviouslyUsed, ILIBRARY_ITEM objItem)
        {
            // Sends the list of earlier-used items to the DAO together with the item now being
            // used.
            _objStatisticsDAO.LogUse(lstPreviouslyUsed, objItem);
        }

        public void LogView(ILIBRARY_ITEM objItem)
        {
            // Records a single view of objItem.
            _objStatisticsDAO.LogView(objItem);
        }

        public void LogSearch(string sSearch)
        {
            // Records the search text as given, with no trimming or validation here.
            _objStatisticsDAO.LogSearch(sSearch);
        }
    }
}
