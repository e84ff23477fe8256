using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Services;
using Xunit;

namespace PELRIMEX.Common.Interface.Online.Tests
{
    public class DownloadTests
    {
        public DownloadTests()
        {
            // xUnit builds a new instance of the class for every fact, so this runs before each
            // one and each fact can run on its own.
            Online.Start();
        }

        /// <summary>
        /// The library files the server hands out; downloaded copies are compared with them byte
        /// for byte.
        /// </summary>
        private static readonly string _sLibrary = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Library", "A1");

        /// <summary>
        /// The steps of LibraryDownloaderMachine.DownloadLibrary (whose models cannot load under
        /// Mono): the download is logged, the library downloaded and unpacked into the location,
        /// then its prices.
        /// </summary>
        private static ILIBRARY DownloadChairs()
        {
            Online.SignIn();
            // Facts share the location, so when author A1 is already known an earlier fact has
            // downloaded the library, and it is read back instead of being downloaded and logged
            // again.
            if (Online.Manager.AuthorServices.GetAuthor("A1") != null)
                return Online.Manager.LibraryServices.GetLibrary("L1", Online.Manager.AuthorServices.GetAuthor("A1"));

            Assert.True(ServiceWeb.LogDownloadLibrary("A1", "L1"));
            Assert.True(Online.Manager.LibraryServices.DownloadLibrary("A1", "L1", new LibraryDownloader(new LibraryDownloadInfo(Online.Location, "A1", "L1"))));
            Assert.True(ServiceWeb.LogDownloadLibraryPrices("A1", "L1"));
            Assert.True(Online.Manager.PricingServices.DownloadPricingMetadata("A1", "L1", new PriceMetadataDownloader(new ExtendedMetadataDownloadInfo(Online.Location, "A1", "L1"), false)));
            return Online.Manager.LibraryServices.GetLibrary("L1", Online.Manager.AuthorServices.GetAuthor("A1"));
        }

        [Fact]
        public void LibraryIsDownloadedWithItsPrices()
        {
            ILIBRARY objLibrary = DownloadChairs();

            Assert.Equal("Chairs", objLibrary.Name);
            Assert.Equal("Acme", objLibrary.Author.Name);
            Assert.Equal("Office chair", Online.Manager.ProductServices.GetProduct("CH-100", objLibrary).Description);
            Assert.True(File.Exists(Path.Combine(Online.Location.Path, "A1", "author.xml")));
            // author.xml must end up in the author's folder only, not also under the library's
            // Common folder.
            Assert.False(File.Exists(Path.Combine(Online.Location.Path, "A1", "L1", "Common", "author.xml")));
            Assert.Equal(File.ReadAllText(Path.Combine(_sLibrary, "L1", "Extended", "prices", "OPTPP_CH.xml")), File.ReadAllText(Path.Combine(Online.Location.Path, "A1", "L1", "Extended", "prices", "OPTPP_CH.xml")));
            // A library download is logged as "<e-mail> <author>/<library>" for the signed-in
            // user.
            Assert.Contains("ana@example.com A1/L1", Online.Host.Service.Downloads);
            // Logging fails for a library the server does not have.
            Assert.False(ServiceWeb.LogDownloadLibrary("A1", "L9"));
        }

        [Fact]
        public void ProductGraphicIsDownloadedAndLogged()
        {
            ILIBRARY objLibrary = DownloadChairs();
            IPRODUCT objChair = Online.Manager.ProductServices.GetProduct("CH-200", objLibrary);
            IGRAPHIC_ANCESTOR objGraphic = objChair.DWG2D;

            string sPath = Online.Manager.ProductServices.GetGraphicFileFullPath(objGraphic, new ProductDownloader(objGraphic, false));

            Assert.Equal(File.ReadAllBytes(Path.Combine(_sLibrary, "L1", "Graphics", "ch200.dwg")), File.ReadAllBytes(sPath));
            // A graphic download is logged with the product number and the file name added to the
            // library path.
            Assert.Contains("ana@example.com A1/L1/CH-200/ch200.dwg", Online.Host.Service.Downloads);
        }

        [Fact]
        public void TextureMetadataAndImageAreDownloaded()
        {
            DownloadChairs();
            Assert.True(Online.Manager.TextureServices.DownloadTexturesMetadata("A1", new TextureMetadataDownloader(new TextureMetadataDownloadInfo(Online.Location, "A1"))));
            ITEXTURE objTexture = Online.Manager.TextureServices.GetTexture(Online.Manager.AuthorServices.GetAuthor("A1"), "TX2");

            string sImage = Online.Manager.TextureServices.GetTextureImagePath(objTexture.Image, new TextureDownloader(objTexture.Image));
            // The arguments 4 and 2 ask the server for a scaled copy, so the returned image must
            // be 4 by 2, whatever the size of the stored image.
            byte[] arrScaled = ServiceWeb.GetDataFromURI(new Uri(ServiceWeb.GetTextureUrl("A1", "TX2", ServiceMain.WebServiceKey, ServiceMain.SessionKey, 4, 2)));

            Assert.Equal(Online.Png(8, System.Drawing.Color.Red), File.ReadAllBytes(sImage));
            using (System.Drawing.Image objScaled = System.Drawing.Image.FromStream(new MemoryStream(arrScaled)))
            {
                Assert.Equal(new System.Drawing.Size(4, 2), objScaled.Size);
            }
        }

        [Fact]
        public void ModuleFileOfTheProductVersionIsDownloaded()
        {
            DownloadChairs();
            string sVersion = ServiceWeb.GetModuleFileVersion("A1", "50.0", 1);
            string sName = ServiceWeb.GetModuleFileName("A1", "50.0", 1);

            // As ModuleFileDownloaderExtension does (it reaches the location through ServiceCache,
            // which Mono cannot load): the author's module folder first.
            Directory.CreateDirectory(ServiceManager.GetCurrentLocationAuthorModulesPath(Online.Location, "A1", 1));
            bool bDownloaded = Online.Manager.AuthorServices.DownloadModuleFile("A1", "50.0", 1, sName, new ModuleFileDownloader(new ExtendedMetadataDownloadInfo(Online.Location, "A1", string.Empty)));

            string sLocal = Path.Combine(ServiceManager.GetCurrentLocationAuthorModulesPath(Online.Location, "A1", 1), sName);
            Assert.True(bDownloaded);
            // The version the server reports must equal the version resource of the module file it
            // serves.
            Assert.Equal(FileVersionInfo.GetVersionInfo(Online.ModuleFile).FileVersion, sVersion);
            Assert.Equal(sVersion, FileVersionInfo.GetVersionInfo(sLocal).FileVersion);
            // The server has no module file for product version 49.0, so the name is null.
            Assert.Null(ServiceWeb.GetModuleFileName("A1", "49.0", 1));
        }
    }
}
