using System.Linq;
using PELRIMEX.Controller.Core.Entities;
using PELRIMEX.Core.Entities;
using Xunit;

namespace PELRIMEX.Controller.Core.Tests
{
    /// <summary>
    /// A texture and a product laying it are written through Controller.Manager, then read back
    /// through Controller.Reader by author, number and library.
    /// </summary>
    public class TextureTests
    {
        [Fact]
        public void TextureIsSavedAndLaidOnAProduct()
        {
            PELRIMEX_LIBRARY objLibrary = Controller.NewLibrary();
            PELRIMEX_TEXTURE objTexture = new PELRIMEX_TEXTURE(objLibrary.Author, "TX1") { MapType = TextureMapType.Box, Classes = "fabric", Glossiness = 0.5 };
            objTexture.Color = new ColorData(200, 10, 20);
            // The texture is posted on its own before the product whose layer refers to it.
            Controller.Manager.TextureServices.Post(objTexture);
            PELRIMEX_PRODUCT objProduct = new PELRIMEX_PRODUCT("CH-100", objLibrary) { Description = "Chair" };
            objProduct.Layers.Add(new PELRIMEX_TEXTURE_LAYER(objLibrary.Author, "SEAT") { Texture = objTexture, Rotation = 90 });
            Controller.Manager.ProductServices.Post(objProduct);

            IAUTHOR objAuthor = Controller.Reader.AuthorServices.GetAuthor(objLibrary.Author.Number);
            ITEXTURE objRead = Controller.Reader.TextureServices.GetTexture(objAuthor, "TX1");
            Assert.Equal(TextureMapType.Box, objRead.MapType);
            Assert.Equal("fabric", objRead.Classes);
            Assert.Equal(0.5, objRead.Glossiness);
            Assert.Equal(200, objRead.Color.Red);
            // Single fails the test if the product comes back with no layer or with more than one.
            ITEXTURE_LAYER objLayer = Controller.Reader.ProductServices.GetProduct("CH-100", Controller.Reader.LibraryServices.GetLibrary(objLibrary.Number, objAuthor)).Layers.Single();
            Assert.Equal("SEAT", objLayer.LayerNumber);
            Assert.Equal(90, objLayer.Rotation);
            // The layer's texture comes back with its own fields, not only its number.
            Assert.Equal("fabric", objLayer.Texture.Classes);
        }
    }
}
