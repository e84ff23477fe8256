/*
 * Searches a term across user tags and the general search store, collecting hits from both into
 * one result set, and scores an existing result by merging the two sources' match indexes. Each
 * Search overload wraps the result set in one list adapter and hands it first to the user-tag DAO
 * and then to the search DAO, so both sources append into the same set. The library overload
 * confines both queries to that library. The term is passed on as a string, so a term of another
 * type reaches the DAOs as null.
 */
using System;
using PELRIMEX.Core.DAO;
using PELRIMEX.Core.Entities.Search.Helpers;
using PELRIMEX.Core.Entities.Search.Types;
using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Core.Entities.Search.Fields
{
    public class AllFieldsField : ISearchField, R_RALMETEC2013_0007, R_RALMETEC2013_0008, R_RALMETEC2013_0009, R_RALMETEC2013_0010, R_RALMETEC2013_0011, R_RALMETEC2013_0012, R_RALMETEC2013_0013,R_RALMETEC2013_0014, R_RALMETEC2013_0015, R_RALMETEC2013_0016
    {
        private string _sName;

        private ISearchCriteriaType _objCriteriaType;

        private IDAOFactory _objFactory;

        internal AllFieldsField(IDAOFactory objFactory)
        {
            _sName = "All Fields";
            _objCriteriaType = new StringFieldType();
            _objFactory = objFactory;
        }

        public ISearchCriteriaType CriteriaType { get { return _objCriteriaType; } }

        public string Name { get { return _sName; } }

        /// <summary>
        /// Fixed at 40, compared with author 10, library 20, item ID 30, and the tag and
        /// description fields at 50.
        /// </summary>
        public int Priority { get { return SEARCH_FIELD_ALL_FIELDS_PRIORITY; } }

        public void Search(ILOCATION objLocation, object objTerm, ISearchCriteria objCriteria, IFilterStrategy objGraphicFilter, ISearchResultSet objResultSet)
        {
            // The loader gives the user-tag query a way to resolve author, library and part or
            // typical numbers into items through the library DAOs of the same location.
            ListAdapter objAdapter = new ListAdapter(objResultSet);
            UserTagLibraryItemLoader objLoader = new UserTagLibraryItemLoader(objLocation, _objFactory);
            _objFactory.GetUserTagDAO(objLocation).SearchTerm(objTerm as string, objAdapter, objCriteria, objGraphicFilter, objLoader);
            _objFactory.GetSearchDAO(objLocation).SearchTerm(objTerm as string, objAdapter, objCriteria, objGraphicFilter);
        }

        public void Search(ILOCATION objLocation, ILIBRARY objLibrary, object objTerm, ISearchCriteria objCriteria, IFilterStrategy objGraphicFilter, ISearchResultSet objResultSet)
        {
            ListAdapter objAdapter = new ListAdapter(objResultSet);
            UserTagLibraryItemLoader objLoader = new UserTagLibraryItemLoader(objLocation, _objFactory);
            _objFactory.GetUserTagDAO(objLocation).SearchTerm(objTerm as string, objLibrary, objAdapter, objCriteria, objGraphicFilter, objLoader);
            _objFactory.GetSearchDAO(objLocation).SearchTerm(objTerm as string, objLibrary, objAdapter, objCriteria, objGraphicFilter);
        }

        public int Matches(ILOCATION objLocation, object objTerm, ISearchCriteria objCriteria, ISearchResult objResult)
        {
            ILIBRARY_ITEM objLibraryItem = objResult.Item;

            // n and m are match indexes from user tags and from item details, with -1 meaning no
            // match in that source.
            int n = _objFactory.GetUserTagDAO(objLocation).MatchTags(objTerm as string, objLibraryItem, objCriteria);
            int m = _objFactory.GetSearchDAO(objLocation).MatchDetails(objTerm as string, objLibraryItem, objCriteria);
            int min = -1;

            // When both sources match, the smaller index wins; when only one does, Math.Max picks
            // it over the other's -1. Example: n=2, m=-1 gives 2; n=2, m=0 gives 0; both -1 gives
            // -1.
            if ((n > -1) && (m > -1))
                return Math.Min(n, m);

            if ((n > -1) || (m > -1))
                return Math.Max(n, m);

            return min;
        }

        #region T3463

        /***************************************************************************************
         * T3463: Набор полей для итема
         * {begin}
         * Set of fields for item
         ***************************************************************************************/

        /// <summary>
        /// Приоритет "все поля", добавлен для T3463
        /// </summary>
        private const int SEARCH_FIELD_ALL_FIELDS_PRIORITY = 40;
        
        /***************************************************************************************
         * {end}
         * T3463: Fields set for item
         ***************************************************************************************/

        #endregion T3463
    }
}
