using System;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using PELRIMEX.IO.File.Data;
using PELRIMEX.IO.File.Parser;
using Xunit;

namespace DrateNo.Tests
{
    public class InsertionTests
    {
        /// <summary>
        /// A product's DWG graphic inserted at a typed point and angle: a reference to the block named
        /// after its author, library and file (another library's graphic of that file name has a block of
        /// its own), at that point and rotation, on the current layer, carrying the product as PELRIMEX.IO.File writes it.
        /// Under Mono no ModelProductGraphicDWG can be made (its product model touches WPF types), so the
        /// insertion runs from the graphic's file and the product it gives.
        /// </summary>
        [Fact]
        public void GraphicInsertedAtTypedPointAndAngleIsABlockReferenceCarryingTheProduct()
        {
            string sGraphic = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "P100_2D.dwg");
            Directory.CreateDirectory(Path.GetDirectoryName(sGraphic));
            File.WriteAllText(sGraphic, "");
            Database objDatabase = Application.DocumentManager.MdiActiveDocument.Database;
            using (Transaction objTransaction = objDatabase.TransactionManager.StartTransaction())
            {
                LayerTable objLayers = (LayerTable)objTransaction.GetObject(objDatabase.LayerTableId, OpenMode.ForWrite);
                objDatabase.Clayer = objLayers.Add(new LayerTableRecord { Name = "PRODUCTS" });
                objTransaction.Commit();
            }
            PELRIMEXProduct objProduct = new PELRIMEXProduct("P100", null, "L1", "A1");
            objProduct.AddProperty(new PELRIMEXProductProperty("width") { Value = "600" });
            CommandLine.Input = new StringReader("10,20\n90\n");

            ObjectId id = PELRIMEXProductInserter.InsertBlockReference(objDatabase, sGraphic, objProduct, 1);
            string sOtherGraphic = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "P100_2D.dwg");
            Directory.CreateDirectory(Path.GetDirectoryName(sOtherGraphic));
            File.WriteAllText(sOtherGraphic, "");
            ObjectId idOther = PELRIMEXProductInserter.PlaceBlockReference(objDatabase, sOtherGraphic, new PELRIMEXProduct("TB-2", null, "L2", "A1"), Matrix3d.Scaling(1, Point3d.Origin));

            using (Transaction objTransaction = objDatabase.TransactionManager.StartTransaction())
            {
                BlockReference objReference = (BlockReference)objTransaction.GetObject(id, OpenMode.ForRead);
                Assert.Equal(new Point3d(10, 20, 0), objReference.Position);
                Assert.Equal(Math.PI / 2, objReference.Rotation, 9);
                Assert.Equal(objDatabase.Clayer, objReference.LayerId);
                Assert.True(((BlockTable)objTransaction.GetObject(objDatabase.BlockTableId, OpenMode.ForRead)).Has("A1_L1_P100_2D"));
                Assert.NotEqual(objReference.BlockTableRecord, ((BlockReference)objTransaction.GetObject(idOther, OpenMode.ForRead)).BlockTableRecord);
                DBDictionary objExtension = (DBDictionary)objTransaction.GetObject(objReference.ExtensionDictionary, OpenMode.ForRead);
                Xrecord objRecord = (Xrecord)objTransaction.GetObject(objExtension.GetAt("PELRIMEXProduct"), OpenMode.ForRead);
                byte[] arrProject = objRecord.Data.AsArray().SelectMany(objValue => (byte[])objValue.Value).ToArray();
                PELRIMEXProduct objRead = PELRIMEXParser.Read(new MemoryStream(arrProject)).GetProducts().Single();
                Assert.Equal("P100", objRead.Id);
                Assert.Equal(id.Handle.ToString(), objRead.Handle);
                Assert.Equal("600", objRead.GetProperty("width").Value);
            }
        }
    }
}
