/*
 * Search field over user tags: it names itself "User Tags", offers string criteria, and turns each
 * search or match request into a call on the user tag DAO that the injected factory returns for
 * the given location. Both Search overloads wrap the result set in a ListAdapter and build a
 * UserTagLibraryItemLoader for the same location and factory before handing everything to the DAO;
 * the second overload also passes a library to narrow the search.
 */
using System;
using PELRIMEX.Core.Entities.Search.Helpers;
using PELRIMEX.Core.Entities.Search.Types;
using PELRIMEX.Core.Requirements;
using PELRIMEX.Core.DAO;

namespace PELRIMEX.Core.Entities.Search.Fields
{
    public class UserTagsField : ISearchField, R_RALMETEC2013_0009, R_RALMETEC2013_0010, R_RALMETEC2013_0011, R_RALMETEC2013_0012, R_RALMETEC2013_0014, R_RALMETEC2013_0015, R_RALMETEC2013_0016, R_RALMETEC2013_0007, R_RALMETEC2013_0008, R_RALMETEC2013_0013
    {
        private string _sName;
        private ISearchCriteriaType _objCriteriaType;
        private IDAOFactory _objFactory;

        internal UserTagsField(IDAOFactory objFactory)
        {
            _sName = "User Tags";
            // Each field gets its own StringFieldType instance, so its criteria objects are
            // distinct from those of any other field.
            _objCriteriaType = new StringFieldType();
            _objFactory = objFactory;
        }

        #region ISearchField Members
        public ISearchCriteriaType CriteriaType
        {
            get { return _objCriteriaType; }
        }
        public string Name
        {
            get { return _sName; }
        }

        public int Priority
        {
            get { return 50; }
        }

        public void Search(ILOCATION objLocation, Object objTerm, ISearchCriteria objCriteria, IFilterStrategy objGraphicFilter, ISearchResultSet objResultSet)
        {
            ListAdapter objAdapter = new ListAdapter(objResultSet);
            UserTagLibraryItemLoader objLoader = new UserTagLibraryItemLoader(objLocation, _objFactory);
            // The term is cast with as, so a term that is not a string reaches the DAO as null
            // rather than throwing here.
            _objFactory.GetUserTagDAO(objLocation).SearchTerm(objTerm as string, objAdapter, objCriteria, objGraphicFilter, objLoader);
        }

        public void Search(ILOCATION objLocation, ILIBRARY objLibrary, Object objTerm, ISearchCriteria objCriteria, IFilterStrategy objGraphicFilter, ISearchResultSet objResultSet)
        {
            ListAdapter objAdapter = new ListAdapter(objResultSet);
            UserTagLibraryItemLoader objLoader = new UserTagLibraryItemLoader(objLocation, _objFactory);
            _objFactory.GetUserTagDAO(objLocation).SearchTerm(objTerm as string, objLibrary, objAdapter, objCriteria, objGraphicFilter, objLoader);
        }

        public int Matches(ILOCATION objLocation, Object objTerm, ISearchCriteria objCriteria, ISearchResult objResult)
        {
            ILIBRARY_ITEM objItem = objResult.Item;
            // Returns the count the DAO reports for the result's item; no other scoring happens in
            // this method.
            int iMatches = _objFactory.GetUserTagDAO(objLocation).MatchTags(objTerm as string, objItem, objCriteria);
            return iMatches;
        }
        #endregion
    }
}
