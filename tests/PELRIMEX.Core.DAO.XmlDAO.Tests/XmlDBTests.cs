/*
 * Tests the XML database classes directly, over files in fresh folders under Library.Root.
 * SaveNode and RemoveNode stage changes, Commit writes them, and a new instance over the same path
 * reads back what reached disk. NewFolder gives each test a unique folder, and Item builds a bare
 * element with one key attribute through AXmlDB's static helpers. The cases cover retrying after a
 * failed commit, keeping elements the database does not manage, cancelling a save by a remove, and
 * products kept in split files.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using Xunit;

namespace PELRIMEX.Core.DAO.XmlDAO.Tests
{
    /// <summary>
    /// The XML databases beneath the DAOs, on files of their own under the run's folder.
    /// </summary>
    public class XmlDBTests
    {
        private static string NewFolder()
        {
            // "N" formats the GUID as 32 hex digits with no hyphens, so the name is a single path
            // segment.
            string sFolder = Path.Combine(Library.Root, "db" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(sFolder);
            return sFolder;
        }

        private static XmlNode Item(string sTag, string sAttribute, string sValue)
        {
            XmlNode objNode = AXmlDB.CreateNewEmptyElement(sTag);
            AXmlDB.SetStringAttribute(objNode, sAttribute, sValue);
            return objNode;
        }

        [Fact]
        public void ChangesOfAFailedCommitAreWrittenByTheNextOne()
        {
            string sFolder = Path.Combine(NewFolder(), "Common");
            string sFile = Path.Combine(sFolder, "families.xml");
            // Points at a Common folder that does not exist yet; the arguments name the root
            // element, the item element and its key attribute.
            SingleDepthXmlDB objDB = new SingleDepthXmlDB(sFile, "families", "family", "number");
            objDB.SaveNode(Item("family", "number", "F1"));
            // A file where the database's folder goes makes the commit fail after the merge.
            File.WriteAllText(sFolder, "");
            // ThrowsAny accepts any exception type, since only failure matters here.
            Assert.ThrowsAny<Exception>(() => objDB.Commit());
            // Removing the blocking file lets the second commit create the folder. F1 is not saved
            // again, so its change must survive the failed commit.
            File.Delete(sFolder);
            objDB.Commit();

            // A second instance reads the file from disk, so this checks what was written, not the
            // first instance's memory.
            Assert.Equal(new[] { "F1" }, new SingleDepthXmlDB(sFile, "families", "family", "number").GetAllNodes().Select(objNode => AXmlDB.GetStringAttribute(objNode, "number")));
        }

        [Fact]
        public void LibraryFileKeepsItsOtherElementsWhenAClassIsSaved()
        {
            string sFile = Path.Combine(NewFolder(), "library.xml");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Library", "A1", "L1", "Common", "library.xml"), sFile);
            SingleTreeLevelXmlDB objDB = new SingleTreeLevelXmlDB(sFile, "library", new XmlTagType("class", "number"));
            objDB.SaveNode(Item("class", "number", "C2"));
            objDB.Commit();
            XmlDocument objDocument = new XmlDocument();
            objDocument.Load(sFile);

            // C2 is written after the copied file's existing C1.
            Assert.Equal(new[] { "C1", "C2" }, objDocument.SelectNodes("/library/class").Cast<XmlNode>().Select(objNode => AXmlDB.GetStringAttribute(objNode, "number")));
            Assert.Equal(2, objDocument.SelectNodes("/library/genericExtendedProperties/genericExtendedProperty").Count);
        }

        [Fact]
        public void ClassSavedAndRemovedBeforeCommitIsNotWritten()
        {
            string sFile = Path.Combine(NewFolder(), "library.xml");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Library", "A1", "L1", "Common", "library.xml"), sFile);
            SingleTreeLevelXmlDB objDB = new SingleTreeLevelXmlDB(sFile, "library", new XmlTagType("class", "number"));
            objDB.SaveNode(Item("class", "number", "C2"));
            // Removing C2 by key before any commit cancels its pending save; C3, saved after, is
            // still written.
            objDB.RemoveNode("C2");
            objDB.SaveNode(Item("class", "number", "C3"));
            objDB.Commit();
            XmlDocument objDocument = new XmlDocument();
            objDocument.Load(sFile);

            Assert.Equal(new[] { "C1", "C3" }, objDocument.SelectNodes("/library/class").Cast<XmlNode>().Select(objNode => AXmlDB.GetStringAttribute(objNode, "number")));
        }

        [Fact]
        public void ItemsAfterAnUnregisteredElementAreKeptOnCommit()
        {
            string sFile = Path.Combine(NewFolder(), "items.xml");
            // The note element is not a managed type and sits between the two items.
            File.WriteAllText(sFile, "<items><item id=\"1\" /><note /><item id=\"2\" /></items>");
            SingleMultiLevelXmlDB objDB = new SingleMultiLevelXmlDB(sFile, "items", new XmlTagType("item", "id"));
            objDB.SaveNode(Item("item", "id", "3"));
            objDB.Commit();
            XmlDocument objDocument = new XmlDocument();
            objDocument.Load(sFile);

            // The note keeps its place between the items, and the new item is appended last.
            Assert.Equal(new[] { "item", "note", "item", "item" }, objDocument.DocumentElement.ChildNodes.Cast<XmlNode>().Select(objNode => objNode.LocalName));
            Assert.Equal(new[] { "1", "2", "3" }, objDocument.SelectNodes("/items/item").Cast<XmlNode>().Select(objNode => AXmlDB.GetStringAttribute(objNode, "id")));
        }

        [Fact]
        public void ProductWhoseNumberGivesNoFilePrefixIsListedAfterReopening()
        {
            string sFolder = NewFolder();
            // Arguments: folder, file name pattern with a {0} slot, the number 2, root element,
            // item element and key attribute.
            SplittedSingleDepthXmlDB objDB = new SplittedSingleDepthXmlDB(sFolder, "PROD_{0}.xml", 2, "products", "product", "pn");
            objDB.SaveNode(Item("product", "pn", "CH-100"));
            objDB.SaveNode(Item("product", "pn", "\u00c7\u00c3"));
            objDB.Commit();

            // Ordinal ordering makes the expected order independent of the current culture.
            Assert.Equal(new[] { "CH-100", "\u00c7\u00c3" }, new SplittedSingleDepthXmlDB(sFolder, "PROD_{0}.xml", 2, "products", "product", "pn").GetAllNodes().Select(objNode => AXmlDB.GetStringAttribute(objNode, "pn")).OrderBy(s => s, StringComparer.Ordinal));
        }
    }
}
