/*
 * Lets the user place a rectangular grid of copies of a block by dragging, and returns one
 * transform per grid cell. Jig prompts for two counts, two spacings (either may be the "Auto"
 * keyword) and a base point. It then appends a temporary block reference to model space and hands
 * an ArrayJigger to Editor.Drag. While dragging, Sampler turns the cursor into the opposite corner
 * and recomputes the cell size, and WorldDraw redraws every clone through ArrayMatrix. On
 * acceptance the same ArrayMatrix values fill the caller's list, and the transaction is never
 * committed, so the temporary reference does not stay in the drawing.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using ApplicationServices = Autodesk.AutoCAD.ApplicationServices;
using System;

namespace ZenleRix.Utils
{
    /// <summary>
    /// Holds the state shared between Sampler, which updates the corner and cell size, and
    /// WorldDraw, which reads them on each redraw.
    /// </summary>
    public class ArrayJigger : DrawJig
    {
        /// <summary>
        /// Used both as the prompt's keyword list and as the default keyword, and compared against
        /// the keyword reply to switch spacing to automatic.
        /// </summary>
        const string CONS_DEFAULT_VALUE_AUTO_SPACING = "Auto";
        /// <summary>
        /// One clone per cell, sized [rowNum, colNum] at construction; WorldDraw indexes it with
        /// the same loop bounds, and Jig disposes every clone after an accepted drag.
        /// </summary>
        private Entity[,] mArrayedEntities;
        /// <summary>
        /// Cell width; Sampler rewrites it on every sample, and its sign follows the drag
        /// direction, so a negative value lays the grid out toward smaller X.
        /// </summary>
        private double unitwidth;
        private double unitheight;
        /// <summary>
        /// Fixed at construction: true when a spacing of 0 was passed, meaning the size is derived
        /// from the dragged corner instead of kept.
        /// </summary>
        private bool autoUnitwidth;
        private bool autoUnitheight;
        private int m_RowNumber;
        private int m_ColNumber;
        private Point3d m_Base;
        private Entity m_Ent2Array;
        /// <summary>
        /// Kept in the same coordinate system as Base, so the two can be subtracted directly in
        /// Sampler.
        /// </summary>
        private Point3d m_OtherCorner;


        /// <summary>
        /// A spacing of 0 marks that direction as automatic; any other value is kept as the fixed
        /// magnitude, whose sign Sampler may still flip.
        /// </summary>
        public ArrayJigger(Point3d basePt, Entity ent, int rowNum, int colNum, double rowHeight, double colWidth)
        {
            autoUnitwidth = colWidth == 0;
            autoUnitheight = rowHeight == 0;
            unitwidth = colWidth;
            unitheight = rowHeight;
            RowNumber = rowNum;
            ColNumber = colNum;
            Ent2Array = ent;
            OtherCorner = Base = basePt; //pick point
            // Builds rowNum × colNum clones up front, so the drag itself does no cloning; for
            // example, 3 rows and 4 columns give 12 clones.
            mArrayedEntities = new Entity[rowNum, colNum];
            for (int i = 0; i < RowNumber; ++i)
            {
                for (int j = 0; j < ColNumber; ++j)
                {
                    mArrayedEntities[i, j] = (Entity)Ent2Array.Clone();
                }
            }
        }

        #region Properties
        public int RowNumber
        {
            get { return m_RowNumber; }
            set { m_RowNumber = value; }
        }


        public int ColNumber
        {
            get { return m_ColNumber; }
            set { m_ColNumber = value; }
        }


        public Point3d Base
        {
            get { return m_Base; }
            set { m_Base = value; }
        }


        public Entity Ent2Array
        {
            get { return m_Ent2Array; }
            set { m_Ent2Array = value; }
        }


        public Point3d OtherCorner
        {
            get { return m_OtherCorner; }
            set { m_OtherCorner = value; }
        }


        /// <summary>
        /// Looks up the active document's editor on every access rather than caching it.
        /// </summary>
        protected static Editor CurEditor
        {
            get
            {
                return ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
            }
        }



        /// <summary>
        /// Read again on every call, so each ArrayMatrix call uses the UCS that is current at that
        /// moment.
        /// </summary>
        public static Matrix3d UCS
        {
            get
            {
                return CurEditor.CurrentUserCoordinateSystem;
            }
        }
        #endregion
        #region Methods
        /// <summary>
        /// The X offset comes from x and unitwidth, the Y offset from y and unitheight, each index
        /// wrapped by its count; for example, RowNumber 3, unitwidth 2 and x 4 give 4 % 3 = 1, so X
        /// = 2. A zero count makes the integer modulo throw DivideByZeroException.
        /// </summary>
        public Matrix3d ArrayMatrix(int x, int y)
        {
            Vector3d vt = new Vector3d(x % RowNumber * unitwidth, y % ColNumber * unitheight, 0);
            var mt = Matrix3d.Displacement(vt);      //move to positions
            var vt1 = new Vector3d(unitwidth / 2, unitheight / 2, 0);
            var mt1 = Matrix3d.Displacement(vt1);                   //move by half a unit, as the pick point become base
            // Post-multiplying means a point is first shifted by the half cell, then by the grid
            // offset, and finally mapped through the UCS.
            return UCS.PostMultiplyBy(mt).PostMultiplyBy(mt1);
        }
        #endregion

        #region Operations
        /// <summary>
        /// Returns false when any prompt is not answered or an exception occurs, and true
        /// otherwise, even when the drag itself is cancelled, in which case the list is left
        /// unchanged. Matrices are appended; the list is not cleared first. ptBasePoint is set as
        /// soon as the base point is accepted.
        /// </summary>
        public static bool Jig(ref List<Matrix3d> lstTransformMatrix, ref Point3d ptBasePoint, ObjectId blockId)
        {
            try
            {
                Database db = HostApplicationServices.WorkingDatabase;
                //prompt for row #
                PromptIntegerOptions IntegerOpts = new PromptIntegerOptions("\n" + Properties.Resources.msgRowJIG);
                PromptIntegerResult IntegerRes = CurEditor.GetInteger(IntegerOpts);

                if (IntegerRes.Status != PromptStatus.OK)
                    return false;
                //prompt for column #
                PromptIntegerOptions ColIntegerOpts = new PromptIntegerOptions("\n" + Properties.Resources.msgColumnJIG);
                PromptIntegerResult ColIntegerRes = CurEditor.GetInteger(ColIntegerOpts);

                if (ColIntegerRes.Status != PromptStatus.OK)
                    return false;
                //prompt for row height
                bool autoRowSpacing = false;
                // Offers "Auto" as the keyword; a keyword reply matching it selects automatic row
                // spacing, while a number is used as the fixed spacing.
                PromptDoubleOptions rowHeightOpt = new PromptDoubleOptions("\n" + Properties.Resources.msgRowSpacing, ArrayJigger.CONS_DEFAULT_VALUE_AUTO_SPACING);
                rowHeightOpt.Keywords.Default = ArrayJigger.CONS_DEFAULT_VALUE_AUTO_SPACING;
                rowHeightOpt.UseDefaultValue = true;
                PromptDoubleResult rowHeightResult = CurEditor.GetDouble(rowHeightOpt);
                if (rowHeightResult.Status == PromptStatus.Keyword)
                {
                    if (rowHeightResult.StringResult == ArrayJigger.CONS_DEFAULT_VALUE_AUTO_SPACING)
                    {
                        autoRowSpacing = true;
                    }
                }
                else if (rowHeightResult.Status != PromptStatus.OK)
                    return false;
                //prompt for column width
                bool autoColSpacing = false;
                PromptDoubleOptions colWidthOpt = new PromptDoubleOptions("\n" + Properties.Resources.msgColumnSpacing, ArrayJigger.CONS_DEFAULT_VALUE_AUTO_SPACING);
                colWidthOpt.Keywords.Default = ArrayJigger.CONS_DEFAULT_VALUE_AUTO_SPACING;
                colWidthOpt.UseDefaultValue = true;
                PromptDoubleResult colWidthResult = CurEditor.GetDouble(colWidthOpt);
                if (colWidthResult.Status == PromptStatus.Keyword)
                {
                    if (colWidthResult.StringResult == ArrayJigger.CONS_DEFAULT_VALUE_AUTO_SPACING)
                    {
                        autoColSpacing = true;
                    }
                }
                else if (colWidthResult.Status != PromptStatus.OK)
                    return false;
                //getpoint for base
                PromptPointOptions ptBaseOpts = new PromptPointOptions("\n" + Properties.Resources.msgBasePointJIG);
                PromptPointResult ptBaseRequest = CurEditor.GetPoint(ptBaseOpts);
                if (ptBaseRequest.Status != PromptStatus.OK)
                    return false;

                // GetPoint returns this point in UCS coordinates, which is why Sampler converts
                // the cursor into the UCS before comparing it with Base.
                ptBasePoint = ptBaseRequest.Value;

                using (Transaction objTransaction = db.TransactionManager.StartTransaction())
                {
                    BlockTable objBlockTable;
                    objBlockTable = (BlockTable)objTransaction.GetObject(
                        db.BlockTableId,
                        OpenMode.ForRead);
                    // The reference is appended and registered with the transaction so that it is
                    // database-resident before the jig clones it.
                    using (BlockReference objBlockReference = new BlockReference(ptBaseRequest.Value, blockId))//prepare a new block reference
                    {
                        BlockTableRecord objBlockTableRecord;
                        objBlockTableRecord = (BlockTableRecord)objTransaction.GetObject(
                            objBlockTable[BlockTableRecord.ModelSpace],
                            OpenMode.ForWrite);

                        objBlockTableRecord.AppendEntity(objBlockReference);
                        objTransaction.AddNewlyCreatedDBObject(objBlockReference, true);//post in database
                        // The column count is passed as rowNum and the row count as colNum, and
                        // the collection loops below use the same order. Entered spacings lose
                        // their sign through Math.Abs, because direction comes from the drag, and
                        // 0 requests automatic spacing.
                        ArrayJigger Instance = new ArrayJigger(ptBaseRequest.Value, objBlockReference, ColIntegerRes.Value, IntegerRes.Value, autoRowSpacing ? 0 : Math.Abs(rowHeightResult.Value), autoColSpacing ? 0 : Math.Abs(colWidthResult.Value));
                        var objPromptResult = CurEditor.Drag(Instance);
                        if (objPromptResult.Status == PromptStatus.OK)
                        {
                            // Same index order as WorldDraw, outer i and inner j, so the list
                            // holds one matrix per drawn cell in drawing order; 2 by 3 yields 6
                            // matrices.
                            for (int i = 0; i < ColIntegerRes.Value; i++)
                            {
                                for (int j = 0; j < IntegerRes.Value; j++)
                                {
                                    lstTransformMatrix.Add(Instance.ArrayMatrix(i, j));
                                }
                            }
                            foreach (var item in Instance.mArrayedEntities)     //destory the instance
                            {
                                item.Dispose();
                            }
                            // Aborting discards the appended block reference, so only the
                            // collected matrices leave this method.
                            objTransaction.Abort();
                        }
                    }
                }
                return true;
            }
            catch(System.Exception ex)
            {
                // Any failure is printed to the command line in full and reported to the caller as
                // false.
                CurEditor.WriteMessage(ex.ToString());
                return false;
            }
        }
        #endregion

        #region DrawJig overrides
        /// <summary>
        /// Each clone is drawn under its own cell matrix; the push and pop pair keeps one cell's
        /// transform from stacking onto the next.
        /// </summary>
        protected override bool WorldDraw(WorldDraw draw)
        {
            WorldGeometry geo = draw.Geometry;

            if (geo != null)
            {
                for (int i = 0; i < RowNumber; i++)
                {
                    for (int j = 0; j < ColNumber; j++)
                    {
                        geo.PushModelTransform(ArrayMatrix(i, j));
                        geo.Draw(mArrayedEntities[i, j].Drawable);
                        geo.PopModelTransform();
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Returns OK on every sample, even when the point has not moved, so the preview is redrawn
        /// each time; only Cancel or Error stops the drag.
        /// </summary>
        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            JigPromptPointOptions jigPromptPointOpts = new JigPromptPointOptions("\n" + Properties.Resources.msgOtherCornerJIG);
            // Draws a rubber band from the base point to the cursor while picking the opposite
            // corner.
            jigPromptPointOpts.BasePoint = Base; //make use of rubberband
            jigPromptPointOpts.UseBasePoint = true;
            PromptPointResult prPointRes = prompts.AcquirePoint(jigPromptPointOpts);
            if (prPointRes.Status == PromptStatus.Cancel ||
              prPointRes.Status == PromptStatus.Error)
            {
                return SamplerStatus.Cancel;
            }

            Point3d ptCurrent = prPointRes.Value;
            // AcquirePoint gives world coordinates, so the inverse UCS brings the corner into the
            // same system as Base before the differences below.
            OtherCorner = ptCurrent.TransformBy(UCS.Inverse());

            //modify the row Height
            if (autoUnitwidth)
                unitwidth = (OtherCorner.X - Base.X) / RowNumber;
            else
                unitwidth = OtherCorner.X - Base.X < 0 ? -Math.Abs(unitwidth) : Math.Abs(unitwidth);

            //modify the column width
            if (autoUnitheight)
                unitheight = (OtherCorner.Y - Base.Y) / ColNumber;
            else
                unitheight = OtherCorner.Y - Base.Y < 0 ? -Math.Abs(unitheight) : Math.Abs(unitheight);

            return SamplerStatus.OK;
        }
        #endregion
    }
}
