using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using PELRIMEX.Common.Interface.Classes;
using PELRIMEX.Common.Interface.DataSources;
using PELRIMEX.Common.Interface.Factories;
using PELRIMEX.Common.Interface.Models;
using PELRIMEX.Core.DAO.XmlDAO;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Factories;
using PELRIMEX.Core.Services;
using PELRIMEX.IO.File.Data;
using PELRIMEX.IO.File.Data.Drawing;
using PELRIMEX.IO.File.Parser;
using Xunit;
using ZenleRix.Auditorium.Model;
using ZenleRix.Interface.ScheduleBOM.ViewModel;
using ZenleRix.Pribelio;
using ZenleRix.ScheduleBOM;
using ZenleRix.ScheduleBOM.Model;
using ZenleRix.ScheduleBOM.Model.Exporter;

namespace DrateNo.Tests
{
    /// <summary>
    /// ZenleRix's schedules and special products and the content palette's current project read back, through
    /// the hooks the start assigns, the products the insertion placed.
    /// </summary>
    public class ReadBackTests
    {
        /// <summary>
        /// The add-in loaded and a new drawing, where the products are inserted in turn, 1000 apart, each
        /// from a graphic named after its part number.
        /// </summary>
        private static Host NewDrawingWith(params PELRIMEXProduct[] arrProducts)
        {
            Host objHost = StartTests.LoadAddIn();
            objHost.Run(new StringReader("NEW\n"));
            string sFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            CommandLine.Input = new StringReader(string.Concat(arrProducts.Select((objProduct, i) => (i * 1000) + ",0\n\n")));
            foreach (PELRIMEXProduct objProduct in arrProducts)
            {
                string sGraphic = Path.Combine(sFolder, objProduct.Id + ".dwg");
                File.WriteAllText(sGraphic, "");
                PELRIMEXProductInserter.InsertBlockReference(Application.DocumentManager.MdiActiveDocument.Database, sGraphic, objProduct, 1);
            }
            return objHost;
        }

        private static PELRIMEXProduct Product(string sPartNumber, string sDescription)
        {
            return new PELRIMEXProduct(sPartNumber, null, "L1", "A1") { Description = sDescription };
        }

        [Fact]
        public void BomListsTheDrawingsProductsByPartNumberAndExportsThem()
        {
            Host objHost = NewDrawingWith(Product("CH-100", "Office chair"), Product("DK-200", "Desk"), Product("CH-100", "Office chair"));
            try
            {
                // As the schedule window opens on the drawing: its default schedule over the products the user selects.
                CommandLine.Input = new StringReader("ALL\n\n");
                ScheduleMainViewModel objViewModel = new ScheduleMainViewModel();
                objViewModel.SelectedSchedule = objViewModel.DefaultSchedule;
                // Grouped by part number, as the wizard's group page sets it.
                objViewModel.SelectedSchedule.GroupFields.Single(objField => objField.Name == "Part number").GroupBy = true;
                objViewModel.UpdateItems(objViewModel.SelectedSchedule.Entities);

                Assert.Equal(new[] { "CH-100 2", "DK-200 1" },
                    objViewModel.SelectedScheduleNHItems.Select(objGroup => objGroup.FieldsAndValues["Part number"] + " " + objGroup.FieldsAndValues["Quant."]).OrderBy(s => s));
                // The catalog codes come from PELRIMEX.Common.Interface's content cache, which Mono cannot load.
                OFCSchedulePELRIMEXServices.DoGetCatalogIdentifier = (string sAuthor, string sLibrary, out string sCatalog) => sCatalog = "CAT";
                OFCSchedulePELRIMEXServices.DoGetManufacturerIdentifier = (string sAuthor, out string sManufacturer) => sManufacturer = "ACM";
                OFCSchedule objSchedule = objViewModel.SelectedSchedule;
                foreach (IEXPORTABLE<OFCScheduleItem> objExporter in new IEXPORTABLE<OFCScheduleItem>[] { new OFCScheduleExporterCSV(objSchedule),
                    new OFCScheduleExporterGroupedCSV(objSchedule), new BRAVAFENScheduleExporterSIF(objSchedule), new BRAVAFENScheduleExporterXML(objSchedule),
                    new BRAVAFENScheduleExporterGroupedXML(objSchedule), new BRAVAFENScheduleExporterXCD(objSchedule), new BRAVAFENScheduleExporterFSL(objSchedule),
                    new OFCScheduleExporterPELRIMEX(objSchedule) })
                {
                    string sFile = Path.GetTempFileName();
                    Assert.True(new BRAVAFENScheduleExporter(objExporter).Export(sFile), objExporter.GetType().Name);
                    string sText = File.ReadAllText(sFile);
                    Assert.True(sText.Contains("CH-100") && sText.Contains("DK-200") && sText.Contains("Office chair"), objExporter.GetType().Name + ": " + sText);
                }
                // The chair placed twice: the CSV row's quantity (its first cell) and the FSL record's QT.
                Assert.StartsWith("\"2\",", new OFCScheduleExporterCSV(objSchedule).Export("bom.csv").Split('\n').Single(sLine => sLine.Contains("CH-100")));
                Assert.Contains("PN=CH-100" + Environment.NewLine + "QT=2", new BRAVAFENScheduleExporterFSL(objSchedule).Export("bom.fsl"));
            }
            finally
            {
                objHost.Terminate();
            }
        }

        [Fact]
        public void PesListsTheSpecialProductsAndWritesAnEditBack()
        {
            Host objHost = NewDrawingWith(Product("CH-100", "Office chair"), new PELRIMEXProduct("SP-1", null, "L1", "A1") { Description = "Reception desk", Drawing = new PELRIMEXDrawing() });
            try
            {
                // What PES does around its manager (a WPF window, which Mono cannot show): the special
                // products listed, the user's edit applied.
                Dictionary<object, PELRIMEXProduct> dicProducts = null;
                OFCPribelioService.OnCreateSpecialPELRIMEXProject(ref dicProducts);
                Assert.Equal("SP-1", dicProducts.Values.Single().Id);
                dicProducts.Values.Single().Description = "Curved reception desk";
                OFCPribelioService.OnApplyChangesInSpecialItems(dicProducts);

                OFCPribelioService.OnCreateSpecialPELRIMEXProject(ref dicProducts);
                Assert.Equal("Curved reception desk", dicProducts.Values.Single().Description);
            }
            finally
            {
                objHost.Terminate();
            }
        }

        /// <summary>
        /// The auditorium's chairs along a path (the Y axis), placed as AUD hands each to its hook (AUD itself
        /// cannot load under Mono: it keeps its WPF dialog in a static field).
        /// </summary>
        [Fact]
        public void AudPlacesTheChairsBlocksAlongThePath()
        {
            Host objHost = NewDrawingWith();
            try
            {
                // The chair of a content library, as AUD finds it. ModelProduct's constructors cannot run under
                // Mono (they set its typical, whose type holds WPF fields): its product's fields are set as they set them.
                ServiceManager.Dispose();
                ServiceManager.Initialize(new DefaultEntityFactoriesFactory(new LocalTypicalFactory(), new LibraryTypicalFactory(), new SmartSearchFactory(), new SharedFolderFactory(),
                    new ModelFinishedItemFactory()), new XmlDAOFactory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml"), new PELRIMEXParser()));
                ServiceManager.Current.LocationServices.SaveNewLocation("Main", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Library"), LocationAccess.Read);
                List<ILOCATION> lstLocations = new List<ILOCATION>();
                ServiceManager.Current.LocationServices.LoadLocations(lstLocations);
                LocationManager objManager = ServiceManager.Current.GetManager(lstLocations[0]);
                IPRODUCT objProduct = objManager.ProductServices.GetProduct("CH-100", objManager.LibraryServices.GetLibrary("L1", objManager.AuthorServices.GetAuthor("A1")));
                ModelProduct objChair = (ModelProduct)FormatterServices.GetUninitializedObject(typeof(ModelProduct));
                foreach (KeyValuePair<string, object> objField in new Dictionary<string, object> { { "_objProduct", objProduct }, { "_objLibrary", objProduct.Library },
                    { "_sPartNumber", objProduct.PartNumber }, { "_sDescription", objProduct.Description }, { "_bHasGraphicDWG2D", true } })
                {
                    typeof(ModelProduct).GetField(objField.Key, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(objChair, objField.Value);
                }
                Database objDatabase = Application.DocumentManager.MdiActiveDocument.Database;
                List<ObjectId> lstIds = new List<ObjectId>();
                foreach (double dDistance in new[] { 500.0, 1500.0 })
                {
                    OFCAudInsertion objInsertion = (OFCAudInsertion)FormatterServices.GetUninitializedObject(typeof(OFCAudInsertion));
                    objInsertion.ObjModelProduct = objChair;
                    objInsertion.SetPointToTransf(new Point3d(0, dDistance, 0));
                    objInsertion.SetAngleToTransf(Math.PI / 2, Vector3d.ZAxis, new Point3d(0, dDistance, 0));
                    Module1.InsertAuditoriumBlock(objDatabase.UnmanagedObject, objInsertion);
                    lstIds.Add(objInsertion.ObjID);
                }

                using (Transaction objTransaction = objDatabase.TransactionManager.StartTransaction())
                {
                    Assert.Equal(new[] { new Point3d(0, 500, 0), new Point3d(0, 1500, 0) }, lstIds.Select(id => ((BlockReference)objTransaction.GetObject(id, OpenMode.ForRead)).Position));
                    Assert.All(lstIds, id => Assert.Equal(Math.PI / 2, ((BlockReference)objTransaction.GetObject(id, OpenMode.ForRead)).Rotation, 9));
                }
                // The drawing's project is in the drawing's unit (millimetres), as the placed products' transforms are.
                Assert.Equal(ScaleUnitType.Millimeters, Module1.GetCurrentProject().LengthUnit.Type);
            }
            finally
            {
                ServiceManager.Dispose();
                objHost.Terminate();
            }
        }

        /// <summary>
        /// The content palette's current project follows the drawing: the products placed, those whose last
        /// entity is erased leave it, a new drawing has none.
        /// </summary>
        [Fact]
        public void ContentPalettesCurrentProjectFollowsTheDrawingsProducts()
        {
            Host objHost = NewDrawingWith(Product("LP-100", "Lamp"), Product("LP-100", "Lamp"), Product("CH-100", "Office chair"));
            try
            {
                Assert.Equal(new[] { "CH-100", "LP-100" }, CurrentProjectListener.UniqueProducts.Select(objProduct => objProduct.Id).OrderBy(s => s));
                Database objDatabase = Application.DocumentManager.MdiActiveDocument.Database;
                foreach (string sPartNumber in new[] { "LP-100", "CH-100" })
                {
                    using (Transaction objTransaction = objDatabase.TransactionManager.StartTransaction())
                    {
                        PELRIMEXProduct objPlaced = Module1.GetCurrentProject().GetProducts().First(objProduct => objProduct.Id == sPartNumber);
                        objTransaction.GetObject(objDatabase.GetObjectId(false, new Handle(Convert.ToInt64(objPlaced.Handle, 16)), 0), OpenMode.ForWrite).Erase();
                        objTransaction.Commit();
                    }
                    Assert.Equal(sPartNumber == "LP-100" ? 2 : 1, CurrentProjectListener.UniqueProductsCount);
                }
                Assert.Equal("LP-100", CurrentProjectListener.UniqueProducts.Single().Id);

                objHost.Run(new StringReader("NEW\n"));

                Assert.Equal(0, CurrentProjectListener.UniqueProductsCount);
            }
            finally
            {
                objHost.Terminate();
            }
        }
    }
}
