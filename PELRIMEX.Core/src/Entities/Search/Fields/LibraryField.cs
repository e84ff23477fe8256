/*
 * Searches by library: the criterion is applied to library objects, and every product and typical
 * of each matching library is loaded into the result set. The unscoped search enumerates all
 * authors at the location and then each author's libraries, testing every library. The scoped
 * search tests only the given library. Matches scores an existing result by its item's library,
 * and SmartSearchLibraryLoader resolves a library number together with an author.
 */
using System;
using System.Collections.Generic;
using PELRIMEX.Core.DAO;
using PELRIMEX.Core.Entities.Search.Helpers;
using PELRIMEX.Core.Entities.Search.Types;
using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Core.Entities.Search.Fields
{
    public class LibraryField : ISearchField, R_RALMETEC2013_0007, R_RALMETEC2013_0008, R_RALMETEC2013_0009, R_RALMETEC2013_0010, R_RALMETEC2013_0011, R_RALMETEC2013_0012, R_RALMETEC2013_0013,R_RALMETEC2013_0014, R_RALMETEC2013_0015, R_RALMETEC2013_0016
    {
        private string _sName;

        private ISearchCriteriaType _objCriteriaType;

        private IDAOFactory _objFactory;

        private SmartSearchLibraryLoader _objLoader;

        internal LibraryField(IDAOFactory objFactory)
        {
            _sName = "Library";
            // The library field type fits what Search and Matches hand to the criterion: the
            // library object itself, not its name.
            _objCriteriaType = new LibraryFieldType();
            _objFactory = objFactory;
            _objLoader = new SmartSearchLibraryLoader(_objFactory);
        }

        public ISearchCriteriaType CriteriaType { get { return _objCriteriaType; } }

        public string Name { get { return _sName; } }

        /// <summary>
        /// Fixed at 20, after author (10) and before item ID (30).
        /// </summary>
        public int Priority { get { return SEARCH_FIELD_LIBRARY_PRIORITY; } }

        /// <summary>
        /// The author is passed to the lookup together with the number; a lookup that throws
        /// NullReferenceException returns null.
        /// </summary>
        public object GetLibraryObject(string sNumber, ILOCATION objLocation, IEDITABLE_AUTHOR objAuthor)
        {
            return _objLoader.GetByNumber(sNumber, objLocation, objAuthor);
        }

        public void Search(ILOCATION objLocation, object objTerm, ISearchCriteria objCriteria, IFilterStrategy objGraphicFilter, ISearchResultSet objResultSet)
        {
            // The graphic filter is given only to the product adapter, so typicals are added
            // without it.
            ListProductAdapter objProducts = new ListProductAdapter(objResultSet, objGraphicFilter);
            ListTypicalAdapter objTypicals = new ListTypicalAdapter(objResultSet);
            
            List<IEDITABLE_AUTHOR> lstAuthors = new List<IEDITABLE_AUTHOR>();
            _objFactory.GetLibraryDAO(objLocation).LoadAuthors(lstAuthors);
            // Every author is visited because libraries are loaded per author; the criterion is
            // then tested on each library, not on the author.
            foreach (IEDITABLE_AUTHOR objAuthor in lstAuthors)
            {
                List<IEDITABLE_LIBRARY> lstLibraries = new List<IEDITABLE_LIBRARY>();
                _objFactory.GetLibraryDAO(objLocation).LoadLibraries(lstLibraries, objAuthor);
                foreach(IEDITABLE_LIBRARY objLibrary in lstLibraries)
                {
                    int n = objCriteria.Matches(objLibrary, objTerm);
                    if (n > -1)
                    {
                        // A match loads the whole library's products and typicals, since the term
                        // was matched against the library rather than its items.
                        _objFactory.GetLibraryDAO(objLocation).LoadAllProducts(objProducts, objLibrary);
                        _objFactory.GetLibraryTypicalDAO(objLocation).LoadAllTypicals(objTypicals, objLibrary);
                    }
                }
            }
        }

        public void Search(ILOCATION objLocation, ILIBRARY objLibrary, object objTerm, ISearchCriteria objCriteria, IFilterStrategy objGraphicFilter, ISearchResultSet objResultSet)
        {

            ListProductAdapter objProducts = new ListProductAdapter(objResultSet, objGraphicFilter);
            ListTypicalAdapter objTypicals = new ListTypicalAdapter(objResultSet);
            // Only the given library is tested; a library that does not match adds nothing.
            int n = objCriteria.Matches(objLibrary, objTerm);

            if (n > -1)
            {
                _objFactory.GetLibraryDAO(objLocation).LoadAllProducts(objProducts, objLibrary);
                _objFactory.GetLibraryTypicalDAO(objLocation).LoadAllTypicals(objTypicals, objLibrary);
            }
        }

        public int Matches(ILOCATION objLocation, object objTerm, ISearchCriteria objCriteria, ISearchResult objResult)
        {
            ILIBRARY_ITEM objLibraryItem = objResult.Item;
            ILIBRARY objLibrary = objLibraryItem.Library;
            // The criterion's index is returned unchanged, with -1 meaning the item's library does
            // not match.
            int n = objCriteria.Matches(objLibrary, objTerm);

            return n;
        }

        #region T3463

        /***************************************************************************************
         * T3463
         * {begin}
         ***************************************************************************************/

        /// <summary>
        /// Приоритет библиотеки в SmartSearch по T3463
        /// </summary>
        private const int SEARCH_FIELD_LIBRARY_PRIORITY = 20;
        
        /***************************************************************************************
         * {end}
         * T3463
         ***************************************************************************************/

        #endregion T3463
    }

    internal class SmartSearchLibraryLoader : ISmartSearchLibraryLoader
    {
        private IDAOFactory _objFactory;

        public SmartSearchLibraryLoader(IDAOFactory objFactory)
        {
            _objFactory = objFactory;
        }

        public object GetByNumber(string sLibraryNumber, ILOCATION objLocation, IEDITABLE_AUTHOR objAuthor)
        {
             // The DAO is fetched before the try, so the catch, which turns a
             // NullReferenceException into null, covers only the lookup itself.
             ILibraryDAO objLibraryDAO = _objFactory.GetLibraryDAO(objLocation);
             try
             {
                 IEDITABLE_LIBRARY objLibrary = objLibraryDAO.GetLibrary(sLibraryNumber, objAuthor);
                 return objLibrary;
             }
             catch (NullReferenceException)
             {
                 return null;
             }
        }
    }
}
