/*
 * Tests the XML-backed author, library, product and typical services through the shared Library
 * fixture, plus a private subclass of XmlDAOLibrary that calls its library cache directly. Tests
 * that change files first take a copy with Library.Copy and register it as a new read-only
 * location under a name of their own. They then reach it through LocationTests.Location and
 * ServiceManager.GetManager, so the fixture's files stay as they are. Two tests run real threads
 * against one DAO instance: one checks that concurrent first opens of a library return one object,
 * the other that closing entries while others open throws nothing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Services;
using Xunit;

namespace PELRIMEX.Core.DAO.XmlDAO.Tests
{
    public class LibraryTests
    {
        [Fact]
        public void AuthorsAndLibrariesAreLoaded()
        {
            List<IAUTHOR> lstAuthors = new List<IAUTHOR>();
            // LoadAuthors fills the list it is given. The Single() call below then requires the
            // fixture to hold exactly one author, so adding an author breaks this test.
            Library.Manager.AuthorServices.LoadAuthors(lstAuthors);
            List<ILIBRARY> lstLibraries = new List<ILIBRARY>();
            Library.Manager.LibraryServices.LoadLibraries(lstLibraries, lstAuthors.Single());

            Assert.Equal("Acme", lstAuthors[0].Name);
            // Names are sorted before comparing because the order LoadLibraries returns is not
            // part of what is checked.
            Assert.Equal(new[] { "Chairs", "Tables" }, lstLibraries.Select(objLibrary => objLibrary.Name).OrderBy(s => s));
            Assert.True(Library.Chairs.IsPricingON);
            // Values come back typed: "seats" must equal the int 4 and "stackable" the bool true,
            // so a value left as text would fail both asserts.
            Assert.Equal(4, Library.Chairs.GenericExtendedProperties.GetMapExtendedPropertyValues()["seats"].Value);
            Assert.Equal(true, Library.Chairs.GenericExtendedProperties.GetMapExtendedPropertyValues()["stackable"].Value);
        }

        [Fact]
        public void DecimalPropertiesAreReadAlikeInACommaCulture()
        {
            // The copy is edited rather than the fixture, so other tests still see the fixture's
            // original files.
            string sPath = Library.Copy("Library");
            // Replaces A1's author file with one that holds a single Float property written with a
            // dot as decimal separator.
            File.WriteAllText(Path.Combine(sPath, "A1", "author.xml"), "<author number=\"A1\" name=\"Acme\"><genericExtendedProperties><genericExtendedProperty identifier=\"margin\" type=\"Float\" value=\"0.25\" /></genericExtendedProperties></author>");
            string sLibraryFile = Path.Combine(sPath, "A1", "L1", "Common", "library.xml");
            // Inserts a second Float property by a plain text replace. This needs the copied
            // library.xml to contain a closing genericExtendedProperties tag; without it nothing
            // is inserted and the "width" lookup fails.
            File.WriteAllText(sLibraryFile, File.ReadAllText(sLibraryFile).Replace("</genericExtendedProperties>", "<genericExtendedProperty identifier=\"width\" type=\"Float\" value=\"1.5\" /></genericExtendedProperties>"));
            ServiceManager.Current.LocationServices.SaveNewLocation("Decimals", sPath, LocationAccess.Read);
            LocationManager objManager = ServiceManager.Current.GetManager(LocationTests.Location("Decimals"));
            CultureInfo objCulture = Thread.CurrentThread.CurrentCulture;
            // In de-DE the comma is the decimal separator and the dot groups digits, so a parse
            // that follows the current culture would turn "0.25" into 25 instead of 0.25.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                IAUTHOR objAuthor = objManager.AuthorServices.GetAuthor("A1");

                Assert.Equal(0.25, objAuthor.GenericExtendedProperties.GetMapExtendedPropertyValues()["margin"].Value);
                Assert.Equal(1.5, objManager.LibraryServices.GetLibrary("L1", objAuthor).GenericExtendedProperties.GetMapExtendedPropertyValues()["width"].Value);
            }
            finally
            {
                // Restored in finally so a failing assert does not leave the thread in de-DE for
                // the tests that follow.
                Thread.CurrentThread.CurrentCulture = objCulture;
            }
        }

        /// <summary>
        /// Wraps the cache calls of XmlDAOLibrary for author A1 on the fixture's main location; the
        /// other three base constructor arguments are passed as null.
        /// </summary>
        private class LibraryDAO : XmlDAOLibrary
        {
            public LibraryDAO() : base(Library.Location, null, null, null) { }

            public object OpenLibrary(string sLibraryNumber)
            {
                // Returns the object the DAO gives back for that library; the threading test
                // compares these objects with Distinct.
                return GetLibraryDB("A1", sLibraryNumber);
            }

            public void CloseLibrary(string sLibraryNumber)
            {
                // Removes that library's entry from the DAO's cache, which the race test below
                // runs against concurrent opens.
                ClearLibraryDBFromCache("A1", sLibraryNumber);
            }
        }

        [Fact]
        public void LibraryOpenedByManyThreadsAtOnceGetsOneDatabase()
        {
            LibraryDAO objDAO = new LibraryDAO();
            // One DAO serves all 50 rounds, and each round uses a new number from L100 to L149, so
            // each round's opens find nothing cached for that number yet.
            for (int iLibrary = 0; iLibrary < 50; iLibrary++)
            {
                string sLibraryNumber = "L" + (100 + iLibrary);
                object[] arrDBs = new object[8];
                // The barrier holds every thread until all eight have called SignalAndWait, so
                // their OpenLibrary calls start together and race on the same uncached number.
                Barrier objBarrier = new Barrier(arrDBs.Length);
                // Each thread writes only its own slot i, so the array needs no lock; the Join
                // calls below finish every write before the assertion reads it.
                Thread[] arrThreads = Enumerable.Range(0, arrDBs.Length).Select(i => new Thread(() =>
                {
                    objBarrier.SignalAndWait();
                    arrDBs[i] = objDAO.OpenLibrary(sLibraryNumber);
                })).ToArray();
                foreach (Thread objThread in arrThreads)
                {
                    objThread.Start();
                }
                foreach (Thread objThread in arrThreads)
                {
                    objThread.Join();
                }

                // One distinct value means all eight threads received the same object; a second
                // value would show two databases built for one library.
                Assert.Single(arrDBs.Distinct());
            }
        }

        [Fact]
        public void LibrariesClosedWhileOthersAreOpenedGiveNoError()
        {
            for (int iRound = 0; iRound < 10; iRound++)
            {
                // A new DAO each round, so every round starts with an empty cache.
                LibraryDAO objDAO = new LibraryDAO();
                // Set by the main thread once its opens are done; it is the closer's only stop
                // condition.
                ManualResetEventSlim objOpened = new ManualResetEventSlim();
                // The closer catches its own exception into this variable, because a failure on
                // another thread would not turn into this test's failure.
                Exception objError = null;
                Thread objCloser = new Thread(() =>
                {
                    try
                    {
                        // Walks L0 to L999 and wraps back to L0, repeating until the event is set,
                        // so closes keep hitting numbers the main thread is opening.
                        for (int i = 0; !objOpened.IsSet; i = (i + 1) % 1000)
                        {
                            objDAO.CloseLibrary("L" + i);
                        }
                    }
                    catch (Exception objException)
                    {
                        objError = objException;
                    }
                });
                objCloser.Start();
                try
                {
                    for (int i = 0; i < 1000; i++)
                    {
                        // Opens L0 to L999 once each, adding entries to the cache while the closer
                        // removes them.
                        objDAO.OpenLibrary("L" + i);
                    }
                }
                finally
                {
                    // Set and Join sit in finally so the closer stops even when an open throws;
                    // without Set its loop would never end and Join would hang.
                    objOpened.Set();
                    objCloser.Join();
                }

                // Read after Join, so the closer has finished and objError holds its last value.
                Assert.Null(objError);
            }
        }

        [Fact]
        public void ProductIsReadWithItsGraphics()
        {
            // Looks up a product by part number; the last assert shows an unknown number yields
            // null rather than an exception.
            IPRODUCT objProduct = Library.Product("CH-100");

            Assert.Equal("Office chair", objProduct.Description);
            Assert.Equal("ch100.dwg", objProduct.DWG2D.Filename);
            Assert.Equal("ch100_3d.dwg", objProduct.DWG3D.Filename);
            Assert.Equal("Chair", objProduct.RFA.FamilyType);
            Assert.Null(Library.Product("NOPE"));
        }

        [Fact]
        public void NumberPropertyWithNoDefaultTakesAValueAndKeepsItWhenGivenNull()
        {
            string sPath = Library.Copy("Library");
            ServiceManager.Current.LocationServices.SaveNewLocation("NoDefault", sPath, LocationAccess.Read);
            LocationManager objManager = ServiceManager.Current.GetManager(LocationTests.Location("NoDefault"));
            IAUTHOR objAuthor = objManager.AuthorServices.GetAuthor("A1");
            // The cast requires this product to support editing even though its location was
            // registered with Read access; otherwise it throws InvalidCastException.
            IEDITABLE_PRODUCT objProduct = (IEDITABLE_PRODUCT)objManager.ProductServices.GetProduct("CH-100", objManager.LibraryServices.GetLibrary("L1", objAuthor));
            IEDITABLE_LIBRARY_EXTENDED_PROPERTIES_MANAGER objDefinitions = ((IEDITABLE_LIBRARY)objProduct.Library).ExtendedProperties;
            // Defines "legs" for the product's category type on the library; the assert requires
            // this definition to be new.
            Assert.True(objDefinitions.CreateExtendedProperty(objProduct.CategoryType, "legs"));
            IEDITABLE_LIBRARY_EXTENDED_PROPERTY objLegs = objDefinitions.GetExtendedProperty(objProduct.CategoryType, "legs");
            objLegs.Type = ExtendedPropertyType.Integer;
            // With no default, the value set on the product is all the property has.
            objLegs.DefaultValue = null;

            Assert.True(objProduct.ExtendedProperties.CreateExtendedProperty("legs", 4));
            // Setting null must not clear the value: the next line still expects the 4 set above.
            objProduct.ExtendedProperties["legs"].Value = null;
            Assert.Equal(4, objProduct.ExtendedProperties["legs"].AsInteger());
        }

        [Fact]
        public void LibraryTypicalIsReadFromItsProjectFile()
        {
            // Looked up by typical, library and author numbers; TY9 on the last line yields null
            // for the same library.
            ILIBRARY_TYPICAL objTypical = Library.Manager.LibraryTypicalServices.GetTypical("TY1", "L1", "A1");
            List<ITypical> lstByProduct = new List<ITypical>();
            // Fills the list with the typicals whose project holds CH-200; TY1 must be the only
            // one.
            Library.Manager.LibraryTypicalServices.SearchTypicalsByProduct(lstByProduct, Library.Product("CH-200"));
            // Classification C1 must list TY1 among its Typicals, so the link also runs from class
            // to typical.
            IPRODUCT_CLASSIFICATION objClass = Library.Manager.ProductServices.GetClassification("C1", Library.Chairs);

            Assert.Equal("Office set", objTypical.Name);
            Assert.Equal(new[] { "CH-100", "CH-200" }, objTypical.Project.GetItems().Select(objItem => objItem.ProductPartNumber).OrderBy(s => s));
            Assert.Equal("TY1", lstByProduct.Single().Number);
            Assert.Equal("TY1", objClass.Typicals.Single().Number);
            Assert.Null(Library.Manager.LibraryTypicalServices.GetTypical("TY9", "L1", "A1"));
        }
    }
}
