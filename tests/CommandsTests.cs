/*
 * Runs the library's test commands through Core.Application.RunCommand inside Host.Run, which
 * returns the printed report. Each test checks the report lines, written as a newline, the name
 * and then OK or FAILED with a reason, and checks what the command leaves in the drawing. The last
 * test answers a modal dialog from a WinForms timer and clicks OK so that the command can return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.DatabaseServices.Filters;
using ZwSoft.ZwCAD.Geometry;
using Core = ZwSoft.ZwCAD.ApplicationServices.Core;

namespace ZWLibrary.Tests
{
    public class CommandsTests
    {
        /// <summary>
        /// Returns the text the command printed, so assertions can search it for report lines.
        /// </summary>
        static string Command(string name) => Host.Run("", () => Core.Application.RunCommand(name));

        static List<DBObject> ModelSpace(Transaction tr)
        {
            var ms = (BlockTableRecord)tr.GetObject(Host.Db.CurrentSpaceId, OpenMode.ForRead);
            return ms.Cast<ObjectId>().Select(id => tr.GetObject(id, OpenMode.ForRead)).ToList();
        }

        static SpatialFilter Spatial(BlockReference reference, Transaction tr)
        {
            var ext = (DBDictionary)tr.GetObject(reference.ExtensionDictionary, OpenMode.ForRead);
            var filters = (DBDictionary)tr.GetObject(ext.GetAt("ACAD_FILTER"), OpenMode.ForRead);
            // Fails unless ACAD_FILTER holds exactly one entry, so a clip must leave a single
            // spatial filter.
            Assert.Single(filters.Cast<DBDictionaryEntry>());
            return (SpatialFilter)tr.GetObject(filters.GetAt("SPATIAL"), OpenMode.ForRead);
        }

        /// <summary>
        /// Rounds each coordinate to six places and joins the X,Y pairs with spaces, e.g. "150,150
        /// 250,50".
        /// </summary>
        static string Points(SpatialFilter filter) =>
            string.Join(" ", filter.Definition.GetPoints().Cast<Point2d>().Select(p => Math.Round(p.X, 6) + "," + Math.Round(p.Y, 6)));

        [Fact]
        public void ZttRunsEachTestOfTheSuiteOnTheDrawingAndReportsIt()
        {
            Host.NewDrawing();
            var output = Command("ztt");
            Assert.Contains("\nT_ActiveView: OK", output);
            Assert.Contains("\nT_GroupCreator: OK", output);
            Assert.Contains("\nT_XRecord: OK", output);
            // The table is built and measured; only ZWCAD's own font width is not matched by the stand-in.
            Assert.Contains("\nT_DrawTable: FAILED expected 130.34 (±1), got ", output);
            // Each test's Finalize erases what it drew.
            using (var tr = Host.Db.TransactionManager.StartTransaction())
                Assert.Empty(ModelSpace(tr));
        }

        [Fact]
        public void Test_BlocksReportsTheMissingRasterAndClipsTheReferenceInverted()
        {
            Host.NewDrawing();
            var output = Command("Test_Blocks");
            // The raster step fails with a NullReferenceException whose trace names Raster.Insert,
            // yet the command goes on and t_Block_Clip still reports OK.
            Assert.Contains("System.NullReferenceException", output);
            Assert.Contains("at ZWLibrary.Raster.Insert", output);
            Assert.Contains("\nt_Block_Clip: OK", output);
            using (var tr = Host.Db.TransactionManager.StartTransaction())
            {
                var reference = (BlockReference)ModelSpace(tr).Single();
                var def = (BlockTableRecord)tr.GetObject(reference.BlockTableRecord, OpenMode.ForRead);
                // The only object left in model space is the clipped reference, whose definition
                // is named "1" and is empty.
                Assert.Equal("1", def.Name);
                Assert.Empty(def.Cast<ObjectId>());
                var filter = Spatial(reference, tr);
                Assert.True(filter.Inverted);
                // There are four points with the first repeated at the end, so the stored boundary
                // is closed.
                Assert.Equal("150,150 250,50 350,250 150,150", Points(filter));
            }
            // On a locked layer the reference cannot be opened for write, and the clip fails.
            Host.NewDrawing();
            using (var tr = Host.Db.TransactionManager.StartTransaction())
            {
                ((LayerTableRecord)tr.GetObject(((LayerTable)tr.GetObject(Host.Db.LayerTableId, OpenMode.ForRead))["0"], OpenMode.ForWrite)).IsLocked = true;
                tr.Commit();
            }
            Assert.Contains("\nt_Block_Clip: FAILED Exception: OnLockedLayer", Command("Test_Blocks"));
        }

        [Fact]
        public void Test_RasterReportsTheMissingFileAndGoesOn()
        {
            Host.NewDrawing();
            var output = Command("Test_Raster");
            Assert.Contains("System.NullReferenceException", output);
            Assert.Contains("at ZWLibrary.Raster.Insert", output);
            // As in Test_Blocks, the missing raster is reported with a stack trace, the test still
            // ends OK, and model space is left empty.
            Assert.Contains("\nRaster_Insert_Test: OK", output);
            using (var tr = Host.Db.TransactionManager.StartTransaction())
                Assert.Empty(ModelSpace(tr));
        }

        [Fact]
        public void ZWLibrary_TestShowsTheTwoListDialogAndReturnsWhenItsOkButtonClosesIt()
        {
            Host.NewDrawing();
            string title = null, buttons = null, lists = null;
            // A WinForms timer ticks on the thread's message loop, and the modal dialog's own loop
            // dispatches those ticks while Command is waiting.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                var form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible);
                // Until a form is visible the handler returns and waits for the next tick, 100 ms
                // later.
                if (form == null) return;
                // The timer is stopped first so that no later tick reads the form or clicks again
                // while it closes.
                timer.Stop();
                title = form.Text;
                var controls = form.Controls.Cast<Control>().ToList();
                buttons = string.Join(",", controls.OfType<Button>().Where(b => b.DialogResult != DialogResult.None).Select(b => b.Text).OrderBy(t => t));
                // Each list's items are joined with commas and the sorted lists with "|"; the
                // expected text starts with "|" because one list is empty and "" sorts first.
                lists = string.Join("|", controls.OfType<ListView>().Select(l => string.Join(",", l.Items.Cast<ListViewItem>().Select(i => i.Text))).OrderBy(t => t));
                controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
            };
            timer.Start();
            string output;
            try { output = Command("ZWLibrary_Test"); }
            finally { timer.Dispose(); }
            Assert.Equal("t_StringsSelector_dlg", title);
            Assert.Equal("Anuluj,OK", buttons);
            Assert.Equal("|A,B,C,D,E,q,w,e,a,s,d,zx,x,c,e,r,t,d,f,g", lists);
            Assert.Contains("\nt_StringsSelector_dlg: OK", output);
            Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f.Visible);
        }
    }
}
