/*
 * Runs searches through the fixture manager's SearchServices: a free-text term across all
 * libraries, a term within one library, and a list of field conditions with a graphic filter. Each
 * test calls GenerateSearchIndex first, before any search reads the index. Items reduces results
 * to sorted identifiers, so only the set found matters. The typical TY1 appears next to products
 * in the results.
 */
using System.Collections.Generic;
using System.Linq;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Entities.Search;
using PELRIMEX.Core.Services;
using Xunit;

namespace PELRIMEX.Core.DAO.XmlDAO.Tests
{
    public class SearchTests
    {
        private static string[] Items(IEnumerable<ISearchResult> lstResults)
        {
            // Sorted so that assertions do not depend on the order the search returns.
            return lstResults.Select(objResult => objResult.Item.Identifier).OrderBy(s => s).ToArray();
        }

        [Fact]
        public void IndexedLibrariesAreSearchedByTermLibraryAndConditions()
        {
            SearchServices objSearch = Library.Manager.SearchServices;
            objSearch.GenerateSearchIndex();
            List<ISearchResult> lstAll = new List<ISearchResult>(), lstChairs = new List<ISearchResult>();
            // The lowercase "acme" matches all four items, including the typical TY1.
            objSearch.Search("acme", lstAll, SearchGraphicFilter.Any);
            // The same kind of search limited to the Chairs library, with the term "stool".
            objSearch.Search("stool", Library.Chairs, lstChairs, SearchGraphicFilter.Any);
            // Builds a condition on the item description field with the first criterion that field
            // offers; changing the order of its criteria changes what this condition tests.
            SearchCondition objCondition = SearchServices.CreateNewCondition("chair", SearchServices.ItemDescriptionField, SearchServices.ItemDescriptionField.CriteriaType.AvaliableCriterias[0]);
            // The RFA filter keeps only items with RFA graphics, so of the descriptions matching
            // "chair" only CH-100 remains.
            ISearch objRFA = objSearch.SearchAllConditions(new List<SearchCondition> { objCondition }, SearchGraphicFilter.RFA);

            Assert.Equal(new[] { "CH-100", "CH-200", "TB-1", "TY1" }, Items(lstAll));
            Assert.Equal(new[] { "CH-200" }, Items(lstChairs));
            Assert.Equal(new[] { "CH-100" }, Items(objRFA.Results));
        }

        [Fact]
        public void TermWithRegexSymbolsIsSearchedAsText()
        {
            Library.Manager.SearchServices.GenerateSearchIndex();
            List<ISearchResult> lstResults = new List<ISearchResult>();
            // "bar(" is not a valid regular expression; an empty result with no exception shows
            // the term is matched as literal text.
            Library.Manager.SearchServices.Search("bar(", lstResults, SearchGraphicFilter.Any);

            Assert.Empty(lstResults);
        }
    }
}
