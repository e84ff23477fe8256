using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELRIMEX.Common.Interface.Models;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Entities.Advertisement;
using Xunit;

namespace PELRIMEX.Common.Interface.Tests
{
    public class ServicesTests
    {
        public ServicesTests()
        {
            Content.Start();
        }

        [Fact]
        public void ProductFavoriteGoesToTheLockedProductGroupAndIsSaved()
        {
            // Starts from an empty favorites store for this test.
            ServiceFavorite.Initialize();
            IPRODUCT objChair = Content.Product("L1", "CH-100");

            PELRIMEXProductFavorite objFavorite = ServiceFavorite.SaveNewFavorite(objChair);

            List<PELRIMEXFavoriteGroup> lstGroups = new List<PELRIMEXFavoriteGroup>();
            ServiceFavorite.LoadGroups(lstGroups, false);
            // A product favorite is placed in the group numbered "FAVORITE". That group is locked,
            // and its name is compared as the key string as it stands.
            PELRIMEXFavoriteGroup objGroup = lstGroups.Single(objItem => objItem.Number == "FAVORITE");
            Assert.True(objGroup.Locked);
            Assert.Equal("FavoriteProductGroup_DefaultName", objGroup.Name);
            Assert.Equal("CH-100", ((PELRIMEXProductFavorite)objGroup.Favorites.Single()).Product.PartNumber);
            Assert.True(ServiceFavorite.IsLinkedToAnyFavorite(objChair));
            // Only the saved product counts as linked; another product of the same library does
            // not.
            Assert.False(ServiceFavorite.IsLinkedToAnyFavorite(Content.Product("L1", "CH-200")));

            ServiceFavorite.Remove(objGroup.Favorites.Single());
            Assert.False(ServiceFavorite.IsLinkedToAnyFavorite(objChair));
        }

        [Fact]
        public void AGroupTakesAHundredFavoritesAndNoMore()
        {
            ServiceFavorite.Initialize();
            PELRIMEXFavoriteGroup objGroup = ServiceFavorite.SaveNewGroup("PROJECTS", "Projects", false);

            // The limit is filled exactly. The count checked at the end is 100.
            for (int i = 0; i < ServiceFavorite.G_I_MAX_FAVORITES_PER_GROUP; i++)
            {
                Assert.True(ServiceFavorite.SaveFavorite(new PELRIMEXProjectFavorite(objGroup, "P" + i, "Project " + i, "PRJ" + i)));
            }
            // The 101st favorite is refused with false rather than an exception.
            bool bSavedOverLimit = ServiceFavorite.SaveFavorite(new PELRIMEXProjectFavorite(objGroup, "P100", "Project 100", "PRJ100"));
            // A group that was never saved also takes no favorite.
            bool bSavedInMissingGroup = ServiceFavorite.SaveFavorite(new PELRIMEXProjectFavorite(new PELRIMEXFavoriteGroup("NONE", "None", false), "X", "X", "X"));

            List<PELRIMEXFavoriteGroup> lstGroups = new List<PELRIMEXFavoriteGroup>();
            ServiceFavorite.LoadGroups(lstGroups, false);
            Assert.False(bSavedOverLimit);
            Assert.False(bSavedInMissingGroup);
            Assert.Equal(100, lstGroups.Single(objItem => objItem.Number == "PROJECTS").Favorites.Count);
        }

        [Fact]
        public void LocalTypicalGroupsAreCreatedWithFreeNames()
        {
            List<ModelLocalTypicalGroup> lstFirst = ServiceTypical.GetLocalTypicalGroups();
            ModelLocalTypicalGroup objWalls = ServiceTypical.CreateNewLocalTypicalGroup("Walls");
            // "walls" differs from "Walls" only by case, yet it gets " 1" appended. The free-name
            // check ignores case.
            ModelLocalTypicalGroup objWalls1 = ServiceTypical.CreateNewLocalTypicalGroup("walls");

            // With no groups yet, the first read creates a single default group.
            Assert.Equal("LocalTypicalGroup_DefaultName", lstFirst.Single().Name);
            Assert.Equal("Walls", objWalls.Name);
            Assert.Equal("walls 1", objWalls1.Name);
            Assert.Equal(new[] { "LocalTypicalGroup_DefaultName", "Walls", "walls 1" }, ServiceTypical.GetLocalTypicalGroups().Select(objItem => objItem.Name));
        }

        [Fact]
        public void CorporateSettingsAreReadFromTheRoamingFolder()
        {
            // HasPermissionUpdateLibrary is not in the file and still reads true, so a missing
            // entry means the permission is given.
            File.WriteAllText(Path.Combine(ServiceMain.GetDefaultRoamingPath(), "Settings.xml"),
                "<settings><libraryinstall value=\"false\"/><librarybackup value=\"true\"/></settings>");

            IGlobalSettings objSettings = ServiceCorporate.LoadGlobalSettings();

            Assert.False(objSettings.HasPermissionInstallLibrary);
            Assert.True(objSettings.HasPermissionUpdateLibrary);
            Assert.True(objSettings.ShouldBackupLibrary);
        }

        [Fact]
        public void PreferencesAreWrittenToAndReadFromTheRegistry()
        {
            ServiceRegistryCommon.SetProductGroupsSource(new[] { "FAVORITE", "PROJECTS" });
            ServiceRegistryCommon.SetSequentialInsert(false);
            ServiceRegistryCommon.SetRegProperty("TEST_INT", 42);

            Assert.Equal(new[] { "FAVORITE", "PROJECTS" }, ServiceRegistryCommon.GetProductGroupsSource());
            Assert.False(ServiceRegistryCommon.GetSequentialInsert());
            Assert.Equal(42, ServiceRegistryCommon.GetRegPropertyInt("TEST_INT"));
            // A value never written reads as 0.
            Assert.Equal(0, ServiceRegistryCommon.GetRegPropertyInt("TEST_INT_MISSING"));

            // An empty list is written and read back as empty, not as null.
            ServiceRegistryCommon.SetProductGroupsSource(new string[0]);
            Assert.Empty(ServiceRegistryCommon.GetProductGroupsSource());
        }

        [Fact]
        public void AdsOfAProductTakeTurnsAndKeepTheirBreaks()
        {
            // Dates use the invariant culture in "MM/dd/yyyy HH:mm:ss". Release is a day ago,
            // deadline a day ahead, and sPast two days ago.
            string sRelease = DateTime.Now.AddDays(-1).ToString("MM/dd/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            string sDeadline = DateTime.Now.AddDays(1).ToString("MM/dd/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            string sPast = DateTime.Now.AddDays(-2).ToString("MM/dd/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            // break and runtime are in seconds: 3600 is the hour that ad 2 waits.
            string sAd = "<ad id=\"{0}\" name=\"Ad{0}\" break=\"{1}\" runtime=\"30\" release=\"{2}\" deadline=\"{3}\" enabled=\"True\" fullscreen=\"False\"/>";
            Directory.CreateDirectory(PELRIMEXDataPackageAd.CONST_S_DEFAULT_ADS_DIR);
            File.WriteAllText(Path.Combine(PELRIMEXDataPackageAd.CONST_S_DEFAULT_ADS_DIR, "pkg.xml"),
                "<?xml version=\"1.0\" encoding=\"Windows-1252\"?><dataPackage id=\"pkg\" released=\"03/15/2024 14:05:00\"><products><product seed=\"12\" name=\"Chair\" term=\"chair\"/></products><ads>" +
                string.Format(sAd, 1, 0, sRelease, sDeadline) + string.Format(sAd, 2, 3600, sRelease, sDeadline) + string.Format(sAd, 3, 0, sRelease, sPast) +
                "</ads><sessions break=\"0\" id=\"9\"><session id=\"1\" name=\"All\"><ad id=\"1\"><product seed=\"12\"/></ad><ad id=\"2\"><product seed=\"12\"/></ad><ad id=\"3\"><product seed=\"12\"/></ad></session></sessions></dataPackage>");
            // Reset after the package is written so that the new file is read.
            AdService.ResetAds();

            // Ad 3 is past its deadline; ad 2 waits an hour once seen, ad 1 never waits.
            string[] arrShown = Enumerable.Range(0, 4).Select(i => AdService.NextAd(12)).Select(objAd => objAd == null ? null : objAd.Name).ToArray();

            // Ad1, then Ad2. Ad2 is now on its break, so Ad1 comes twice more.
            Assert.Equal(new[] { "Ad1", "Ad2", "Ad1", "Ad1" }, arrShown);
            // Seed 99 is in no session, so there is no ad.
            Assert.Null(AdService.NextAd(99));
        }
    }
}
