using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using PELRIMEX.IO.File.Data;
using Xunit;
using ZenleRix.MEP.Electrical;
using ZenleRix.MEP.Electrical.Model;

namespace DrateNo.Tests
{
    [Collection("Add-in host")]
    public class ElectricalHookTests
    {
        private static ObjectId PlaceKit(Database objDatabase, string sGraphic, string sApparentPower, string sPowerFactor)
        {
            PELRIMEXProduct objProduct = new PELRIMEXProduct("K1", null, "L1", "A1") { Description = "Light and switch" };
            objProduct.AddProperty(new PELRIMEXProductProperty("KIT_POTENCY_DISPLAY") { Value = sApparentPower });
            if (sPowerFactor != null)
            {
                objProduct.AddProperty(new PELRIMEXProductProperty("KIT_POTENCY_FACTOR") { Value = sPowerFactor });
            }
            return PELRIMEXProductInserter.PlaceBlockReference(objDatabase, sGraphic, objProduct, Matrix3d.Scaling(1, Point3d.Origin));
        }

        /// <summary>
        /// Through the hooks the start assigns, a kit placed in the drawing gives its component with the
        /// apparent power its product carries, and the drawing's kits their active power (apparent power
        /// times power factor), read as written (invariant) under a culture with a decimal comma. The panel
        /// and circuit models can't be built under Mono (their protection lists name a WPF converter), so
        /// ZenleRix's panel manager is followed through the code.
        /// </summary>
        [Fact]
        public void PlacedKitsGiveTheirComponentsAndPower()
        {
            StartTests.LoadAddIn().Terminate();
            string sGraphic = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "K1_2D.dwg");
            Directory.CreateDirectory(Path.GetDirectoryName(sGraphic));
            File.WriteAllText(sGraphic, "");
            Database objDatabase = Application.DocumentManager.MdiActiveDocument.Database;
            double dBefore, dAfter;
            OFCElectricalCADServices.OnTotalPowerAllKits(out dBefore);

            ObjectId idKit = PlaceKit(objDatabase, sGraphic, "1200", "0.8");
            PlaceKit(objDatabase, sGraphic, "500", null);
            IList<OFCElectricalComponent> lstComponents = new List<OFCElectricalComponent>();
            bool bRet;
            OFCElectricalCADServices.OnRetrieveComponents(idKit, ref lstComponents, out bRet, ObjectId.Null);
            CultureInfo objCulture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("pt-BR");
            try
            {
                OFCElectricalCADServices.OnTotalPowerAllKits(out dAfter);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = objCulture;
            }

            Assert.True(bRet);
            OFCElectricalComponent objComponent = Assert.Single(lstComponents);
            Assert.Equal("Light and switch", objComponent.Name);
            Assert.Equal(1200, objComponent.ApparentPower);
            Assert.Equal(idKit, objComponent.Id);
            Assert.Equal(1200 * 0.8 + 500, dAfter - dBefore, 9);
        }
    }
}
