using System.IO;
using System.Linq;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Services;
using PELRIMEX.Core.DAO.XmlDAO.Tests;
using Xunit;

namespace PELRIMEX.Core.Tests
{
    public class CategoryAndPathTests
    {
        [Fact]
        public void FromIdentifierFindsTheCategoryAndFallsBackToDefault()
        {
            // A dotted identifier maps back to the same static instance, not to a copy.
            Category objFloor = Category.FromIdentifier("Category.MEP.Electrical.Outlets.FLOOR");

            Assert.Same(Category.MEP.Electrical.Outlets.FLOOR, objFloor);
            Assert.Equal("Category.MEP.Electrical.Outlets", objFloor.ParentIdentifier);
            Assert.True(objFloor.IsDerivedFrom(typeof(Category.MEP.Electrical)));
            // An unknown leaf or a foreign root gives Category.Default instead of null.
            Assert.Same(Category.Default, Category.FromIdentifier("Category.MEP.Electrical.Outlets.NOSUCH"));
            Assert.Same(Category.Default, Category.FromIdentifier("Other.MEP"));
        }

        [Fact]
        public void IdentifierWithExtraSegmentsKeepsTheCategoryInstances()
        {
            Category objFloor = Category.MEP.Electrical.Outlets.FLOOR;

            // One segment past a real category also falls back to Default. The lookup must not
            // replace the existing instances.
            Assert.Same(Category.Default, Category.FromIdentifier("Category.MEP.Electrical.Outlets.FLOOR.Extra"));
            Assert.Same(objFloor, Category.MEP.Electrical.Outlets.FLOOR);
            Assert.Same(objFloor, Category.FromIdentifier("Category.MEP.Electrical.Outlets.FLOOR"));
        }

        [Fact]
        public void EveryCategoryIsListedOnceAndShowsItsName()
        {
            var lstCategories = Category.GetAllCategories();

            Assert.Equal(lstCategories.Count, lstCategories.Select(objItem => objItem.Identifier).Distinct().Count());
            Assert.Contains(Category.Default, lstCategories);
            // The count includes Default. Adding or removing a category means changing this
            // number.
            Assert.Equal(186, lstCategories.Count);
            Assert.All(lstCategories, objItem => Assert.Equal(objItem.Name, objItem.ShowName));
        }

        [Fact]
        public void StoragePathsFollowTheLocationLayout()
        {
            // A fake location whose Path is the catalog root.
            ILOCATION objLocation = Fake.Of<ILOCATION>("Path", "/data/catalog");

            // Library content sits under author, library and Common, and library extensions under
            // Extended. Author-wide data sits under the author's Extended. Inbox and statistics
            // sit directly under the root. Path.Combine keeps separators right for the platform.
            Assert.Equal(Path.Combine("/data/catalog", "A1", "L1", "Common", "AEC"), ServiceManager.GetCurrentLocationLibraryAECPath(objLocation, "A1", "L1"));
            Assert.Equal(Path.Combine("/data/catalog", "A1", "L1", "Common", "MEP"), ServiceManager.GetCurrentLocationLibraryMEPPath(objLocation, "A1", "L1"));
            Assert.Equal(Path.Combine("/data/catalog", "A1", "L1", "Common", "Images"), ServiceManager.GetCurrentLocationLibraryImagesPath(objLocation, "A1", "L1"));
            Assert.Equal(Path.Combine("/data/catalog", "A1", "L1", "Extended", "prices"), ServiceManager.GetCurrentLocationLibraryExtendedPath(objLocation, "A1", "L1", ServiceManager.G_S_LIBRARY_PRICES_FOLDER_NAME));
            Assert.Equal(Path.Combine("/data/catalog", "A1", "Extended", "Textures"), ServiceManager.GetCurrentLocationAuthorTexturesPath(objLocation, "A1"));
            Assert.Equal(Path.Combine("/data/catalog", "A1", "Extended", "Modules", "7"), ServiceManager.GetCurrentLocationAuthorModulesPath(objLocation, "A1", 7));
            Assert.Equal(Path.Combine("/data/catalog", "Inbox", "Typicals"), ServiceManager.GetLocationInboxTypicalsPath(objLocation));
            Assert.Equal(Path.Combine("/data/catalog", "Statistics"), ServiceManager.GetLocationStatisticsPath(objLocation));
        }
    }
}
