/*
 * A bill of materials schedule is built over block references that are named by part number, and
 * it is checked through saving, loading, grouping and every exporter. InsertProducts puts the
 * references in the drawing and records each one's part number. AnswerHooks sets static hooks that
 * supply fixed fields, items and catalog codes from that record. DefaultScheduleOfThreeProducts
 * chains these steps in the order the schedule code needs. The XCD output is also read back
 * through the SGV LoadFromXCD action, both into a proposal and through the report template.
 * ScheduleWindowTests reuses InsertProducts and AnswerHooks, which is why both are internal.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System.Text;
using PELRIMEX.Common.Interface.Classes;
using PririNor.SGV.Entities;
using PririNor.SGV.Framework.Actions;
using PririNor.SGV.Framework.Responses;
using Xunit;
using ZenleRix.ScheduleBOM;
using ZenleRix.ScheduleBOM.Model;
using ZenleRix.ScheduleBOM.Model.Exporter;

namespace ZenleRix.Tests
{
    /// <summary>
    /// The BOM's schedule over products inserted in a drawing, with the host's hooks answering as
    /// the native side would: the fields of the category's classes and the items of the entities.
    /// </summary>
    public class ScheduleTests
    {
        /// <summary>
        /// Maps each inserted reference to its part number for the search hook. It is static and
        /// only ever added to, so it also keeps ids from earlier drawings; lookups go by the ids of
        /// the schedule's entities.
        /// </summary>
        private static readonly Dictionary<ObjectId, string> _dicPartNumbers = new Dictionary<ObjectId, string>();

        /// <summary>
        /// Creates an empty block definition named after a part number the first time that number
        /// appears, then inserts one reference per argument into model space and returns the ids in
        /// argument order.
        /// </summary>
        internal static ObjectIdCollection InsertProducts(params string[] arrPartNumbers)
        {
            Database objDb = Application.DocumentManager.MdiActiveDocument.Database;
            ObjectIdCollection colIds = new ObjectIdCollection();
            using (Transaction objTrans = objDb.TransactionManager.StartTransaction())
            {
                BlockTable objBlocks = (BlockTable)objTrans.GetObject(objDb.BlockTableId, OpenMode.ForWrite);
                BlockTableRecord objModel = (BlockTableRecord)objTrans.GetObject(objBlocks[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                double dX = 0;
                foreach (string sPartNumber in arrPartNumbers)
                {
                    // Block names are unique in the table, so CH-100 given twice is defined once
                    // and inserted twice.
                    if (!objBlocks.Has(sPartNumber))
                    {
                        BlockTableRecord objBlock = new BlockTableRecord { Name = sPartNumber };
                        objBlocks.Add(objBlock);
                        objTrans.AddNewlyCreatedDBObject(objBlock, true);
                    }
                    // dX += 1000 runs before the point is built, so the inserts land at x = 1000,
                    // 2000, 3000 and so on.
                    BlockReference objInsert = new BlockReference(new Point3d(dX += 1000, 0, 0), objBlocks[sPartNumber]);
                    colIds.Add(objModel.AppendEntity(objInsert));
                    // The key is the id that AppendEntity just assigned, the same one added to
                    // colIds.
                    _dicPartNumbers[objInsert.ObjectId] = sPartNumber;
                    objTrans.AddNewlyCreatedDBObject(objInsert, true);
                }
                objTrans.Commit();
            }
            return colIds;
        }

        /// <summary>
        /// The hooks are static and stay set after the caller returns, so later tests and the
        /// window tests see the same answers.
        /// </summary>
        internal static void AnswerHooks()
        {
            // Every category gets the same eight fields, whatever classes are passed.
            BRAVAFENScheduleCADServices.DoFieldsFromCategory = (List<string> lstClasses, out List<OFCScheduleField> lstFields) =>
                lstFields = new[] { "Part number", "Description", "GUID", "Parent GUID", "Finishes", "Group", "XData", "Qt.Factor" }
                    .Select(sName => new OFCScheduleField { Name = sName }).ToList();
            // Builds one item per schedule entity. The description is Office chair for CH-100 and
            // Desk for any other part number; the GUID is the handle, so items stay distinct when
            // part numbers repeat.
            BRAVAFENScheduleCADServices.OnSearchItems = (ref OFCSchedule objSchedule, out List<OFCScheduleItem> lstItems) =>
            {
                lstItems = new List<OFCScheduleItem>();
                foreach (ObjectId id in objSchedule.Entities)
                {
                    OFCScheduleItem objItem = new OFCScheduleItem(false) { ObjId = id, HandleBlockId = id.Handle.ToString(), AuthorNumber = "A1", LibraryNumber = "L1" };
                    objItem.add("Part number", _dicPartNumbers[id]);
                    objItem.add("Description", _dicPartNumbers[id] == "CH-100" ? "Office chair" : "Desk");
                    objItem.TypicalId = "TY1";
                    objItem.TypicalNumber = "TY1";
                    // These fields are present on every item but hold empty strings.
                    foreach (string sField in new[] { "XData", "Keynote", "Typical", "Parent GUID", "Finishes", "Class", "Group", "State", "Library" })
                    {
                        objItem.add(sField, "");
                    }
                    objItem.add("GUID", id.Handle.ToString());
                    objItem.add("Qt.Factor", "1");
                    lstItems.Add(objItem);
                }
            };
            // Every author and library maps to catalog CAT and manufacturer ACM, the CC and MC
            // values that the SIF check expects.
            OFCSchedulePELRIMEXServices.DoGetCatalogIdentifier = (string sAuthor, string sLibrary, out string sCatalog) => sCatalog = "CAT";
            OFCSchedulePELRIMEXServices.DoGetManufacturerIdentifier = (string sAuthor, out string sManufacturer) => sManufacturer = "ACM";
            OFCSchedulePELRIMEXServices.DoGetTypicalDescription = (string sTypical, string sAuthor, string sLibrary, out string sDescription) => sDescription = "Office set";
        }

        /// <summary>
        /// The order matters: a new drawing comes first, then the hooks, then the inserts and
        /// CreateDefaultSchedule. The loaded schedule's Items are then filled by calling the search
        /// hook directly.
        /// </summary>
        private static OFCSchedule DefaultScheduleOfThreeProducts()
        {
            CadHost.Run("");
            AnswerHooks();
            BRAVAFENScheduleCADServices.CreateDefaultSchedule(InsertProducts("CH-100", "CH-100", "DK-200"));

            // Single asserts that the new drawing holds exactly one schedule.
            OFCSchedule objSchedule = Assert.Single(BRAVAFENScheduleCADServices.LoadSchedules());
            List<OFCScheduleItem> lstItems;
            BRAVAFENScheduleCADServices.OnSearchItems(ref objSchedule, out lstItems);
            objSchedule.Items = lstItems;
            return objSchedule;
        }

        [Fact]
        public void DefaultScheduleIsSavedInTheDrawingAndExportedInEachFormat()
        {
            OFCSchedule objSchedule = DefaultScheduleOfThreeProducts();

            Assert.Equal("Default Schedule", objSchedule.Name);
            Assert.Equal("All Components", objSchedule.Category.Name);
            // Three entities: the two CH-100 inserts share a block but are separate references.
            Assert.Equal(3, objSchedule.Entities.Count);

            // Export given a file name returns the text; the CSV quotes both header names and
            // values.
            string sCsv = new OFCScheduleExporterCSV(objSchedule).Export("bom.csv");
            Assert.Contains("\"Part number\"", sCsv);
            Assert.Contains("\"CH-100\"", sCsv);
            string sSif = new BRAVAFENScheduleExporterSIF(objSchedule).Export("bom.sif");
            // The two chairs are one SIF line of quantity 2, with the codes the host answers.
            Assert.Contains("PN=CH-100\r\nPD=Office chair\r\nMC=ACM\r\nCC=CAT\r\nTG=\r\nQT=2".Replace("\r\n", System.Environment.NewLine), sSif);
            // Each exporter is run through the file-writing wrapper into a temporary file, which
            // must succeed and contain the desk's part number; the exporter's type name labels any
            // failure.
            foreach (IEXPORTABLE<OFCScheduleItem> objExporter in new IEXPORTABLE<OFCScheduleItem>[] { new OFCScheduleExporterTXT(objSchedule),
                new OFCScheduleExporterGroupedCSV(objSchedule), new BRAVAFENScheduleExporterXML(objSchedule), new BRAVAFENScheduleExporterGroupedXML(objSchedule),
                new BRAVAFENScheduleExporterSIF(objSchedule), new BRAVAFENScheduleExporterXCD(objSchedule), new BRAVAFENScheduleExporterFSL(objSchedule) })
            {
                string sFile = Path.GetTempFileName();
                Assert.True(new BRAVAFENScheduleExporter(objExporter).Export(sFile), objExporter.GetType().Name);
                Assert.True(File.ReadAllText(sFile).Contains("DK-200"), objExporter.GetType().Name + ": " + File.ReadAllText(sFile));
                File.Delete(sFile);
            }
        }

        [Fact]
        public void XmlExportOfADescriptionWithAnAmpersandIsReadBack()
        {
            OFCSchedule objSchedule = DefaultScheduleOfThreeProducts();
            // Only the desk's description is changed, to one with an ampersand.
            objSchedule.Items.Single(objItem => (string)objItem.FieldsAndValues["Part number"] == "DK-200").FieldsAndValues["Description"] = "Desk & return";

            string sXml = new BRAVAFENScheduleExporterXML(objSchedule).Export("bom.xml");

            // XDocument.Parse throws on a bare ampersand, so parsing and finding the text back
            // shows it was escaped on export.
            Assert.Contains("Desk & return", System.Xml.Linq.XDocument.Parse(sXml).Descendants("Description").Select(objElement => objElement.Value));
        }

        [Fact]
        public void SifExportedTwiceByOneExporterCountsEachItemOnce()
        {
            BRAVAFENScheduleExporterSIF objExporter = new BRAVAFENScheduleExporterSIF(DefaultScheduleOfThreeProducts());

            string sFirst = objExporter.Export("bom.sif");

            // The two outputs must be equal, so quantities counted in the first export must not
            // add into the second; the chairs stay at 2.
            Assert.Equal(sFirst, objExporter.Export("bom.sif"));
        }

        [Fact]
        public void ScheduleGroupedByAFieldWithASpaceStillGroupsWhenSavedAndLoadedAgain()
        {
            OFCSchedule objSchedule = DefaultScheduleOfThreeProducts();
            // The group field is found with Contains rather than by exact name; its name, Part
            // number, holds a space that saving and loading must keep.
            objSchedule.GroupFields.Single(objField => objField.Name.Contains("Part number")).GroupBy = true;
            // The stored entry is removed first, so the save under the same name writes the
            // changed grouping.
            BRAVAFENScheduleCADServices.RemoveBOMDictionary(objSchedule.Name);
            BRAVAFENScheduleCADServices.SaveBOMDictionary(objSchedule);

            OFCSchedule objLoaded = BRAVAFENScheduleCADServices.LoadScheduleByName(objSchedule.Name);
            List<OFCScheduleItem> lstItems;
            // As in DefaultScheduleOfThreeProducts, the loaded schedule gets its items from the
            // hook.
            BRAVAFENScheduleCADServices.OnSearchItems(ref objLoaded, out lstItems);
            objLoaded.Items = lstItems;

            Assert.Equal("Part number", objLoaded.GroupFields.Single(objField => objField.GroupBy).Name);
            // Grouped by part number, the three items become two rows whose Quant. counts them:
            // CH-100 twice and DK-200 once. The rows are sorted because their order is not what
            // this checks.
            Assert.Equal(new[] { "CH-100:2", "DK-200:1" }, objLoaded.NonHierarchicalGroups
                .Select(objItem => objItem.FieldsAndValues["Part number"] + ":" + objItem.FieldsAndValues["Quant."]).OrderBy(s => s).ToArray());
        }

        [Fact]
        public void GroupedRowsAreNumberedInTheOrderTheyAreShown()
        {
            // The name is read from a separately created item field, so every created item field
            // must carry the same name.
            string sItemField = OFCScheduleField.CreateItemField().Name;
            OFCSchedule objSchedule = new OFCSchedule();
            objSchedule.Fields = new List<OFCScheduleField> { OFCScheduleField.CreateItemField(), OFCScheduleField.CreateKeynotesField(),
                new OFCScheduleField { Name = "Part number", CanSort = true, CanGroup = true, GroupBy = true, OrderType = BRAVAFENScheduleFieldOrderType.Ascending } };
            List<OFCScheduleItem> lstItems = new List<OFCScheduleItem>();
            // Six items but five part numbers, because CH-100 appears twice.
            foreach (string sPartNumber in new[] { "DK-200", "CH-100", "TB-300", "CH-100", "LP-400", "AR-500" })
            {
                OFCScheduleItem objItem = new OFCScheduleItem(false) { HandleBlockId = "1F" };
                objItem.add("Part number", sPartNumber);
                // The keynote embeds the item field's name in brackets, and the grouped row
                // replaces it with the row's number.
                objItem.add("Keynote", "See [" + sItemField + "]");
                lstItems.Add(objItem);
            }

            objSchedule.Items = lstItems;

            // One row per part number, sorted, each numbered by its place and its keynote following.
            Assert.Equal(new[] { "AR-500", "CH-100", "DK-200", "LP-400", "TB-300" }, objSchedule.NonHierarchicalGroups.Select(objItem => objItem.FieldsAndValues["Part number"]));
            // The numbers follow the sorted order: AR-500 is 1, CH-100 is 2, and so on up to
            // TB-300 at 5.
            Assert.Equal(new[] { "1", "2", "3", "4", "5" }, objSchedule.NonHierarchicalGroups.Select(objItem => objItem.FieldsAndValues[sItemField]));
            // Row index 1 is CH-100, numbered 2, so its keynote reads See 2.
            Assert.Equal("See 2", objSchedule.NonHierarchicalGroups[1].FieldsAndValues["Keynote"]);
        }

        [Fact]
        public void XcdExportIsReadBackIntoAProposal()
        {
            string sXcd = new BRAVAFENScheduleExporterXCD(DefaultScheduleOfThreeProducts()).Export("bom.xcd");
            GS_PROPOSAL_IMPORT objProposal = new GS_PROPOSAL_IMPORT();

            // LoadFromXCD receives the target object and the XCD text as a UTF-8 stream.
            SGVIActionResponse objResponse = SGVActionFactory.LoadFromXCD.Execute(new object[] { objProposal, new MemoryStream(Encoding.UTF8.GetBytes(sXcd)) });

            objResponse.ReportErrorMessage();
            // Count is a string. There are three items, one per insert, unlike SIF, which merges
            // the chairs.
            Assert.Equal("3", objProposal.Count);
            Assert.Equal(new[] { "CH-100", "CH-100", "DK-200" }, objProposal.Items.Cast<GS_PROPOSAL_IMPORT_ITEM>().Select(objItem => objItem.PartNumber).OrderBy(s => s).ToArray());
            Assert.Equal("Desk", objProposal.Items.Cast<GS_PROPOSAL_IMPORT_ITEM>().Single(objItem => objItem.PartNumber == "DK-200").Description);
        }

        [Fact]
        public void XcdLineWithoutItsQuantityFactorIsReadByTheReportTemplate()
        {
            // The report dialog's template takes surplus values into Finishes; a line one value short
            // keeps each value in its own field.
            string sTemplate = Path.Combine(Path.GetDirectoryName(typeof(BRAVAFENScheduleExporterXCD).Assembly.Location), "Reports", "XCDTemplate.xml");
            ZenleRix.Classes.BRAVAFEN_REPORT_IMPORT objReport = new ZenleRix.Classes.BRAVAFEN_REPORT_IMPORT();
            // The item line holds eight pipe-separated values, one fewer than the item line used
            // in ScheduleWindowTests.
            string sXcd = "3\n/tmp\n1\n1|CH-100|g1||Oak|Office|x|Office chair\n";

            // The third argument, the template path, makes the load follow the report dialog's
            // template.
            SGVIActionResponse objResponse = SGVActionFactory.LoadFromXCD.Execute(new object[] { objReport, new MemoryStream(Encoding.UTF8.GetBytes(sXcd)), sTemplate });

            objResponse.ReportErrorMessage();
            ZenleRix.Classes.BRAVAFEN_REPORT_IMPORT_ITEM objItem = objReport.ReportItems.Cast<ZenleRix.Classes.BRAVAFEN_REPORT_IMPORT_ITEM>().Single();
            // Each value stays in its own field: Oak in Finishes, Office in Group and Office chair
            // in Description.
            Assert.Equal("Oak", objItem.Finishes);
            Assert.Equal("Office", objItem.Group);
            Assert.Equal("Office chair", objItem.Description);
        }
    }
}
