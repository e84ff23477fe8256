using System.Collections.Generic;
using System.Linq;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Entities.Search;
using PELRIMEX.Core.Errors;
using PELRIMEX.Core.Services;
using Xunit;

namespace PELRIMEX.Core.DAO.XmlDAO.Tests
{
    public class SavedSearchTests
    {
        private static ISearch StoolSearch()
        {
            SearchServices objSearch = Library.Manager.SearchServices;
            // The index is rebuilt before each search so it covers the current library.
            objSearch.GenerateSearchIndex();
            SearchCondition objCondition = SearchServices.CreateNewCondition("stool", SearchServices.ItemDescriptionField, SearchServices.ItemDescriptionField.CriteriaType.AvaliableCriterias[0]);
            return objSearch.SearchAllConditions(new List<SearchCondition> { objCondition }, SearchGraphicFilter.Any);
        }

        [Fact]
        public void SmartSearchIsSavedAndReadBack()
        {
            // Other tests may save searches to the same location, so the read back is matched by
            // the number given here.
            ISmartSearch objSaved = Library.Manager.SmartSearchServices.SaveNewSearch(StoolSearch(), "Stools");
            List<ISmartSearch> lstSearches = new List<ISmartSearch>();
            Library.Manager.SmartSearchServices.LoadSmartSearches(lstSearches);

            ISmartSearch objRead = lstSearches.Single(objSearch => objSearch.Number == objSaved.Number);
            Assert.Equal("Stools", objRead.Name);
            // In the test content only CH-200's description holds "stool".
            Assert.Equal("CH-200", objRead.Search.Results.Single().Item.Identifier);
        }

        [Fact]
        public void SharedFolderKeepsItsItemsAndSearches()
        {
            ISharedFolder objFolder = Library.Manager.SharedFolderServices.CreateNewSharedFolder("Office");
            Library.Manager.SharedFolderServices.AddItem(objFolder, Library.Product("CH-100"));
            // Only Name and Search are given. Every other member answers its default.
            ISmartSearch objSmart = Fake.Of<ISmartSearch>("Name", "Stools", "Search", StoolSearch());
            Library.Manager.SharedFolderServices.CopySearchToFolder(objFolder, objSmart);

            List<ISharedFolder> lstFolders = new List<ISharedFolder>();
            Library.Manager.SharedFolderServices.LoadRootFolders(lstFolders);
            // Matched by number, since other tests may create folders in the same location.
            ISharedFolder objRead = lstFolders.Single(objItem => objItem.Number == objFolder.Number);
            List<ILIBRARY_ITEM> lstItems = new List<ILIBRARY_ITEM>();
            Library.Manager.SharedFolderServices.LoadFolderItems(objRead, lstItems);
            List<ISharedSmartSearch> lstSearches = new List<ISharedSmartSearch>();
            Library.Manager.SharedFolderServices.LoadFolderSearches(objRead, lstSearches);

            Assert.Equal("Office", objRead.Name);
            Assert.Equal("CH-100", lstItems.Single().Identifier);
            Assert.Equal("CH-200", lstSearches.Single().Search.Results.Single().Item.Identifier);
            // The same product cannot be added to a folder twice.
            Assert.Throws<ItemAlreadyAddedToFolderException>(() => Library.Manager.SharedFolderServices.AddItem(objRead, Library.Product("CH-100")));
        }
    }
}
