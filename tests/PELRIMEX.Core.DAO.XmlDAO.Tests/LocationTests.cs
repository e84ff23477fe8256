/*
 * Tests LocationServices: registering locations by name and path, the listener calls each attempt
 * produces, the access a location is given, plus comparing a library with a newer folder and
 * removing libraries. The Location helper reloads every registered location on each call and picks
 * one by name; LibraryTests uses it too. Tests that change files work on a copy registered under
 * its own name, so the fixture's Library.Manager keeps its libraries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELRIMEX.Core.DAO;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Services;
using Xunit;

namespace PELRIMEX.Core.DAO.XmlDAO.Tests
{
    public class LocationTests
    {
        internal static ILOCATION Location(string sName)
        {
            List<ILOCATION> lstLocations = new List<ILOCATION>();
            ServiceManager.Current.LocationServices.LoadLocations(lstLocations);
            // Single throws when no location or more than one has this name, so each test
            // registers a name no other test uses.
            return lstLocations.Single(objLocation => objLocation.Name == sName);
        }

        [Fact]
        public void LocationIsAddedWithItsAccessAndBadOnesAreRefused()
        {
            string sPath = Library.Copy("Library");
            LocationServices objServices = ServiceManager.Current.LocationServices;
            LocationServices.IAddNewLocationListener objListener = Fake.Of<LocationServices.IAddNewLocationListener>(out Fake objCalls);
            objServices.AddListener(objListener);
            objServices.SaveNewLocation("Archive", sPath, LocationAccess.Read);
            // The same name with another path is refused with NameAlreadyExists, so the Archive
            // location keeps the copy's path.
            objServices.SaveNewLocation("Archive", Library.Root, LocationAccess.Read);
            // A path that does not exist is refused with PathNotFound.
            objServices.SaveNewLocation("Other", Path.Combine(Library.Root, "missing"), LocationAccess.Read);
            // Removed before the asserts so later registrations in other tests no longer reach
            // this fake.
            objServices.RemoveListener(objListener);
            ILOCATION objArchive = Location("Archive");

            Assert.Equal(new[] { "LocationSaved", "NameAlreadyExists", "PathNotFound" }, objCalls.Calls);
            Assert.Equal(LocationAccess.Read, objArchive.Access);
            Assert.True(objArchive.IsAvailable);
            // Adding locations leaves the main location as the fixture's.
            Assert.Equal(Library.Location.Number, objServices.GetMainLocation().Number);
            // Read access makes DownloadLibrary throw UnauthorizedAccessException.
            Assert.Throws<UnauthorizedAccessException>(() => ServiceManager.Current.GetManager(objArchive).LibraryServices.DownloadLibrary("A1", "L1", null));
        }

        [Fact]
        public void LibraryIsComparedWithANewVersionAndRemoved()
        {
            // Compares the installed Chairs library with the Update folder next to the test
            // binaries. The last asserts show that products and graphics each come back as added,
            // changed and removed lists.
            ILibraryCompareResult objResult = Library.Manager.LibraryServices.CompareLibrary(Library.Chairs, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Update"));
            string sPath = Library.Copy("Library");
            // A library folder without its library file is no library.
            Directory.CreateDirectory(Path.Combine(sPath, "A1", "L9"));
            ServiceManager.Current.LocationServices.SaveNewLocation("Copy", sPath, LocationAccess.Read);
            LocationManager objManager = ServiceManager.Current.GetManager(Location("Copy"));
            IAUTHOR objAuthor = objManager.AuthorServices.GetAuthor("A1");
            // Removes L2 from the copy only. Afterwards LoadLibraries lists just Chairs and
            // GetLibrary returns null for L2.
            objManager.LibraryServices.RemoveLibrary(objManager.LibraryServices.GetLibrary("L2", objAuthor));
            List<ILIBRARY> lstLibraries = new List<ILIBRARY>();
            objManager.LibraryServices.LoadLibraries(lstLibraries, objAuthor);

            Assert.Equal(new[] { "CH-300" }, objResult.AddedProducts);
            Assert.Equal(new[] { "CH-100" }, objResult.ChangedProducts);
            Assert.Equal(new[] { "CH-200" }, objResult.RemovedProducts);
            Assert.Equal(new[] { "ch300.dwg" }, objResult.AddedGraphics);
            Assert.Equal(new[] { "ch100.dwg" }, objResult.ChangedGraphics);
            Assert.Equal(new[] { "ch200.dwg" }, objResult.RemovedGraphics);
            Assert.Equal("Chairs", lstLibraries.Single().Name);
            Assert.Null(objManager.LibraryServices.GetLibrary("L2", objAuthor));
            // Null because L9's folder holds no library file.
            Assert.Null(objManager.LibraryServices.GetLibrary("L9", objAuthor));
        }

        [Fact]
        public void LibraryWithoutGraphicsIsComparedWithANewVersion()
        {
            // The installed library L2 has no graphics folder, so every new graphic is added.
            ILIBRARY objTables = Library.Manager.LibraryServices.GetLibrary("L2", Library.Author);
            ILibraryCompareResult objResult = Library.Manager.LibraryServices.CompareLibrary(objTables, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Update"));

            // Sorted because the order is not what is checked. ch100.dwg counts as added here,
            // although for Chairs it counted as changed.
            Assert.Equal(new[] { "ch100.dwg", "ch300.dwg" }, objResult.AddedGraphics.OrderBy(s => s));
            Assert.Empty(objResult.RemovedGraphics);
        }
    }
}
