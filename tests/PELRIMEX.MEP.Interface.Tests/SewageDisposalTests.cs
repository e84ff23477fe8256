/*
 * Drives the sewage disposal calculation through its wizard page view models, each built on one
 * shared SewageDisposalCalc whose properties the pages set, and then reads the sized tank, filter,
 * false bottom and trench back from that model. ProjectData gives the common starting entries. The
 * other tests check three things about the model: that it is saved to Config.xml and loaded back,
 * that numbers typed in the UI culture are read correctly, and that a tank geometry already set is
 * kept. The last tests check the groove type labels and the entries the model clamps or flags as
 * not valid.
 */
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using PELRIMEX.MEP.Interface.Calculation.SewageDisposal;
using PELRIMEX.MEP.Interface.Calculation.SewageDisposal.Model;
using PELRIMEX.MEP.Interface.UInterfaces.SewageDisposal.ViewModel;
using Xunit;

namespace PELRIMEX.MEP.Interface.Tests
{
    /// <summary>
    /// Septic tank (NBR 7229), anaerobic filter and final disposal (NBR 13969) through the wizard
    /// pages, and the model the wizard keeps in Config.xml.
    /// </summary>
    public class SewageDisposalTests
    {
        /// <summary>
        /// Sets every entry through the project data page only, so the asserts on the returned
        /// model show that the page writes each entry into it. The entries are 5 persons, the
        /// construction contribution model for a high standard residence, 20 degrees, a cleaning
        /// interval of 1 and the anaerobic filter as complement.
        /// </summary>
        private static SewageDisposalCalc ProjectData()
        {
            var objCalc = new SewageDisposalCalc();
            var objPage = new SewageDisposalProjectDataPageVM(objCalc);
            objPage.NumberOfPersons = 5;
            objPage.ContributionModel = EvictionsContributionModel.CONSTRUCTION;
            objPage.ConstructionBuildingType = EvictionsContributionType.HIGH_STANDARD_RESIDENCE;
            objPage.AverageTemperature = 20;
            objPage.CleaningInterval = 1;
            objPage.ComplementOfTreatment = ComplementOfTreatment.ANAEROBIC_FILTER;
            return objCalc;
        }

        [Fact]
        public void TankFilterAndTrenchSizing()
        {
            SewageDisposalCalc objCalc = ProjectData();
            // L = 5 x 160, T = 1 day, K = 57, Lf = 1: V = 1000 + 5 x (160 x 1 + 57 x 1).
            Assert.Equal(800, objCalc.L);
            Assert.Equal(2085, objCalc.UsefulTotalVolume);

            var objFilter = new SewageDisposalComplementaryTreatmentVM(objCalc);
            objFilter.FalseBottom = EnFalseBottom.USE;
            // 1280 is 1.6 times the 800 of L. FilterArea is compared exactly with 1.07, so it
            // comes out already rounded to two decimals.
            Assert.Equal(1280, objFilter.FilterBedVolume);
            Assert.Equal(1.07, objFilter.FilterArea);
            Assert.Equal(1, objFilter.NozzleNumber);

            // The disposal type is set on the model before the final disposal page is built on it.
            objCalc.SewageDisposalType = SewageDisposalType.INFILTRATION_TRENCH;
            var objDisposal = new SewageDisposalFinalDisposalVM(objCalc);
            objDisposal.SoilType = EnSoilType.NORMAL;
            foreach (string sMinutes in new[] { "1", "2", "3" })
            {
                // Each Execute appends an empty test row, and setting its ValAsString text puts
                // the value into objCalc.LstTests, in the same order, as the assert below shows.
                objDisposal.icmdAddTest.Execute(null);
                objDisposal.LstTest.Last().ValAsString = sMinutes;
            }
            // Percolation 30/1, 30/2, 30/3: mean 18.33 min/m, rate 0.0917 m3/m2.day, so 0.8 m3/day
            // needs 8.73 m2; a 0.3 m wide, 0.3 m deep trench takes it in 9.70 m.
            Assert.Equal(new[] { 1d, 2d, 3d }, objCalc.LstTests);
            // Compared to three decimals, so 8.727 and 9.697 are the unrounded forms of the 8.73
            // and 9.70 in the comment above.
            Assert.Equal(8.727, objCalc.TotalInfiltrationArea, 3);
            Assert.Equal(9.697, objCalc.TotalLength, 3);
            Assert.Equal(1, objCalc.TrenchQuantity);
        }

        [Fact]
        public void FalseBottomHolesOfTheShownDiameterOpenFivePercentOfTheFilterArea()
        {
            SewageDisposalCalc objCalc = ProjectData();
            new SewageDisposalComplementaryTreatmentVM(objCalc).FalseBottom = EnFalseBottom.USE;

            double dHoleArea = System.Math.PI * System.Math.Pow(objCalc.HolesDiameter / 2, 2);
            // The open area must reach 5% of the filter area and exceed it by at most one hole's
            // area, so with one hole less it would fall short of 5%. HolesDiameter is halved to
            // give the radius.
            Assert.InRange(objCalc.HolesNumber * dHoleArea, objCalc.FilterArea * 0.05, objCalc.FilterArea * 0.05 + dHoleArea);
        }

        [Fact]
        public void ModelIsSavedAndLoadedBack()
        {
            // The model file sits beside the assembly that holds SewageDisposalCalc. The finally
            // block deletes it so no later test loads this model.
            string sConfig = Path.Combine(Path.GetDirectoryName(typeof(SewageDisposalCalc).Assembly.Location), "Config.xml");
            try
            {
                SewageDisposalCalc objCalc = ProjectData();
                // A test value is added straight to the model's list to show that the list
                // survives the round trip.
                objCalc.LstTests.Add(2);
                OFCSewageDisposalService.SaveModelCalc(objCalc);

                SewageDisposalCalc objLoaded = OFCSewageDisposalService.GetModelCalc();
                Assert.Equal(5, objLoaded.NumberOfPersons);
                // The reloaded contribution comes back as its concrete construction type, not only
                // as its values.
                Assert.IsType<ConstructionEvictionsContribution>(objLoaded.EvictionsContribution);
                Assert.Equal(2085, objLoaded.UsefulTotalVolume);
                Assert.Equal(new[] { 2d }, objLoaded.LstTests);

                File.WriteAllText(sConfig, "not a model");
                // Content that is not a model makes GetModelCalc give a new, empty model with 0
                // persons instead of failing.
                Assert.Equal(0, OFCSewageDisposalService.GetModelCalc().NumberOfPersons);
            }
            finally
            {
                File.Delete(sConfig);
            }
        }

        [Fact]
        public void ValuesAreReadInTheCultureTheyAreShownIn()
        {
            // Both cultures belong to the thread and would reach other tests, so they are saved
            // here and put back in the finally block.
            CultureInfo objCulture = Thread.CurrentThread.CurrentCulture, objUICulture = Thread.CurrentThread.CurrentUICulture;
            try
            {
                // The boxes show numbers in the UI culture, here with a decimal comma, while the
                // formatting culture reads a comma as a thousands separator.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("pt-BR");
                var objCalc = new SewageDisposalCalc();
                var objPage = new SewageDisposalProjectDataPageVM(objCalc);
                objPage.ContributionModel = EvictionsContributionModel.DAILY_CONSUMPTION;
                objPage.CleanWaterConsumption = "0,80";
                // The page shows the text back in the UI culture, unchanged.
                Assert.Equal("0,80", objPage.CleanWaterConsumption);

                var objDisposal = new SewageDisposalFinalDisposalVM(objCalc);
                objDisposal.TrenchBottomLength = "0,50";
                // Read in the UI culture, "0,50" is 0.5; read in en-US, it would be 50.
                Assert.Equal(0.5, objCalc.TrenchBottomLength);
                objDisposal.icmdAddTest.Execute(null);
                objDisposal.LstTest.Last().ValAsString = "2,5";
                // The percolation test text is read the same way, so "2,5" becomes 2.5.
                Assert.Equal(new[] { 2.5 }, objCalc.LstTests);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = objCulture;
                Thread.CurrentThread.CurrentUICulture = objUICulture;
            }
        }

        [Fact]
        public void StoredPrismaticTankIsKept()
        {
            var objCalc = new SewageDisposalCalc();
            var objGeometry = new SepticTankPrismaticGeometry(objCalc);
            objCalc.GeometrySewage = objGeometry;
            // Only the geometry page is built here, and the assert checks that it kept the
            // prismatic geometry already on the model instead of putting a new one in its place.
            new SewageDisposalGeometryPageVM(objCalc);
            Assert.Same(objGeometry, objCalc.GeometrySewage);
        }

        [Fact]
        public void GrooveTypesAreShownByTheirOwnLabels()
        {
            // The wizard's list and the report show each groove type by its Description.
            Assert.Equal("Com vertedor", typeof(EnGrooveType).GetField(nameof(EnGrooveType.WITH_SPILLWAY)).GetCustomAttribute<DescriptionAttribute>().Description);
            Assert.Equal("Sem vertedor", typeof(EnGrooveType).GetField(nameof(EnGrooveType.WITHOUT_SPILLWAY)).GetCustomAttribute<DescriptionAttribute>().Description);
        }

        [Fact]
        public void RejectedInputs()
        {
            var objCalc = new SewageDisposalCalc { CleaningInterval = 8 };
            // A cleaning interval above the allowed range is clamped, so 8 becomes 5.
            Assert.Equal(5, objCalc.CleaningInterval);

            objCalc.LstTests.AddRange(new[] { 1d, 2d });
            // With only two percolation tests, the list is reported as not valid.
            Assert.False(objCalc.LstTestsIsValid);
            objCalc.TrenchLateralAngle = 80;
            // An 80 degree lateral angle is flagged through the IsValid property rather than by an
            // exception.
            Assert.False(objCalc.TrenchLateralAngleIsValid);
        }
    }
}
