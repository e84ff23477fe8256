using System.Collections.Generic;
using System.Linq;
using PELRIMEX.Controller.Core.Entities;
using PELRIMEX.Controller.Core.Services;
using PELRIMEX.Core.Entities;
using Xunit;

namespace PELRIMEX.Controller.Core.Tests
{
    public class OptionTests
    {
        [Fact]
        public void ProductRuleGroupsAndOptionsArePricedInAZone()
        {
            PELRIMEX_LIBRARY objLibrary = Controller.NewLibrary();
            ControllerOptionServices objOptions = Controller.Manager.OptionServices;
            PELRIMEX_OPTION objRed = new PELRIMEX_OPTION(objLibrary, "O1") { DisplayNumber = "R", Description = "Red fabric" };
            PELRIMEX_OPTION_GROUP objGroup = new PELRIMEX_OPTION_GROUP(objLibrary, "G1") { Name = "Fabric" };
            // Links are made in memory before posting: the group holds the option, and the rule
            // holds the group.
            objGroup.AddOption(objRed);
            PELRIMEX_OPTION_RULE objRule = new PELRIMEX_OPTION_RULE(objLibrary, "R1") { Description = "Chair finishes" };
            objRule.AddGroup(objGroup);
            // Posted options, groups and rules are pending until CommitChanges.
            objOptions.Post(objRed);
            objOptions.Post(objGroup);
            objOptions.Post(objRule);
            objOptions.CommitChanges();
            // The product refers to a rule that has already been committed.
            PELRIMEX_PRODUCT objProduct = new PELRIMEX_PRODUCT("CH-100", objLibrary) { Description = "Chair", Rule = objRule };
            Controller.Manager.ProductServices.Post(objProduct);
            PELRIMEX_PRICE_ZONE objZone = new PELRIMEX_PRICE_ZONE(objLibrary, "Z1") { Name = "Europe" };
            Controller.Manager.PricingServices.Post(objZone);
            // The product costs 100 in zone Z1. Option prices are keyed by zone, group and option,
            // here 10 for Red in Fabric.
            Controller.Manager.PricingServices.Post(new PELRIMEX_PRODUCT_PRICE(objLibrary, objZone, objProduct, 100));
            Controller.Manager.PricingServices.Post(new PELRIMEX_OPTION_PRICE(objLibrary, objZone, objGroup, objRed) { Price = 10 });
            // Pricing commits apart from options.
            Controller.Manager.PricingServices.CommitChanges();

            IAUTHOR objAuthor = Controller.Reader.AuthorServices.GetAuthor(objLibrary.Author.Number);
            ILIBRARY objRead = Controller.Reader.LibraryServices.GetLibrary(objLibrary.Number, objAuthor);
            IPRODUCT objReadProduct = Controller.Reader.ProductServices.GetProduct("CH-100", objRead);
            IOPTION_GROUP objReadGroup = objReadProduct.Rule.Groups.Single();
            List<IEDITABLE_PRICE_ZONE> lstZones = new List<IEDITABLE_PRICE_ZONE>();
            Controller.Reader.PricingServices.LoadPriceZones(lstZones, objRead);
            Assert.Equal("Chair finishes", objReadProduct.Rule.Description);
            Assert.Equal("Red fabric", objReadGroup.Options.Single().Description);
            Assert.Equal("Europe", lstZones.Single().Name);
            Assert.Equal(100, Controller.Reader.PricingServices.GetProductPrice(objReadProduct, lstZones[0]));
            Assert.Equal(10, Controller.Reader.PricingServices.GetOptionPrice(objRead, objReadGroup, objReadGroup.Options[0], lstZones[0]));
            // Committing prices gives the library a prices date.
            Assert.NotEqual(System.DateTime.MinValue, objRead.PricesMetadataDateUTC);
        }

        [Fact]
        public void DeletedGroupIsTakenOutOfItsRulesAndSubOptions()
        {
            PELRIMEX_LIBRARY objLibrary = Controller.NewLibrary();
            ControllerOptionServices objOptions = Controller.Manager.OptionServices;
            PELRIMEX_OPTION_GROUP objArms = new PELRIMEX_OPTION_GROUP(objLibrary, "G2") { Name = "Arms" };
            // The option points at the group through SubGroup, and the rule holds the same group.
            PELRIMEX_OPTION objWithArms = new PELRIMEX_OPTION(objLibrary, "O1") { Description = "With arms", SubGroup = objArms };
            PELRIMEX_OPTION_RULE objRule = new PELRIMEX_OPTION_RULE(objLibrary, "R1") { Description = "Chair" };
            objRule.AddGroup(objArms);
            objOptions.Post(objArms);
            objOptions.Post(objWithArms);
            objOptions.Post(objRule);
            objOptions.CommitChanges();

            // Deleting the group clears both references: the option's SubGroup and the rule's
            // group list, as asserted below.
            objOptions.Delete(objArms);
            objOptions.CommitChanges();

            IAUTHOR objAuthor = Controller.Reader.AuthorServices.GetAuthor(objLibrary.Author.Number);
            ILIBRARY objRead = Controller.Reader.LibraryServices.GetLibrary(objLibrary.Number, objAuthor);
            Assert.Null(Controller.Reader.OptionServices.GetOptionGroup(objRead, "G2"));
            Assert.Null(Controller.Reader.OptionServices.GetOption(objRead, "O1").SubGroup);
            List<IEDITABLE_OPTION_RULE> lstRules = new List<IEDITABLE_OPTION_RULE>();
            Controller.Reader.OptionServices.LoadAllRules(lstRules, objRead);
            Assert.Empty(lstRules.Single().Groups);
        }

        [Fact]
        public void AbortedChangesLeaveTheLibraryAsItWas()
        {
            PELRIMEX_LIBRARY objLibrary = Controller.NewLibrary();
            ControllerOptionServices objOptions = Controller.Manager.OptionServices;
            // O1 is committed as Red.
            objOptions.Post(new PELRIMEX_OPTION(objLibrary, "O1") { Description = "Red" });
            objOptions.CommitChanges();
            // Pending: O1 changed to Blue and a new O2. AbortChanges drops both.
            objOptions.Post(new PELRIMEX_OPTION(objLibrary, "O1") { Description = "Blue" });
            objOptions.Post(new PELRIMEX_OPTION(objLibrary, "O2") { Description = "Green" });
            objOptions.AbortChanges();
            // Changes posted after an abort still commit normally.
            objOptions.Post(new PELRIMEX_OPTION(objLibrary, "O3") { Description = "Yellow" });
            objOptions.CommitChanges();

            IAUTHOR objAuthor = Controller.Reader.AuthorServices.GetAuthor(objLibrary.Author.Number);
            ILIBRARY objRead = Controller.Reader.LibraryServices.GetLibrary(objLibrary.Number, objAuthor);
            List<IEDITABLE_OPTION> lstOptions = new List<IEDITABLE_OPTION>();
            Controller.Reader.OptionServices.LoadlAllOptions(lstOptions, objRead);
            // Sorted, because load order is not part of the check.
            Assert.Equal(new[] { "Red", "Yellow" }, lstOptions.Select(objOption => objOption.Description).OrderBy(s => s));
            // The editing side reads its own store when caching is off, as for a transaction.
            objOptions.DisableCaching();
            try
            {
                Assert.Equal("Red", objOptions.GetOption(objLibrary, "O1").Description);
                Assert.Null(objOptions.GetOption(objLibrary, "O2"));
            }
            finally
            {
                // Turned back on in finally, so later tests on the shared service keep caching
                // even if an assert fails.
                objOptions.EnableCaching();
            }
        }
    }
}
