/*
 * Static helpers for AutoCAD drawing work. Layer, text style and table style lookups return an
 * existing record's id or create the record; other helpers build a solid associative hatch over a
 * boundary entity, parse RGB text, and fill caller-supplied Polyline and MText objects to form
 * framed labels. LayerExists, GetLayerId and the three Create*Style/Layer methods each open their
 * own transaction on the active document's database and commit it. HatchSolid works inside the
 * transaction and block record the caller passes in. The two label builders never touch a
 * database, so the caller must append the filled pl and txt itself.
 */
using System;
using System.Linq;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.Colors;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace ZenleRix.AutoCAD
{
    public class OFCAcadDrawingUtils
    {
        /// <summary>
        /// Create Solid Hatch Object
        /// </summary>
        /// <param name="loopEntity">Pass in an object that has area or defines and area,
        /// e.g. Polyline, Circle or Ellipse Objects</param>
        /// <returns>Return a Hatch Object Id</returns>
        public static ObjectId HatchSolid(Autodesk.AutoCAD.DatabaseServices.Transaction tr, BlockTableRecord btr, DBObject loopEntity, ObjectId idLayer)
        {
            // The hatch is appended to btr and registered with the transaction before its loop is
            // added, because an associative loop links a database-resident hatch to
            // database-resident boundary ids.
            Hatch hatch = new Hatch();
            hatch.SetDatabaseDefaults();
            hatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
            hatch.LayerId = idLayer;

            // add the hatch object to model space and the transaction
            btr.AppendEntity(hatch);
            tr.AddNewlyCreatedDBObject(hatch, true);

            // The loop holds only the single boundary's id, so loopEntity must already be in the
            // database; otherwise its ObjectId is Null.
            ObjectIdCollection obIDList = new ObjectIdCollection();
            obIDList.Add(loopEntity.ObjectId);

            // create the associative hatch object. 
            // Associative means it is linked to the boundary objects 
            // and updates automatically when the boundary objects are changed

            hatch.Associative = true;
            // Associative is set before the loop is appended, so the loop is recorded with its
            // link to the boundary.
            hatch.AppendLoop(HatchLoopTypes.Default, obIDList);
            //Determines the hatch area based upon the boundary entity
            hatch.EvaluateHatch(true);
            return hatch.ObjectId;
        }

        /// <summary>
        /// Parses "R,G,B" text such as "255,128,0" into an RGB colour. Pure white and pure black
        /// both map to ACI index 7.
        /// </summary>
        public static Autodesk.AutoCAD.Colors.Color strToAcCmColor(string sColorText)
        {
            // Black RGB is the fallback. It is returned unchanged when the catch swallows a
            // failure: null text, fewer than three parts, a non-numeric part, or a value above 255
            // such as "300,0,0".
            Autodesk.AutoCAD.Colors.Color outclr = Autodesk.AutoCAD.Colors.Color.FromRgb(0, 0, 0);

            char[] delimiterChars = { ',' };
            try
            {
                // The text is split anew for each channel. RemoveEmptyEntries turns "255,,128,0"
                // into 255,128,0, and parts after the third are ignored, so "1,2,3,4" gives
                // RGB(1,2,3).
                byte R_byte = Convert.ToByte(sColorText.Split(delimiterChars, System.StringSplitOptions.RemoveEmptyEntries)[0]);
                byte G_byte = Convert.ToByte(sColorText.Split(delimiterChars, System.StringSplitOptions.RemoveEmptyEntries)[1]);
                byte B_byte = Convert.ToByte(sColorText.Split(delimiterChars, System.StringSplitOptions.RemoveEmptyEntries)[2]);

                // White and black both become ACI 7, so the returned colour cannot tell them
                // apart; every other triple stays a true RGB colour.
                if (R_byte == 255 && G_byte == 255 && B_byte == 255)
                {
                    outclr = Autodesk.AutoCAD.Colors.Color.FromColorIndex(ColorMethod.ByAci, 7); // normal (black in GUI, white this side)
                }
                else if (R_byte == 0 && G_byte == 0 && B_byte == 0)
                {
                    outclr = Autodesk.AutoCAD.Colors.Color.FromColorIndex(ColorMethod.ByAci, 7);
                }
                else
                {
                    outclr = Autodesk.AutoCAD.Colors.Color.FromRgb(R_byte, G_byte, B_byte);
                }
            }
            catch (System.Exception)
            {
            }

            return outclr;
        }
        public static bool LayerExists(string sLayerName)
        {
            bool bexists = false;

            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            ObjectId idLayer = ObjectId.Null;
            // The transaction only reads the layer table; nothing is created or changed.
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                LayerTable lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
                bexists = lt.Has(sLayerName);
                tr.Commit();
            }

            return bexists;
        }

        public static ObjectId GetLayerId(string sLayerName)
        {
            // Stays ObjectId.Null when no layer has the name, so callers test for Null instead of
            // catching an exception.
            ObjectId idLayer = ObjectId.Null;

            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                LayerTable lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);

                if (lt.Has(sLayerName))
                {
                    idLayer = lt[sLayerName];
                }

                tr.Commit();
            }

            return idLayer;
        }

        public static ObjectId CreateLayer(string sLayerName, Autodesk.AutoCAD.Colors.Color iColor,
            string sLT, bool bIsFrozen, bool bIsLocked, bool bIsHidden, LineWeight nLW)
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            ObjectId idLayer = ObjectId.Null;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                LayerTable lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
                
                // An existing layer is returned as it is; its colour, linetype, flags and line
                // weight are not updated from the arguments.
                if (lt.Has(sLayerName))
                {
                    idLayer = lt[sLayerName];                    
                    return idLayer;
                }

                LayerTableRecord ltr = new LayerTableRecord();
                ltr.Name = sLayerName;                
                ltr.Color = iColor;

                LinetypeTable ltt = tr.GetObject(db.LinetypeTableId, OpenMode.ForRead) as LinetypeTable;
                // An unknown linetype name is skipped silently, leaving the new layer on the
                // record's default linetype.
                if (ltt.Has(sLT))
                {
                    ltr.LinetypeObjectId = ltt[sLT];
                }

                ltr.IsFrozen = bIsFrozen;
                ltr.IsLocked = bIsLocked;
                ltr.IsHidden = bIsHidden;
                ltr.LineWeight = nLW;

                // The table is opened for read and upgraded only once a new record is really
                // needed.
                lt.UpgradeOpen();

                idLayer = lt.Add(ltr);
                // Registering the record after Add lets the transaction own it; the Commit below
                // makes the layer persistent.
                tr.AddNewlyCreatedDBObject(ltr, true);
                tr.Commit();
            }

            return idLayer;
        }

        public static ObjectId CreateTextStyle(string styleName, double dTextSize, string sFont)
        {
            ObjectId output = ObjectId.Null;

            Document doc = Autodesk.AutoCAD.
                              ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            // Unlike the layer methods, this uses the document's transaction manager rather than
            // the database's.
            using (Transaction tr = doc.TransactionManager.StartTransaction())
            {
                TextStyleTable tst = (TextStyleTable)tr.GetObject(db.TextStyleTableId, OpenMode.ForRead);

                if (tst.Has(styleName))
                    output = tst[styleName];
                else
                {
                    TextStyleTableRecord ttr = new TextStyleTableRecord();
                    ttr.Name = styleName;

                    FontDescriptor fd = ttr.Font;
                    // Only the typeface name changes, with bold and italic off; the default
                    // descriptor's character set and pitch/family are kept.
                    FontDescriptor fd2 = new FontDescriptor(sFont, false, false, fd.CharacterSet, fd.PitchAndFamily);
                    ttr.Font = fd2;
                    ttr.TextSize = dTextSize;
                    ttr.IsShapeFile = false;
                    tst.UpgradeOpen();
                    output = tst.Add(ttr);                    
                    tr.AddNewlyCreatedDBObject(ttr, true);
                    tst.DowngradeOpen();                    
                }

                tr.Commit();
            }
            
            return output;
        }

        public static ObjectId CreateTableStyleRecord(string styleName, ObjectId idTextStyle, double dCellMargin)
        {
            ObjectId output = ObjectId.Null;

            Document doc = Autodesk.AutoCAD.
                              ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            using (Transaction tr = doc.TransactionManager.StartTransaction())
            {
                DBDictionary tsd = (DBDictionary)tr.GetObject(db.TableStyleDictionaryId, OpenMode.ForRead);

                // An existing table style is returned unchanged, whatever text style or margin is
                // passed.
                if (tsd.Contains(styleName))
                {
                    output = tsd.GetAt(styleName);
                }
                else
                {
                    TableStyle ts = new TableStyle();
                    // One margin value is used for both the vertical and the horizontal cell
                    // margin.
                    ts.VerticalCellMargin = ts.HorizontalCellMargin = dCellMargin;

                    // Only data and header rows get the text style; other row types keep the
                    // defaults.
                    ts.SetTextStyle(idTextStyle, (int)RowType.DataRow);
                    ts.SetTextStyle(idTextStyle, (int)RowType.HeaderRow);
                    tsd.UpgradeOpen();
                    output = tsd.SetAt(styleName, ts);
                    tr.AddNewlyCreatedDBObject(ts, true);
                    tsd.DowngradeOpen();                    
                }

                tr.Commit();
            }

            return output;
        }

        public static void CreateSquareWithText(Point3d pti, double dW, bool bLeft, ref Polyline pl, ref MText txt)
        {
            // The text height is a third of the side length. The square is dW by dW, centred
            // vertically on pti. bLeft decides whether it extends left or right of pti. Example:
            // pti (10,0), dW 6, bLeft false gives (16,3),(16,-3),(10,-3),(10,3), with text at
            // (13,0) and height 2.
            double dW2 = dW / 2;
            double dTH = dW / 3;
            
            // Convert2d onto this XY plane through the origin keeps X and Y and drops Z.
            Plane plane = new Plane(Point3d.Origin, Vector3d.ZAxis);
                                   
            Point3d pt1 = pti + new Vector3d(bLeft?0:dW, dW2,0);
            Point3d pt2 = pti + new Vector3d(bLeft ? 0 : dW, -dW2, 0);
            Point3d pt3 = pti + new Vector3d( bLeft ? -dW : 0, -dW2, 0);
            Point3d pt4 = pti + new Vector3d(bLeft ? -dW : 0, dW2, 0);

            // pl is expected to be empty, since vertices are inserted at indexes 0 to 3. The text
            // contents are left for the caller to set.
            pl.SetDatabaseDefaults();
            pl.AddVertexAt(0, pt1.Convert2d(plane), 0, 0, 0);
            pl.AddVertexAt(1, pt2.Convert2d(plane), 0, 0, 0);
            pl.AddVertexAt(2, pt3.Convert2d(plane), 0, 0, 0);
            pl.AddVertexAt(3, pt4.Convert2d(plane), 0, 0, 0);
            pl.Closed = true;

            txt.SetDatabaseDefaults();
            // The midpoint of opposite corners pt4 and pt2 is the square's centre, matching the
            // MiddleCenter attachment.
            txt.Location = new LineSegment3d(pt4, pt2).MidPoint;
            txt.Attachment = AttachmentPoint.MiddleCenter;
            txt.Width = dW;
            txt.TextHeight = dTH;
        }

        public static void CreateMTextWithRectangle(Point3d ptMiddleCenter, string sText, double dTextH, 
            double dTickness, double dRot, 
            ref Polyline pl, 
            ref MText txt)
        {            
            Plane plane = new Plane(Point3d.Origin, Vector3d.ZAxis);
            Matrix3d rotMat = Matrix3d.Rotation(dRot, Vector3d.ZAxis, ptMiddleCenter);
            
            txt.SetDatabaseDefaults();
            txt.Location = ptMiddleCenter;
            // The rotation about ptMiddleCenter is applied to the text before its attachment,
            // contents and height are set.
            txt.TransformBy(rotMat);
            txt.Attachment = AttachmentPoint.MiddleCenter;
            txt.Contents = sText;
            txt.TextHeight = dTextH;

            Extents3d ex = txt.GeometricExtents;
            // Bounds, when present, replaces the geometric extents as the box to frame.
            if (txt.Bounds != null) { ex = (Extents3d)txt.Bounds; }
            // The corners come from axis-aligned extents, so with a nonzero dRot the frame is the
            // upright box around the rotated text, not a rotated box.
            Point3d ptMin = ex.MinPoint;
            Point3d ptMin_X = new Point3d(ex.MaxPoint.X, ex.MinPoint.Y, ex.MinPoint.Z);
            Point3d ptMax = ex.MaxPoint;
            Point3d ptMax_X = new Point3d(ex.MinPoint.X, ex.MaxPoint.Y, ex.MinPoint.Z);

            pl.SetDatabaseDefaults();
            // dTickness is both the start and end width of every segment, giving an outline of
            // constant width.
            pl.AddVertexAt(0, ptMin.Convert2d(plane), 0, dTickness, dTickness);
            pl.AddVertexAt(1, ptMin_X.Convert2d(plane), 0, dTickness, dTickness);
            pl.AddVertexAt(2, ptMax.Convert2d(plane), 0, dTickness, dTickness);
            pl.AddVertexAt(3, ptMax_X.Convert2d(plane), 0, dTickness, dTickness);
            pl.Closed = true;
            // Doubling about ptMiddleCenter enlarges the frame around the text. For example,
            // extents of 10 by 2 centred there become a 20 by 4 frame.
            Matrix3d scaleMat = Matrix3d.Scaling(2, ptMiddleCenter);
            pl.TransformBy(scaleMat);
        }                
    }
}
