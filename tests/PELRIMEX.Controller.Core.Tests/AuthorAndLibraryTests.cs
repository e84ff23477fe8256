using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELRIMEX.Core.DAO.XmlDAO.Tests;
using PELRIMEX.Core.Services;
using PELRIMEX.Controller.Core.Entities;
using PELRIMEX.Core.Entities;
using Xunit;

namespace PELRIMEX.Controller.Core.Tests
{
    public class AuthorAndLibraryTests
    {
        [Fact]
        public void AuthorAndLibraryAreUpdatedWithExtendedProperties()
        {
            PELRIMEX_LIBRARY objLibrary = Controller.NewLibrary();
            PELRIMEX_AUTHOR objAuthor = (PELRIMEX_AUTHOR)objLibrary.Author;
            objAuthor.Name = "Acme Furniture";
            // Values of three kinds are stored: an int, a string and a GENERIC_PROPERTY.
            objAuthor.GenericExtendedProperties.CreateExtendedProperty("seats", 4);
            objAuthor.GenericExtendedProperties.CreateExtendedProperty("brand", "Acme");
            GENERIC_PROPERTY objSizes = new GENERIC_PROPERTY { Name = "Sizes", DefaultValue = "S", DefaultValueIndex = 0 };
            objSizes.Values.Add(new Generic_Value("S", "", "small"));
            objAuthor.GenericExtendedProperties.CreateExtendedProperty("sizes", objSizes);
            // The author's ExtendedProperties are posted by their own call below.
            Controller.Manager.AuthorServices.Post(objAuthor);
            objAuthor.ExtendedProperties.CreateExtendedProperty(Category.Default, "finish");
            Controller.Manager.AuthorServices.Post(objAuthor.ExtendedProperties);
            Controller.Manager.ProductServices.Post(new PELRIMEX_PRODUCT_CLASSIFICATION(objLibrary, "C1") { Name = "Seating" });
            // Set after the author is posted; only the library's own Post stores it.
            objLibrary.GenericExtendedProperties.CreateExtendedProperty("stackable", true);
            Controller.Manager.LibraryServices.Post(objLibrary);

            IAUTHOR objRead = Controller.Reader.AuthorServices.GetAuthor(objAuthor.Number);
            Assert.Equal("Acme Furniture", objRead.Name);
            // Assert.Equal compares as object here, so the value must come back as a boxed int 4.
            Assert.Equal(4, objRead.GenericExtendedProperties.GetMapExtendedPropertyValues()["seats"].Value);
            Assert.Equal("Acme", objRead.GenericExtendedProperties.GetMapExtendedPropertyValues()["brand"].Value);
            IGENERIC_PROPERTY objReadSizes = (IGENERIC_PROPERTY)objRead.GenericExtendedProperties.GetMapExtendedPropertyValues()["sizes"].Value;
            Assert.Equal("Sizes", objReadSizes.Name);
            Assert.Equal("small", objReadSizes.Values.Single().Group);
            // The library is read through the author that was read back.
            ILIBRARY objReadLibrary = Controller.Reader.LibraryServices.GetLibrary(objLibrary.Number, objRead);
            Assert.Equal(true, objReadLibrary.GenericExtendedProperties.GetMapExtendedPropertyValues()["stackable"].Value);
            // "finish" was created on the author, yet it is read back through the library once
            // this category is loaded.
            Controller.Reader.LibraryServices.LoadLibraryExtendedProperties(objReadLibrary, Category.Default);
            Assert.Equal("finish", objReadLibrary.ExtendedProperties[Category.Default].Single().Identifier);
        }
    
        [Fact]
        public void RemovedAuthorLosesItsFolderWithProgress()
        {
            PELRIMEX_LIBRARY objLibrary = Controller.NewLibrary();
            // The folder is located before the author is removed.
            string sFolder = ServiceManager.GetAuthorRootLocation(objLibrary.Author);
            List<int> lstProgress = new List<int>();
            // The fake records argument 1 of each ReportProgress call as the percent.
            IProgressBar objBar = Fake.Of<IProgressBar>("ReportProgress", (Func<object[], object>)(a => { lstProgress.Add((int)a[1]); return null; }));

            Controller.Manager.AuthorServices.RemoveAuthor(objLibrary.Author, objBar);

            Assert.False(Directory.Exists(sFolder));
            // The last progress reported for the removal is 100.
            Assert.Equal(100, lstProgress.Last());
            // A removed author reads back as null.
            Assert.Null(Controller.Reader.AuthorServices.GetAuthor(objLibrary.Author.Number));
        }

        [Fact]
        public void LibraryResourceListsItsProducts()
        {
            PELRIMEX_LIBRARY objLibrary = Controller.NewLibrary();
            PELRIMEX_PRODUCT objProduct = new PELRIMEX_PRODUCT("CH-1", objLibrary) { Description = "Chair" };
            Controller.Manager.ProductServices.Post(objProduct);
            PELRIMEX_LIBRARY_RESOURCE objResource = new PELRIMEX_LIBRARY_RESOURCE(objLibrary, "R1", "Price list", false);
            Controller.Manager.LibraryServices.Post(objResource);
            // The link between resource and product carries its own extended description.
            Controller.Manager.LibraryServices.Post(new PELRIMEX_LIBRARY_RESOURCE_PRODUCT(objResource, objProduct) { ExtendedDescription = "Chair, mesh back" });

            IAUTHOR objAuthor = Controller.Reader.AuthorServices.GetAuthor(objLibrary.Author.Number);
            List<IEDITABLE_LIBRARY_RESOURCE> lstResources = new List<IEDITABLE_LIBRARY_RESOURCE>();
            Controller.Reader.LibraryServices.LoadLibraryResources(lstResources, Controller.Reader.LibraryServices.GetLibrary(objLibrary.Number, objAuthor));
            List<IEDITABLE_LIBRARY_RESOURCE_PRODUCT> lstItems = new List<IEDITABLE_LIBRARY_RESOURCE_PRODUCT>();
            Controller.Reader.LibraryServices.LoadLibraryResourceProducts(lstItems, lstResources.Single());
            Assert.Equal("Price list", lstResources[0].Title);
            Assert.Equal("Chair, mesh back", lstItems.Single().ExtendedDescription);
        }
    }
}
