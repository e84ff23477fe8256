/*
 * Covers XmlConverter round trips between objects and XML documents, PelreNorAppSettings saved to
 * and read from a file, the ads data package reader and its writers for three layouts, and
 * LocationServices.SaveNewLocation. It uses Core's temporary folders and the fake DAO whose
 * SaveLocation records its arguments in Core.SavedLocations. Part, Message and Catalogue are plain
 * models whose public properties XmlConverter walks: the root element is named after the type, and
 * scalar values become its attributes. The ads tests build packages from CONST_S_PACKAGE, read
 * them back per product seed, and check each written layout with XPath.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Entities.Advertisement;
using PELRIMEX.Core.Services;
using PELRIMEX.Core.Utils;
using Xunit;

namespace PELRIMEX.Core.Tests
{
    /// <summary>
    /// Used both as a single nested object (Main) and as list items (Parts).
    /// </summary>
    public class Part
    {
        public string Name { get; set; }
        public double Width { get; set; }
    }

    public class Message
    {
        /// <summary>
        /// The lists are created here because the collection initializers in the list test call Add
        /// on the existing lists and would throw on null.
        /// </summary>
        public Message() { Parts = new List<Part>(); Tags = new List<string>(); Sizes = new List<double>(); }
        public int Count { get; set; }
        public decimal Price { get; set; }
        public bool Read { get; set; }
        public DateTime Sent { get; set; }
        public LocationAccess Access { get; set; }
        /// <summary>
        /// Nullable members: Priority is checked in the full round trip, Fallback in its own test.
        /// </summary>
        public int? Priority { get; set; }
        public LocationAccess? Fallback { get; set; }
        public string Title { get; set; }
        public Part Main { get; set; }
        public List<Part> Parts { get; set; }
        public List<string> Tags { get; set; }
        public List<double> Sizes { get; set; }
        /// <summary>
        /// Has no setter: ConvertToDocument skips it unless a map of extra properties names it, and
        /// loading a document that holds it must not fail.
        /// </summary>
        public string Computed { get { return "not written"; } }
    }

    public class Catalogue
    {
        /// <summary>
        /// Dictionary property; its test checks only that conversion succeeds and still writes
        /// Name.
        /// </summary>
        public Catalogue() { Prices = new Dictionary<string, double>(); }
        public string Name { get; set; }
        public Dictionary<string, double> Prices { get; set; }
    }

    public class FilesTests
    {
        [Fact]
        public void XmlConverterRoundTripsAnObjectThroughAFile()
        {
            // The values cover int, decimal, bool, a UTC date, an enum, a nullable int, text with
            // an ampersand that needs escaping, and a nested object.
            Message objMessage = new Message { Count = 3, Price = 12.5m, Read = true, Sent = new DateTime(2024, 3, 5, 14, 7, 9, DateTimeKind.Utc), Access = LocationAccess.ReadWrite,
                Priority = 2, Title = "Fittings & pipes", Main = new Part { Name = "tee", Width = 0.25 } };
            objMessage.Parts.Add(new Part { Name = "elbow", Width = 1.5 });
            objMessage.Parts.Add(new Part { Name = "cap", Width = 2 });
            string sFile = Path.Combine(Core.NewFolder(), "message.xml");

            XmlDocument objDocument = XmlConverter.ConvertToDocument(objMessage);
            // The date is written as its digits only, year first, with no separators or time zone.
            Assert.Equal("20240305140709", objDocument.DocumentElement.Attributes["Sent"].Value);
            // No attribute is written for the read-only Computed.
            Assert.Null(objDocument.DocumentElement.Attributes["Computed"]);
            // The document goes through a file, so escaping on save and parsing on load are both
            // exercised.
            objDocument.Save(sFile);
            XmlDocument objLoaded = new XmlDocument();
            objLoaded.Load(sFile);
            Message objRead = new Message();
            XmlConverter.LoadFromDocument(objLoaded, objRead);

            Assert.Equal(3, objRead.Count);
            Assert.Equal(12.5m, objRead.Price);
            Assert.True(objRead.Read);
            // Compared after ToUniversalTime, so the value read must stand for the same instant,
            // whether it comes back as UTC or in local time.
            Assert.Equal(objMessage.Sent, objRead.Sent.ToUniversalTime());
            Assert.Equal(LocationAccess.ReadWrite, objRead.Access);
            Assert.Equal(2, objRead.Priority);
            Assert.Equal("Fittings & pipes", objRead.Title);
            Assert.Equal("tee", objRead.Main.Name);
            // Checks both the order of list items and their widths; the width 2 must come back so
            // that it prints as "2".
            Assert.Equal(new[] { "elbow:1.5", "cap:2" }, objRead.Parts.Select(objItem => objItem.Name + ":" + objItem.Width));
        }

        [Fact]
        public void XmlConverterLoadsADocumentSavedWithExtraProperties()
        {
            Message objMessage = new Message { Count = 3, Title = "Fittings" };
            // The map from type to extra property names makes Computed be written, with the value
            // its getter returns.
            XmlDocument objDocument = XmlConverter.ConvertToDocument(objMessage, new Dictionary<Type, IList<string>> { { typeof(Message), new List<string> { "Computed" } } });
            Assert.Equal("not written", objDocument.DocumentElement.Attributes["Computed"].Value);

            Message objRead = new Message();
            // Loading must skip the Computed attribute, since that property cannot be set, and
            // still read the other values.
            XmlConverter.LoadFromDocument(objDocument, objRead);

            Assert.Equal(3, objRead.Count);
            Assert.Equal("Fittings", objRead.Title);
        }

        [Fact]
        public void XmlConverterLoadsADocumentThatBeginsWithADeclaration()
        {
            XmlDocument objDocument = new XmlDocument();
            // A declaration and a comment come before the root element, so the loader must find
            // the element rather than take the document's first child node.
            objDocument.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\"?><!-- message --><Message Count=\"3\" Title=\"Fittings\" />");

            Message objRead = new Message();
            XmlConverter.LoadFromDocument(objDocument, objRead);

            Assert.Equal(3, objRead.Count);
            Assert.Equal("Fittings", objRead.Title);
        }

        [Fact]
        public void XmlConverterRoundTripsANullableEnum()
        {
            Message objRead = new Message();
            // Round trip done in memory, without a file.
            XmlConverter.LoadFromDocument(XmlConverter.ConvertToDocument(new Message { Fallback = LocationAccess.ReadWrite }), objRead);

            Assert.Equal(LocationAccess.ReadWrite, objRead.Fallback);
        }

        [Fact]
        public void XmlConverterRoundTripsListsOfStringsAndNumbers()
        {
            // Collection initializers add to the lists the constructor made.
            Message objMessage = new Message { Tags = { "tee", "elbow" }, Sizes = { 1.5, 2 } };
            Message objRead = new Message();
            XmlConverter.LoadFromDocument(XmlConverter.ConvertToDocument(objMessage), objRead);

            Assert.Equal(new[] { "tee", "elbow" }, objRead.Tags);
            // new[] { 1.5, 2 } is a double array, so the values must come back as doubles.
            Assert.Equal(new[] { 1.5, 2 }, objRead.Sizes);
        }

        [Fact]
        public void XmlConverterWritesAnObjectWithADictionary()
        {
            Catalogue objCatalogue = new Catalogue { Name = "Fittings" };
            objCatalogue.Prices["tee"] = 2.5;

            XmlDocument objDocument = XmlConverter.ConvertToDocument(objCatalogue);
            Assert.Equal("Fittings", objDocument.DocumentElement.Attributes["Name"].Value);
        }

        [Fact]
        public void AppSettingsAreSavedAndReadBack()
        {
            string sFile = Path.Combine(Core.NewFolder(), "Config", "app.config.xml");
            // The Config subfolder is not created by the test, so saving must create it. The
            // dictionary gives the defaults: Proxy as text and Port as an int.
            PelreNorAppSettings objSettings = new PelreNorAppSettings(sFile, new Dictionary<string, object> { { "Proxy", "none" }, { "Port", 8080 } });
            // The list is stored joined with ';' and read back with the same separator further
            // down.
            objSettings.SetProperty("Recent", new List<string> { "a", "b" }, ';');
            objSettings.SetProperty("Proxy", "127.0.0.1");
            objSettings.Save();

            // New defaults: Port 1 is overridden by the saved 8080, and Theme is missing from the
            // file, so its default "dark" is used.
            PelreNorAppSettings objRead = new PelreNorAppSettings(sFile, new Dictionary<string, object> { { "Port", 1 }, { "Theme", "dark" } });
            // Names are matched regardless of case: "PROXY" and "port" find Proxy and Port.
            Assert.Equal("127.0.0.1", objRead.GetProperty("PROXY"));
            // Comes back as the text "8080", although the default was an int.
            Assert.Equal("8080", objRead.GetProperty("port"));
            Assert.Equal("dark", objRead.GetProperty("Theme"));
            Assert.Equal(new[] { "a", "b" }, objRead.GetProperty("Recent", ';'));
            // A missing list property gives an empty result, not null.
            Assert.Empty(objRead.GetProperty("Missing", ';'));

            // An unreadable file is replaced by the values in memory.
            File.WriteAllText(sFile, "<config><broken>");
            Assert.Equal("dark", new PelreNorAppSettings(sFile, new Dictionary<string, object> { { "Theme", "dark" } }).GetProperty("theme"));
            // The rewritten file holds the setting under the lowercase element name theme.
            Assert.Contains("<theme>dark</theme>", File.ReadAllText(sFile));
        }

        [Fact]
        public void AppSettingsKeepNamesThatAreNoXmlNames()
        {
            string sFile = Path.Combine(Core.NewFolder(), "app.config.xml");
            // "Last Folder" contains a space and "3D View" starts with a digit, so neither is a
            // valid XML element name; both must still come back under the names used here.
            PelreNorAppSettings objSettings = new PelreNorAppSettings(sFile, new Dictionary<string, object> { { "Last Folder", "/tmp" }, { "3D View", "on" } });
            objSettings.Save();

            PelreNorAppSettings objRead = new PelreNorAppSettings(sFile, new Dictionary<string, object>());
            Assert.Equal("/tmp", objRead.GetProperty("Last Folder"));
            Assert.Equal("on", objRead.GetProperty("3d view"));
        }

        /// <summary>
        /// One package: products with seeds 12 and 14; banner 1, whose destination lists seeds 12
        /// and 99; ad 5, which refers to banners 1 and 7; and a session that places ad 5 on seeds
        /// 12 and 14. Seed 99 has no product and banner 7 has no definition.
        /// </summary>
        private const string CONST_S_PACKAGE =
            "<?xml version=\"1.0\" encoding=\"Windows-1252\"?>" +
            "<dataPackage id=\"pkg\" released=\"03/15/2024 14:05:00\">" +
            "<products><product seed=\"12\" name=\"Chair\" term=\"chair\"/><product seed=\"14\" name=\"Desk\" term=\"desk\"/></products>" +
            "<banners><banner id=\"1\" imageURL=\"http://ads.example/b1.png\"><destination URL=\"http://ads.example/go\"><product seed=\"12\"/><product seed=\"99\"/></destination></banner></banners>" +
            "<ads><ad id=\"5\" name=\"Promo\" break=\"2\" runtime=\"30\" release=\"01/01/2024 00:00:00\" deadline=\"12/31/2024 00:00:00\" enabled=\"True\" fullscreen=\"False\">" +
            "<banner id=\"1\" runtime=\"10\" horizontalSize=\"300\" verticalSize=\"200\" sortIndex=\"1\"/><banner id=\"7\"/></ad></ads>" +
            "<sessions break=\"4\" id=\"9\"><session id=\"1\" name=\"Morning\"><ad id=\"5\"><product seed=\"12\"/><product seed=\"14\"/></ad></session></sessions>" +
            "</dataPackage>";

        [Fact]
        public void AdsPackageIsReadAndWrittenAtEachVersion()
        {
            string sFolder = Core.NewFolder();
            File.WriteAllText(Path.Combine(sFolder, "pkg.xml"), CONST_S_PACKAGE);

            // Given a file path, the constructor reads that one package; further down, a folder
            // path reads every package file in the folder.
            PELRIMEXDataPackageAd objPackage = new PELRIMEXDataPackageAd(Path.Combine(sFolder, "pkg.xml"));
            Assert.Equal("pkg", objPackage.Id);
            Assert.Equal(new DateTime(2024, 3, 15, 14, 5, 0), objPackage.Released);
            PELRIMEXAd objAd = objPackage.GetAdFromId("5");
            Assert.Equal("Promo", objAd.Name);
            // Banner 7 is referenced but not defined, so only banner 1 remains, with its
            // horizontal size of 300.
            Assert.Equal(300, objAd.Banners.Single().HorizontalSize);
            // AdMatrix is keyed by product seed, taken from the session's listing of ad 5.
            Assert.Equal(new[] { 12, 14 }, objPackage.AdMatrix.Keys.OrderBy(iSeed => iSeed));
            // The matrix holds the same ad instance that GetAdFromId returns, not a copy.
            Assert.Same(objAd, objPackage.AdMatrix[14].Single());

            string sOut = Core.NewFolder();
            // Writes into sOut a file named from the package id and the version, read back here as
            // pkg_2.0.xml.
            objPackage.ToXML(PELRIMEXDataPackageAd.CONST_S_ADS_CURRENT_VERSION, sOut);
            PELRIMEXDataPackageAd objReread = new PELRIMEXDataPackageAd(Path.Combine(sOut, "pkg_2.0.xml"));
            Assert.Equal(objPackage.Released, objReread.Released);
            Assert.Equal(new[] { "Chair", "Desk" }, objReread.Products.Select(objItem => objItem.Name));
            // Only seed 12 remains at the destination; 99 is dropped, as no product has that seed.
            Assert.Equal(new[] { 12 }, objReread.Banners.Single().Destinations["http://ads.example/go"].Select(objItem => objItem.Seed));
            Assert.Equal("Morning", objReread.Sessions.SessionAds.Single().Name);
            Assert.Equal(2, objReread.AdMatrix.Count);

            // The older layouts flatten the matrix: 1.0 once per command, 1.1 once per seed.
            objPackage.ToXML(PELRIMEXDataPackageAd.CONST_S_ADS_1_0_VERSION, sOut);
            objPackage.ToXML(PELRIMEXDataPackageAd.CONST_S_ADS_1_1_VERSION, sOut);
            XmlDocument objV10 = new XmlDocument();
            objV10.Load(Path.Combine(sOut, "pkg_1.0.xml"));
            XmlDocument objV11 = new XmlDocument();
            objV11.Load(Path.Combine(sOut, "pkg_1.1.xml"));
            Assert.Equal(14, objV10.SelectNodes("/ads/ofcad").Count);
            // The 1.1 layout has one ofcad per seed: two, for seeds 12 and 14.
            Assert.Equal(2, objV11.SelectNodes("/ads/ofcad").Count);
            // In 1.1 the name joins the ad name and the seed.
            Assert.Equal("Promo12", objV11.SelectSingleNode("/ads/ofcad[seeds/seed='12']/name").InnerText);
            // Banner 1's destination lists seed 12 and not 14, and only the seed 12 entry carries
            // the banner.
            Assert.Single(objV11.SelectNodes("/ads/ofcad[seeds/seed='12']/banners/banner"));
            Assert.Empty(objV11.SelectNodes("/ads/ofcad[seeds/seed='14']/banners/banner"));
            // The destination URL is written with a query string appended.
            Assert.StartsWith("http://ads.example/go?", objV10.SelectSingleNode("//banner/@destinationURL").Value);
        }

        [Fact]
        public void AdsFolderWithARepeatedProductAndAnUnknownAdIsRead()
        {
            string sFolder = Core.NewFolder();
            File.WriteAllText(Path.Combine(sFolder, "pkg.xml"), CONST_S_PACKAGE);
            // A second package in the same folder repeats product 12 and adds a session that
            // places ad 8, which no package defines.
            File.WriteAllText(Path.Combine(sFolder, "pkg_evening.xml"), "<dataPackage id=\"pkg\" released=\"03/15/2024 14:05:00\">" +
                "<products><product seed=\"12\" name=\"Chair\" term=\"chair\"/></products>" +
                "<sessions break=\"4\" id=\"9\"><session id=\"2\" name=\"Evening\"><ad id=\"8\"><product seed=\"12\"/></ad></session></sessions></dataPackage>");

            PELRIMEXDataPackageAd objPackage = new PELRIMEXDataPackageAd(sFolder);
            // The repeated product adds no seed, and the unknown ad 8 adds nothing to seed 12,
            // which lists only Promo.
            Assert.Equal(new[] { 12, 14 }, objPackage.AdMatrix.Keys.OrderBy(iSeed => iSeed));
            Assert.Equal(new[] { "Promo" }, objPackage.AdMatrix[12].Select(objAd => objAd.Name));

            string sOut = Core.NewFolder();
            objPackage.ToXML(PELRIMEXDataPackageAd.CONST_S_ADS_1_1_VERSION, sOut);
            XmlDocument objV11 = new XmlDocument();
            objV11.Load(Path.Combine(sOut, "pkg_1.1.xml"));
            // The expected URL is the destination with utm parameters built from product 12's term
            // "chair" and name "Chair".
            const string CONST_S_URL = "http://ads.example/go?utm_source=app&utm_medium=banner&utm_term=chair&utm_campaign=Chair";
            Assert.Equal(CONST_S_URL, objPackage.GetAdFromId("5").Banners.Single().GetCompleteDestinationURL(12));
            // The 1.1 file carries the same completed URL for seed 12's banner.
            Assert.Equal(CONST_S_URL, objV11.SelectSingleNode("/ads/ofcad[seeds/seed='12']/banners/banner/@destinationURL").Value);
        }

        [Fact]
        public void NewLocationIsSavedOnlyWhereItCanBeWritten()
        {
            // SavedLocations is a static list shared by every test, so it is cleared here for the
            // Single call below to see only this test's save.
            Core.SavedLocations.Clear();
            LocationServices objServices = ServiceManager.Current.LocationServices;
            Listener objListener = new Listener();
            objServices.AddListener(objListener);
            string sFolder = Core.NewFolder();

            objServices.SaveNewLocation("Main", sFolder, LocationAccess.ReadWrite);
            objServices.SaveNewLocation("Missing", Path.Combine(sFolder, "missing"), LocationAccess.Read);
            // A system folder that the test expects to exist but not be writable, so the attempt
            // ends with PathInnaccessibleToWrite.
            objServices.SaveNewLocation("System", "/proc", LocationAccess.ReadWrite);
            objServices.RemoveListener(objListener);

            Assert.Equal(new[] { "saved", "not found", "not writable" }, objListener.Events);
            // The first recorded argument is skipped; the rest must be name, path, access and
            // true.
            Assert.Equal(new object[] { "Main", sFolder, LocationAccess.ReadWrite, true }, Core.SavedLocations.Single().Skip(1));
            // Saving a location writes nothing into the location's folder.
            Assert.Empty(Directory.GetFileSystemEntries(sFolder));
        }

        /// <summary>
        /// Records one short label per listener call, in order, for the assert on Events.
        /// </summary>
        private class Listener : LocationServices.IAddNewLocationListener
        {
            public readonly List<string> Events = new List<string>();
            public void LocationSaved(ILOCATION objLocation) { Events.Add("saved"); }
            public void PathNotFound() { Events.Add("not found"); }
            public void PathInnaccessibleToRead() { Events.Add("not readable"); }
            public void PathInnaccessibleToWrite() { Events.Add("not writable"); }
            public void PathAlreadyExists() { Events.Add("path exists"); }
            public void NameAlreadyExists() { Events.Add("name exists"); }
        }
    }
}
