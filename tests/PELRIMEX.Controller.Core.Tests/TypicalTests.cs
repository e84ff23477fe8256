using System.IO;
using System.Linq;
using PELRIMEX.Controller.Core.Entities;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Services;
using PELRIMEX.IO.File.Data;
using Xunit;

namespace PELRIMEX.Controller.Core.Tests
{
    /// <summary>
    /// Kits saved as library typicals and filed in a product classification, with a refused save
    /// for a name already taken.
    /// </summary>
    public class TypicalTests
    {
        /// <summary>
        /// A kit as the electrical kit window makes it: a project of products, a default height
        /// and a DWG symbol.
        /// </summary>
        private static PELRIMEX_LIBRARY_TYPICAL Kit(PELRIMEX_LIBRARY objLibrary, string sNumber, string sName)
        {
            PELRIMEX_LIBRARY_TYPICAL objKit = new PELRIMEX_LIBRARY_TYPICAL(objLibrary) { Number = sNumber, Name = sName, Description = "Kit " + sName };
            PELRIMEXProject objProject = new PELRIMEXProject { Number = sNumber, Name = sName, Description = objKit.Description };
            objProject.AddProduct(new PELRIMEXProduct("SW-1", "1A", objLibrary.Number, objLibrary.Author.Number));
            objKit.Project = objProject;
            objKit.ExtendedProperties["KIT_DEFAULT_HEIGHT"] = 1.2;
            // AddDWG2D is given a file that exists on disk. Its content is never checked. The test
            // expects the file to end up in the library's graphics folder.
            string sSymbol = Path.Combine(Controller.Root, sNumber + ".dwg");
            File.WriteAllBytes(sSymbol, new byte[7]);
            objKit.Graphics.AddDWG2D(sSymbol, "ABNT");
            return objKit;
        }

        /// <summary>
        /// Saves a kit and files it in the classification, as ServiceMEP.SaveElectricalKit does.
        /// </summary>
        private static bool Save(PELRIMEX_LIBRARY_TYPICAL objKit, PELRIMEX_PRODUCT_CLASSIFICATION objKits)
        {
            // A refused post returns before the classification is touched, so a refused kit is
            // never added to Typicals.
            if (!Controller.Manager.LibraryTypicalServices.Post(objKit))
            {
                return false;
            }
            objKits.Typicals.Add(objKit);
            // The classification is posted again after each kit so that its list of typicals is
            // saved too.
            Controller.Manager.ProductServices.Post(objKits);
            return true;
        }

        [Fact]
        public void KitIsSavedAsALibraryTypicalInItsClassification()
        {
            PELRIMEX_LIBRARY objLibrary = Controller.NewLibrary();

            Assert.True(Save(Kit(objLibrary, "K1", "Socket set"), new PELRIMEX_PRODUCT_CLASSIFICATION(objLibrary, "C1") { Name = "Kits" }));

            ILIBRARY_TYPICAL objRead = Controller.Reader.LibraryTypicalServices.GetTypical("K1", objLibrary.Number, objLibrary.Author.Number);
            Assert.Equal("Socket set", objRead.Name);
            Assert.Equal("SW-1", objRead.Project.GetItems().Single().ProductPartNumber);
            // The stored property is converted with the invariant format before comparing, so the
            // test does not depend on the type or culture it comes back in.
            Assert.Equal(1.2, System.Convert.ToDouble(objRead.Project.ExtendedProperties["KIT_DEFAULT_HEIGHT"], System.Globalization.NumberFormatInfo.InvariantInfo));
            Assert.Equal("K1.dwg", Path.GetFileName(objRead.Project.Graphics.GetDWG2D("ABNT").Filename));
            // Saving the kit copies its symbol into the library's graphics folder.
            Assert.True(File.Exists(Path.Combine(ServiceManager.GetCurrentLocationLibraryGraphicsPath(objLibrary), "K1.dwg")));
            IAUTHOR objAuthor = Controller.Reader.AuthorServices.GetAuthor(objLibrary.Author.Number);
            IPRODUCT_CLASSIFICATION objClass = Controller.Reader.ProductServices.GetClassification("C1", Controller.Reader.LibraryServices.GetLibrary(objLibrary.Number, objAuthor));
            Assert.Equal("K1", objClass.Typicals.Single().Number);
        }

        [Fact]
        public void KitUnderTheNameOfAnotherIsRefused()
        {
            PELRIMEX_LIBRARY objLibrary = Controller.NewLibrary();
            PELRIMEX_PRODUCT_CLASSIFICATION objKits = new PELRIMEX_PRODUCT_CLASSIFICATION(objLibrary, "C1") { Name = "Kits" };
            Assert.True(Save(Kit(objLibrary, "K1", "Socket set"), objKits));

            // Same name "Socket set" under another number: Post answers false and nothing is
            // stored under K2.
            Assert.False(Save(Kit(objLibrary, "K2", "Socket set"), objKits));
            Assert.Null(Controller.Reader.LibraryTypicalServices.GetTypical("K2", objLibrary.Number, objLibrary.Author.Number));
        }
    }
}
