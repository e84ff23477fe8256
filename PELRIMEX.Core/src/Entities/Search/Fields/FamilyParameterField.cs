using System;
using PELRIMEX.Core.DAO;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Entities.Search.Helpers;
using PELRIMEX.Core.Entities.Search.Types;
using PELRIMEX.Core.Requirements;
using PELRIMEX.Core.Services;

namespace PELRIMEX.Core.Entities.Search.Fields
{
    /// <summary>
    /// Search field over family parameter tags; both search and matching go to the search DAO for
    /// the given location.
    /// </summary>
    public class FamilyParameterField : ISearchField, R_RALMETEC2013_0009, R_RALMETEC2013_0010, R_RALMETEC2013_0011, R_RALMETEC2013_0012, R_RALMETEC2013_0013, R_RALMETEC2013_0014, R_RALMETEC2013_0015, R_RALMETEC2013_0016,R_RALMETEC2013_0007,R_RALMETEC2013_0008
    {
        #region members
        private string _sName;
        private ISearchCriteriaType _objCriteriaType;
        private IDAOFactory _objFactory;

        /// <summary>
        /// Constructor of the class
        /// </summary>
        /// <param name="objFactory">Factory to use to do the query</param>
        internal FamilyParameterField(IDAOFactory objFactory)
        {
            // Terms are treated as strings, and the term is cast with "as string", so a non-string
            // term reaches the DAO as null.
            _sName = "Family Parameter";
            _objCriteriaType = new StringFieldType();

            _objFactory = objFactory;
        }

        #endregion

        #region ISearchField Members

        /// <summary>
        /// Criteria to use for this field.
        /// </summary>
        public ISearchCriteriaType CriteriaType
        {
            get { return _objCriteriaType; }
        }

        /// <summary>
        /// Name of the field use for the display
        /// </summary>
        public string Name
        {
            get { return _sName; }
        }

        public int Priority
        {
            // Sorting is ascending by Priority, so 50 ranks this field after lower values and
            // before higher ones among extra conditions.
            get { return 50; }
        }

        /// <summary>
        /// Do the search in the objLocation to find the object matching the objTerm
        /// </summary>
        /// <param name="objLocation">Location to search.</param>
        /// <param name="objTerm">Terms to use.</param>
        /// <param name="objCriteria">Type of the search to call the real search.</param>
        /// <param name="objGraphicFilter">Graphic association to filter the search.</param>
        /// <param name="objResultSet">Results to return</param>
        public void Search(ILOCATION objLocation, object objTerm, ISearchCriteria objCriteria, IFilterStrategy objGraphicFilter, ISearchResultSet objResultSet)
        {
            // The adapter forwards results found by the DAO into objResultSet.
            ListAdapter lstAdapter = new ListAdapter(objResultSet);
            _objFactory.GetSearchDAO(objLocation).SearchTermInTags(objTerm as string, lstAdapter, objCriteria, objGraphicFilter);
        }

        /// <summary>
        /// Do the search in the objLocation of the objLibrary to find the object matching the objTerm
        /// </summary>
        /// <param name="objLocation">Location to search.</param>
        /// <param name="objLibrary">Library to search.</param>
        /// <param name="objTerm">Terms to use.</param>
        /// <param name="objCriteria">Type of the search to call the real search.</param>
        /// <param name="objGraphicFilter">Graphic association to filter the search.</param>
        /// <param name="objResultSet">Results to return</param>
        public void Search(ILOCATION objLocation, ILIBRARY objLibrary, object objTerm, ISearchCriteria objCriteria, IFilterStrategy objGraphicFilter, ISearchResultSet objResultSet)
        {
            ListAdapter lstAdapter = new ListAdapter(objResultSet);
            // Same search as above but restricted to one library.
            _objFactory.GetSearchDAO(objLocation).SearchTermInTags(objTerm as string, objLibrary, lstAdapter, objCriteria, objGraphicFilter);
        }

        /// <summary>
        /// Verify if the result after a filter matches the term.
        /// This use the relevancy capabilities of the generic search
        /// This will give a better relevancy if the many part of the term are matching the object.
        /// </summary>
        /// <param name="objLocation">Location to search</param>
        /// <param name="objTerm">Term to search</param>
        /// <param name="objCriteria">Criteria to search</param>
        /// <param name="objResult">Result to verify.</param>
        /// <returns>Relevance of the match, -1 if it doesn't match.</returns>
        public int Matches(ILOCATION objLocation, object objTerm, ISearchCriteria objCriteria, ISearchResult objResult)
        {
            ILIBRARY_ITEM objItem = objResult.Item;

            // The DAO's relevance is returned as is; -1 means the item does not match and the
            // caller drops it.
            int iRelevance = _objFactory.GetSearchDAO(objLocation).MatchTags(objTerm as string, objItem, objCriteria);

            return iRelevance;
        }

        #endregion
    }
}
