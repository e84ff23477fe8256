using System.Collections.Generic;
using System.Linq;
using PELRIMEX.Core.DAO;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Entities.Search;
using PELRIMEX.Core.Services;
using PELRIMEX.Core.DAO.XmlDAO.Tests;
using Xunit;

namespace PELRIMEX.Core.Tests
{
    /// <summary>
    /// Author A1 holds library L1 (a 2D DWG product, an RFA product, one with both, a typical);
    /// author A2 holds library L2 (one 2D DWG product).
    /// </summary>
    public class SearchTests
    {
        private readonly IEDITABLE_AUTHOR _objA1 = Fake.Of<IEDITABLE_AUTHOR>("Number", "A1"), _objA2 = Fake.Of<IEDITABLE_AUTHOR>("Number", "A2");
        private readonly IEDITABLE_LIBRARY _objL1 = Fake.Of<IEDITABLE_LIBRARY>("Number", "L1"), _objL2 = Fake.Of<IEDITABLE_LIBRARY>("Number", "L2");
        private readonly IEDITABLE_PRODUCT _objDWG = Product("DWG", true, false), _objRFA = Product("RFA", false, true), _objBoth = Product("BOTH", true, true), _objOther = Product("OTHER", true, false);
        private readonly IEDITABLE_TYPICAL _objTypical = Fake.Of<IEDITABLE_TYPICAL>("Number", "T1");
        private readonly SearchServices _objSearchServices;
        private readonly ILOCATION _objLocation;

        public SearchTests()
        {
            var mapLibraries = new Dictionary<IAUTHOR, IEDITABLE_LIBRARY> { { _objA1, _objL1 }, { _objA2, _objL2 } };
            var mapProducts = new Dictionary<ILIBRARY, IEDITABLE_PRODUCT[]> { { _objL1, new[] { _objDWG, _objRFA, _objBoth } }, { _objL2, new[] { _objOther } } };
            // The fakes fill the list passed as the first argument and return null. LoadLibraries
            // and LoadAllProducts look up the author or library passed second, so one missing from
            // the maps throws KeyNotFoundException.
            ILibraryDAO objLibraryDAO = Fake.Of<ILibraryDAO>(
                "LoadAuthors", Core.F(arrArgs => { ((IList<IEDITABLE_AUTHOR>)arrArgs[0]).Add(_objA1); ((IList<IEDITABLE_AUTHOR>)arrArgs[0]).Add(_objA2); return null; }),
                "LoadLibraries", Core.F(arrArgs => { ((IList<IEDITABLE_LIBRARY>)arrArgs[0]).Add(mapLibraries[(IAUTHOR)arrArgs[1]]); return null; }),
                "LoadAllProducts", Core.F(arrArgs => { mapProducts[(ILIBRARY)arrArgs[1]].ToList().ForEach(((IList<IEDITABLE_PRODUCT>)arrArgs[0]).Add); return null; }));
            // Only L1 gets the typical. The list for L2 is left empty.
            ILibraryTypicalDAO objTypicalDAO = Fake.Of<ILibraryTypicalDAO>("LoadAllTypicals", Core.F(arrArgs =>
            {
                if (arrArgs[1] == _objL1)
                {
                    ((IList<IEDITABLE_TYPICAL>)arrArgs[0]).Add(_objTypical);
                }
                return null;
            }));
            _objLocation = Core.NewLocation("Library", objLibraryDAO, "LibraryTypical", objTypicalDAO);
            _objSearchServices = ServiceManager.Current.GetManager(_objLocation).SearchServices;
        }

        private static IEDITABLE_PRODUCT Product(string sPartNumber, bool bDWG2D, bool bRFA)
        {
            return Fake.Of<IEDITABLE_PRODUCT>("PartNumber", sPartNumber,
                "DWG2D", bDWG2D ? Fake.Of<IEDITABLE_PRODUCT_DWG>("Filename", sPartNumber + ".dwg") : null,
                "RFA", bRFA ? Fake.Of<IEDITABLE_PRODUCT_RFA>("Filename", sPartNumber + ".rfa") : null);
        }

        /// <summary>
        /// Builds a single condition with the field's first available criteria.
        /// </summary>
        private ISearchResult[] Search(ISearchField objField, object objTerm, SearchGraphicFilter eFilter)
        {
            SearchCondition objCondition = SearchServices.CreateNewCondition(objTerm, objField, objField.CriteriaType.AvaliableCriterias[0]);
            return _objSearchServices.SearchAllConditions(new List<SearchCondition> { objCondition }, eFilter).Results.ToArray();
        }

        [Fact]
        public void LibraryConditionListsItsItemsWithTheChosenGraphics()
        {
            // With the RFA filter the DWG-only product drops out, and BOTH carries only its RFA
            // graphic. The typical is listed under either filter, after the products in library
            // order.
            ISearchResult[] arrResults = Search(SearchServices.LibraryField, _objL1, SearchGraphicFilter.RFA);

            Assert.Equal(new object[] { _objRFA, _objBoth, _objTypical }, arrResults.Select(objItem => (object)objItem.Item));
            IProductSearchResult objBoth = (IProductSearchResult)arrResults[1];
            Assert.Equal("BOTH.rfa", objBoth.RFAGraphic.Filename);
            Assert.Null(objBoth.DWG2DGraphic);

            // With DWG2D | RVT it is the RFA-only product that drops out.
            ISearchResult[] arrDWG = Search(SearchServices.LibraryField, _objL1, SearchGraphicFilter.DWG2D | SearchGraphicFilter.RVT);
            Assert.Equal(new object[] { _objDWG, _objBoth, _objTypical }, arrDWG.Select(objItem => (object)objItem.Item));
        }

        [Fact]
        public void AuthorConditionKeepsOnlyThatAuthorsLibraries()
        {
            ISearchResult[] arrResults = Search(SearchServices.AuthorField, _objA2, SearchGraphicFilter.Any);

            // A2 holds only L2, so only OTHER is found, with its DWG graphic.
            Assert.Equal(new object[] { _objOther }, arrResults.Select(objItem => (object)objItem.Item));
            Assert.NotNull(((IProductSearchResult)arrResults[0]).DWG2DGraphic);
        }

        [Fact]
        public void RefreshedSearchHoldsOnlyTheNewResults()
        {
            SearchCondition objCondition = SearchServices.CreateNewCondition(_objA2, SearchServices.AuthorField, SearchServices.AuthorField.CriteriaType.AvaliableCriterias[0]);
            ISearch objSearch = _objSearchServices.SearchAllConditions(new List<SearchCondition> { objCondition }, SearchGraphicFilter.Any);
            // After the refresh there is still one result, so RefreshResults replaces the results
            // rather than appending to them.
            objSearch.RefreshResults(_objLocation);

            Assert.Equal(new object[] { _objOther }, objSearch.Results.Select(objItem => (object)objItem.Item));
        }
    }
}
