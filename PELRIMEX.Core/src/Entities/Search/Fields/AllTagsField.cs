/*
 * Searches a term among tags from two sources, user tags and the tags held by the search store,
 * and gathers hits from both into one result set. Both Search overloads share one list adapter
 * between the user-tag DAO and the search DAO's tag query; the second overload confines both to a
 * single library. Matches scores an existing result from both sources' tag matches and merges the
 * two indexes the same way as the all-fields search.
 */
using System;
using PELRIMEX.Core.DAO;
using PELRIMEX.Core.Entities.Search.Helpers;
using PELRIMEX.Core.Entities.Search.Types;
using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Core.Entities.Search.Fields
{
    /// <summary>
    /// Тэги всех итемов
    /// {begin}
    /// Tags of all items
    /// </summary>
    public class AllTagsField : ISearchField, R_RALMETEC2013_0007, R_RALMETEC2013_0008, R_RALMETEC2013_0009, R_RALMETEC2013_0010, R_RALMETEC2013_0011, R_RALMETEC2013_0012, R_RALMETEC2013_0013,R_RALMETEC2013_0014, R_RALMETEC2013_0015, R_RALMETEC2013_0016
    {
        private string _sName;

        private ISearchCriteriaType _objCriteriaType;

        private IDAOFactory _objFactory;

        public AllTagsField(IDAOFactory objFactory)
        {
            _sName = "All Tags";
            _objCriteriaType = new StringFieldType();
            _objFactory = objFactory;
        }

        public ISearchCriteriaType CriteriaType { get { return _objCriteriaType; } }

        public string Name { get { return _sName; } }

        /// <summary>
        /// Fixed at 50, the same value as the author tags and item description fields.
        /// </summary>
        public int Priority { get { return SEARCH_FIELD_ALL_TAGS_PRIORITY; } }

        public void Search(ILOCATION objLocation, object objTerm, ISearchCriteria objCriteria, IFilterStrategy objGraphicFilter, ISearchResultSet objResultSet)
        {
            ListAdapter objAdapter = new ListAdapter(objResultSet);
            // The loader goes only to the user-tag query, giving it a way to resolve author,
            // library and part or typical numbers into items. The search DAO's tag query takes no
            // loader.
            UserTagLibraryItemLoader objLoader = new UserTagLibraryItemLoader(objLocation, _objFactory);
            _objFactory.GetUserTagDAO(objLocation).SearchTerm(objTerm as string, objAdapter, objCriteria, objGraphicFilter, objLoader);
            _objFactory.GetSearchDAO(objLocation).SearchTermInTags(objTerm as string, objAdapter, objCriteria, objGraphicFilter);
        }

        public void Search(ILOCATION objLocation, ILIBRARY objLibrary, object objTerm, ISearchCriteria objCriteria, IFilterStrategy objGraphicFilter, ISearchResultSet objResultSet)
        {
            ListAdapter objAdapter = new ListAdapter(objResultSet);
            UserTagLibraryItemLoader objLoader = new UserTagLibraryItemLoader(objLocation, _objFactory);
            _objFactory.GetUserTagDAO(objLocation).SearchTerm(objTerm as string, objLibrary, objAdapter, objCriteria, objGraphicFilter, objLoader);
            _objFactory.GetSearchDAO(objLocation).SearchTermInTags(objTerm as string, objLibrary, objAdapter, objCriteria, objGraphicFilter);
        }

        public int Matches(ILOCATION objLocation, object objTerm, ISearchCriteria objCriteria, ISearchResult objResult)
        {
            ILIBRARY_ITEM objLibraryItem = objResult.Item;
            // Each DAO returns a match index, with -1 meaning no tag in that source matched.
            int n = _objFactory.GetUserTagDAO(objLocation).MatchTags(objTerm as string, objLibraryItem, objCriteria);
            int m = _objFactory.GetSearchDAO(objLocation).MatchTags(objTerm as string, objLibraryItem, objCriteria);
            int min = -1;

            // If both match, the lower index is kept; if one matches, Math.Max returns it, since
            // the other is -1. Example: n=-1, m=3 gives 3; n=1, m=3 gives 1; neither gives -1.
            if ((n > -1) && (m > -1))
                return Math.Min(n, m);

            if ((n > -1) || (m > -1))
                return Math.Max(n, m);

            return min;
        }

        #region T3463

        /***************************************************************************************
         * T3463
         * {begin}
         ***************************************************************************************/

        /// <summary>
        /// Приоритет поля "все тэги"
        /// </summary>
        private const int SEARCH_FIELD_ALL_TAGS_PRIORITY = 50;
        
        /***************************************************************************************
         * {end}
         * T3463
         ***************************************************************************************/

        #endregion T3463
    }
}
