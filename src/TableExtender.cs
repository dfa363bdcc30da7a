/*
 * Fills a Table from a DataTable, then sizes the table so cell text stays on one line. Insert
 * writes column names into table row 1 and values into the rows after it, dropping data column 0
 * and shifting each other column one table column left, with one progress step per value.
 * EnsureWordsNotWrapping widens each column to fit its widest measured cell, then resets every row
 * to its minimum height.
 */
namespace ZWLibrary
{
    using System.Data;

    using ZwSoft.ZwCAD.DatabaseServices;
    using ZwSoft.ZwCAD.Runtime;

    public static class TableExtender
    {
        public static ErrorStatus Insert(this Table tb, DataTable data, Transaction tr, string progressMessage)
        {
            tb.InsertRows(1, 0.1, 1);

            var rowCnt = data.Rows.Count;
            var colCnt = data.Columns.Count;

            // One progress step per written cell; column 0 is not written.
            ProgressBar pb = new ProgressBar(progressMessage, rowCnt * (colCnt - 1));

            // Inserts column regardless of label existess, updates title changes
            tb.InsertColumns(1, 1, colCnt - 2);
            tb.InsertRows(1, 0.1, rowCnt);
            tb.Cells[0, 0].Contents.Add();

            // Inserts columns names and populated fields
            for (var i = 1; i < colCnt; i++)
            {
                var colName = data.Columns[i].ColumnName;
                // Data column i goes to table column i - 1, so a 4-column DataTable fills table
                // columns 0 to 2 with its columns 1 to 3.
                var cell = tb.Cells[1, i - 1];
                cell.Contents.Add();
                cell.Contents[0].TextString = colName;
            }

            // Row 0 is left for a title and row 1 holds the headers, so data row i lands in table
            // row i + 2.
            var firstRow = 2;
            for (var i = 0; i < rowCnt; i++)
            {
                for (var j = 1; j < colCnt; j++)
                {
                    var str = data.Rows[i][j].ToString();
                    var cell = tb.Cells[i + firstRow, j - 1];
                    cell.Contents.Add();
                    cell.Contents[0].TextString = str;
                    pb.Step();
                }
            }

            tb.GenerateLayout();

            pb.Stop();

            return ErrorStatus.OK;
        }

        public static ErrorStatus EnsureWordsNotWrapping(this Table tb, Transaction tr)
        {
            // Measures a cell's text on a temporary MText with zero width, so nothing wraps, using
            // the cell's text style and its text height, or 1.0 when none is set.
            double calWidth(Cell column)
            {
                var mt = new MText();
                var height = column.TextHeight.HasValue ? column.TextHeight.Value : 1.0;
                mt.Width = 0;
                if (column.TextStyleId.HasValue)
                    mt.TextStyleId = column.TextStyleId.Value;
                mt.TextHeight = height;
                mt.Contents = column.TextString;

                using (mt)
                    return mt.ActualWidth + height; //cell的左右内边距为曾经字号的二分之一，故加上一倍曾经字号
            }

            //调整长度
            for (var i = 0; i < tb.Columns.Count; i++)
            {
                // Starting from the current width means columns only grow; e.g. a width of 20 with
                // a widest cell of 12 + 2.5 stays 20.
                var maxWidth = tb.Columns[i].Width;
                for (var j = 0; j < tb.Rows.Count; j++)
                {
                    var width = calWidth(tb.Cells[j, i]);
                    if (width > maxWidth)
                    {
                        maxWidth = width;
                    }
                }

                tb.SetColumnWidth(i, maxWidth);
            }

            for (var i = 0; i < tb.Rows.Count; i++)
            {
                // Rows are set to their minimum height only after every column width is final.
                tb.SetRowHeight(i, tb.MinimumRowHeight(i));
            }

            return ErrorStatus.OK;
        }
    }
}
