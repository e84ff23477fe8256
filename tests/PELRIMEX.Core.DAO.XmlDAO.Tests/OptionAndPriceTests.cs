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
        /// <summary>
        /// Single: the test library has one price zone. Each call builds new zone instances.
        /// </summary>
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
            // CH-100 costs 100 in the zone. The first option of its group costs 10.
            Assert.Equal(100, Library.Manager.PricingServices.GetProductPrice(objProduct, Zone()));
            Assert.Equal(10, Library.Manager.PricingServices.GetOptionPrice(Library.Chairs, objGroup, objGroup.Options[0], Zone()));
            // A product without a price gives 0 rather than throwing.
            Assert.Equal(0, Library.Manager.PricingServices.GetProductPrice(Library.Product("CH-200"), Zone()));
        }

        [Theory]
        [InlineData("OPT1", 110)]
        [InlineData("OPT2", 120)]
        public void FinishedItemIsPricedWithItsOption(string sFinish, double dPrice)
        {
            IPRODUCT objProduct = Library.Product("CH-100");
            FinishedItem objItem = ServiceManager.Current.EntitiesFactory.FinishedProductFactory.CreateItem("h1", objProduct, sFinish);

            // The finish fills every option group of the rule.
            Assert.True(objItem.IsAllFilled());
            Assert.Equal(dPrice, Library.Manager.PricingServices.GetProductPrice(objItem.Product, Zone(), objItem.SelectedOptions));
        }

        [Fact]
        public void PricesAreFoundByTheWholePartNumberAndEqualItemsHashAlike()
        {
            // "CH-1" is part of "CH-100" but names another product, which has no price.
            IPRODUCT objOther = Fake.Of<IPRODUCT>("PartNumber", "CH-1", "Library", Library.Chairs);
            List<IEDITABLE_PRODUCT_PRICE> lstOther = new List<IEDITABLE_PRODUCT_PRICE>(), lstAll = new List<IEDITABLE_PRODUCT_PRICE>();
            // Prices are matched on the whole part number, so CH-1 finds none of CH-100's.
            Library.Manager.PricingServices.LoadProductPrices(lstOther, Library.Chairs, objOther);
            Library.Manager.PricingServices.LoadAllProductPrices(lstAll, Library.Chairs);

            Assert.Empty(lstOther);
            // The price list builds its own product and zone instances, equal to the loaded ones.
            Assert.True(new HashSet<IPRODUCT>(lstAll.Select(objPrice => objPrice.Product)).Contains(Library.Product("CH-100")));
            Assert.True(new HashSet<IPRICE_ZONE>(lstAll.Select(objPrice => objPrice.PriceZone)).Contains(Zone()));
        }
    }
}
