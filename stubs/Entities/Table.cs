// ZWCAD stand-in: Table (rows, columns, cells with text contents), laid out by the plain TextMetrics rule.
using System;
using System.Collections.Generic;
using System.Linq;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;

namespace ZwSoft.ZwCAD.DatabaseServices
{
    public class Table : Entity
    {
        internal const double DefaultColumnWidth = 63.5;
        List<double> widths = new List<double>();
        List<double> heights = new List<double>();
        List<List<Cell>> cells = new List<List<Cell>>();
        Point3d position;
        double rotation;
        double textHeight = TextMetrics.DefaultHeight;

        // A new table has one row and one column.
        public Table()
        {
            widths.Add(DefaultColumnWidth);
            heights.Add(0);
            cells.Add(new List<Cell> { new Cell(textHeight) });
            heights[0] = MinimumRowHeight(0);
        }

        public CellRange Cells => new CellRange(this);
        public ColumnsCollection Columns => new ColumnsCollection(widths);
        public RowsCollection Rows => new RowsCollection(heights);
        public double Width => widths.Sum();
        internal double Height => heights.Sum();

        internal Cell CellAt(int row, int col)
        {
            if (row < 0 || row >= heights.Count || col < 0 || col >= widths.Count) throw new Runtime.Exception(ErrorStatus.InvalidInput);
            return cells[row][col];
        }

        public void InsertRows(int row, double height, int rows)
        {
            row = Math.Max(0, Math.Min(row, heights.Count));
            for (int k = 0; k < rows; k++)
            {
                heights.Insert(row, height);
                cells.Insert(row, widths.Select(w => new Cell(textHeight)).ToList());
            }
        }

        public void InsertColumns(int col, double width, int columns)
        {
            col = Math.Max(0, Math.Min(col, widths.Count));
            for (int k = 0; k < columns; k++)
            {
                widths.Insert(col, width);
                foreach (var r in cells) r.Insert(col, new Cell(textHeight));
            }
        }

        public void SetColumnWidth(int col, double width) { CellAt(0, col); widths[col] = width; }
        public void SetRowHeight(int row, double height) { CellAt(row, 0); heights[row] = height; }

        // Height the row needs: each cell's text wrapped in its column, plus a margin of half the text height above and below.
        public double MinimumRowHeight(int row)
        {
            // Text is measured by the fixed character-width rule of TextMetrics, so heights differ
            // from ZWCAD's, which measures with the font of the cell's text style.
            CellAt(row, 0);
            double h = 0;
            for (int c = 0; c < widths.Count; c++)
            {
                var cell = cells[row][c];
                double th = cell.height, margin = th / 2;
                var lines = TextMetrics.Wrap(cell.TextString, th, widths[c] - 2 * margin);
                h = Math.Max(h, TextMetrics.Height(Math.Max(1, lines.Count), th) + 2 * margin);
            }
            return h;
        }

        // Grows each row that is lower than its text needs.
        public void GenerateLayout()
        {
            for (int r = 0; r < heights.Count; r++) heights[r] = Math.Max(heights[r], MinimumRowHeight(r));
        }

        public override Extents3d GeometricExtents => EntityMath.Box(new[] {
            position, EntityMath.Offset(position, rotation, Width, 0), EntityMath.Offset(position, rotation, 0, -Height), EntityMath.Offset(position, rotation, Width, -Height) });

        public override void TransformBy(Matrix3d m)
        {
            var x = EntityMath.Dir(rotation).TransformBy(m);
            double s = x.Length;
            position = position.TransformBy(m); rotation = EntityMath.AngleOf(x); textHeight *= s;
            for (int i = 0; i < widths.Count; i++) widths[i] *= s;
            for (int i = 0; i < heights.Count; i++) heights[i] *= s;
            foreach (var r in cells) foreach (var c in r) c.height *= s;
        }

        public override object Clone()
        {
            var t = (Table)base.Clone();
            t.cells = cells.Select(r => r.Select(c => c.Copy()).ToList()).ToList();
            return t;
        }
    }

    public class Cell
    {
        internal double height;
        internal List<string> texts = new List<string>();
        internal Cell(double height) { this.height = height; }
        internal Cell Copy() => new Cell(height) { texts = new List<string>(texts) };

        public string TextString
        {
            get => texts.Count > 0 ? texts[0] ?? "" : "";
            set { if (texts.Count == 0) texts.Add(value); else texts[0] = value; }
        }
        public double? TextHeight => height;
        public ObjectId? TextStyleId => null;
        public CellContentsCollection Contents => new CellContentsCollection(this);
    }

    public class CellContentsCollection
    {
        readonly Cell cell;
        internal CellContentsCollection(Cell cell) { this.cell = cell; }
        public CellContent Add() { cell.texts.Add(""); return new CellContent(cell, cell.texts.Count - 1); }
        public CellContent this[int index]
        {
            get { if (index < 0 || index >= cell.texts.Count) throw new ArgumentOutOfRangeException(nameof(index)); return new CellContent(cell, index); }
        }
    }

    public class CellContent
    {
        readonly Cell cell;
        readonly int index;
        internal CellContent(Cell cell, int index) { this.cell = cell; this.index = index; }
        public string TextString { get => cell.texts[index]; set => cell.texts[index] = value; }
    }

    public class CellRange
    {
        readonly Table table;
        internal CellRange(Table table) { this.table = table; }
        public Cell this[int row, int column] => table.CellAt(row, column);
    }

    public class ColumnsCollection
    {
        readonly List<double> widths;
        internal ColumnsCollection(List<double> widths) { this.widths = widths; }
        public int Count => widths.Count;
        /// <summary>
        /// Each Column is a read-only copy of the width; in ZWCAD a Column's Width can be set and
        /// changes the table, while here only SetColumnWidth does.
        /// </summary>
        public Column this[int index] => new Column(widths[index]);
    }

    public class Column
    {
        internal Column(double width) { Width = width; }
        public double Width { get; }
    }

    public class RowsCollection
    {
        readonly List<double> heights;
        internal RowsCollection(List<double> heights) { this.heights = heights; }
        /// <summary>
        /// Only the count is given; ZWCAD's rows collection is also indexed, giving each Row with
        /// its height.
        /// </summary>
        public int Count => heights.Count;
    }
}
