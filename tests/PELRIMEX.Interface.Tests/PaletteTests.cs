using System;
using System.Collections.Generic;
using System.Linq;
using PELRIMEX.Core.Entities;
using PELRIMEX.Interface.UI;
using Xunit;

namespace PELRIMEX.Interface.Tests
{
    /// <summary>
    /// The content palette as WindowController sets it up for the CAD side (the window itself is WPF).
    /// </summary>
    public class PaletteTests
    {
        public PaletteTests()
        {
            // xUnit builds a new instance per test, so this runs before every test.
            Content.Start();
        }

        private static string[] Items(IEnumerable<ILIBRARY_ITEM> lstItems)
        {
            // Sorted so the checks do not depend on the palette's order.
            return lstItems.Select(objItem => objItem.Identifier).OrderBy(s => s).ToArray();
        }

        private static List<Category> Lightings()
        {
            List<Category> lstCategories = new List<Category>();
            Category.FillAllCategories(lstCategories, typeof(Category.MEP.Electrical.Lightings));
            return lstCategories;
        }

        [Fact]
        public void ThePaletteListsTheProductsWithDWGOfItsCategoriesThatMatchTheTerm()
        {
            ContentPaletteDataSource objElectrical = new ContentPaletteDataSource(Lightings(), null, null);
            // The parameterless palette has no category limit, so the switch is found as well.
            ContentPaletteDataSource objGeneral = new ContentPaletteDataSource();

            // The fan has no DWG graphic; the switch is not a light.
            Assert.Equal(new[] { "LUM-1" }, Items(objElectrical.Search("ceiling")));
            // An empty term lists every light that has a DWG graphic.
            Assert.Equal(new[] { "LUM-1", "LUM-2" }, Items(objElectrical.Search("")));
            Assert.Equal(new[] { "LUM-1", "SW-1" }, Items(objGeneral.Search("ceiling")));
        }

        [Fact]
        public void TheElectricalPaletteHandsTheInsertedItemToTheCadSideAndRefreshesOnClose()
        {
            List<ILIBRARY_ITEM> lstInserted = new List<ILIBRARY_ITEM>();
            int iRefreshes = 0;
            // The refresh callback counts calls; the insert callback collects the items handed
            // over.
            ContentPaletteDataSource objPalette = new ContentPaletteDataSource(Lightings(), () => iRefreshes++, lstInserted.Add);
            ILIBRARY_ITEM objLight = objPalette.Search("wall").Single();

            objPalette.Insert(objLight);
            // Insert hands the item over at once, but the refresh waits for Close.
            Assert.Equal(0, iRefreshes);
            objPalette.Close();

            Assert.Same(objLight, lstInserted.Single());
            Assert.Equal(1, iRefreshes);
        }
    }
}
