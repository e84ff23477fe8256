using System.Collections.Generic;
using System.Linq;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.FinishedProduct;
using PELRIMEX.Core.Services;
using Xunit;

namespace PELRIMEX.Core.DAO.XmlDAO.Tests
{
    public class OptionAndPriceTests
    {
        private static IPRICE_ZONE Zone()
        {
            List<IEDITABLE_PRICE_ZONE> lstZones = new List<IEDITABLE_PRICE_ZONE>();
            Library.Manager.PricingServices.LoadPriceZones(lstZones, Library.Chairs);
            return lstZones.Single();
        }

        [Fact]
        public void ProductHasItsRuleOptionsAndPriceInTheZone()
        {
            IPRODUCT objProduct = Library.Product("CH-100");
            IOPTION_GROUP objGroup = objProduct.Rule.Groups.Single();

            Assert.Equal("Chair finishes", objProduct.Rule.Description);
            Assert.Equal(new[] { "Red fabric", "Blue fabric" }, objGroup.Options.Select(objOption => objOption.Description));
            Assert.Equal(TextureMapType.Box, objGroup.Options[0].MainTexture.MapType);
            Assert.Equal("fabric", objGroup.Options[0].MainTexture.Classes);
            Assert.Equal("Europe", Zone().Name);
            Assert.Equal(100, Library.Manager.PricingServices.GetProductPrice(objProduct, Zone()));
            Assert.Equal(10, Library.Manager.PricingServices.GetOptionPrice(Library.Chairs, objGroup, objGroup.Options[0], Zone()));
            Assert.Equal(0, Library.Manager.PricingServices.GetProductPrice(Library.Product("CH-200"), Zone()));
        }

        [Theory]
        [InlineData("OPT1", 110)]
        [InlineData("OPT2", 120)]
        public void FinishedItemIsPricedWithItsOption(string sFinish, double dPrice)
        {
            IPRODUCT objProduct = Library.Product("CH-100");
            FinishedItem objItem = ServiceManager.Current.EntitiesFactory.FinishedProductFactory.CreateItem("h1", objProduct, sFinish);

            Assert.True(objItem.IsAllFilled());
            Assert.Equal(dPrice, Library.Manager.PricingServices.GetProductPrice(objItem.Product, Zone(), objItem.SelectedOptions));
        }
    }
}
