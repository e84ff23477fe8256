using System.Collections.Generic;
using System.Linq;
using PELRIMEX.Core.Entities;
using Xunit;

namespace PELRIMEX.Core.DAO.XmlDAO.Tests
{
    /// <summary>
    /// Reads the copied test content library through the XML DAO.
    /// </summary>
    public class LibraryTests
    {
        [Fact]
        public void AuthorsAndLibrariesAreLoaded()
        {
            List<IAUTHOR> lstAuthors = new List<IAUTHOR>();
            Library.Manager.AuthorServices.LoadAuthors(lstAuthors);
            List<ILIBRARY> lstLibraries = new List<ILIBRARY>();
            // Single: the test content has exactly one author.
            Library.Manager.LibraryServices.LoadLibraries(lstLibraries, lstAuthors.Single());

            Assert.Equal("Acme", lstAuthors[0].Name);
            // Loading order is not relied on, so names are sorted.
            Assert.Equal(new[] { "Chairs", "Tables" }, lstLibraries.Select(objLibrary => objLibrary.Name).OrderBy(s => s));
            Assert.True(Library.Chairs.IsPricingON);
            // Values come back typed. Equal against object needs a boxed int 4, so a double 4.0
            // would fail.
            Assert.Equal(4, Library.Chairs.GenericExtendedProperties.GetMapExtendedPropertyValues()["seats"].Value);
            Assert.Equal(true, Library.Chairs.GenericExtendedProperties.GetMapExtendedPropertyValues()["stackable"].Value);
        }

        [Fact]
        public void ProductIsReadWithItsGraphics()
        {
            IPRODUCT objProduct = Library.Product("CH-100");

            Assert.Equal("Office chair", objProduct.Description);
            Assert.Equal("ch100.dwg", objProduct.DWG2D.Filename);
            Assert.Equal("ch100_3d.dwg", objProduct.DWG3D.Filename);
            Assert.Equal("Chair", objProduct.RFA.FamilyType);
            // An unknown part number gives null rather than throwing.
            Assert.Null(Library.Product("NOPE"));
        }

        [Fact]
        public void LibraryTypicalIsReadFromItsProjectFile()
        {
            ILIBRARY_TYPICAL objTypical = Library.Manager.LibraryTypicalServices.GetTypical("TY1", "L1", "A1");
            List<ITypical> lstByProduct = new List<ITypical>();
            // CH-200 is part of TY1, so searching by that product finds it.
            Library.Manager.LibraryTypicalServices.SearchTypicalsByProduct(lstByProduct, Library.Product("CH-200"));
            IPRODUCT_CLASSIFICATION objClass = Library.Manager.ProductServices.GetClassification("C1", Library.Chairs);

            Assert.Equal("Office set", objTypical.Name);
            Assert.Equal(new[] { "CH-100", "CH-200" }, objTypical.Project.GetItems().Select(objItem => objItem.ProductPartNumber).OrderBy(s => s));
            Assert.Equal("TY1", lstByProduct.Single().Number);
            Assert.Equal("TY1", objClass.Typicals.Single().Number);
            Assert.Null(Library.Manager.LibraryTypicalServices.GetTypical("TY9", "L1", "A1"));
        }
    }
}
