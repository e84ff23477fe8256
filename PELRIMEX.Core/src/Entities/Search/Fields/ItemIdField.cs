/*
 * Searches items by name or identifier. Both Search overloads pass the term to the search DAO's
 * identifier query through a list adapter over the result set, the second restricted to one
 * library. Matches skips the DAO and applies the criterion straight to the result item's
 * Identifier.
 */
using PELRIMEX.Core.DAO;
using PELRIMEX.Core.Entities.Search.Helpers;
using PELRIMEX.Core.Entities.Search.Types;
using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Core.Entities.Search.Fields
{
    public class ItemIdField : ISearchField, R_RALMETEC2013_0007, R_RALMETEC2013_0008, R_RALMETEC2013_0009, R_RALMETEC2013_0010, R_RALMETEC2013_0011, R_RALMETEC2013_0012, R_RALMETEC2013_0013,R_RALMETEC2013_0014 , R_RALMETEC2013_0016, R_RALMETEC2013_0015
    {
        private string _sName;
        private ISearchCriteriaType _objCriteriaType;
        private IDAOFactory _objFactory;

        public ItemIdField(IDAOFactory objFactory)
        {
            _sName = "Item Name/ID";
            _objCriteriaType = new StringFieldType();
            _objFactory = objFactory;
        }

        public ISearchCriteriaType CriteriaType { get { return _objCriteriaType; } }

        public string Name { get { return _sName; } }

        /// <summary>
        /// Fixed at 30, between library (20) and all fields (40).
        /// </summary>
        public int Priority { get { return SEARCH_FIELD_ITEM_ID_PRIORITY; } }

        public void Search(ILOCATION objLocation, object objTerm, ISearchCriteria objCriteria, IFilterStrategy objGraphicFilter, ISearchResultSet objResultSet)
        {
            ListAdapter objAdapter = new ListAdapter(objResultSet);
            // The term is passed on as a string; a term of another type reaches the DAO as null.
            _objFactory.GetSearchDAO(objLocation).SearchIdentifiers(objTerm as string, objAdapter, objCriteria, objGraphicFilter);
        }

        public void Search(ILOCATION objLocation, ILIBRARY objLibrary, object objTerm, ISearchCriteria objCriteria, IFilterStrategy objGraphicFilter, ISearchResultSet objResultSet)
        {
            ListAdapter objAdapter = new ListAdapter(objResultSet);
            _objFactory.GetSearchDAO(objLocation).SearchIdentifiers(objTerm as string, objLibrary, objAdapter, objCriteria, objGraphicFilter);
        }

        public int Matches(ILOCATION objLocation, object objTerm, ISearchCriteria objCriteria, ISearchResult objResult)
        {
            ILIBRARY_ITEM objLibraryItem = objResult.Item;
            // The criterion's index is returned unchanged. With not equals, identifier "A1" and
            // term "a1" gives -1 because the pattern ignores case, and term "B2" gives 0.
            int n = objCriteria.Matches(objLibraryItem.Identifier, objTerm);

            return n;
        }

        #region T3463

        /***************************************************************************************
         * T3463
         * {begin}
         ***************************************************************************************/
        /// <summary>
        /// Приоритет фильтра идентификатора итема
        /// </summary>
        private const int SEARCH_FIELD_ITEM_ID_PRIORITY = 30;
        
        /***************************************************************************************
         * {end}
         * T3463
         ***************************************************************************************/

        #endregion T3463
    }
}
