using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using PELRIMEX.Core.Entities;
using Xunit;

namespace DrateNo.Tests
{
    public class Module1Tests
    {
        /// <summary>
        /// A product drawn in meters goes into a drawing in millimeters a thousand times larger, its
        /// degrees into radians; the length factor is the one GetScaleUnitInverseFactor inverts.
        /// </summary>
        [Fact]
        public void UnitFactorsScaleTheProductIntoTheDrawing()
        {
            Application.DocumentManager.MdiActiveDocument.Database.Insunits = UnitsValue.Millimeters;

            Assert.Equal(1000.0, Module1.GetLengthUnitScale(ScaleUnitType.Meters), 9);
            Assert.Equal(25.4, Module1.GetLengthUnitScale(ScaleUnitType.Inches), 9);
            Assert.Equal(1.0, Module1.GetLengthUnitFactor(ScaleUnitType.Yards) * Module1.GetScaleUnitInverseFactor(ScaleUnitType.Yards), 9);
            Assert.Equal(Math.PI / 2, 90 * Module1.GetAngleUnitScale(AngleUnitType.Degrees), 9);
        }

    }
}
