/*
 * Drawing data kept by ZenleRix is written and read back through a live host. Each test begins
 * with CadHost.Run(""), and since Run puts NEW before its input, every test starts in a fresh
 * drawing. The tests cover these cases: a default visibility created once and bound to the current
 * viewport, a nested named dictionary written and read back, site lists stored again over an older
 * list, a site with an empty name being rejected, and the area of linked polylines. The assembly
 * attribute in CadHost runs the tests one at a time, so the shared host and its active document
 * are never used concurrently.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using PELRIMEX.Interface.Model.FSR;
using Xunit;
using ZenleRix.Dictionary;
using ZenleRix.FSR.Services;
using ZenleRix.Interface.Visib;
using ZenleRix.Visib.Model;

namespace ZenleRix.Tests
{
    public class DrawingDataTests
    {
        [Fact]
        public void DefaultVisibilityIsCreatedOnceAndBoundToTheViewport()
        {
            CadHost.Run("");

            OFCVisib objDefault = OFCVisibCADServices.CreateDefaultVisib();
            // The second call must not add a second Default visibility; the Assert.Single below
            // fails if it does.
            OFCVisibCADServices.CreateDefaultVisib();

            OFCVisib[] arrVisibs = OFCVisibCADServices.LoadVisibs();
            Assert.Equal("Default", Assert.Single(arrVisibs).Name);
            Assert.True(arrVisibs[0].Items.Count > 0);
            // The viewport is still bound to the object the first call returned, so the second
            // call neither replaced nor rebound it.
            Assert.Equal(objDefault.NODObjId, BRAVAFENDictionaryUtils.GetVisibIdFromCurrentViewport());
        }

        [Fact]
        public void DictionaryDataIsWrittenAndReadBack()
        {
            CadHost.Run("");
            Dictionary<string, TypedValue[]> dicData = new Dictionary<string, TypedValue[]>
            {
                { "Version", new[] { new TypedValue((int)DxfCode.Text, "2.1"), new TypedValue((int)DxfCode.Int16, (short)3) } }
            };

            // The path is absent in the new drawing, so a successful read afterwards shows that
            // the write created it.
            Assert.False(BRAVAFENDictionaryUtils.hasDictionaryByName(new List<string> { "PelreNor", "Architect" }));
            Assert.True(BRAVAFENDictionaryUtils.WriteDictionary(new List<string> { "PelreNor", "Architect" }, dicData));

            Dictionary<string, TypedValue[]> dicRead = new Dictionary<string, TypedValue[]>();
            // The last name of a path read is the record.
            Assert.True(BRAVAFENDictionaryUtils.LoadDictionaryByName(new List<string> { "PelreNor", "Architect", "Version" }, ref dicRead));
            // Values come back in the order they were written, with their types kept: the Int16
            // must read back as a short 3, since an int 3 would not compare equal here.
            Assert.Equal(new object[] { "2.1", (short)3 }, dicRead["Version"].Select(objValue => objValue.Value).ToArray());
        }

        [Fact]
        public void SitesSavedAgainComeBackAsTheListSaved()
        {
            CadHost.Run("");
            FSRService.SaveSiteExtensibleStorage(new List<Site> { new Site("A", "Tower", 1), new Site("B", "Annex", 2) });
            // B is deleted: the next save holds A alone.
            FSRService.SaveSiteExtensibleStorage(new List<Site> { new Site("A", "Tower", 1) });

            IList<Site> lstSites = new List<Site>();
            // The load returns success and fills the list passed by ref; a lone A shows the second
            // save replaced the stored list rather than merging with it.
            Assert.True(FSRService.LoadSiteExtensibleStorage(ref lstSites));
            Assert.Equal(new[] { "A" }, lstSites.Select(objSite => objSite.Name).ToArray());
        }

        [Fact]
        public void SavingASiteThatCannotBeWrittenReportsFailure()
        {
            CadHost.Run("");
            // A site with no name cannot be a dictionary key.
            Assert.False(FSRService.SaveSiteExtensibleStorage(new List<Site> { new Site("", "Tower", 1) }));
        }

        [Fact]
        public void AreaOfLinkedPolylinesLeavesOutAnErasedOne()
        {
            CadHost.Run("");
            Database objDatabase = Application.DocumentManager.MdiActiveDocument.Database;
            ObjectId[] arrIds = new ObjectId[3];
            using (Transaction objTransaction = objDatabase.TransactionManager.StartTransaction())
            {
                BlockTableRecord objSpace = (BlockTableRecord)objTransaction.GetObject(objDatabase.CurrentSpaceId, OpenMode.ForWrite);
                // Square i has side i + 1, so the three areas are 1, 4 and 9.
                for (int i = 0; i < arrIds.Length; i++)
                {
                    // Squares of side 1, 2 and 3.
                    Polyline objSquare = new Polyline { Closed = true };
                    objSquare.AddVertexAt(0, new Point2d(0, 0), 0, 0, 0);
                    objSquare.AddVertexAt(1, new Point2d(i + 1, 0), 0, 0, 0);
                    objSquare.AddVertexAt(2, new Point2d(i + 1, i + 1), 0, 0, 0);
                    objSquare.AddVertexAt(3, new Point2d(0, i + 1), 0, 0, 0);
                    arrIds[i] = objSpace.AppendEntity(objSquare);
                    objTransaction.AddNewlyCreatedDBObject(objSquare, true);
                }
                // The side-1 square is erased before the commit, so its id stays in arrIds but
                // refers to an erased object.
                objTransaction.GetObject(arrIds[0], OpenMode.ForWrite).Erase();
                objTransaction.Commit();
            }
            ParameterModel objParameter = new ParameterModel { SelectionType = FSRSelection.AREA };
            // The ids are boxed as object, which is also how the last assert compares them.
            objParameter.LstUniqueIdLinked.AddRange(arrIds.Cast<object>());

            double dArea;
            FSRService.GetAreaByLinkedObjects(objParameter, false, out dArea);

            // 4 + 9 = 13, to nine decimal places; the erased square's area of 1 is not counted.
            Assert.Equal(4 + 9, dArea, 9);
            // The erased id is also removed from the parameter's linked list, and the two live ids
            // keep their order.
            Assert.Equal(new object[] { arrIds[1], arrIds[2] }, objParameter.LstUniqueIdLinked);
        }
    }
}
