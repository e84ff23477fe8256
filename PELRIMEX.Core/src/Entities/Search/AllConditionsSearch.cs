using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PELRIMEX.Core.DAO;
using PELRIMEX.Core.Entities.Search.Fields;
using PELRIMEX.Core.Entities.Search.Helpers;
using PELRIMEX.Core.Requirements;
using PELRIMEX.Core.Services;

namespace PELRIMEX.Core.Entities.Search
{
    /// <summary>
    /// Search that keeps only items matching every condition; author and library conditions narrow
    /// the libraries first, the rest filter the items.
    /// </summary>
    public class AllConditionsSearch : ISearch, R_RALMETEC2013_0017, R_RALMETEC2013_0018, R_RALMETEC2013_0019, R_RALMETEC2013_0031, R_RALMETEC2013_0032,R_RALMETEC2013_0007
    {
        #region members

        private ReadOnlyCollection<ISearchResult> _lstReadOnlyResults;
        private ReadOnlyCollection<SearchCondition> _lstReadOnlyConditions;
        private IList<ISearchResult> _lstResults;
        private IList<SearchCondition> _lstConditions;
        private IFilterStrategy _objFilterStrategy;

        /// <summary>
        /// Constructor of the search process. 
        /// </summary>
        /// <param name="lstConditions">List of one or many condition to use for the search.</param>
        /// <param name="objFilterStrategy">Filter strategy to use for this search.</param>
        public AllConditionsSearch(IList<SearchCondition> lstConditions, IFilterStrategy objFilterStrategy)
        {
            // The conditions are copied, so later changes to the caller's list do not alter this
            // search; the read-only view wraps the copy and shows AddCondition changes.
            _lstConditions = new List<SearchCondition>(lstConditions);
            _lstReadOnlyConditions = new ReadOnlyCollection<SearchCondition>(_lstConditions);

            _lstResults = new List<ISearchResult>();
            // Results is a live read-only view; results added during RefreshResults show through
            // it at once.
            _lstReadOnlyResults = new ReadOnlyCollection<ISearchResult>(_lstResults);

            _objFilterStrategy = objFilterStrategy;
        }

        private IList<SearchCondition> GetAuthorConditions(IList<SearchCondition> lstConditions)
        {
            return GetFilteredConditions(lstConditions, SearchServices.AuthorField.CriteriaType);
 
        }
        private IList<SearchCondition> GetLibraryConditions(IList<SearchCondition> lstConditions)
        {
            return GetFilteredConditions(lstConditions, SearchServices.LibraryField.CriteriaType);

        }
        private IList<SearchCondition> GetFilteredConditions(IList<SearchCondition> lstConditions, ISearchCriteriaType objCriteriaType)
        {
            List<SearchCondition> lstOutput = new List<SearchCondition>();
            foreach (SearchCondition objItem in lstConditions)
            {
                // Compared by reference, so only conditions whose field holds that same criteria
                // type instance are selected.
                if (objItem.Field.CriteriaType == objCriteriaType)
                {
                    lstOutput.Add(objItem);
                }
            }
            return lstOutput;
        }

        private IList<SearchCondition> SortConditions(IList<SearchCondition> lstConditions)
        {
            // OrderBy is stable, so conditions of equal priority keep their original order.
            return lstConditions.OrderBy(objItem => objItem.Field.Priority).ToList();
        }
        
        #endregion

        #region ISearch Members

        /// <summary>
        /// Results of the search
        /// </summary>
        public ReadOnlyCollection<ISearchResult> Results
        {
            get { return _lstReadOnlyResults; }
        }

        /// <summary>
        /// Conditions for the search.
        /// </summary>
        public ReadOnlyCollection<SearchCondition> Conditions
        {
            get { return _lstReadOnlyConditions; }
        }

        /// <summary>
        /// Refreshes the result to update with current criterias.
        /// </summary>
        /// <param name="objLocation">Location to use for the search.</param>
        public void RefreshResults(ILOCATION objLocation)
        {
            _lstResults.Clear();
            // Author conditions are applied first because libraries are loaded only for authors
            // that passed; with no author conditions every author passes.
            IList<SearchCondition> lstAuthorConditions = GetAuthorConditions(_lstConditions);
            IList<SearchCondition> lstLibraryConditions = GetLibraryConditions(_lstConditions);
            AuthorServices objAuthorServices = ServiceManager.Current.GetManager(objLocation).AuthorServices;
            IList<IAUTHOR> lstMatchedAuthors = GetMatchedAuthors(objAuthorServices, lstAuthorConditions);
            LibraryServices objLibraryServices = ServiceManager.Current.GetManager(objLocation).LibraryServices;
            IList<ILIBRARY> lstMatchedLibraries = GetMatchedLibraries(objLibraryServices, lstLibraryConditions, lstMatchedAuthors);
            // What remains after removing author and library conditions are the item conditions.
            IList<SearchCondition> lstParsed = new List<SearchCondition>(_lstConditions);
            foreach (SearchCondition objItem in lstAuthorConditions)
            {
                lstParsed.Remove(objItem);
            }
            foreach (SearchCondition objItem in lstLibraryConditions)
            {
                lstParsed.Remove(objItem);
            }
            //we use a small class to implement the ISearchResultSet interface.
            ISearchField objField;
            object objSearchTerm;
            ISearchCriteria objCriteria;
            IList<SearchCondition> lstExtraConditions;
            // With no item conditions, every product and typical of each matched library is
            // listed.
            if (lstParsed.Count == 0)
            {
                //If there is no real condition, the search should show all available items in the libraries that matches the authors and library numbers
                objField = new AllLibrariesItemsField();
                objSearchTerm = null;
                objCriteria = null;
                lstExtraConditions = new List<SearchCondition>();
            }
            else
            {
                // The first item condition, in list order rather than priority order, drives the
                // DAO search; the others are sorted and checked on each result.
                SearchCondition objTestedItem = lstParsed.First();
                objField = objTestedItem.Field;
                objSearchTerm = objTestedItem.FormattedTerm;
                objCriteria = objTestedItem.Criteria;
                lstExtraConditions = SortConditions(lstParsed);
                // Removed from the sorted copy so the driving condition is not applied twice;
                // Remove deletes only the first equal entry.
                lstExtraConditions.Remove(objTestedItem);
            }
            // Results found by the field come back through this adapter into AddResult, where the
            // extra conditions are applied.
            ResultSetListAdapter objAdapter = new ResultSetListAdapter(this, objLocation, lstExtraConditions);
            //For all matched libraries.
            foreach (ILIBRARY objLibraryItem in lstMatchedLibraries)
            {
                // Results are appended to the list, which was cleared at the start of this refresh.
                objField.Search(objLocation, objLibraryItem, objSearchTerm, objCriteria, _objFilterStrategy, objAdapter);
            }
        }

        private IList<IAUTHOR> GetMatchedAuthors(AuthorServices objAuthorServices, IList<SearchCondition> lstAuthorConditions)
        {
            List<IAUTHOR> lstOutput = new List<IAUTHOR>();
            List<IAUTHOR> lstAuthors = new List<IAUTHOR>();
            objAuthorServices.LoadAuthors(lstAuthors);

            foreach (IAUTHOR objIAuthor in lstAuthors)
            {
                bool bKeepResult = true;
                foreach (SearchCondition objItem in lstAuthorConditions)
                {
                    // Any -1 from a condition drops the author; all conditions must pass.
                    int iRelevancy = objItem.Criteria.Matches(objIAuthor, objItem.FormattedTerm);
                    if (iRelevancy == -1)
                    {
                        bKeepResult = false;
                        break;
                    }
                }
                if (bKeepResult)
                {
                    lstOutput.Add(objIAuthor);
                }
            }
            return lstOutput;
        }

        private IList<ILIBRARY> GetMatchedLibraries(LibraryServices objLibraryServices, IList<SearchCondition> lstLibraryConditions, IList<IAUTHOR> lstMatchedAuthors)
        {
            IList<ILIBRARY> lstMatchedLibraries = new List<ILIBRARY>();
            // Libraries are loaded per matched author, so a library reaches the result only
            // through an author that passed.
            foreach (IAUTHOR objIAuthor in lstMatchedAuthors)
            {
                IList<ILIBRARY> lstLibraries = new List<ILIBRARY>();
                objLibraryServices.LoadLibraries(lstLibraries, objIAuthor);
                foreach (ILIBRARY objLibraryItem in lstLibraries)
                {
                    bool bKeepResult = true;
                    foreach (SearchCondition objItem in lstLibraryConditions)
                    {
                        int iRelevancy = objItem.Criteria.Matches(objLibraryItem, objItem.FormattedTerm);
                        if (iRelevancy == -1)
                        {
                            bKeepResult = false;
                            break;
                        }
                    }
                    if (bKeepResult)
                    {
                        lstMatchedLibraries.Add(objLibraryItem);
                    }
                }
            }

            return lstMatchedLibraries;
        }

        /**
         * <summary>Called by the ResultSetListAdapter objects created in RefreshResults(). After fields searches popuplate ISearchResultSets
         * with formattable ISearchResults, we call this method to apply additional search conditions to the original result. If the 
         * result fits all the additional criteria, we add it to the classes result set, otherwise we discard it. The resulting search
         * is called conjunctive.</summary>
         * <param name="lstExtraConditions">Any additional search conditions from which we test this result.</param>
         * <param name="objLocation">The PELRIMEX.Core.Entities.ILOCATION that the search occurred in.</param>
         * <param name="objResult">The ISearchResult to finish formatting.</param> 
         */
        public void AddResult(IList<SearchCondition> lstExtraConditions, ILOCATION objLocation, ISearchResult objResult)
        {
            //If the result matches the other additional conditions, add it to the list (but not more than one time).
            foreach (SearchCondition objItem in lstExtraConditions)
            {
                ISearchField objExtraField = objItem.Field;
                int iMatchScore = objExtraField.Matches(objLocation, objItem.FormattedTerm, objItem.Criteria, objResult);
                // A single failed extra condition discards the result; relevance already added by
                // earlier conditions stays on the discarded object.
                if (iMatchScore == -1)
                {
                    return;
                }
                else
                {
                    AddToResultRelevance(objResult, iMatchScore);
                }
            }
            // The same result object is added once per call, with no duplicate check here.
            _lstResults.Add(objResult);
        }

        /// <summary>
        /// Adds the relevance of each first field to the results. This should make the results more relevant.
        /// </summary>
        /// <param name="objResult">Result to modify with the parameter iRelevance.</param>
        /// <param name="iRelevance">Relevance of the search criteria.</param>
        private void AddToResultRelevance(ISearchResult objResult, int iRelevance)
        {
            // Example: relevance 3 with match scores 2 and 0 becomes 5.
            objResult.Relevancy += iRelevance;
        }

        /// <summary>
        /// Adds a condition to the search.
        /// </summary>
        /// <param name="objCondition">Condition to add.</param>
        public void AddCondition(SearchCondition objCondition)
        {
            _lstConditions.Add(objCondition);
        }

        /// <summary>
        /// Removes a condition from the search.
        /// It will not remove the first condition and return false if we called this method with the first condition.
        /// </summary>
        /// <param name="objCondition">Condition to remove.</param>
        /// <returns>True if the condition can be removed, else false.</returns>
        public bool RemoveCondition(SearchCondition objCondition)
        {
            // The first condition can never be removed here; this throws if the list is empty.
            if (_lstConditions[0] != objCondition)
            {
                _lstConditions.Remove(objCondition);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Remove all conditions.
        /// </summary>
        public void ClearCondition()
        {
            _lstConditions.Clear();
        }

        public ISearch Clone()
        {
            // Each condition is cloned so the new search can be edited apart from this one; the
            // filter strategy is shared.
            List<SearchCondition> lstCloned = new List<SearchCondition>();
            foreach (SearchCondition objItem in _lstConditions)
            {
                lstCloned.Add(objItem.Clone());
            }
            return new AllConditionsSearch(lstCloned, _objFilterStrategy);
        }
        #endregion

        /// <summary>
        /// Hands each result from a field search to AddResult with the extra conditions and
        /// location fixed when it was created.
        /// </summary>
        private class ResultSetListAdapter : ISearchResultSet, R_RALMETEC2013_0009, R_RALMETEC2013_0010, R_RALMETEC2013_0011, R_RALMETEC2013_0012, R_RALMETEC2013_0013, R_RALMETEC2013_0014, R_RALMETEC2013_0015, R_RALMETEC2013_0016, R_RALMETEC2013_0007
        {
            private AllConditionsSearch _objSearch;
            private ILOCATION _objLocation;
            private IList<SearchCondition> _lstExtraConditions;

            public ResultSetListAdapter(AllConditionsSearch objSearch, ILOCATION objLocation, IList<SearchCondition> lstExtraConditions)
            {
                _objSearch = objSearch;
                _objLocation = objLocation;
                _lstExtraConditions = lstExtraConditions;
            }

            public void AddResult(ISearchResult objResult)
            {
                _objSearch.AddResult(_lstExtraConditions, _objLocation, objResult);
            }
        }

        /// <summary>
        /// Field used only when no item condition is given; only the library search is supported
        /// and every other member throws.
        /// </summary>
        private class AllLibrariesItemsField : ISearchField, R_RALMETEC2013_0009, R_RALMETEC2013_0010, R_RALMETEC2013_0011, R_RALMETEC2013_0012, R_RALMETEC2013_0013, R_RALMETEC2013_0014, R_RALMETEC2013_0015, R_RALMETEC2013_0016, R_RALMETEC2013_0007, R_RALMETEC2013_0008
        {
            public AllLibrariesItemsField()
            {
                
            }
            #region ISearchField Members

            public ISearchCriteriaType CriteriaType
            {
                get { throw new NotSupportedException(); }
                
            }

            public string Name
            {
                get { throw new NotSupportedException(); }
            }

            public int Priority
            {
                get { throw new NotSupportedException(); }
            }

            public void Search(ILOCATION objLocation, object objTerm, ISearchCriteria objCriteria, IFilterStrategy objGraphicFilter, ISearchResultSet objResultSet)
            {
                throw new NotSupportedException();
            }

            public void Search(ILOCATION objLocation, ILIBRARY objLibrary, object objTerm, ISearchCriteria objCriteria, IFilterStrategy objGraphicFilter, ISearchResultSet objResultSet)
            {
                // Both products and typicals of the library go into the same result set; products
                // are filtered by the graphic filter, typicals are not.
                ListProductAdapter lstProductAdapter = new ListProductAdapter(objResultSet, objGraphicFilter);
                ListTypicalAdapter lstTypicalAdapter = new ListTypicalAdapter(objResultSet);

                ILibraryDAO objLibraryDAO = ServiceManager.Current.DAOFactory.GetLibraryDAO(objLocation);
                ILibraryTypicalDAO objLibraryTypicalDAO = ServiceManager.Current.DAOFactory.GetLibraryTypicalDAO(objLocation);

                objLibraryDAO.LoadAllProducts(lstProductAdapter, objLibrary);
                objLibraryTypicalDAO.LoadAllTypicals(lstTypicalAdapter, objLibrary);
            }

            public int Matches(ILOCATION objLocation, object objTerm, ISearchCriteria objCriteria, ISearchResult objResult)
            {
                throw new NotSupportedException();
            }

            #endregion
        }
    }
}
