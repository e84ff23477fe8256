using System.Xml;
using PELRIMEX.MEP.Interface.Calculation.HydraulicPump.Model;
using Xunit;

namespace PELRIMEX.MEP.Interface.Tests
{
    /// <summary>
    /// The pump calculation, read in the order its window reads it (discharge, then suction,
    /// losses, head and power). Its window and the material parser name WPF types, which Mono lacks,
    /// so the PVC material is built here from the embedded class table.
    /// </summary>
    public class HydraulicPumpTests
    {
        private static OFCMaterialClass PvcClass()
        {
            var xmlDoc = new XmlDocument();
            xmlDoc.Load(typeof(OFCHydraulicPumpCalc).Assembly.GetManifestResourceStream("PELRIMEX.MEP.Interface.Calculation.HydraulicPump.Model.Data.materials_classes.xml"));
            var objClass = new OFCMaterialClass("PVC");
            foreach (XmlNode objNode in xmlDoc.SelectSingleNode("/classes/class[starts-with(@name,'PVC')]/diameters").ChildNodes)
            {
                objClass.Diameters.Add(double.Parse(objNode.InnerText, System.Globalization.CultureInfo.InvariantCulture), double.Parse(objNode.Attributes["nominal"].Value));
            }
            return objClass;
        }

        private static OFCHydraulicPumpCalc Pump()
        {
            var objPvc = new OFCMaterial(new RichEnum<OFCMaterialType>(OFCMaterialType.PLASTIC, 140));
            var objCalc = new OFCHydraulicPumpCalc
            {
                DailyConsumption = 36,
                IsContinuous = false,
                OperationRegime = 10,
                SuctionMaterial = objPvc,
                RepressionMaterial = objPvc,
                SuctionMaterialClass = PvcClass(),
                RepressionMaterialClass = PvcClass(),
                Hr = 15,
                Hs = 3,
                IsNegativeSuction = true
            };
            return objCalc;
        }

        private static OFCFitting Fitting(OFCFittingType eType, double dK, int iQuantity)
        {
            return new OFCFitting(new RichEnum<OFCFittingType>(eType, dK), iQuantity);
        }

        [Fact]
        public void DiametersLossesHeadAndPower()
        {
            OFCHydraulicPumpCalc objCalc = Pump();
            objCalc.HeadLossSuction.Length = 5;
            objCalc.HeadLossSuction.Fittings.Add(Fitting(OFCFittingType.FOOT_VALVE, 1.75, 1));
            objCalc.HeadLossSuction.Fittings.Add(Fitting(OFCFittingType.ELBOW_90, 0.90, 1));
            objCalc.HeadLossRepression.Length = 30;
            objCalc.HeadLossRepression.Fittings.Add(Fitting(OFCFittingType.CHECK_VALVE, 2.50, 1));
            objCalc.HeadLossRepression.Fittings.Add(Fitting(OFCFittingType.GATE_VALVE, 0.20, 1));
            objCalc.HeadLossRepression.Fittings.Add(Fitting(OFCFittingType.ELBOW_90, 0.90, 3));

            // Forchheimer: 586 x 10^0.25 x sqrt(0.001) = 32.95 mm, next PVC pipe 35.2 mm (DN 40);
            // the suction pipe is the next size up.
            Assert.Equal(40, objCalc.RepressionDiameter);
            Assert.Equal(35.2, objCalc.RepressionInternalDiameter);
            Assert.Equal(50, objCalc.SuctionDiameter);
            Assert.Equal(44.0, objCalc.SuctionInternalDiameter);

            Assert.Equal(5.4, objCalc.HeadLossRepression.K, 6);
            Assert.Equal(0.1233, objCalc.HeadLossSuction.Delta, 4);
            Assert.Equal(1.4443, objCalc.HeadLossRepression.Delta, 4);
            Assert.Equal(12, objCalc.Hg);
            Assert.Equal(13.5675, objCalc.Hm, 4);
            Assert.Equal(133.04, objCalc.PhW, 2);
            Assert.Equal(0.1809, objCalc.PhCv, 4);
        }

        [Fact]
        public void ContinuousOperationUsesTheWholeDay()
        {
            OFCHydraulicPumpCalc objCalc = Pump();
            objCalc.IsContinuous = true;
            // 1.2 x sqrt(36 / 86400) = 24.5 mm, next PVC pipe 27.8 mm (DN 32).
            Assert.Equal(32, objCalc.RepressionDiameter);
            Assert.Equal(40, objCalc.SuctionDiameter);
        }

        [Fact]
        public void OutOfRangeInputsAreClamped()
        {
            OFCHydraulicPumpCalc objCalc = Pump();
            objCalc.OperationRegime = 30;
            Assert.Equal(24, objCalc.OperationRegime);
            objCalc.OperationRegime = -1;
            Assert.Equal(0, objCalc.OperationRegime);
            // No operating time: no flow can be computed, and the power is reported as 0.
            Assert.Equal(0, objCalc.PhW);
            objCalc.DailyConsumption = -5;
            Assert.Equal(0, objCalc.DailyConsumption);
        }
    }
}
