/*
 * Looks up typicals stored in the libraries of the location, both by search criteria and by
 * author, library and typical identifiers. The three Search methods share one pattern: load every
 * author, load each author's libraries, then ask the typical DAO to load matches from each library
 * into a single list. The Get methods walk author, then library, then typical, and return null as
 * soon as a level is not found. The remaining methods pass their arguments straight to a DAO.
 */
using System.Collections.Generic;
using System.Linq;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.DAO;

namespace PELRIMEX.Core.Services
{
    public class LibraryTypicalServices : ILibraryTypicalServices
    {
        /// <summary>
        /// Static and read-only, so the item-type text can be read without an instance and can't be
        /// reassigned.
        /// </summary>
        public static readonly string CONST_S_LIBRARY_ITEM_TYPE = "TYPICAL";
       
        private ILOCATION _objLocation;
        private ILibraryTypicalDAO _objLibraryTypicalDAO;
        private ILibraryDAO _objLibraryDAO;


        public LibraryTypicalServices(ILOCATION objLocation, ILibraryTypicalDAO objLibraryTypicalDAO, ILibraryDAO objLibraryDAO)
        {
            _objLocation = objLocation;
            _objLibraryTypicalDAO = objLibraryTypicalDAO;
            _objLibraryDAO = objLibraryDAO;
        }

        /*
         * Gets the typicals that belong to the specified product in the whole location
         * objProduct can be a main product
         */
       public void SearchTypicalsByMainProduct(IList<ITypical> lstTypicals, IPRODUCT objProduct)
       {
           // Wraps the caller's list in the editable-typed list that the DAO load methods accept.
           // The same wrapper is passed for every library, so matches from all authors and
           // libraries are gathered in one list, and the list is not cleared here first.
           GenericDualList<IEDITABLE_TYPICAL, ITypical> lst = new GenericDualList<IEDITABLE_TYPICAL, ITypical>(lstTypicals);

           List<IEDITABLE_AUTHOR> lstAuthors = new List<IEDITABLE_AUTHOR>();
           // Authors are reloaded from the DAO on each call, so the search always covers the
           // authors present at that moment.
           _objLibraryDAO.LoadAuthors(lstAuthors);

           List<IEDITABLE_LIBRARY> lstLibraries;
           foreach(IEDITABLE_AUTHOR objAuthor in lstAuthors)
           {
               // A new list for each author, so the inner loop only visits that author's libraries
               // and never repeats one from an earlier author.
               lstLibraries = new List<IEDITABLE_LIBRARY>();
               _objLibraryDAO.LoadLibraries(lstLibraries, objAuthor);

               foreach(IEDITABLE_LIBRARY objLibrary in lstLibraries)
               {
                   // One DAO query per library; with 3 authors of 2 libraries each, the product is
                   // searched 6 times.
                   _objLibraryTypicalDAO.LoadTypicalsByMainProduct(lst, objLibrary, objProduct);
               }
           }
       }

        /*
         * Gets the typicals that belong to the specified product in the whole location
         * objProduct can be a main product, auxiliary product or sold material
         */
       public void SearchTypicalsByProduct(IList<ITypical> lstTypicals, IPRODUCT objProduct)
       {
           GenericDualList<IEDITABLE_TYPICAL, ITypical> lst = new GenericDualList<IEDITABLE_TYPICAL, ITypical>(lstTypicals);

           List<IEDITABLE_AUTHOR> lstAuthors = new List<IEDITABLE_AUTHOR>();
           _objLibraryDAO.LoadAuthors(lstAuthors);

           List<IEDITABLE_LIBRARY> lstLibraries;
           foreach(IEDITABLE_AUTHOR objAuthor in lstAuthors)
           {
               lstLibraries = new List<IEDITABLE_LIBRARY>();
               _objLibraryDAO.LoadLibraries(lstLibraries, objAuthor);

               foreach (IEDITABLE_LIBRARY objLibrary in lstLibraries)
               {
                   // Same traversal as the main-product search; only the DAO method differs, and
                   // it accepts auxiliary products and sold materials as well.
                   _objLibraryTypicalDAO.LoadTypicalsByProduct(lst, objLibrary, objProduct);
               }
           }
       }

        /*
         * Gets the typicals that their categories contain atleast one of the specified categories
         * This method don't accept categories coming from a partial selection
         * 
         * lstCategories contains the top most categories
         */
       public void SearchTypicalsByCategories(IList<ITypical> lstTypicals, IList<string> lstCategories)
       {
           GenericDualList<IEDITABLE_TYPICAL, ITypical> lst = new GenericDualList<IEDITABLE_TYPICAL, ITypical>(lstTypicals);

           List<IEDITABLE_AUTHOR> lstAuthors = new List<IEDITABLE_AUTHOR>();
           _objLibraryDAO.LoadAuthors(lstAuthors);

           List<IEDITABLE_LIBRARY> lstLibraries;
           foreach (IEDITABLE_AUTHOR objAuthor in lstAuthors)
           {
               lstLibraries = new List<IEDITABLE_LIBRARY>();
               _objLibraryDAO.LoadLibraries(lstLibraries, objAuthor);

               foreach (IEDITABLE_LIBRARY objLibrary in lstLibraries)
               {
                   // lstCategories is passed unchanged to each library query, so it must already
                   // hold the top-most categories.
                   _objLibraryTypicalDAO.LoadTypicalsByCategories(lst, objLibrary, lstCategories);
               }
           }
       }

       public void LoadTypicalClassifications(IList<IPRODUCT_CLASSIFICATION> lstClassifications, ILIBRARY_TYPICAL objTypical)
       {
           // Wraps the caller's list so the DAO can fill it as editable classifications.
           GenericDualList<IEDITABLE_PRODUCT_CLASSIFICATION, IPRODUCT_CLASSIFICATION> lst = new GenericDualList<IEDITABLE_PRODUCT_CLASSIFICATION, IPRODUCT_CLASSIFICATION>(lstClassifications);
           // Classifications are found through the typical's library and its number, not through
           // the typical object itself.
           _objLibraryDAO.LoadClassificationsByTypical(lst, objTypical.Library, objTypical.Number);
       }

        /*
         * gets a typical searching in the specified library
         */
       public ILIBRARY_TYPICAL GetTypical(string sNumber, string sLibraryNumber, string sAuthorNumber)
       {
           // An unknown author number returns null before any library lookup is made.
           IEDITABLE_AUTHOR objAuthor = _objLibraryDAO.GetAuthor(sAuthorNumber);
           if (objAuthor == null)
           {
               return null;
           }

           // Library numbers are resolved within the author, so the same library number under
           // another author is not found here.
           IEDITABLE_LIBRARY objLibrary = _objLibraryDAO.GetLibrary(sLibraryNumber, objAuthor);
           if (objLibrary == null)
           {
               return null;
           }

           // Null if the library has no typical with that number.
           IEDITABLE_TYPICAL objTypical = _objLibraryTypicalDAO.GetTypical(objLibrary, sNumber);
           if (objTypical == null)
           {
               return null;
           }

           return objTypical;
       }

       public ILIBRARY_TYPICAL GetTypicalByName(string sAuthorNumber, string sLibraryNumber, string sName)
       {
           IEDITABLE_AUTHOR objAuthor = _objLibraryDAO.GetAuthor(sAuthorNumber);
           if (objAuthor == null)
           {
               return null;
           }

           IEDITABLE_LIBRARY objLibrary = _objLibraryDAO.GetLibrary(sLibraryNumber, objAuthor);
           if (objLibrary == null)
           {
               return null;
           }

           // The name query may return several typicals; only the first one is returned.
           List<IEDITABLE_TYPICAL> lst = new List<IEDITABLE_TYPICAL>();
           _objLibraryTypicalDAO.LoadTypicalsByName(lst, objLibrary, sName);

           if (lst == null || lst.Count == 0)
           {
               return null;
           }

           // The list is known to be non-empty here, so this yields the first match in the order
           // the DAO loaded them.
           return lst.FirstOrDefault();
       }

       /*
        * loads the typicals that have atleast of the specified categories.
        * This method don't accept categories coming from a partial selection
        * 
        * lstCategories contains the top most categories
        */
       public void LoadTypicalsByCategories(IList<IEDITABLE_TYPICAL> lstTypicals, ILIBRARY objLibrary, IList<string> lstCategories)
       {
           // The caller's list is already of the editable type, so it goes to the DAO without a
           // wrapper, and the search covers only objLibrary, not the whole location.
           _objLibraryTypicalDAO.LoadTypicalsByCategories(lstTypicals, objLibrary, lstCategories);
       }

       public void LoadAllTypicals(IList<IEDITABLE_TYPICAL> lstTypicals, ILIBRARY objLibrary)
       {
           // Loads every typical of one library into the caller's list, with no filtering here.
           _objLibraryTypicalDAO.LoadAllTypicals(lstTypicals, objLibrary);
       }


    }
}
