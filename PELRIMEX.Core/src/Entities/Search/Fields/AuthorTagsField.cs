/*
 * Searches a term only among the tags held by the search store, without the user-tag source or an
 * item loader. Both Search overloads wrap the result set in a list adapter and pass it to the
 * search DAO's tag query, the second limited to one library. Matches returns the search DAO's tag
 * match index for the result's item as is.
 */
using PELRIMEX.Core.DAO;
using PELRIMEX.Core.Entities.Search.Helpers;
using PELRIMEX.Core.Entities.Search.Types;
using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Core.Entities.Search.Fields
{
    public class AuthorTagsField : ISearchField, R_RALMETEC2013_0007, R_RALMETEC2013_0008, R_RALMETEC2013_0009, R_RALMETEC2013_0010, R_RALMETEC2013_0011, R_RALMETEC2013_0012, R_RALMETEC2013_0013,R_RALMETEC2013_0014, R_RALMETEC2013_0015, R_RALMETEC2013_0016
    {
        private string _sName;

        private ISearchCriteriaType _objCriteriaType;

        private IDAOFactory _objFactory;

        internal AuthorTagsField(IDAOFactory objFactory)
        {
            _sName = "Author Tags";
            _objCriteriaType = new StringFieldType();
            _objFactory = objFactory;
        }

        public ISearchCriteriaType CriteriaType { get { return _objCriteriaType; } }

        public string Name { get { return _sName; } }

        /// <summary>
        /// Fixed at 50, equal to the all tags and item description fields.
        /// </summary>
        public int Priority { get { return SEARCH_FIELD_AUTHOR_TAGS_PRIORITY; } }

        public void Search(ILOCATION objLocation, object objTerm, ISearchCriteria objCriteria, IFilterStrategy objGraphicFilter, ISearchResultSet objResultSet)
        {
            ListAdapter objAdapter = new ListAdapter(objResultSet);
            // Unlike the all tags field, the user-tag DAO is not queried, so user tags never
            // produce hits for this field.
            _objFactory.GetSearchDAO(objLocation).SearchTermInTags(objTerm as string, objAdapter, objCriteria, objGraphicFilter);
        }

        public void Search(ILOCATION objLocation, ILIBRARY objLibrary, object objTerm, ISearchCriteria objCriteria, IFilterStrategy objGraphicFilter, ISearchResultSet objResultSet)
        {
            ListAdapter objAdapter = new ListAdapter(objResultSet);
            _objFactory.GetSearchDAO(objLocation).SearchTermInTags(objTerm as string, objLibrary, objAdapter, objCriteria, objGraphicFilter);
        }

        public int Matches(ILOCATION objLocation, object objTerm, ISearchCriteria objCriteria, ISearchResult objResult)
        {
            ILIBRARY_ITEM objLibraryItem = objResult.Item;
            // -1 means the item's tags do not match; otherwise the DAO's match index is passed
            // straight back.
            int n = _objFactory.GetSearchDAO(objLocation).MatchTags(objTerm as string, objLibraryItem, objCriteria);

            return n;
        }
        
        #region T3463

        /***************************************************************************************
         * T3463
         * {begin}
         ***************************************************************************************/
        /// <summary>
        /// Приоритет поля тэгов автора
        /// </summary>
        private const int SEARCH_FIELD_AUTHOR_TAGS_PRIORITY = 50;

        /***************************************************************************************
         * {end}
         * T3463
         ***************************************************************************************/

        #endregion T3463
    }
}
