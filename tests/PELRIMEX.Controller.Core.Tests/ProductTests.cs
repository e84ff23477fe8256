/*
 * Tests the controller's writing of a library's contents. Each test makes a new library through
 * Controller.NewLibrary and saves classifications, products, graphics, families, tags and extended
 * properties through Controller.Manager's services. Most tests then read them back through
 * Controller.Reader, going from the author to the library to the product. Graphic files are
 * written into the library's graphics folder before the products that name them are saved. The
 * Revit import tests build their reader, item and option selector with Fake.Of from name and value
 * pairs, where a function value answers a call from its arguments.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELRIMEX.Controller.Core.Entities;
using PELRIMEX.Controller.Core.Importers;
using PELRIMEX.Controller.Core.Services;
using PELRIMEX.Core.DAO.XmlDAO.Tests;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Services;
using Xunit;

namespace PELRIMEX.Controller.Core.Tests
{
    public class ProductTests
    {
        [Fact]
        public void LibraryGetsAFamilyAndAProductWithItsGraphicsAndTags()
        {
            PELRIMEX_LIBRARY objLibrary = Controller.NewLibrary();
            string sGraphics = ServiceManager.GetCurrentLocationLibraryGraphicsPath(objLibrary);
            // The graphics folder and a 123-byte file must exist before UpdateFileInfo takes the
            // file's details; the read product's DWG2D size comes out as 123.
            Directory.CreateDirectory(sGraphics);
            File.WriteAllBytes(Path.Combine(sGraphics, "ch100.dwg"), new byte[123]);
            // Classification C1, named Seating, is the one the read product must list.
            PELRIMEX_PRODUCT_CLASSIFICATION objClass = new PELRIMEX_PRODUCT_CLASSIFICATION(objLibrary, "C1");
            objClass.Name = "Seating";
            // The part number "CH/100" is read back as "CH_100": the slash becomes an underscore.
            PELRIMEX_PRODUCT objProduct = new PELRIMEX_PRODUCT("CH/100", objLibrary);
            objProduct.Description = "Office chair";
            objProduct.Width = 600;
            PELRIMEX_PRODUCT_GRAPHIC_DWG objDWG = new PELRIMEX_PRODUCT_GRAPHIC_DWG(objProduct, false);
            objDWG.UpdateFileInfo("ch100.dwg");
            objProduct.DWG2D = objDWG;
            // The RFA gets its values from the constructor rather than from a file on disk, unlike
            // the DWG; only FamilyType "Chair" is checked.
            objProduct.RFA = new PELRIMEX_PRODUCT_GRAPHIC_RFA(objProduct, "ch100.rfa", 10, System.DateTime.UtcNow, "Chair");
            // The link is set on both sides, in the product's classifications and in the
            // classification's products.
            objProduct.Classifications.Add(objClass);
            objClass.Products.Add(objProduct);
            // The classification is posted before the product here; the deletion test posts it
            // after its products.
            Controller.Manager.ProductServices.Post(objClass);
            Controller.Manager.ProductServices.Post(objProduct);
            PELRIMEX_PRODUCT_FAMILY objFamily = new PELRIMEX_PRODUCT_FAMILY("F1", objLibrary);
            objFamily.Name = "Chairs";
            PELRIMEX_PRODUCT_PARAMETER objParameter = new PELRIMEX_PRODUCT_PARAMETER(objFamily, "Seat");
            // The parameter's value is keyed by the product's part number as the product holds it.
            objParameter.AddProductValue(objProduct.PartNumber, "Mesh");
            objFamily.AddParameter(objParameter);
            // Families and tags are posted as lists for the whole library, not one by one.
            Controller.Manager.ProductServices.PostFamilies(objLibrary, new List<IEDITABLE_PRODUCT_FAMILY> { objFamily });
            PELRIMEX_PRODUCT_TAG objTag = new PELRIMEX_PRODUCT_TAG(objLibrary, "ergonomic");
            objTag.ProductPartNumbers.Add(objProduct.PartNumber);
            Controller.Manager.ProductServices.PostTags(objLibrary, new List<IEDITABLE_PRODUCT_TAG> { objTag });

            IAUTHOR objAuthor = Controller.Reader.AuthorServices.GetAuthor(objLibrary.Author.Number);
            ILIBRARY objRead = Controller.Reader.LibraryServices.GetLibrary(objLibrary.Number, objAuthor);
            // Reading goes from the author to the library to the product, through the separate
            // Reader.
            IPRODUCT objReadProduct = Controller.Reader.ProductServices.GetProduct("CH_100", objRead);
            Assert.Equal("Office chair", objReadProduct.Description);
            Assert.Equal(600, objReadProduct.Width);
            Assert.Equal(123, objReadProduct.DWG2D.FileSize);
            Assert.Equal("Chair", objReadProduct.RFA.FamilyType);
            Assert.Equal("Seating", objReadProduct.Classifications.Single().Name);
            // The family is found from the product, and its Seat value from the part number
            // "CH_100".
            Assert.Equal("Mesh", Controller.Reader.ProductServices.GetFamilyByProdPartNumber(objRead, objReadProduct).GetParameter("Seat").GetValue("CH_100"));
            List<IPRODUCT_TAG> lstTags = new List<IPRODUCT_TAG>();
            Controller.Reader.ProductServices.LoadProductTags(lstTags, objReadProduct);
            // Tags are loaded into a list passed in; this product's one tag is ergonomic.
            Assert.Equal("ergonomic", lstTags.Single().Name);
        }

        [Fact]
        public void DeletedProductLeavesItsClassificationAndItsGraphicFile()
        {
            PELRIMEX_LIBRARY objLibrary = Controller.NewLibrary();
            string sGraphics = ServiceManager.GetCurrentLocationLibraryGraphicsPath(objLibrary);
            Directory.CreateDirectory(sGraphics);
            PELRIMEX_PRODUCT_CLASSIFICATION objClass = new PELRIMEX_PRODUCT_CLASSIFICATION(objLibrary, "C1") { Name = "Seating" };
            // Two products, a and b, each get a one-byte DWG file of their own, and both go into
            // classification C1.
            foreach (string sPartNumber in new[] { "a", "b" })
            {
                File.WriteAllBytes(Path.Combine(sGraphics, sPartNumber + ".dwg"), new byte[1]);
                PELRIMEX_PRODUCT objProduct = new PELRIMEX_PRODUCT(sPartNumber, objLibrary) { Description = sPartNumber };
                objProduct.DWG2D = new PELRIMEX_PRODUCT_GRAPHIC_DWG(objProduct, sPartNumber + ".dwg", 1, System.DateTime.UtcNow, false);
                objProduct.Classifications.Add(objClass);
                objClass.Products.Add(objProduct);
                Controller.Manager.ProductServices.Post(objProduct);
            }
            Controller.Manager.ProductServices.Post(objClass);

            // Delete reports true for the removed product a, the first one added.
            Assert.True(Controller.Manager.ProductServices.Delete(objLibrary, objClass.Products[0]));
            // Only files that no remaining product uses are removed: a.dwg goes and b.dwg stays.
            Controller.Manager.ProductServices.RemoveUnusedGraphicFiles(objLibrary);

            IAUTHOR objAuthor = Controller.Reader.AuthorServices.GetAuthor(objLibrary.Author.Number);
            ILIBRARY objRead = Controller.Reader.LibraryServices.GetLibrary(objLibrary.Number, objAuthor);
            Assert.Null(Controller.Reader.ProductServices.GetProduct("a", objRead));
            // C1 itself survives, holding only b.
            Assert.Equal("b", Controller.Reader.ProductServices.GetClassification("C1", objRead).Products.Single().PartNumber);
            Assert.Equal(new[] { "b.dwg" }, Directory.GetFiles(sGraphics).Select(Path.GetFileName));
        }

        [Fact]
        public void ProductGetsExtendedPropertyValuesThatTheLibraryDefines()
        {
            PELRIMEX_LIBRARY objLibrary = Controller.NewLibrary();
            PELRIMEX_PRODUCT objProduct = new PELRIMEX_PRODUCT("CH-1", objLibrary) { Description = "Chair" };
            // The product is saved before any extended property exists.
            Controller.Manager.ProductServices.Post(objProduct);
            IEDITABLE_PRODUCT_EXTENDED_PROPERTIES_MANAGER objValues = ((IEDITABLE_PRODUCT)objProduct).ExtendedProperties;
            // The library defines no "finish" yet; creating the value succeeds, and after saving,
            // the library lists "finish" under the default category.
            Assert.True(objValues.CreateExtendedProperty("finish", "Oak"));
            // The library's property definitions are posted before the product's values.
            Controller.Manager.ProductServices.Post(((IEDITABLE_LIBRARY)objLibrary).ExtendedProperties);
            Controller.Manager.ProductServices.Post(objValues);

            IAUTHOR objAuthor = Controller.Reader.AuthorServices.GetAuthor(objLibrary.Author.Number);
            ILIBRARY objRead = Controller.Reader.LibraryServices.GetLibrary(objLibrary.Number, objAuthor);
            IPRODUCT objReadProduct = Controller.Reader.ProductServices.GetProduct("CH-1", objRead);
            // Extended property values are loaded by a separate call after the product is read.
            Controller.Reader.LibraryServices.LoadProductExtendedProperties(objReadProduct);
            Assert.Equal("finish", objRead.ExtendedProperties[Category.Default].Single().Identifier);
            Assert.Equal("Oak", objReadProduct.ExtendedProperties.Values.Single().Value);
        }

        [Fact]
        public void ProductOptionValueIsReadBackAsTheChosenOption()
        {
            PELRIMEX_LIBRARY objLibrary = Controller.NewLibrary();
            // A list property with the options Oak and Walnut and an empty default.
            PELRIMEX_LIBRARY_EXTENDED_PROPERTY objFinish = new PELRIMEX_LIBRARY_EXTENDED_PROPERTY(Category.Default, "finish") { Type = ExtendedPropertyType.List, DefaultValue = string.Empty };
            objFinish.AddListValue("Oak");
            objFinish.AddListValue("Walnut");
            // AddExtendedProperty returns true when the definition is added to the library.
            Assert.True(((IEDITABLE_LIBRARY)objLibrary).ExtendedProperties.AddExtendedProperty(objFinish));
            PELRIMEX_PRODUCT objProduct = new PELRIMEX_PRODUCT("CH-1", objLibrary) { Description = "Chair" };
            Controller.Manager.ProductServices.Post(objProduct);
            IEDITABLE_PRODUCT_EXTENDED_PROPERTIES_MANAGER objValues = ((IEDITABLE_PRODUCT)objProduct).ExtendedProperties;
            Assert.True(objValues.CreateExtendedProperty("finish", "Walnut"));
            Controller.Manager.ProductServices.Post(((IEDITABLE_LIBRARY)objLibrary).ExtendedProperties);
            Controller.Manager.ProductServices.Post(objValues);

            IAUTHOR objAuthor = Controller.Reader.AuthorServices.GetAuthor(objLibrary.Author.Number);
            ILIBRARY objRead = Controller.Reader.LibraryServices.GetLibrary(objLibrary.Number, objAuthor);
            IPRODUCT objReadProduct = Controller.Reader.ProductServices.GetProduct("CH-1", objRead);
            Controller.Reader.LibraryServices.LoadProductExtendedProperties(objReadProduct);
            // Read back as an invariant string, the value is the chosen option's text, Walnut.
            Assert.Equal("Walnut", objReadProduct.ExtendedProperties["finish"].AsInvariantString());
        }

        [Fact]
        public void BackupKeepsTheFileAsItWasBeforeTheUpdate()
        {
            PELRIMEX_LIBRARY objLibrary = Controller.NewLibrary();
            PELRIMEX_PRODUCT objProduct = new PELRIMEX_PRODUCT("CH-1", objLibrary) { Description = "Old chair" };
            Controller.Manager.ProductServices.Post(objProduct);
            // The backup folder of the XML store is created if it does not exist yet.
            string sBackups = PELRIMEX.Core.DAO.XmlDAO.AXmlDB.GetBackupFolder();
            Directory.CreateDirectory(sBackups);
            // The files already there are noted, so the backup made by this save is the one new
            // file.
            string[] arrBefore = Directory.GetFiles(sBackups);
            // Backups are on only for the second save and are turned off in finally, so later
            // saves write none.
            Controller.Factory.EnableAllBackup();
            try
            {
                objProduct.Description = "New chair";
                Controller.Manager.ProductServices.Post(objProduct);
            }
            finally
            {
                Controller.Factory.DisableAllBackup();
            }

            // Single() fails if the save made no backup or more than one.
            string sBackup = Directory.GetFiles(sBackups).Except(arrBefore).Single();
            // The backup holds the file as it was, with the old description, while the stored
            // product has the new one.
            Assert.Contains("Old chair", File.ReadAllText(sBackup));
            // The backup is deleted so the folder is as it was before for the other tests.
            File.Delete(sBackup);
            Assert.Equal("New chair", Controller.Manager.ProductServices.GetProduct(objLibrary, "CH-1").Description);
        }

        [Fact]
        public void ProductWithBothRevitGraphicsIsRefused()
        {
            PELRIMEX_LIBRARY objLibrary = Controller.NewLibrary();
            PELRIMEX_PRODUCT objProduct = new PELRIMEX_PRODUCT("CH-1", objLibrary);
            objProduct.RFA = new PELRIMEX_PRODUCT_GRAPHIC_RFA(objProduct, "ch.rfa", 1, System.DateTime.UtcNow, "Chair");
            objProduct.RVT = new PELRIMEX_PRODUCT_GRAPHIC_RVT(objProduct, "ch.rvt", 1, System.DateTime.UtcNow, "id");

            // A product with both an RFA and an RVT graphic is refused with this exception.
            Assert.Throws<SavingInvalidRevitGraphicsException>(() => Controller.Manager.ProductServices.Post(objProduct));
            // Nothing is stored: no product CH-1 is found.
            Assert.Null(Controller.Manager.ProductServices.GetProduct(objLibrary, "CH-1"));
        }

        [Fact]
        public void NumberPropertyWithNoDefaultTakesAValueAndKeepsItWhenGivenNull()
        {
            PELRIMEX_LIBRARY objLibrary = Controller.NewLibrary();
            // A float property without a DefaultValue.
            PELRIMEX_LIBRARY_EXTENDED_PROPERTY objWeight = new PELRIMEX_LIBRARY_EXTENDED_PROPERTY(Category.Default, "weight") { Type = ExtendedPropertyType.Float };
            Assert.True(((IEDITABLE_LIBRARY)objLibrary).ExtendedProperties.AddExtendedProperty(objWeight));
            PELRIMEX_PRODUCT objProduct = new PELRIMEX_PRODUCT("CH-1", objLibrary);
            IEDITABLE_PRODUCT_EXTENDED_PROPERTIES_MANAGER objValues = ((IEDITABLE_PRODUCT)objProduct).ExtendedProperties;

            Assert.True(objValues.CreateExtendedProperty("weight", 2.5));
            // Null is ignored and the value stays 2.5.
            objValues["weight"].Value = null;
            Assert.Equal(2.5, objValues["weight"].AsDouble());
        }

        [Fact]
        public void ExtendedPropertiesOfAProductWithNoCategoryTypeAreSavedAndAProductWithoutThemLosesNone()
        {
            PELRIMEX_LIBRARY objLibrary = Controller.NewLibrary();
            PELRIMEX_PRODUCT objProduct = new PELRIMEX_PRODUCT("CH-1", objLibrary) { Description = "Chair" };
            // CH-2 has no extended property values.
            PELRIMEX_PRODUCT objOther = new PELRIMEX_PRODUCT("CH-2", objLibrary) { Description = "Stool" };
            IEDITABLE_PRODUCT_EXTENDED_PROPERTIES_MANAGER objValues = ((IEDITABLE_PRODUCT)objProduct).ExtendedProperties;
            Assert.True(objValues.CreateExtendedProperty("finish", "Oak"));
            // The category type is cleared before saving; the values are still saved.
            objProduct.CategoryType = null;
            Controller.Manager.ProductServices.Post(objProduct);
            Controller.Manager.ProductServices.Post(objOther);
            Controller.Manager.ProductServices.Post(((IEDITABLE_LIBRARY)objLibrary).ExtendedProperties);
            Controller.Manager.ProductServices.Post(objValues);
            // Deleting "finish" for CH-2, which never had it, leaves CH-1's value in place.
            Controller.Manager.LibraryServices.Delete(objOther, objValues["finish"]);

            IAUTHOR objAuthor = Controller.Reader.AuthorServices.GetAuthor(objLibrary.Author.Number);
            ILIBRARY objRead = Controller.Reader.LibraryServices.GetLibrary(objLibrary.Number, objAuthor);
            IPRODUCT objReadProduct = Controller.Reader.ProductServices.GetProduct("CH-1", objRead);
            Controller.Reader.LibraryServices.LoadProductExtendedProperties(objReadProduct);
            // CH-1 still has exactly one value, Oak.
            Assert.Equal("Oak", objReadProduct.ExtendedProperties.Values.Single().Value);
        }

        [Fact]
        public void RevitImportKeepsTheRFAWhenTheUserDeclinesTheRVT()
        {
            PELRIMEX_LIBRARY objLibrary = Controller.NewLibrary();
            Directory.CreateDirectory(ServiceManager.GetCurrentLocationLibraryGraphicsPath(objLibrary));
            PELRIMEX_PRODUCT_CLASSIFICATION objSeating = new PELRIMEX_PRODUCT_CLASSIFICATION(objLibrary, "C1") { Name = "Seating" };
            PELRIMEX_PRODUCT_CLASSIFICATION objOffice = new PELRIMEX_PRODUCT_CLASSIFICATION(objLibrary, "C2") { Name = "Office" };
            PELRIMEX_PRODUCT objProduct = new PELRIMEX_PRODUCT("CH-1", objLibrary) { Description = "Chair" };
            objProduct.RFA = new PELRIMEX_PRODUCT_GRAPHIC_RFA(objProduct, "ch.rfa", 1, System.DateTime.UtcNow, "Chair");
            objProduct.Classifications.Add(objSeating);
            objSeating.Products.Add(objProduct);
            Controller.Manager.ProductServices.Post(objSeating);
            Controller.Manager.ProductServices.Post(objOffice);
            Controller.Manager.ProductServices.Post(objProduct);
            string sRVT = Path.Combine(Controller.Root, "chairs.rvt");
            // The file the fake reader reports as its path is created, one byte long.
            File.WriteAllBytes(sRVT, new byte[1]);
            // The reader gives one item, CH-1, which already exists in the library with an RFA
            // graphic.
            IRVTItemInfo objItem = Fake.Of<IRVTItemInfo>("PartNumber", "CH-1", "Description", "Chair", "UniqueID", "u1");
            IRVTReader objReader = Fake.Of<IRVTReader>("GetFilePath", sRVT, "GetItems", new[] { objItem });
            // The RFA may go, the RVT is declined, and the product joins the second classification.
            System.Func<object[], object> objConfirm = arrArgs => arrArgs.Length == 2 ? ConfirmResult.Merge : ConfirmResult.KeepExistent;
            // ConfirmRFARemoval answers Overwrite; each Confirm call goes to objConfirm, which
            // answers Merge when given two arguments and KeepExistent otherwise.
            IImportOptionSelector objOptions = Fake.Of<IImportOptionSelector>("ConfirmRFARemoval", ConfirmResult.Overwrite, "Confirm", objConfirm);

            // The import targets classification C2, while the product is already in C1.
            Controller.Manager.ImportServices.ImportRVT(objOffice, objReader, objOptions);

            IAUTHOR objAuthor = Controller.Reader.AuthorServices.GetAuthor(objLibrary.Author.Number);
            ILIBRARY objRead = Controller.Reader.LibraryServices.GetLibrary(objLibrary.Number, objAuthor);
            IPRODUCT objReadProduct = Controller.Reader.ProductServices.GetProduct("CH-1", objRead);
            // ch.rfa is kept and the product has no RVT.
            Assert.Equal("ch.rfa", objReadProduct.RFA.Filename);
            Assert.Null(objReadProduct.RVT);
            // The classification numbers are sorted so the check does not depend on their order.
            Assert.Equal(new[] { "C1", "C2" }, objReadProduct.Classifications.Select(objClass => objClass.Number).OrderBy(sNumber => sNumber));
        }

        [Fact]
        public void RevitImportThatOverwritesMovesTheProductOutOfItsClassification()
        {
            PELRIMEX_LIBRARY objLibrary = Controller.NewLibrary();
            Directory.CreateDirectory(ServiceManager.GetCurrentLocationLibraryGraphicsPath(objLibrary));
            PELRIMEX_PRODUCT_CLASSIFICATION objSeating = new PELRIMEX_PRODUCT_CLASSIFICATION(objLibrary, "C1") { Name = "Seating" };
            PELRIMEX_PRODUCT_CLASSIFICATION objOffice = new PELRIMEX_PRODUCT_CLASSIFICATION(objLibrary, "C2") { Name = "Office" };
            PELRIMEX_PRODUCT objProduct = new PELRIMEX_PRODUCT("CH-1", objLibrary) { Description = "Chair" };
            objProduct.Classifications.Add(objSeating);
            objSeating.Products.Add(objProduct);
            Controller.Manager.ProductServices.Post(objSeating);
            Controller.Manager.ProductServices.Post(objOffice);
            Controller.Manager.ProductServices.Post(objProduct);
            string sRVT = Path.Combine(Controller.Root, "tables.rvt");
            File.WriteAllBytes(sRVT, new byte[1]);
            IRVTItemInfo objItem = Fake.Of<IRVTItemInfo>("PartNumber", "CH-1", "Description", "Chair", "UniqueID", "u1");
            IRVTReader objReader = Fake.Of<IRVTReader>("GetFilePath", sRVT, "GetItems", new[] { objItem });
            // Every answer is Overwrite, the default of the enumeration.
            IImportOptionSelector objOptions = Fake.Of<IImportOptionSelector>();

            // With Overwrite as every answer, the product comes out of C1.
            Controller.Manager.ImportServices.ImportRVT(objOffice, objReader, objOptions);

            IAUTHOR objAuthor = Controller.Reader.AuthorServices.GetAuthor(objLibrary.Author.Number);
            ILIBRARY objRead = Controller.Reader.LibraryServices.GetLibrary(objLibrary.Number, objAuthor);
            Assert.Empty(Controller.Reader.ProductServices.GetClassification("C1", objRead).Products);
            // CH-1 is now in C2 only.
            Assert.Equal("C2", Controller.Reader.ProductServices.GetProduct("CH-1", objRead).Classifications.Single().Number);
        }
    }
}
