/*
 * Exercises finished items built over a faked product whose two option positions, sub group and
 * texture layers are set up in the constructor. Each test builds an item from a finish string
 * through Item, where "|" joins an option to its sub finish and "@*@" separates positions. It then
 * checks the identifiers written back, the filled state, how display numbers are read, which
 * texture each layer gets and how option limitations reorder a group. The faked option DAO
 * resolves numbers through a map that is filled while the groups are built, so that map must hold
 * every option before any item is created.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PELRIMEX.Core.DAO;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.FinishedProduct;
using PELRIMEX.Core.Services;
using PELRIMEX.Core.DAO.XmlDAO.Tests;
using Xunit;

namespace PELRIMEX.Core.Tests
{
    /// <summary>
    /// Product P1 with a rule of two positions. Position G1 offers Red (display 1, which asks for a
    /// finish of sub group G3: Matte, display A) and Blue (display 2); position G2 offers Steel
    /// (display 9). G1's layer L1 has no texture of its own, G2's layer L2 has steel.
    /// </summary>
    public class FinishedItemTests
    {
        private readonly ILOCATION _objLocation;
        private readonly IPRODUCT _objProduct;
        /// <summary>
        /// These texture fakes carry only a number. The texture assertions use Assert.Same, so
        /// these exact instances must come back from the layers.
        /// </summary>
        private readonly ITEXTURE _objRed = Texture("T-RED"), _objBlue = Texture("T-BLUE"), _objWood = Texture("T-WOOD"), _objSteel = Texture("T-STEEL");

        public FinishedItemTests()
        {
            // Keyed by option number and filled by the assignments inside the Group calls below. A
            // number missing here resolves to null, which is how an unknown code such as XX gets
            // dropped.
            Dictionary<string, IEDITABLE_OPTION> mapOptions = new Dictionary<string, IEDITABLE_OPTION>();
            // The faked GetOption reads the option number from the second call argument.
            IOptionDAO objOptionDAO = Fake.Of<IOptionDAO>("GetOption", Core.F(arrArgs =>
                mapOptions.ContainsKey((string)arrArgs[1]) ? mapOptions[(string)arrArgs[1]] : null));
            _objLocation = Core.NewLocation("Option", objOptionDAO);
            // Every option shares this library, and its Location is the same location later used
            // to get TextureServices.
            ILIBRARY objLibrary = Fake.Of<ILIBRARY>("Location", _objLocation, "Number", "L1");

            // G3 is built first because Red needs it as its sub group. Matte carries its own L1
            // layer with wood, which is used when Red is chosen with Matte.
            IOPTION_GROUP objG3 = Group("G3", Layers(), mapOptions["OM"] = Option(objLibrary, "OM", "A", "Matte", null, null, Layers(Layer("L1", _objWood))));
            // G1's own L1 layer has a null texture, so the chosen option's main texture has to
            // fill it.
            IOPTION_GROUP objG1 = Group("G1", Layers(Layer("L1", null)),
                mapOptions["OR"] = Option(objLibrary, "OR", "1", "Red", _objRed, objG3, Layers()),
                mapOptions["OB"] = Option(objLibrary, "OB", "2", "Blue", _objBlue, null, Layers()));
            IOPTION_GROUP objG2 = Group("G2", Layers(Layer("L2", _objSteel)), mapOptions["OS"] = Option(objLibrary, "OS", "9", "Steel", null, null, Layers()));
            // Group order in the rule fixes position order: index 0 is G1 and index 1 is G2, which
            // is what the tests using Groups[0] and Groups[1] rely on.
            IOPTION_RULE objRule = Fake.Of<IOPTION_RULE>("Description", "Finishes", "Groups", new ReadOnlyCollection<IOPTION_GROUP>(new[] { objG1, objG2 }));
            _objProduct = Fake.Of<IPRODUCT>("PartNumber", "P1", "Library", objLibrary, "Rule", objRule);
        }

        private FinishedItem Item(string sFinishes)
        {
            // Each call builds a new item, so no selection state is shared between tests.
            return ServiceManager.Current.EntitiesFactory.FinishedProductFactory.CreateItem("handle", _objProduct, sFinishes);
        }

        [Fact]
        public void FinishStringIsReadAndWrittenBack()
        {
            FinishedItem objItem = Item("OR|OM@*@OS");

            Assert.Equal("OR|OM@*@OS", objItem.GenerateStringIdentifier(false));
            // With true the display identifier is prefixed by the part number. Red and Matte give
            // 1|A, and Steel gives 9.
            Assert.Equal("P1|1|A@*@9", objItem.GenerateDisplayNumberIdentifier(true));
            Assert.Equal("Red|Matte@*@Steel", objItem.GenerateDescriptionIdentifier(false));
            // ToString writes the part number and a dash, then each position's display numbers run
            // together, with positions joined by |. For example, 1 and A become 1A.
            Assert.Equal("P1-1A|9", objItem.ToString());
            Assert.Equal("1A9", objItem.SelectedOptionsDisplayNumber);
            Assert.True(objItem.IsAllFilled());
            // The clone must carry the same selections.
            Assert.Equal("OR|OM@*@OS", objItem.Clone().GenerateStringIdentifier(false));
        }

        [Fact]
        public void ItemIsFilledOnlyWithEveryPositionAndSubFinishChosen()
        {
            // Red asks for a finish from G3, so leaving it out keeps the item unfilled. OB alone
            // leaves G2 empty.
            Assert.False(Item("OR@*@OS").IsAllFilled());
            Assert.False(Item("OB").IsAllFilled());
            Assert.True(Item("OB@*@OS").IsAllFilled());

            // XX is not in the map, so position one stays empty and is written as nothing before
            // @*@.
            FinishedItem objUnknown = Item("XX@*@OS");
            Assert.Equal("@*@OS", objUnknown.GenerateStringIdentifier(false));
            Assert.False(objUnknown.IsAllFilled());
        }

        [Fact]
        public void PositionsAreFilledInOrder()
        {
            FinishedItem objItem = Item(string.Empty);
            FinishedSelectedOption objSteel = new FinishedSelectedOption(new FinishedOption(_objProduct.Rule.Groups[1].Options[0]));

            // Position 1 can't be set while position 0 is empty. The call is ignored and Changed
            // stays false.
            objItem.SetFistSelectedOption(1, objSteel);
            Assert.Null(objItem.SelectedOptions[1]);
            Assert.False(objItem.Changed);

            objItem.SetFistSelectedOption(0, new FinishedSelectedOption(new FinishedOption(_objProduct.Rule.Groups[0].Options[1])));
            // Once position 0 holds Blue, the same Steel selection is accepted.
            objItem.SetFistSelectedOption(1, objSteel);
            Assert.Equal("OB@*@OS", objItem.GenerateStringIdentifier(false));
            Assert.True(objItem.Changed);
        }

        [Fact]
        public void DisplayNumbersAreReadPerPositionAndSubGroup()
        {
            FinishedItem objItem = Item(string.Empty);

            // Characters are matched per position. 1 picks Red; because Red has sub group G3, the
            // next character A is read there. Then 9 picks Steel for G2.
            objItem.ReadCompleteFinishedDisplayNumber("1A9");
            Assert.Equal("OR|OM@*@OS", objItem.GenerateStringIdentifier(false));

            // With a separator, each piece is read for its position. Blue has no sub group, so 2
            // stands alone.
            objItem.ReadCompleteFinishedDisplayNumber("2-9", "-");
            Assert.Equal("OB@*@OS", objItem.GenerateStringIdentifier(false));

            // Red without its sub finish, or characters left over, reads as nothing chosen.
            objItem.ReadCompleteFinishedDisplayNumber("19");
            // A failed read clears every position, not only the bad one. In 19, the 9 is tried as
            // Red's sub finish and fails.
            Assert.Equal("@*@@*@", objItem.GenerateStringIdentifier(false));
            // In 297, 2 and 9 fill both positions, and the leftover 7 makes the read fail.
            objItem.ReadCompleteFinishedDisplayNumber("297");
            Assert.Equal("@*@@*@", objItem.GenerateStringIdentifier(false));
        }

        [Fact]
        public void TexturesOfTheChosenFinishesGoToTheLayers()
        {
            TextureServices objTextures = ServiceManager.Current.GetManager(_objLocation).TextureServices;

            // Blue has no layers of its own, so G1's empty L1 takes Blue's main texture, while
            // G2's L2 keeps its own steel.
            var mapBlue = Applied(objTextures.GetSelectedTextures(Item("OB@*@OS").GetPositions().Cast<IFinishedPosition>().ToList()));
            Assert.Same(_objBlue, mapBlue["L1"]);
            Assert.Same(_objSteel, mapBlue["L2"]);

            // Matte's own layer, one level deeper, wins over Red's main texture.
            var mapRed = Applied(objTextures.GetSelectedTextures(Item("OR|OM@*@OS").GetPositions().Cast<IFinishedPosition>().ToList()));
            Assert.Same(_objWood, mapRed["L1"]);

            // A later position of layer L1 wins in the combined view, not in the first position.
            IFinishedPosition objBlue = Item("OB@*@OS").GetPositions().Cast<IFinishedPosition>().First();
            // A faked position that has only a Group. Its G4 also names layer L1.
            IFinishedPosition objSteel = Fake.Of<IFinishedPosition>("Group", Group("G4", Layers(Layer("L1", _objSteel))));
            TextureApplyingResult objBoth = objTextures.GetSelectedTextures(new List<IFinishedPosition> { objBlue, objSteel });
            Assert.Same(_objSteel, Applied(objBoth)["L1"]);
            Assert.Same(_objBlue, objBoth.GetTexturesByPosition(objBlue).Single().AppliedTexture);
        }

        [Fact]
        public void LimitedOptionsKeepTheSelectedOption()
        {
            IOPTION_GROUP objG1 = _objProduct.Rule.Groups[0];
            IOPTION_LIMITATION objRed = Fake.Of<IOPTION_LIMITATION>("AllowedOption", objG1.Options[0]), objBlue = Fake.Of<IOPTION_LIMITATION>("AllowedOption", objG1.Options[1]);

            // Limitations filtered before the options were ever read.
            FinishedOptionGroup objUnread = new FinishedOptionGroup(objG1);
            // ClearAndAddRange and FilterLimitations run before SubOptions is first read. Only the
            // options allowed by a limitation remain.
            objUnread.ClearAndAddRange(new List<IOPTION_LIMITATION> { objBlue });
            objUnread.FilterLimitations();
            Assert.Equal(new[] { "OB" }, objUnread.SubOptions.Select(objItem => objItem.Number));

            // Blue stays selected when new limitations put it first.
            FinishedOptionGroup objGroup = new FinishedOptionGroup(objG1);
            Assert.Equal(new[] { "OR", "OB" }, objGroup.SubOptions.Select(objItem => objItem.Number));
            // Index 1 is OB in the unlimited order OR, OB.
            objGroup.SelectedOptionIndex = 1;
            // The new limitation order puts Blue first. The selected index moves to follow OB
            // rather than staying at 1, where OR now sits.
            objGroup.ClearAndAddRange(new List<IOPTION_LIMITATION> { objBlue, objRed });
            Assert.Equal("OB", objGroup.SubOptions[objGroup.SelectedOptionIndex].Number);
        }

        private static Dictionary<string, ITEXTURE> Applied(TextureApplyingResult objResult)
        {
            // Keyed by layer number, so GetAllTextures must not return a layer twice, or
            // ToDictionary throws.
            return objResult.GetAllTextures().ToDictionary(objItem => objItem.LayerNumber, objItem => objItem.AppliedTexture);
        }

        #region Entities

        private static ITEXTURE Texture(string sNumber)
        {
            // Fake.Of takes pairs of property name and value.
            return Fake.Of<ITEXTURE>("Number", sNumber);
        }

        private static ITEXTURE_LAYER Layer(string sNumber, ITEXTURE objTexture)
        {
            return Fake.Of<ITEXTURE_LAYER>("LayerNumber", sNumber, "Texture", objTexture);
        }

        private static ReadOnlyCollection<ITEXTURE_LAYER> Layers(params ITEXTURE_LAYER[] arrLayers)
        {
            return new ReadOnlyCollection<ITEXTURE_LAYER>(arrLayers);
        }

        private static IEDITABLE_OPTION Option(ILIBRARY objLibrary, string sNumber, string sDisplayNumber, string sDescription, ITEXTURE objMainTexture, IOPTION_GROUP objSubGroup, ReadOnlyCollection<ITEXTURE_LAYER> lstLayers)
        {
            return Fake.Of<IEDITABLE_OPTION>("Library", objLibrary, "Number", sNumber, "DisplayNumber", sDisplayNumber, "Description", sDescription,
                "MainTexture", objMainTexture, "SubGroup", objSubGroup, "TextureLayers", lstLayers);
        }

        private static IOPTION_GROUP Group(string sNumber, ReadOnlyCollection<ITEXTURE_LAYER> lstLayers, params IOPTION[] arrOptions)
        {
            // Name repeats the number.
            return Fake.Of<IOPTION_GROUP>("Number", sNumber, "Name", sNumber, "TextureLayers", lstLayers, "Options", new ReadOnlyCollection<IOPTION>(arrOptions));
        }

        #endregion
    }
}
