using System.Collections.Generic;
using System.Linq;
using PELRIMEX.Core.DAO;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Entities.Search;
using PELRIMEX.Core.Services;
using Xunit;

namespace PELRIMEX.Core.DAO.XmlDAO.Tests
{
    public class UserDataTests
    {
        /// <summary>
        /// Load order is kept, so the asserts also check the order the statistics give. The related
        /// list is sorted before it is compared.
        /// </summary>
        private static string[] Numbers(IEnumerable<ILIBRARY_ITEM> lstItems)
        {
            return lstItems.Select(objItem => objItem.Identifier).ToArray();
        }

        [Fact]
        public void UserTagIsAppliedFoundBySearchAndRemoved()
        {
            IPRODUCT objStool = Library.Product("CH-200");
            Library.Manager.UserTagsServices.ApplyUserTag(objStool, "kitchen");
            List<string> lstTags = new List<string>();
            Library.Manager.UserTagsServices.LoadUserTags(lstTags, objStool);
            List<ISearchResult> lstResults = new List<ISearchResult>();
            // The search runs while the tag is still applied, so the item must be found by its
            // user tag alone.
            Library.Manager.SearchServices.Search("kitchen", lstResults, SearchGraphicFilter.Any);
            Library.Manager.UserTagsServices.RemoveUserTag(objStool, "kitchen");
            List<string> lstAfter = new List<string>();
            // A fresh list is loaded after removal, so an empty result shows the tag is really
            // gone.
            Library.Manager.UserTagsServices.LoadUserTags(lstAfter, objStool);

            Assert.Equal(new[] { "kitchen" }, lstTags);
            Assert.Equal("CH-200", lstResults.Single().Item.Identifier);
            Assert.Empty(lstAfter);
        }

        [Fact]
        public void FavoriteIsSavedInItsGroupAndReadBack()
        {
            IPRODUCT objChair = Library.Product("CH-100");
            IFavoriteDAO objDAO = ServiceManager.Current.FavoriteDAO;
            PELRIMEXFavoriteGroup objGroup = new PELRIMEXFavoriteGroup("G1", "Mine", false);
            objDAO.SaveGroup(objGroup);
            PELRIMEXProductFavorite objFavorite = new PELRIMEXProductFavorite(objGroup, objChair);
            objDAO.SaveFavorite(objFavorite);

            List<PELRIMEXFavoriteGroup> lstGroups = new List<PELRIMEXFavoriteGroup>();
            // The boolean argument is false here, as on the reload below.
            objDAO.LoadGroups(lstGroups, false);
            PELRIMEXProductFavorite objRead = (PELRIMEXProductFavorite)lstGroups.Single(objItem => objItem.Number == "G1").Favorites.Single();
            Assert.Equal("Mine", lstGroups.Single(objItem => objItem.Number == "G1").Name);
            Assert.Equal("CH-100", objRead.Product.PartNumber);
            // The link is checked through the favorite's object number and the group number, not
            // through the loaded objects.
            Assert.True(objDAO.IsObjectLinkedToGroup(objFavorite.ObjectNumber, "G1"));
            objDAO.Remove(objRead);
            // Cleared so that a load which appends cannot leave a second G1 for Single to fail on.
            lstGroups.Clear();
            objDAO.LoadGroups(lstGroups, false);
            Assert.Empty(lstGroups.Single(objItem => objItem.Number == "G1").Favorites);
        }

        [Fact]
        public void StatisticsGiveRecentTopRelatedAndSuggestedItems()
        {
            IPRODUCT objChair = Library.Product("CH-100"), objStool = Library.Product("CH-200");
            // The table comes from library L2 of the same author, so the statistics cover items of
            // more than one library.
            IPRODUCT objTable = Library.Manager.ProductServices.GetProduct("TB-1", Library.Manager.LibraryServices.GetLibrary("L2", Library.Author));
            StatisticsServices objStatistics = Library.Manager.StatisticsServices;
            // Uses: stool once, chair twice with stool and table logged beside it. The table is
            // only viewed, never used.
            objStatistics.LogUse(new List<ILIBRARY_ITEM>(), objStool);
            objStatistics.LogUse(new List<ILIBRARY_ITEM> { objStool, objTable }, objChair);
            objStatistics.LogUse(new List<ILIBRARY_ITEM>(), objChair);
            objStatistics.LogView(objTable);
            objStatistics.LogView(objTable);
            objStatistics.LogSearch("chair");

            List<ILIBRARY_ITEM> lstRecent = new List<ILIBRARY_ITEM>(), lstPage = new List<ILIBRARY_ITEM>(), lstTop = new List<ILIBRARY_ITEM>(),
                lstRelated = new List<ILIBRARY_ITEM>(), lstSuggested = new List<ILIBRARY_ITEM>(), lstValidated = new List<ILIBRARY_ITEM>();
            // Recent holds used items only, most recent first, so the viewed table is absent.
            objStatistics.LoadRecentItems(lstRecent, 0, 10);
            // Starting at 1 with room for 1 returns only the second recent item, CH-200.
            objStatistics.LoadRecentItems(lstPage, 1, 1);
            objStatistics.LoadTopItems(lstTop, 0, 10);
            // Related items of the chair are those logged with its use: the stool and the table.
            objStatistics.LoadRelatedItems(lstRelated, objChair, 0, 10);
            objStatistics.LoadSuggestedItems(lstSuggested, 0, 10);
            // The list's own Add is passed as the second argument, and each recent item must still
            // appear exactly once.
            objStatistics.LoadRecentItemsValidationProduct(lstValidated, lstValidated.Add, 0, 10);

            Assert.Equal(new[] { "CH-100", "CH-200" }, Numbers(lstRecent));
            Assert.Equal(new[] { "CH-200" }, Numbers(lstPage));
            Assert.Equal(new[] { "CH-100", "CH-200", "TB-1" }, Numbers(lstTop));
            Assert.Equal(new[] { "CH-200", "TB-1" }, Numbers(lstRelated).OrderBy(s => s));
            // Only the table is suggested, the one item that was viewed and never used.
            Assert.Equal(new[] { "TB-1" }, Numbers(lstSuggested));
            Assert.Equal(new[] { "CH-100", "CH-200" }, Numbers(lstValidated));
        }
    }
}
