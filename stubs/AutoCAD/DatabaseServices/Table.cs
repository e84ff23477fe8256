// Stand-in for the CAD program's managed API: tables (a grid of cells with text, merges and
// borders, laid out down and to the right of its position) and table styles.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>
    /// Only two of AutoCAD's nine cell alignments are defined here, with the same values as there.
    /// </summary>
    public enum CellAlignment
    {
        MiddleLeft = 4,
        MiddleCenter = 5
    }

    [Flags]
    public enum RowType
    {
        DataRow = 1,
        TitleRow = 2,
        HeaderRow = 4
    }

    [Flags]
    public enum CellMargins
    {
        Top = 1,
        Left = 2
    }

    public class Table : BlockReference
    {
        private const double CONST_D_ROW_HEIGHT = 1;
        private const double CONST_D_COLUMN_WIDTH = 2.5;

        internal class CellData
        {
            public string TextString = "";
            public CellAlignment? Alignment;
            public double? TextHeight;
            public string Style;
            public ObjectId BlockTableRecordId;
            public bool[] BorderVisible = { true, true, true, true };

            public CellData Copy()
            {
                CellData objCopy = (CellData)MemberwiseClone();
                objCopy.BorderVisible = (bool[])BorderVisible.Clone();
                return objCopy;
            }
        }

        private List<double> _lstRowHeights = new List<double>();
        private List<double> _lstColumnWidths = new List<double>();
        private List<List<CellData>> _lstCells = new List<List<CellData>>();
        private List<int[]> _lstMerged = new List<int[]>();
        private ObjectId _idTableStyle;

        public Table()
            : base(Point3d.Origin, ObjectId.Null)
        {
        }

        public ObjectId TableStyle
        {
            get { return _idTableStyle; }
            set { _idTableStyle = value; }
        }

        public RowsCollection Rows
        {
            get { return new RowsCollection(this); }
        }

        public ColumnsCollection Columns
        {
            get { return new ColumnsCollection(this); }
        }

        public CellRange Cells
        {
            get { return new CellRange(this, 0, 0, _lstRowHeights.Count - 1, _lstColumnWidths.Count - 1); }
        }

        internal double Height
        {
            get { return Sum(_lstRowHeights); }
        }

        internal double Width
        {
            get { return Sum(_lstColumnWidths); }
        }

        private static double Sum(List<double> lstValues)
        {
            double dSum = 0;
            lstValues.ForEach(dValue => dSum += dValue);
            return dSum;
        }

        public void SetSize(int rows, int columns)
        {
            if (rows < 1 || columns < 1)
            {
                throw new Runtime.Exception(ErrorStatus.InvalidInput, "a table needs a row and a column");
            }
            while (_lstColumnWidths.Count < columns)
            {
                _lstColumnWidths.Add(_lstColumnWidths.Count > 0 ? _lstColumnWidths[_lstColumnWidths.Count - 1] : CONST_D_COLUMN_WIDTH);
                _lstCells.ForEach(lstRow => lstRow.Add(new CellData()));
            }
            if (_lstColumnWidths.Count > columns)
            {
                DeleteColumns(columns, _lstColumnWidths.Count - columns);
            }
            while (_lstRowHeights.Count < rows)
            {
                _lstRowHeights.Add(_lstRowHeights.Count > 0 ? _lstRowHeights[_lstRowHeights.Count - 1] : CONST_D_ROW_HEIGHT);
                List<CellData> lstRow = new List<CellData>();
                for (int i = 0; i < _lstColumnWidths.Count; i++)
                {
                    lstRow.Add(new CellData());
                }
                _lstCells.Add(lstRow);
            }
            if (_lstRowHeights.Count > rows)
            {
                DeleteRows(rows, _lstRowHeights.Count - rows);
            }
        }

        public void SetRowHeight(double height)
        {
            for (int i = 0; i < _lstRowHeights.Count; i++)
            {
                _lstRowHeights[i] = height;
            }
        }

        public void SetColumnWidth(double width)
        {
            for (int i = 0; i < _lstColumnWidths.Count; i++)
            {
                _lstColumnWidths[i] = width;
            }
        }

        public void DeleteRows(int row, int rows)
        {
            CheckIndex(row, rows, _lstRowHeights.Count);
            _lstRowHeights.RemoveRange(row, rows);
            _lstCells.RemoveRange(row, rows);
            ShiftMerges(0, row, rows);
        }

        public void DeleteColumns(int col, int columns)
        {
            CheckIndex(col, columns, _lstColumnWidths.Count);
            _lstColumnWidths.RemoveRange(col, columns);
            _lstCells.ForEach(lstRow => lstRow.RemoveRange(col, columns));
            ShiftMerges(1, col, columns);
        }

        private static void CheckIndex(int iStart, int iCount, int iSize)
        {
            if (iStart < 0 || iCount < 0 || iStart + iCount > iSize)
            {
                throw new Runtime.Exception(ErrorStatus.InvalidIndex);
            }
        }

        /// <summary>
        /// Merges that touch deleted rows (iAxis 0) or columns (1) go; later ones move up or left.
        /// </summary>
        private void ShiftMerges(int iAxis, int iStart, int iCount)
        {
            _lstMerged = _lstMerged.FindAll(arrRange => arrRange[iAxis + 2] < iStart || arrRange[iAxis] >= iStart + iCount);
            foreach (int[] arrRange in _lstMerged)
            {
                if (arrRange[iAxis] >= iStart + iCount)
                {
                    arrRange[iAxis] -= iCount;
                    arrRange[iAxis + 2] -= iCount;
                }
            }
        }

        /// <summary>
        /// Joins the cells of the range into one (its top left cell holds the content).
        /// </summary>
        public void MergeCells(CellRange range)
        {
            UnmergeCells(range);
            _lstMerged.Add(new[] { range.TopRow, range.LeftColumn, range.BottomRow, range.RightColumn });
        }

        public void UnmergeCells(CellRange range)
        {
            _lstMerged.RemoveAll(arrRange => arrRange[0] <= range.BottomRow && arrRange[2] >= range.TopRow && arrRange[1] <= range.RightColumn && arrRange[3] >= range.LeftColumn);
        }

        /// <summary>
        /// The merged range that holds the cell, or null.
        /// </summary>
        internal CellRange GetMergeRange(int row, int column)
        {
            int[] arrRange = _lstMerged.Find(arrCandidate => arrCandidate[0] <= row && arrCandidate[2] >= row && arrCandidate[1] <= column && arrCandidate[3] >= column);
            return arrRange == null ? null : CellRange.Create(this, arrRange[0], arrRange[1], arrRange[2], arrRange[3]);
        }

        /// <summary>
        /// Lays the table out again: a row too low for its text grows to fit it.
        /// </summary>
        public void GenerateLayout()
        {
            TableStyle objStyle = _idTableStyle.Target as TableStyle;
            double dMargin = objStyle == null ? 0 : objStyle.VerticalCellMargin;
            for (int i = 0; i < _lstRowHeights.Count; i++)
            {
                foreach (CellData objCell in _lstCells[i])
                {
                    int iLines = TextBox.PlainLines(objCell.TextString).Length;
                    double dTextHeight = objCell.TextHeight ?? (objStyle == null ? 0 : objStyle.TextHeight);
                    double dNeeded = dTextHeight + (iLines - 1) * dTextHeight * TextBox.CONST_D_LINE_SPACING + 2 * dMargin;
                    if (objCell.TextString.Length > 0 && dNeeded > _lstRowHeights[i])
                    {
                        _lstRowHeights[i] = dNeeded;
                    }
                }
            }
        }

        /// <summary>
        /// The forceUpdate argument is ignored and no block graphics are built; AutoCAD rebuilds
        /// the table's block here, while this stub only lets rows grow to fit their text.
        /// </summary>
        public void RecomputeTableBlock(bool forceUpdate)
        {
            GenerateLayout();
        }

        internal CellData CellAt(int iRow, int iColumn)
        {
            if (iRow < 0 || iRow >= _lstCells.Count || iColumn < 0 || iColumn >= _lstColumnWidths.Count)
            {
                throw new Runtime.Exception(ErrorStatus.InvalidIndex, "no cell " + iRow + "," + iColumn);
            }
            return _lstCells[iRow][iColumn];
        }

        internal List<double> RowHeights
        {
            get { return _lstRowHeights; }
        }

        internal List<double> ColumnWidths
        {
            get { return _lstColumnWidths; }
        }

        public override Extents3d GeometricExtents
        {
            get
            {
                if (_lstRowHeights.Count == 0)
                {
                    throw new Runtime.Exception(ErrorStatus.NullExtents);
                }
                Matrix3d objTurn = Matrix3d.Rotation(Rotation, Vector3d.ZAxis, Position);
                return Extents3d.Of(
                    Position.TransformBy(objTurn),
                    (Position + new Vector3d(Width, 0, 0)).TransformBy(objTurn),
                    (Position + new Vector3d(0, -Height, 0)).TransformBy(objTurn),
                    (Position + new Vector3d(Width, -Height, 0)).TransformBy(objTurn));
            }
        }

        internal override void CopyCollections()
        {
            _lstRowHeights = new List<double>(_lstRowHeights);
            _lstColumnWidths = new List<double>(_lstColumnWidths);
            _lstCells = _lstCells.ConvertAll(lstRow => lstRow.ConvertAll(objCell => objCell.Copy()));
            _lstMerged = _lstMerged.ConvertAll(arrRange => (int[])arrRange.Clone());
        }

        internal override void MapIds(Func<ObjectId, ObjectId> funcMap)
        {
            base.MapIds(funcMap);
            _idTableStyle = funcMap(_idTableStyle);
            _lstCells.ForEach(lstRow => lstRow.ForEach(objCell => objCell.BlockTableRecordId = funcMap(objCell.BlockTableRecordId)));
        }

        internal override string DescribeData()
        {
            StringBuilder objText = new StringBuilder(string.Format(CultureInfo.InvariantCulture, "at={0} rows={1} columns={2}", Position, _lstRowHeights.Count, _lstColumnWidths.Count));
            for (int i = 0; i < _lstCells.Count; i++)
            {
                objText.Append("\n  |");
                for (int j = 0; j < _lstCells[i].Count; j++)
                {
                    CellRange objMerge = GetMergeRange(i, j);
                    bool bCovered = objMerge != null && (objMerge.TopRow != i || objMerge.LeftColumn != j);
                    objText.Append(bCovered ? "" : " " + _lstCells[i][j].TextString + " |");
                }
            }
            return objText.ToString();
        }
    }

    public class RowsCollection
    {
        private readonly Table _objTable;

        internal RowsCollection(Table objTable)
        {
            _objTable = objTable;
        }

        public int Count
        {
            get { return _objTable.RowHeights.Count; }
        }

        public Row this[int index]
        {
            get
            {
                _objTable.CellAt(index, 0);
                return new Row(_objTable, index);
            }
        }
    }

    public class ColumnsCollection
    {
        private readonly Table _objTable;

        internal ColumnsCollection(Table objTable)
        {
            _objTable = objTable;
        }

        public int Count
        {
            get { return _objTable.ColumnWidths.Count; }
        }

        public Column this[int index]
        {
            get
            {
                _objTable.CellAt(0, index);
                return new Column(_objTable, index);
            }
        }
    }

    public class Row : CellRange
    {
        internal Row(Table objTable, int iRow)
            : base(objTable, iRow, 0, iRow, objTable.ColumnWidths.Count - 1)
        {
        }

        public double Height
        {
            get { return Table.RowHeights[TopRow]; }
            set { Table.RowHeights[TopRow] = value; }
        }
    }

    public class Column : CellRange
    {
        internal Column(Table objTable, int iColumn)
            : base(objTable, 0, iColumn, objTable.RowHeights.Count - 1, iColumn)
        {
        }

        public double Width
        {
            get { return Table.ColumnWidths[LeftColumn]; }
            set { Table.ColumnWidths[LeftColumn] = value; }
        }
    }

    /// <summary>
    /// A block of cells; setting a property sets it on each of them, reading it reads the top left.
    /// </summary>
    public class CellRange
    {
        internal CellRange(Table objTable, int iTopRow, int iLeftColumn, int iBottomRow, int iRightColumn)
        {
            Table = objTable;
            TopRow = iTopRow;
            LeftColumn = iLeftColumn;
            BottomRow = iBottomRow;
            RightColumn = iRightColumn;
        }

        public static CellRange Create(Table table, int topRow, int leftColumn, int bottomRow, int rightColumn)
        {
            if (topRow > bottomRow || leftColumn > rightColumn)
            {
                throw new Runtime.Exception(ErrorStatus.InvalidInput, "an empty cell range");
            }
            table.CellAt(topRow, leftColumn);
            table.CellAt(bottomRow, rightColumn);
            return new CellRange(table, topRow, leftColumn, bottomRow, rightColumn);
        }

        internal Table Table { get; private set; }
        internal int TopRow { get; private set; }
        internal int LeftColumn { get; private set; }
        internal int BottomRow { get; private set; }
        internal int RightColumn { get; private set; }

        public Cell this[int row, int column]
        {
            get
            {
                Table.CellAt(row, column);
                return new Cell(Table, row, column);
            }
        }

        private Table.CellData First
        {
            get { return Table.CellAt(TopRow, LeftColumn); }
        }

        private void ForEach(Action<Table.CellData> actSet)
        {
            for (int i = TopRow; i <= BottomRow; i++)
            {
                for (int j = LeftColumn; j <= RightColumn; j++)
                {
                    actSet(Table.CellAt(i, j));
                }
            }
        }

        public string TextString
        {
            get { return First.TextString; }
            set { ForEach(objCell => objCell.TextString = value ?? ""); }
        }

        public CellAlignment? Alignment
        {
            get { return First.Alignment; }
            set { ForEach(objCell => objCell.Alignment = value); }
        }

        public double? TextHeight
        {
            get { return First.TextHeight; }
            set { ForEach(objCell => objCell.TextHeight = value); }
        }

        public string Style
        {
            get { return First.Style; }
            set { ForEach(objCell => objCell.Style = value); }
        }

        public CellBorders Borders
        {
            get { return new CellBorders(this); }
        }

        internal void SetBorder(int iSide, bool bVisible)
        {
            ForEach(objCell => objCell.BorderVisible[iSide] = bVisible);
        }

        internal bool GetBorder(int iSide)
        {
            return First.BorderVisible[iSide];
        }
    }

    public class Cell : CellRange
    {
        internal Cell(Table objTable, int iRow, int iColumn)
            : base(objTable, iRow, iColumn, iRow, iColumn)
        {
        }

        /// <summary>
        /// The block shown in the cell.
        /// </summary>
        public ObjectId BlockTableRecordId
        {
            get { return Table.CellAt(TopRow, LeftColumn).BlockTableRecordId; }
            set { Table.CellAt(TopRow, LeftColumn).BlockTableRecordId = value; }
        }
    }

    /// <summary>
    /// Only the left and right borders are offered here; AutoCAD's CellBorders also has Top, Bottom
    /// and more.
    /// </summary>
    public class CellBorders
    {
        private readonly CellRange _objRange;

        internal CellBorders(CellRange objRange)
        {
            _objRange = objRange;
        }

        public CellBorder Right { get { return new CellBorder(_objRange, 1); } }
        public CellBorder Left { get { return new CellBorder(_objRange, 3); } }
    }

    public class CellBorder
    {
        private readonly CellRange _objRange;
        private readonly int _iSide;

        internal CellBorder(CellRange objRange, int iSide)
        {
            _objRange = objRange;
            _iSide = iSide;
        }

        public bool? IsVisible
        {
            get { return _objRange.GetBorder(_iSide); }
            set { _objRange.SetBorder(_iSide, value ?? true); }
        }
    }

    /// <summary>
    /// How tables look: text style, alignment and text height by row type, cell margins by cell
    /// style.
    /// </summary>
    public class TableStyle : DBObject
    {
        private Dictionary<RowType, ObjectId> _dicTextStyles = new Dictionary<RowType, ObjectId>();
        private Dictionary<RowType, CellAlignment> _dicAlignments = new Dictionary<RowType, CellAlignment>();
        private Dictionary<string, double> _dicMargins = new Dictionary<string, double>();

        public TableStyle()
        {
            HorizontalCellMargin = 0.06;
            VerticalCellMargin = 0.06;
            TextHeight = 0.18;
        }

        public double HorizontalCellMargin { get; set; }
        public double VerticalCellMargin { get; set; }
        internal double TextHeight { get; set; }

        public void SetTextStyle(ObjectId id, int rowTypes)
        {
            ForRowTypes(rowTypes, enRow => _dicTextStyles[enRow] = id);
        }

        public void SetAlignment(CellAlignment alignment, int rowTypes)
        {
            ForRowTypes(rowTypes, enRow => _dicAlignments[enRow] = alignment);
        }

        /// <summary>
        /// Sets the margins (one or more sides) of a cell style.
        /// </summary>
        public void SetMargin(CellMargins nMargins, double fMargins, string cellStyle)
        {
            foreach (CellMargins enSide in Enum.GetValues(typeof(CellMargins)))
            {
                if ((nMargins & enSide) != 0)
                {
                    _dicMargins[cellStyle + "|" + enSide] = fMargins;
                }
            }
        }

        /// <summary>
        /// Puts the style in the drawing's table style dictionary under the name.
        /// </summary>
        public ObjectId PostTableStyleToDatabase(Database pDb, string styleName)
        {
            DBDictionary objStyles = (DBDictionary)pDb.TableStyleDictionaryId.Target;
            return objStyles.SetAt(styleName, this);
        }

        private static void ForRowTypes(int iRowTypes, Action<RowType> actSet)
        {
            foreach (RowType enRow in new[] { RowType.DataRow, RowType.TitleRow, RowType.HeaderRow })
            {
                if ((iRowTypes & (int)enRow) != 0)
                {
                    actSet(enRow);
                }
            }
        }

        internal override void CopyCollections()
        {
            _dicTextStyles = new Dictionary<RowType, ObjectId>(_dicTextStyles);
            _dicAlignments = new Dictionary<RowType, CellAlignment>(_dicAlignments);
            _dicMargins = new Dictionary<string, double>(_dicMargins);
        }

        internal override void MapIds(Func<ObjectId, ObjectId> funcMap)
        {
            foreach (RowType enRow in new List<RowType>(_dicTextStyles.Keys))
            {
                _dicTextStyles[enRow] = funcMap(_dicTextStyles[enRow]);
            }
        }
    }
}
