using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELRIMEX.Controller.Core.Entities;
using PELRIMEX.Controller.Core.Services;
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
            Directory.CreateDirectory(sGraphics);
            File.WriteAllBytes(Path.Combine(sGraphics, "ch100.dwg"), new byte[123]);
            PELRIMEX_PRODUCT_CLASSIFICATION objClass = new PELRIMEX_PRODUCT_CLASSIFICATION(objLibrary, "C1");
            objClass.Name = "Seating";
            PELRIMEX_PRODUCT objProduct = new PELRIMEX_PRODUCT("CH/100", objLibrary);
            objProduct.Description = "Office chair";
            objProduct.Width = 600;
            PELRIMEX_PRODUCT_GRAPHIC_DWG objDWG = new PELRIMEX_PRODUCT_GRAPHIC_DWG(objProduct, false);
            objDWG.UpdateFileInfo("ch100.dwg");
            objProduct.DWG2D = objDWG;
            objProduct.RFA = new PELRIMEX_PRODUCT_GRAPHIC_RFA(objProduct, "ch100.rfa", 10, System.DateTime.UtcNow, "Chair");
            objProduct.Classifications.Add(objClass);
            objClass.Products.Add(objProduct);
            Controller.Manager.ProductServices.Post(objClass);
            Controller.Manager.ProductServices.Post(objProduct);
            PELRIMEX_PRODUCT_FAMILY objFamily = new PELRIMEX_PRODUCT_FAMILY("F1", objLibrary);
            objFamily.Name = "Chairs";
            PELRIMEX_PRODUCT_PARAMETER objParameter = new PELRIMEX_PRODUCT_PARAMETER(objFamily, "Seat");
            objParameter.AddProductValue(objProduct.PartNumber, "Mesh");
            objFamily.AddParameter(objParameter);
            Controller.Manager.ProductServices.PostFamilies(objLibrary, new List<IEDITABLE_PRODUCT_FAMILY> { objFamily });
            PELRIMEX_PRODUCT_TAG objTag = new PELRIMEX_PRODUCT_TAG(objLibrary, "ergonomic");
            objTag.ProductPartNumbers.Add(objProduct.PartNumber);
            Controller.Manager.ProductServices.PostTags(objLibrary, new List<IEDITABLE_PRODUCT_TAG> { objTag });

            IAUTHOR objAuthor = Controller.Reader.AuthorServices.GetAuthor(objLibrary.Author.Number);
            ILIBRARY objRead = Controller.Reader.LibraryServices.GetLibrary(objLibrary.Number, objAuthor);
            IPRODUCT objReadProduct = Controller.Reader.ProductServices.GetProduct("CH_100", objRead);
            Assert.Equal("Office chair", objReadProduct.Description);
            Assert.Equal(600, objReadProduct.Width);
            Assert.Equal(123, objReadProduct.DWG2D.FileSize);
            Assert.Equal("Chair", objReadProduct.RFA.FamilyType);
            Assert.Equal("Seating", objReadProduct.Classifications.Single().Name);
            Assert.Equal("Mesh", Controller.Reader.ProductServices.GetFamilyByProdPartNumber(objRead, objReadProduct).GetParameter("Seat").GetValue("CH_100"));
            List<IPRODUCT_TAG> lstTags = new List<IPRODUCT_TAG>();
            Controller.Reader.ProductServices.LoadProductTags(lstTags, objReadProduct);
            Assert.Equal("ergonomic", lstTags.Single().Name);
        }

        [Fact]
        public void DeletedProductLeavesItsClassificationAndItsGraphicFile()
        {
            PELRIMEX_LIBRARY objLibrary = Controller.NewLibrary();
            string sGraphics = ServiceManager.GetCurrentLocationLibraryGraphicsPath(objLibrary);
            Directory.CreateDirectory(sGraphics);
            PELRIMEX_PRODUCT_CLASSIFICATION objClass = new PELRIMEX_PRODUCT_CLASSIFICATION(objLibrary, "C1") { Name = "Seating" };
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

            Assert.True(Controller.Manager.ProductServices.Delete(objLibrary, (IEDITABLE_PRODUCT)objClass.Products[0]));
            Controller.Manager.ProductServices.RemoveUnusedGraphicFiles(objLibrary);

            IAUTHOR objAuthor = Controller.Reader.AuthorServices.GetAuthor(objLibrary.Author.Number);
            ILIBRARY objRead = Controller.Reader.LibraryServices.GetLibrary(objLibrary.Number, objAuthor);
            Assert.Null(Controller.Reader.ProductServices.GetProduct("a", objRead));
            Assert.Equal("b", Controller.Reader.ProductServices.GetClassification("C1", objRead).Products.Single().PartNumber);
            Assert.Equal(new[] { "b.dwg" }, Directory.GetFiles(sGraphics).Select(Path.GetFileName));
        }

        [Fact]
        public void ProductGetsExtendedPropertyValuesThatTheLibraryDefines()
        {
            PELRIMEX_LIBRARY objLibrary = Controller.NewLibrary();
            PELRIMEX_PRODUCT objProduct = new PELRIMEX_PRODUCT("CH-1", objLibrary) { Description = "Chair" };
            Controller.Manager.ProductServices.Post(objProduct);
            IEDITABLE_PRODUCT_EXTENDED_PROPERTIES_MANAGER objValues = ((IEDITABLE_PRODUCT)objProduct).ExtendedProperties;
            Assert.True(objValues.CreateExtendedProperty("finish", "Oak"));
            Controller.Manager.ProductServices.Post(((IEDITABLE_LIBRARY)objLibrary).ExtendedProperties);
            Controller.Manager.ProductServices.Post(objValues);

            IAUTHOR objAuthor = Controller.Reader.AuthorServices.GetAuthor(objLibrary.Author.Number);
            ILIBRARY objRead = Controller.Reader.LibraryServices.GetLibrary(objLibrary.Number, objAuthor);
            IPRODUCT objReadProduct = Controller.Reader.ProductServices.GetProduct("CH-1", objRead);
            Controller.Reader.LibraryServices.LoadProductExtendedProperties(objReadProduct);
            Assert.Equal("finish", objRead.ExtendedProperties[Category.Default].Single().Identifier);
            Assert.Equal("Oak", objReadProduct.ExtendedProperties.Values.Single().Value);
        }

        [Fact]
        public void BackupKeepsTheFileAsItWasBeforeTheUpdate()
        {
            PELRIMEX_LIBRARY objLibrary = Controller.NewLibrary();
            PELRIMEX_PRODUCT objProduct = new PELRIMEX_PRODUCT("CH-1", objLibrary) { Description = "Old chair" };
            Controller.Manager.ProductServices.Post(objProduct);
            string sBackups = PELRIMEX.Core.DAO.XmlDAO.AXmlDB.GetBackupFolder();
            Directory.CreateDirectory(sBackups);
            string[] arrBefore = Directory.GetFiles(sBackups);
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

            string sBackup = Directory.GetFiles(sBackups).Except(arrBefore).Single();
            Assert.Contains("Old chair", File.ReadAllText(sBackup));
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

            Assert.Throws<SavingInvalidRevitGraphicsException>(() => Controller.Manager.ProductServices.Post(objProduct));
            Assert.Null(Controller.Manager.ProductServices.GetProduct(objLibrary, "CH-1"));
        }
    }
}
