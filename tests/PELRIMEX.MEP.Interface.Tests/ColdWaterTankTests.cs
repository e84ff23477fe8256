using System.Collections.Generic;
using PELRIMEX.MEP.Interface.Calculation.ColdWaterTank;
using PELRIMEX.MEP.Interface.Calculation.ColdWaterTank.Model;
using PELRIMEX.MEP.Interface.UInterfaces.ColdWaterTank.ViewModel;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PELRIMEX.MEP.Interface.Tests
{
    /// <summary>
    /// The cold-water tank (NBR 5626) as its wizard pages drive it: the daily use from the embedded
    /// site-nature table, then the reserve days.
    /// </summary>
    public class ColdWaterTankTests
    {
        /// <summary>
        /// The calculation mode is chosen before the site nature is named; both strings must match
        /// the embedded table.
        /// </summary>
        private static ColdWaterTankDailyUsePageVM SiteNaturePage(OFCColdWaterTankCalc objCalc, string sSiteNature)
        {
            var objPage = new ColdWaterTankDailyUsePageVM(objCalc, ColdWaterTankCalcRunMode.ADD);
            objPage.DailyUseCalcModeStr = "Natureza do Local";
            objPage.SiteNatureName = sSiteNature;
            return objPage;
        }

        [Fact]
        public void ResidenceVolumeIsDailyUseTimesReserveDays()
        {
            var objCalc = new OFCColdWaterTankCalc();
            var objDailyUse = SiteNaturePage(objCalc, "Residência de médio valor");
            objDailyUse.Residence_Bedrooms = 3;
            objDailyUse.Residence_MaidBedrooms = 1;
            // The reserve page works on the same calculation, so its days apply to the volume
            // computed through the daily-use page.
            new ColdWaterTankReserveTimeTypePageVM(objCalc, ColdWaterTankCalcRunMode.ADD).ReserveDays = 2;

            // (2 persons x 3 bedrooms + 1) x 150 l/day, for 2 days.
            Assert.Equal(1050, objDailyUse.Capacity);
            // 1050 x 2 days = 2100.
            Assert.Equal(2100, objCalc.Volume);
        }

        [Fact]
        public void BuildingTypeUsesItsPerCapitaConsumption()
        {
            var objCalc = new OFCColdWaterTankCalc();
            var objDailyUse = SiteNaturePage(objCalc, "Hospital");
            objDailyUse.SimpleInteger_P = 40;

            // A hospital is not asked for a per-capita figure: the table's 250 per bed is used.
            Assert.False(objDailyUse.AskQ);
            Assert.Equal("Número de leitos:", objDailyUse.SimpleInteger_PSentence);
            Assert.Equal(40 * 250, objDailyUse.Capacity);
            // No reserve days are set, so the volume equals the daily use here.
            Assert.Equal(10000, objCalc.Volume);
        }

        [Fact]
        public void AskedConsumptionIsKeptWithinTheTableRange()
        {
            var objDailyUse = SiteNaturePage(new OFCColdWaterTankCalc(), "Residência popular");
            // The asked consumption is clamped to the table's range for this site nature: 500
            // becomes 150 and 10 becomes 120.
            objDailyUse.SiteNature_Q = 500;
            Assert.Equal(150, objDailyUse.SiteNature_Q);
            objDailyUse.SiteNature_Q = 10;
            Assert.Equal(120, objDailyUse.SiteNature_Q);
        }

        [Fact]
        public void ReserveBelowOneDayCountsAsOneDay()
        {
            var objCalc = new OFCColdWaterTankCalc();
            SiteNaturePage(objCalc, "Hospital").SimpleInteger_P = 4;
            // Half a day counts as one, so 4 x 250 x 1 = 1000.
            objCalc.ReserveDays = 0.5;
            Assert.Equal(1000, objCalc.Volume);
        }

        [Fact]
        public void ManualFiguresSurviveASiteNatureRoundTrip()
        {
            var objCalc = new OFCColdWaterTankCalc();
            var objPage = new ColdWaterTankDailyUsePageVM(objCalc, ColdWaterTankCalcRunMode.ADD);
            objPage.ManualCalc_P = 10;
            objPage.ManualCalc_Q = 150;
            objPage.DailyUseCalcModeStr = "Natureza do Local";
            // The manual P reads 0 in site-nature mode but is kept: switching back to Manual
            // restores 10, and 10 x 150 = 1500.
            Assert.Equal(0, objPage.ManualCalc_P);

            // The view re-reads SiteNatureTypeString when it is raised, and then each field that
            // getter raises.
            var lstChanged = new List<string>();
            objPage.PropertyChanged += (s, e) =>
            {
                lstChanged.Add(e.PropertyName);
                if (e.PropertyName == "SiteNatureTypeString")
                {
                    Assert.Equal(string.Empty, objPage.SiteNatureTypeString);
                }
            };
            objPage.DailyUseCalcModeStr = "Manual";
            Assert.Equal(10, objPage.ManualCalc_P);
            Assert.Equal(1500, objPage.Capacity);
            Assert.Contains("Capacity", lstChanged);
            Assert.Contains("ManualCalc_P", lstChanged);
        }

        [Fact]
        public void SiteNatureWithoutNameIsNotCreated()
        {
            Assert.Null(Calculation.ColdWaterTank.Model.SiteNatures.SiteNatureFactory.CreateSiteNature(string.Empty, false, Calculation.ColdWaterTank.Model.SiteNatures.SiteNatureType.RESIDENCE));
        }
    }
}
