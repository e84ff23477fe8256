/*
 * Searches by author: the criterion is applied to author objects rather than to text, and the
 * products and typicals of each matching author's libraries are loaded into the result set. The
 * unscoped search walks all authors of the location and then the libraries of each matching
 * author. The library-scoped search tests only that library's author. Matches scores an existing
 * result by the author of its item's library, and SmartSearchAuthorLoader resolves an author
 * number to an author object.
 */
using System;
using System.Collections.Generic;
using PELRIMEX.Core.DAO;
using PELRIMEX.Core.Entities.Search.Helpers;
using PELRIMEX.Core.Entities.Search.Types;
using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Core.Entities.Search.Fields
{
    public class AuthorField : ISearchField, R_RALMETEC2013_0007, R_RALMETEC2013_0008, R_RALMETEC2013_0009, R_RALMETEC2013_0010, R_RALMETEC2013_0011, R_RALMETEC2013_0012, R_RALMETEC2013_0013,R_RALMETEC2013_0014, R_RALMETEC2013_0015, R_RALMETEC2013_0016
    {
        private string _sName;

        private ISearchCriteriaType _objCriteriaType;

        private IDAOFactory _objFactory;

        private SmartSearchAuthorLoader _objLoader;

        internal AuthorField(IDAOFactory objFactory)
        {
            _sName = "Author";
            // The author field type is used instead of the string type, since the criterion
            // receives author objects here.
            _objCriteriaType = new AuthorFieldType();
            _objFactory = objFactory;
            _objLoader = new SmartSearchAuthorLoader(_objFactory);
        }

        public ISearchCriteriaType CriteriaType { get { return _objCriteriaType; } }

        public string Name { get { return _sName; } }
        
        /// <summary>
        /// Looks an author up by number at the given location through the loader; a lookup that
        /// throws NullReferenceException yields null.
        /// </summary>
        public object GetAuthorObject(string sNumber, ILOCATION objLocation)
        {
            return _objLoader.GetByNumber(sNumber, objLocation);
        }

        /// <summary>
        /// Fixed at 10, the lowest priority among the search fields.
        /// </summary>
        public int Priority { get { return SEARCH_FIELD_AUTHOR_PRIORITY; } }

        public void Search(ILOCATION objLocation, object objTerm, ISearchCriteria objCriteria, IFilterStrategy objGraphicFilter, ISearchResultSet objResultSet)
        {
            // Products go through an adapter that carries the graphic filter, while typicals use
            // one without it, so the filter reaches only product loading.
            ListProductAdapter objProducts = new ListProductAdapter(objResultSet, objGraphicFilter);
            ListTypicalAdapter objTypicals = new ListTypicalAdapter(objResultSet);

            List<IEDITABLE_AUTHOR> lstAuthors = new List<IEDITABLE_AUTHOR>();
            _objFactory.GetLibraryDAO(objLocation).LoadAuthors(lstAuthors);
            foreach (IEDITABLE_AUTHOR objAuthor in lstAuthors)
            {
                int n = objCriteria.Matches(objAuthor, objTerm);

                // Only authors with an index above -1 count as matching; their libraries are then
                // loaded one author at a time.
                if (n > -1)
                {
                    List<IEDITABLE_LIBRARY> lstLibraries = new List<IEDITABLE_LIBRARY>();
                    _objFactory.GetLibraryDAO(objLocation).LoadLibraries(lstLibraries, objAuthor);
                    foreach (IEDITABLE_LIBRARY objLibrary in lstLibraries)
                    {
                        // Every product and typical of the library is loaded, not only those
                        // containing the term, since the match was decided at author level.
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
            // Only the library's own author is tested; when it does not match, nothing is added.
            int n = objCriteria.Matches(objLibrary.Author, objTerm);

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
            IAUTHOR objAuthor = objLibrary.Author;

            // The criterion's index for the author is returned unchanged, with -1 meaning no
            // match.
            int n = objCriteria.Matches(objAuthor, objTerm);

            return n;
        }


        #region T3463

        /***************************************************************************************
         * T3463
         * {begin}
         ***************************************************************************************/
        /// <summary>
        /// Приоритет фильтра Author
        /// </summary>
        private const int SEARCH_FIELD_AUTHOR_PRIORITY = 10;
        
        /***************************************************************************************
        * {end}
        * T3463
        ***************************************************************************************/

        #endregion T3463
    }

    internal class SmartSearchAuthorLoader : ISmartSearchAuthorLoader
    {
        private IDAOFactory _objFactory;

        public SmartSearchAuthorLoader(IDAOFactory objFactory)
        {
            _objFactory = objFactory;
        }

        /// <summary>
        /// A NullReferenceException from the lookup is caught and turned into null, so the caller
        /// gets null instead of an exception.
        /// </summary>
        public object GetByNumber(string sAuthorNumber, ILOCATION objLocation)
        {
            ILibraryDAO objLibraryDAO = _objFactory.GetLibraryDAO(objLocation);
            try
            {
                IEDITABLE_AUTHOR objAuthor = objLibraryDAO.GetAuthor(sAuthorNumber);
                return objAuthor;
            }
            catch (NullReferenceException)
            {
                return null;
            }
        }
    }
}
