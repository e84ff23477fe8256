/*
 * Searches item descriptions: the search DAO runs the description query into the result set
 * through a list adapter, optionally within one library. Matching an existing result needs no DAO;
 * the criterion alone decides from the item's Description text.
 */
using PELRIMEX.Core.DAO;
using PELRIMEX.Core.Entities.Search.Helpers;
using PELRIMEX.Core.Entities.Search.Types;
using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Core.Entities.Search.Fields
{
    /// <summary>
    /// Описание Item
    /// </summary>
    public class ItemDescriptionField : ISearchField, R_RALMETEC2013_0007, R_RALMETEC2013_0008, R_RALMETEC2013_0009, R_RALMETEC2013_0010, R_RALMETEC2013_0011, R_RALMETEC2013_0012, R_RALMETEC2013_0013,R_RALMETEC2013_0014 , R_RALMETEC2013_0015, R_RALMETEC2013_0016
    {
        private string _sName;

        private ISearchCriteriaType _objCriteriaType;
        
        private IDAOFactory _objFactory;

        internal ItemDescriptionField(IDAOFactory objFactory)
        {
            _sName = "Item Description";
            // The string field type means the criterion receives the description as text, so the
            // equals and not-contains style criteria apply to it.
            _objCriteriaType = new StringFieldType();
            _objFactory = objFactory;
        }

        public ISearchCriteriaType CriteriaType { get { return _objCriteriaType; } }
       
        public string Name { get { return _sName; } }

        /// <summary>
        /// Fixed at 50, tied with the all tags and author tags fields.
        /// </summary>
        public int Priority { get { return SEARCH_FIELD_ITEM_DESCRIPTION_PRIORITY; } }

        public void Search(ILOCATION objLocation, object objTerm, ISearchCriteria objCriteria, IFilterStrategy objGraphicFilter, ISearchResultSet objResultSet)
        {
            ListAdapter objAdapter = new ListAdapter(objResultSet);
            _objFactory.GetSearchDAO(objLocation).SearchDescription(objTerm as string, objAdapter, objCriteria, objGraphicFilter);
        }

        public void Search(ILOCATION objLocation, ILIBRARY objLibrary, object objTerm, ISearchCriteria objCriteria, IFilterStrategy objGraphicFilter, ISearchResultSet objResultSet)
        {
            ListAdapter objAdapter = new ListAdapter(objResultSet);
            _objFactory.GetSearchDAO(objLocation).SearchDescription(objTerm as string, objLibrary, objAdapter, objCriteria, objGraphicFilter);
        }

        public int Matches(ILOCATION objLocation, object objTerm, ISearchCriteria objCriteria, ISearchResult objResult)
        {
            ILIBRARY_ITEM objLibraryItem = objResult.Item;
            // With the equals criterion, a description "red;blue" is split on the semicolon, so
            // term "blue" returns index 1 and term "green" returns -1.
            int n = objCriteria.Matches(objLibraryItem.Description, objTerm);

            return n;
        }

        #region T3463

        /***************************************************************************************
         * T3463
         * {begin}
         ***************************************************************************************/
        /// <summary>
        /// Приоритет фильтра "описание итема"
        /// </summary>
        private const int SEARCH_FIELD_ITEM_DESCRIPTION_PRIORITY = 50;

        /***************************************************************************************
         * {end}
         * T3463
         ***************************************************************************************/

        #endregion T3463
    }
}
