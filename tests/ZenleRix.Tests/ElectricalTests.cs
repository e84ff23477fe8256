using System.Collections.Generic;
using System.Linq;
using Xunit;
using ZenleRix.Interface.MEP.Electrical.AutoWire;
using ZenleRix.MEP.Electrical;
using ZenleRix.MEP.Electrical.Model;

namespace ZenleRix.Tests
{
    /// <summary>
    /// The sizing rules the panels and circuits rest on, over the embedded NBR 5410 tables (the
    /// circuit models themselves build their labels with a WPF converter, which Mono lacks).
    /// </summary>
    public class ElectricalTests
    {
        private static double Section(double dIc, double dBreaker, OFCElectricalCircuitType eType)
        {
            IDictionary<double, string> dicSections = OFCElectricalService.FindCircuitAvailableWireSection(dIc, 2,
                BRAVAFENElectricalWireInsulationType.ewiPVC, BRAVAFENElectricalWireMaterial.ewmCopper,
                BRAVAFENElectricalInstallationMethod.eimB1, OFCElectricalAmbientTemperature.eat30, dBreaker, eType);
            return dicSections.Count == 0 ? 0 : dicSections.First().Key;
        }

        [Fact]
        public void CircuitSectionCarriesItsCurrentAndBreakerAboveTheTypeMinimum()
        {
            // 2200 VA at 127 V is 17.3 A: 2.5 mm2 carries 24 A in conduit (B1), 4 mm2 is needed for a 25 A breaker.
            Assert.Equal(2.5, Section(2200 / 127.0, 20, OFCElectricalCircuitType.ectPoweOutles));
            Assert.Equal(4, Section(2200 / 127.0, 25, OFCElectricalCircuitType.ectPoweOutles));
            Assert.Equal(1.5, Section(3, 6, OFCElectricalCircuitType.ectLight));
            Assert.Equal(2.5, Section(3, 6, OFCElectricalCircuitType.ectPoweOutles));
            Assert.Equal(0, Section(1000, 1000, OFCElectricalCircuitType.ectPanel));
            // The smallest section that carries 17.3 A, breaker aside, is 1.5 mm2 with 17.5 A.
            Assert.Equal(17.5, OFCElectricalService.FindWireConductionCapability(2200 / 127.0, 2, BRAVAFENElectricalWireInsulationType.ewiPVC,
                BRAVAFENElectricalWireMaterial.ewmCopper, BRAVAFENElectricalInstallationMethod.eimB1, OFCElectricalAmbientTemperature.eat30));
        }

        [Fact]
        public void TablesAnswerTheirLimits()
        {
            Assert.Equal(0.8, OFCElectricalService.FindGroupedCircuitsFactor(2));
            Assert.Equal(1.0, OFCElectricalService.FindGroupedCircuitsFactor(1));
            Assert.Equal(0.86, OFCElectricalService.FindNormalCircuitDemandFactor(1000));
            Assert.Equal(0.75, OFCElectricalService.FindNormalCircuitDemandFactor(1000.5));
            Assert.Equal(0.84, OFCElectricalService.FindIndependentCircuitDemandFactor(3));
            Assert.Equal(16, OFCElectricalService.FindGroundWireSection(25));
            Assert.Equal("1.1/4 in", OFCElectricalService.GetNominalValueDiameterOfConduit(35.0));
            Assert.Equal("1 in", OFCElectricalService.FindReferenceThread(200, 3).NominalValue);
        }

        [Fact]
        public void AutoWireSettingsComeBackFromTheRegistry()
        {
            BRAVAFENElectricalAutoWireService.SetGroundLights(true);
            BRAVAFENElectricalAutoWireService.SetMinConduitDiameter("26.8");
            BRAVAFENElectricalAutoWireService.SetSymbologyLeader(true);
            BRAVAFENElectricalAutoWireService.SetSymbologyAnnotation(false);

            OFCElectricalSettingsAutoWire objSettings = new OFCElectricalSettingsAutoWire();
            Assert.True(objSettings.GroundLights);
            Assert.Equal("26.8", objSettings.SelectedDiameter);
            Assert.True(objSettings.IsSymbologyLeader && !objSettings.IsSymbologyOnLine);

            // An unknown diameter falls back to the smallest conduit; annotation wins over leader.
            BRAVAFENElectricalAutoWireService.SetMinConduitDiameter("7");
            BRAVAFENElectricalAutoWireService.SetSymbologyAnnotation(true);
            objSettings = new OFCElectricalSettingsAutoWire();
            Assert.Equal("16.1", objSettings.SelectedDiameter);
            Assert.True(objSettings.IsSymbologyAnnotation && !objSettings.IsSymbologyLeader);
        }
    }
}
