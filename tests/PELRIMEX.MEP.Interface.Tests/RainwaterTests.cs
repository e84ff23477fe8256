using System.Collections.Generic;
using System.Linq;
using PELRIMEX.MEP.Interface.Calculation.Rainwater.Model;
using PELRIMEX.MEP.Interface.Calculation.Rainwater.Model.OutputSurface;
using PELRIMEX.MEP.Interface.Calculation.Rainwater.Model.data;
using PELRIMEX.MEP.Interface.Properties;
using PELRIMEX.MEP.Interface.UInterfaces.RainWater.ViewModel;
using Xunit;

namespace PELRIMEX.MEP.Interface.Tests
{
    /// <summary>
    /// Rainwater gutters and downpipes (NBR 10844) through the three pages of the outlet wizard,
    /// with the rain intensity of a city from the embedded table.
    /// </summary>
    public class RainwaterTests
    {
        [Fact]
        public void RoofOutletFlowGutterAndDownpipe()
        {
            var objCalc = new OFCRainwaterCalc();
            // Cities are grouped by return time; the calculation's own return time selects the
            // list.
            objCalc.ReferenceCity = OFCRainwaterDataParser.ParseCities()[objCalc.ReturnTime].Find(c => c.Name == "Rio de Janeiro/RJ");
            var objWizard = new RainwaterWizardMainWindowVM(objCalc);

            var objArea = (RainwaterWizardAreaPageVM)objWizard.CurrentPage;
            objArea.Name = "AP-1";
            objArea.CurrentSurfaceName = Resources.txtRWFlatHorizontalSurface;
            objArea.FlatHorizontal_a = 10;
            objArea.FlatHorizontal_b = 12;
            // 10 x 12 = 120 m².
            Assert.Equal(120, objArea.Area);
            // Next runs each page's check, which shows a WPF message box on failure and so cannot
            // be compiled under Mono: the following pages are taken from the wizard's list.
            var objThroughput = (RainwaterWizardThroughputPageVM)objWizard.Pages[1];
            // The roof gives C = 1 and the two flags give Cm = 1.1 in the formula below.
            objThroughput.SurfaceType = OFCSurfaceType.ROOF;
            objThroughput.IsGutterDistBetween2And4M = true;
            objThroughput.IsGutterDistCornerAngled = true;
            // C x A x Cm x I / 60 = 1 x 120 x 1.1 x 122 / 60 l/min.
            Assert.Equal(268.4, objThroughput.Throughput);
            var objGutter = (RainwaterWizardGutterDefinitionPageVM)objWizard.Pages[2];
            objGutter.IsSemicircularType = true;
            objGutter.Diameter = OFCSemicircularGutterDiameter.V_150;
            objGutter.Slope = OFCGutterSlope.V_10;
            objGutter.HorizontalDiameter = OFCConductorHorizontalDiameter.V_100;
            objGutter.HorizontalSlope = OFCConductorHorizontalSlope.V_10;
            objGutter.VerticalEdgeModel = OFCConductorVerticalEdgeModel.FUNNEL;
            objGutter.VerticalConductorLenght = 3;
            // NBR 10844 tables: a 150 mm gutter at 1 % carries 541 l/min, a 100 mm pipe at 1 % 287.
            Assert.Equal(268.4, objGutter.AreaThroughput);
            Assert.Equal(541, objGutter.GutterThroughput);
            Assert.Equal(287, objGutter.HorizontalConductorThroughput);
            Assert.Equal(75, objGutter.VerticalConductorDiameter);
            // All pages share one output, so the area page's surface is the wizard's.
            Assert.Same(objWizard.RainwaterOutput.Surface, objArea.RainwaterOutput.Surface);
        }

        [Fact]
        public void AliveEdgeWithoutATableRowGivesNoDiameter()
        {
            // The intensity is set directly, so no city is needed.
            var objOutput = new OFCRainwaterOutput(new OFCRainwaterCalc { Intensity = 122 });
            objOutput.Surface = new FlatHorizontalSurface { a = 10, b = 12 };
            objOutput.RunoffCoefficient = OFCRainwaterDataParser.ParseRunoffCoefficients()[OFCSurfaceType.ROOF];
            objOutput.Gutter.Type = OFCGutterType.SEMICIRCULAR;
            objOutput.Gutter.Diameter = OFCSemicircularGutterDiameter.V_150;
            objOutput.Conductor.VerticalEdgeModel = OFCConductorVerticalEdgeModel.ALIVE;
            // The alive-edge table starts at 0.30 m, like the funnel table.
            objOutput.Conductor.VerticalLength = 0.2;
            Assert.Equal(0, objOutput.Conductor.VerticalDiameter);
            objOutput.Conductor.VerticalEdgeModel = OFCConductorVerticalEdgeModel.FUNNEL;
            // The funnel table gives no diameter below 0.30 m either: 0 rather than an
            // extrapolated value.
            Assert.Equal(0, objOutput.Conductor.VerticalDiameter);
        }

        [Fact]
        public void TwoAdjacentWallsShowTheAreasTheyAdd()
        {
            // A1 = 3 x 10 = 30 and A2 = 4 x 10 = 40; the total 25 is half of √(30² + 40²) = 50.
            var objSurface = new VerticalAdjacentPerpendicularFlatSurfaces { a = 3, b = 10, c = 4, d = 10 };
            var lstLines = new List<string>();
            objSurface.FormattedArea(ref lstLines);
            Assert.Equal(new[] { "A2 = c*d", "A2 = 4*10", "A2 = 40 m2" }, lstLines.GetRange(3, 3));
            Assert.Equal("A = 25 m2", lstLines.Last());
        }

        [Fact]
        public void CitiesWithoutAnIntensityForTheReturnTimeAreLeftOut()
        {
            var dicCities = OFCRainwaterDataParser.ParseCities();
            Assert.Equal(132, dicCities[5].Find(c => c.Name == "São Paulo/SP").RainwaterIntensity);
            // São Paulo has no intensity for a 25-year return time, so it is missing from that
            // list rather than listed without a value.
            Assert.Null(dicCities[25].Find(c => c.Name == "São Paulo/SP"));
        }

        [Fact]
        public void RunoffCoefficientOutsideItsRangeIsIgnored()
        {
            OFCRunoffCoefficient objPaving = OFCRainwaterDataParser.ParseRunoffCoefficients()[OFCSurfaceType.CONCRETE_PAVING];
            objPaving.Value = 0.9;
            // 1.5 is out of range: the value stays at 0.9 and nothing throws.
            objPaving.Value = 1.5;
            Assert.Equal(0.9, objPaving.Value);
        }
    }
}
