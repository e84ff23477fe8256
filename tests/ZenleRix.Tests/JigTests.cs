using System.Collections.Generic;
using System.IO;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Xunit;
using ZenleRix.Utils;

namespace ZenleRix.Tests
{
    /// <summary>
    /// The jigs' steps, each answered by a typed line (the stand-in's drag takes one answer).
    /// </summary>
    public class JigTests
    {
        [Fact]
        public void MoveRotateScaleWithoutMoveRotatesByTheTypedAngle()
        {
            CadHost.Run("");
            Line objLine = new Line(new Point3d(0, 0, 0), new Point3d(1, 0, 0));
            // Rotating the end point (1,0,0) by 90 degrees about the start point (0,0,0) gives
            // (0,1,0). An unchanged start point shows that no move was applied.
            CommandLine.Input = new StringReader("90\n");

            Assert.True(MoveRotateScaleJig.Jig(new List<Entity> { objLine }, false, true, false));

            Assert.True(objLine.StartPoint.IsEqualTo(new Point3d(0, 0, 0)));
            Assert.True(objLine.EndPoint.IsEqualTo(new Point3d(0, 1, 0)));
        }

        [Fact]
        public void BlockInsertedUnderAMovedUcsLandsAtThePickedPoint()
        {
            CadHost.Run("");
            Document objDocument = Application.DocumentManager.MdiActiveDocument;
            ObjectId idBlock;
            using (Transaction objTransaction = objDocument.Database.TransactionManager.StartTransaction())
            {
                BlockTable objBlocks = (BlockTable)objTransaction.GetObject(objDocument.Database.BlockTableId, OpenMode.ForWrite);
                BlockTableRecord objBlock = new BlockTableRecord { Name = "Chair" };
                idBlock = objBlocks.Add(objBlock);
                objTransaction.AddNewlyCreatedDBObject(objBlock, true);
                objTransaction.Commit();
            }
            Matrix3d matUcs = objDocument.Editor.CurrentUserCoordinateSystem;
            // Moves the UCS origin to (100,0,0) in world coordinates.
            objDocument.Editor.CurrentUserCoordinateSystem = Matrix3d.Displacement(new Vector3d(100, 0, 0));
            try
            {
                Entity objEntity = new Line(new Point3d(0, 0, 0), new Point3d(1, 0, 0));
                // The point 5,0 of the UCS, then no turn.
                CommandLine.Input = new StringReader("5,0\n0\n");

                Assert.True(BlockInsertAlignmentJig.JigByEntity(ref objEntity, idBlock, false, true, false));

                // The picked point 5,0 in the UCS is (105,0,0) in world coordinates. The line is
                // shifted by that point, so its ends land at 105 and 106 on X.
                Assert.True(((Line)objEntity).StartPoint.IsEqualTo(new Point3d(105, 0, 0)));
                Assert.True(((Line)objEntity).EndPoint.IsEqualTo(new Point3d(106, 0, 0)));
            }
            finally
            {
                // Restored in finally so the displaced UCS does not outlast this test when an
                // assert fails.
                objDocument.Editor.CurrentUserCoordinateSystem = matUcs;
            }
        }
    }
}
