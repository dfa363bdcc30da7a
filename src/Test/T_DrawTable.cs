/*
 * Test case that builds a table in an open transaction, inserts one column and one row, fills cell
 * (1,1) with a long text, calls EnsureWordsNotWrapping and checks the table width against 130.34.
 */
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Runtime;
using ZWTests;

namespace ZWLibrary.Test
{
    public class T_DrawTable : T_TestCase
    {
        Table table;
        public override ErrorStatus Initialize()
        {
            startTransaction();
            table = new Table();
            table.SetDatabaseDefaults();
            Add(table);
            table.InsertColumns(1, 1, 1);
            table.InsertRows(1, 1, 1);
            var text = "Dane Testowe do sprawdzenia szerokości";
            table.Cells[1,1].TextString = text;
            table.EnsureWordsNotWrapping(tr);
            return ErrorStatus.OK;
        }

        public override void Evaluate()
        {
            ZWAssert.Equals(table.Width, 130.34, 1);
        }

        public override ErrorStatus Finalize()
        {
            table.Erase();
            // Commit runs after Erase, so the transaction keeps the erasure and the table does not
            // stay in the drawing.
            tr.Commit();
            return ErrorStatus.OK;
        }
    }
}
