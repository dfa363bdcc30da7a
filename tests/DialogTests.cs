/*
 * Tests a modal string-picking dialog and an entity grid control against a fresh drawing made by
 * Host.NewDrawing in each test. The dialog blocks its caller, so Ask hooks Application.Idle: once
 * the dialog is visible, a callback finds its controls by name, picks list items, clicks buttons
 * and must close it, and the test then checks the DialogResult and the selector's Selected list.
 * The grid tests put an Entities_Grid on a shown form, fill it with handles of lines drawn by
 * Lines, and check lookups, selection, replacement and in-place editing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using Library;
using Xunit;
using ZWLibrary.UserInput;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using WinApp = System.Windows.Forms.Application;

namespace ZWLibrary.Tests
{
    public class DialogTests
    {
        /// <summary>
        /// Supplies the two button captions; any other ID throws KeyNotFoundException from the
        /// dictionary indexer.
        /// </summary>
        class Texts : ITextProvider
        {
            public string get(string ID) => new Dictionary<string, string> { ["OK_btn"] = "Dobrze", ["Cancel_btn"] = "Anuluj" }[ID];
        }

        // Asks through StringsSelectorByDialog; act gets the shown dialog and must close it by a button.
        static StringsSelectorByDialog Ask(List<string> strings, Action<Form> act, DialogResult expected)
        {
            var selector = new StringsSelectorByDialog(new Texts(), strings, "Pick layers");
            ExceptionDispatchInfo error = null;
            EventHandler idle = null;
            // Idle fires again and again while the dialog's message loop runs, so the handler
            // waits until a visible dialog exists and then unsubscribes before calling act, making
            // act run exactly once.
            idle = (s, e) =>
            {
                var dlg = WinApp.OpenForms.OfType<StringsSelector_dlg>().FirstOrDefault(f => f.Visible);
                if (dlg == null) return;
                WinApp.Idle -= idle;
                // An exception thrown inside the modal loop would not reach the test, so it is
                // captured and the dialog is closed so that Ask can return.
                try { act(dlg); }
                catch (Exception ex) { error = ExceptionDispatchInfo.Capture(ex); dlg.Close(); }
            };
            WinApp.Idle += idle;
            var result = selector.Ask();
            // Rethrowing before the result check reports the assertion that failed inside act,
            // with its original stack, rather than a mismatched DialogResult.
            error?.Throw();
            Assert.Equal(expected, result);
            return selector;
        }

        /// <summary>
        /// Looks a child up by its Name; a missing name gives null, so a later member access fails.
        /// </summary>
        static T Get<T>(Control parent, string name) where T : Control => (T)parent.Controls[name];
        static void Click(Form f, string button) => Get<Button>(f, button).PerformClick();
        static string[] Rows(Form f, string list) => Get<ListView>(f, list).Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();

        static void Pick(Form f, string list, params string[] texts)
        {
            // Every item's Selected is set, so items not named are deselected and the previous
            // selection is replaced rather than extended.
            foreach (ListViewItem item in Get<ListView>(f, list).Items) item.Selected = texts.Contains(item.Text);
        }

        [Fact]
        public void AskShowsCaptionsAndGivesChosenStringsInOrder()
        {
            Host.NewDrawing();
            var selector = Ask(new List<string> { "a", "b", "c", "d" }, f =>
            {
                Assert.Equal("Pick layers", f.Text);
                Assert.Equal("Dobrze", Get<Button>(f, "IDOK").Text);
                Assert.Equal("Anuluj", Get<Button>(f, "IDCancel").Text);
                Assert.Equal(new[] { "a", "b", "c", "d" }, Rows(f, "allTexts_list"));
                Pick(f, "allTexts_list", "c");
                Click(f, "select_btn");
                Pick(f, "allTexts_list", "a");
                // OnDoubleClick is protected, so reflection raises the list's DoubleClick as a
                // user double-click would; it moves "a" like select_btn did for "c".
                typeof(Control).GetMethod("OnDoubleClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .Invoke(Get<ListView>(f, "allTexts_list"), new object[] { EventArgs.Empty });
                Assert.Equal(new[] { "b", "d" }, Rows(f, "allTexts_list"));
                Click(f, "IDOK");
            }, DialogResult.OK);
            // Selected follows the order of the moves, c then a, not the order of the source list.
            Assert.Equal(new List<string> { "c", "a" }, selector.Selected);
        }

        [Fact]
        public void MovesKeepNoRepeatsAndOrderTheChosenList()
        {
            Host.NewDrawing();
            // "b" appears twice in the input, yet after moving b and d the chosen list holds b
            // once and the source list keeps only a and c.
            var selector = Ask(new List<string> { "a", "b", "c", "d", "b" }, f =>
            {
                Pick(f, "allTexts_list", "b", "d");
                Click(f, "select_btn");
                Assert.Equal(new[] { "b", "d" }, Rows(f, "Selected_list"));
                Assert.Equal(new[] { "a", "c" }, Rows(f, "allTexts_list"));
                Pick(f, "allTexts_list", "a");
                Click(f, "select_btn");
                Pick(f, "Selected_list", "a");
                // After a is added the chosen list is b, d, a; one up moves a to index 1, a second
                // up to the top, and a third at the top changes nothing.
                Click(f, "up_btn");
                Assert.Equal(new[] { "b", "a", "d" }, Rows(f, "Selected_list"));
                Click(f, "up_btn");
                Click(f, "up_btn");
                Assert.Equal(new[] { "a", "b", "d" }, Rows(f, "Selected_list"));
                Pick(f, "Selected_list", "a", "b");
                // Moving a and b down together from a, b, d keeps their relative order and gives
                // d, a, b.
                Click(f, "down_btn");
                Assert.Equal(new[] { "d", "a", "b" }, Rows(f, "Selected_list"));
                Pick(f, "Selected_list", "b");
                // An item already at the bottom stays where it is.
                Click(f, "down_btn");
                Assert.Equal(new[] { "d", "a", "b" }, Rows(f, "Selected_list"));
                Pick(f, "Selected_list", "a");
                Click(f, "unselect_btn");
                // An item moved back is appended after c instead of returning to its first
                // position.
                Assert.Equal(new[] { "c", "a" }, Rows(f, "allTexts_list"));
                Click(f, "IDOK");
            }, DialogResult.OK);
            Assert.Equal(new List<string> { "d", "b" }, selector.Selected);
        }

        [Fact]
        public void CancelLeavesSelectedNull()
        {
            Host.NewDrawing();
            var selector = Ask(new List<string> { "a", "b" }, f =>
            {
                Pick(f, "allTexts_list", "a");
                Click(f, "select_btn");
                // Items moved before cancelling do not reach Selected.
                Click(f, "IDCancel");
            }, DialogResult.Cancel);
            Assert.Null(selector.Selected);
        }

        /// <summary>
        /// Docks a new grid in the form, sets up its own columns, adds the Name and Layer columns
        /// that later tests address by name, and shows the form.
        /// </summary>
        static Entities_Grid ShowGrid(Form form)
        {
            var grid = new Entities_Grid { Dock = DockStyle.Fill };
            form.Controls.Add(grid);
            grid.InitColumns();
            grid.Columns.Add("Name", "Name");
            grid.Columns.Add("Layer", "Layer");
            form.Show();
            return grid;
        }

        /// <summary>
        /// Draws n vertical unit lines at x = 0..n-1 in the current space in one committed
        /// transaction and returns their ids in drawing order.
        /// </summary>
        static ObjectId[] Lines(int n)
        {
            var ids = new ObjectId[n];
            using (var tr = Host.Db.TransactionManager.StartTransaction())
            {
                var space = (BlockTableRecord)tr.GetObject(Host.Db.CurrentSpaceId, OpenMode.ForWrite);
                for (int i = 0; i < n; i++)
                {
                    var line = new Line(new Point3d(i, 0, 0), new Point3d(i, 1, 0));
                    ids[i] = space.AppendEntity(line);
                    tr.AddNewlyCreatedDBObject(line, true);
                }
                tr.Commit();
            }
            return ids;
        }

        /// <summary>
        /// The handle text is what the grid stores in its hidden ID column and uses as the key of
        /// GetHandlesMap.
        /// </summary>
        static string H(ObjectId id) => id.Handle.ToString();

        [Fact]
        public void GridListsObjectsByHandleInAHiddenIdColumn()
        {
            Host.NewDrawing();
            var ids = Lines(3);
            using (var form = new Form())
            using (var tr = Host.Db.TransactionManager.StartTransaction())
            {
                var grid = ShowGrid(form);
                // Add accepts either an opened object or a handle string and returns the new row's
                // index.
                int r0 = grid.Add(tr.GetObject(ids[0], OpenMode.ForRead));
                int r1 = grid.Add(H(ids[1]));
                Assert.False(grid.Columns[Entities_Grid.ID].Visible);
                Assert.Equal(H(ids[0]), grid.Rows[r0].Cells[Entities_Grid.ID].Value);
                Assert.True(grid.Has(tr.GetObject(ids[0], OpenMode.ForRead)));
                Assert.True(grid.Has(ids[1]));
                Assert.False(grid.Has(ids[2]));
                Assert.Equal(r1, grid.GetRow(ids[1]).Index);
                Assert.Equal(r0, grid.GetRow(H(ids[0])).Index);
                Assert.Null(grid.GetRow(ids[2]));
                Assert.Equal(new Dictionary<string, int> { [H(ids[0])] = r0, [H(ids[1])] = r1 }, grid.GetHandlesMap());
                grid.Clear();
                Assert.False(grid.Has(ids[0]));
                Assert.Empty(grid.GetHandlesMap());
            }
        }

        [Fact]
        public void GridRefusesAnErasedObject()
        {
            Host.NewDrawing();
            var ids = Lines(1);
            using (var form = new Form())
            using (var tr = Host.Db.TransactionManager.StartTransaction())
            {
                var grid = ShowGrid(form);
                var line = tr.GetObject(ids[0], OpenMode.ForWrite);
                line.Erase();
                // Adding an erased object throws SystemException and leaves no row behind.
                Assert.Throws<SystemException>(() => grid.Add(line));
                Assert.False(grid.Has(ids[0]));
            }
        }

        [Fact]
        public void GridGivesEachSelectedRowsIdOnceAndReplacesOnlyKnownIds()
        {
            Host.NewDrawing();
            var ids = Lines(4);
            using (var form = new Form())
            {
                var grid = ShowGrid(form);
                int r0 = grid.Add(H(ids[0])), r1 = grid.Add(H(ids[1]));
                grid.Add(H(ids[2]));
                grid.ClearSelection();
                // Three cells over two rows are selected, yet GetSelected must give two ids, one
                // per row.
                grid.Rows[r0].Cells["Name"].Selected = true;
                grid.Rows[r0].Cells["Layer"].Selected = true;
                grid.Rows[r1].Cells["Layer"].Selected = true;
                var selected = grid.GetSelected();
                Assert.Equal(2, selected.Count);
                Assert.True(selected.Contains(ids[0]) && selected.Contains(ids[1]));

                // The row that held ids[1] keeps its index and now carries the handle of ids[3].
                grid.Replace(ids[1], ids[3]);
                Assert.Equal(H(ids[3]), grid.Rows[r1].Cells[Entities_Grid.ID].Value);
                var before = grid.GetHandlesMap();
                // ids[1] is no longer in the grid, so this Replace leaves every handle and row
                // unchanged.
                grid.Replace(ids[1], ids[0]);
                Assert.Equal(before, grid.GetHandlesMap());
            }
        }

        static void PressEnter(Control c)
        {
            // Builds a keyboard message carrying Keys.Enter for the editing control and requires
            // PreProcessMessage to report it as handled.
            var m = Message.Create(c.Handle, 0x100, (IntPtr)Keys.Enter, IntPtr.Zero);
            Assert.True(c.PreProcessMessage(ref m));
        }

        [Fact]
        public void GridRemembersTheOldTextAndEnterEndsTheEditInPlace()
        {
            Host.NewDrawing();
            using (var form = new Form())
            {
                var grid = ShowGrid(form);
                // BeforeEdit is wired to CellBeginEdit so the grid records the cell's text each
                // time an edit starts.
                grid.CellBeginEdit += (s, e) => grid.BeforeEdit(e);
                int r0 = grid.Add("1A"), r1 = grid.Add("1B");
                var cell = grid.Rows[r0].Cells["Name"];
                cell.Value = "old";
                grid.CurrentCell = cell;
                grid.BeginEdit(true);
                grid.EditingControl.Text = "new";
                PressEnter(grid.EditingControl);
                Assert.False(grid.IsCurrentCellInEditMode);
                Assert.Equal("new", cell.Value);
                Assert.Equal("old", grid.GetOldText());
                // Enter commits the edit without moving the current cell to the next row.
                Assert.Equal(r0, grid.CurrentCell.RowIndex);

                grid.CurrentCell = grid.Rows[r1].Cells["Name"];
                grid.BeginEdit(true);
                // The Name cell of r1 was never given a value, so the recorded old text is the
                // empty string.
                Assert.Equal("", grid.GetOldText());
            }
        }
    }
}
