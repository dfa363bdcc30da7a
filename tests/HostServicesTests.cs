/*
 * xUnit tests that drive ZWLibrary's host-facing helpers against a fresh drawing and check the
 * text those helpers leave on the redirected command line. Host.Run captures that text, and many
 * helpers echo their host calls as bracketed lines such as "[SendStringToExecute]", "[Help]" or
 * "[Progress]", which the tests match exactly or by substring. Tests that need a running command
 * go through InCommand. It loads this assembly's commands once, stores the action in the static
 * inCommand field, and runs HSRUN, which calls that stored action from inside the command.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;
using Core = ZwSoft.ZwCAD.ApplicationServices.Core;

namespace ZWLibrary.Tests
{
    public class HostServicesTests
    {
        /// <summary>
        /// Shared between InCommand and the HSRUN command. It is null only before the first
        /// InCommand call, so it also serves as the flag for loading this assembly's commands once.
        /// </summary>
        static Action inCommand;

        // A caller's commands: HSASK asks a number and prints it; HSRUN runs inCommand while it runs.
        public static class Commands
        {
            [CommandMethod("HSASK")]
            public static void Ask()
            {
                var ed = Core.Application.DocumentManager.MdiActiveDocument.Editor;
                // The integer comes from the text that follows the command name in the string sent
                // to the host, which is how the Execute and ExecuteSynchronously tests get "got 7"
                // and "got 5" with empty typed input.
                ZWPrinter.Print("got " + ed.GetInteger(new PromptIntegerOptions("n: ")).Value);
            }

            [CommandMethod("HSRUN")]
            public static void RunAction() { inCommand(); }
        }

        static string InCommand(Action action)
        {
            // The null check must come before the assignment below, since inCommand is never null
            // again afterwards.
            if (inCommand == null) Core.Application.LoadPlugin(typeof(HostServicesTests).Assembly);
            inCommand = action;
            // Runs with empty typed input and returns everything HSRUN and the stored action
            // wrote.
            return Host.Run("", () => Core.Application.RunCommand("HSRUN"));
        }

        /// <summary>
        /// Overrides only the name, topic and file, and the help test expects Init to register
        /// "C:HSHELP" with "h.chm" and "id7" and to return OK.
        /// </summary>
        class Help7 : Cmd
        {
            public override string cmdname() => "HSHELP";
            public override string helpID() => "id7";
            public override string helppath() => "h.chm";
        }

        /// <summary>
        /// Reports four items, so the progress handlers show an unlabelled meter with range 0..4.
        /// </summary>
        class Model : Drawable
        {
            public Model() : base(null) { }
            public override ErrorStatus Draw() => ErrorStatus.OK;
            public override int ItemsCount() => 4;
        }

        [Fact]
        public void ZWVariableReadsAndSetsSystemVariables()
        {
            Host.NewDrawing();
            var luprec = new ZWVariable("LUPREC");
            // Set to 6 and read back, then put back to 4 so the drawing keeps its earlier
            // precision.
            luprec.Set(6);
            Assert.Equal(6, luprec.GetAsInt());
            luprec.Set(4);
            Assert.Equal("Standard", new ZWVariable("TEXTSTYLE").GetAsString());
            // An unknown variable name reads as an empty string and does not throw.
            Assert.Equal("", new ZWVariable("NOSUCHVAR").GetAsString());
            new ZWVariable("VIEWCTR").Get(out Point3d center);
            // The center and height of a new drawing's view, read once through ZWVariable and once
            // through CurentView.
            Assert.Equal(new Point3d(210, 148.5, 0), center);
            Assert.Equal(297.0, CurentView.Height);
        }

        [Fact]
        public void PickStyleAndCmdEchoRestoreTheValueReadAtConstruction()
        {
            Host.NewDrawing();
            var pick = new ZWVariable("PICKSTYLE");
            pick.Set(2);
            // PickStyle reads PICKSTYLE (2) when it is constructed, so Restore puts back 2 and not
            // the Single mode set afterwards.
            var ps = new PickStyle();
            ps.SetMode(PickStyle.modes.Single);
            Assert.Equal(PickStyle.modes.Single, ps.GetMode());
            ps.Restore();
            Assert.Equal(2, pick.GetAsInt());
            pick.Set(1);
            // Zoom.Center turns CMDECHO off, then restores it.
            var echo = new ZWVariable("CMDECHO");
            echo.Set(3);
            // Zoom.Center sends a ZOOM center command, and CMDECHO must read 3 again after the
            // call.
            Assert.Contains("[SendStringToExecute] \"_ZOOM _c ", Host.Run("", () => Zoom.Center(new Point3d(1, 2, 0))));
            Assert.Equal(3, echo.GetAsInt());
            echo.Set(1);
        }

        [Fact]
        public void CmdNamesHasFindsTheFirstWordInCMDNAMES()
        {
            Host.NewDrawing();
            // CmdNames is looked up by its full name and its static Has is called through
            // reflection.
            var has = typeof(Cmd).Assembly.GetType("ZWLibrary.CmdNames").GetMethod("Has");
            var found = new List<bool>();
            InCommand(() =>
            {
                // Run inside HSRUN, so only a first word naming that command matches. Underscore
                // and dot-underscore prefixes are accepted, case is ignored, an empty string
                // fails, and "ZOOM HSRUN" fails because HSRUN is the second word.
                foreach (var text in new[] { "_HSRUN 1,2", "._HSRUN", "", "ZOOM HSRUN", "hsrun" })
                    found.Add((bool)has.Invoke(null, new object[] { text }));
            });
            Assert.Equal(new[] { true, true, false, false, true }, found);
        }

        [Fact]
        public void ExecuteAndPurgeSendTheirStringsToTheHost()
        {
            Host.NewDrawing();
            // Execute passes the string unchanged, trailing space included, and the host then runs
            // HSASK with 7.
            var output = InCommand(() => Cmd.Execute("HSASK 7 "));
            Assert.Contains("[SendStringToExecute] \"HSASK 7 \"", output);
            Assert.Contains("got 7", output);
            // The expected text shows each newline as a backslash-n sequence, as the echo writes
            // it.
            Assert.Contains("[SendStringToExecute] \"_-PURGE\\n_B\\n*\\n_N\\n\"", Host.Run("", Purge.Blocks));
            Assert.Contains("[SendStringToExecute] \"_-PURGE\\n_All\\n\\n_N\\n\"", Host.Run("", Purge.All));
        }

        [Fact]
        public void ExecuteSynchronouslyGoesToZcedCmdOnlyInACommand()
        {
            Host.NewDrawing();
            // Builds a new buffer for each call, so each run gets its own. The real 5.0 is echoed
            // as "5".
            Func<ResultBuffer> cmd = () => new ResultBuffer(new TypedValue(Cmd.RTSTR, "HSASK"), new TypedValue(Cmd.RTREAL, 5.0));
            var output = InCommand(() => Cmd.ExecuteSynchronously(cmd()));
            Assert.Contains("[zcedCmd] \"HSASK\" \"5\"", output);
            Assert.Contains("got 5", output);
            // Outside a command nothing is written, so no zcedCmd line appears and HSASK does not
            // run.
            Assert.Equal("", Host.Run("", () => Cmd.ExecuteSynchronously(cmd())));
        }

        [Fact]
        public void LispRunEvaluatesAndGetValueReadsTheSymbolBack()
        {
            Host.NewDrawing();
            var set = Lisp.Run("(setq hsvalue 12)").Single();
            var read = Lisp.getValue("hsvalue").Single();
            // Both the setq result and the read-back come back as RTSHORT with the short 12.
            Assert.Equal(new object[] { Lisp.RTSHORT, (short)12, Lisp.RTSHORT, (short)12 }, new[] { set.TypeCode, set.Value, read.TypeCode, read.Value });
            ResultBuffer bad = new ResultBuffer();
            // An unknown Lisp function leaves the result null. Host.Run keeps the error text off
            // the real console.
            Host.Run("", () => bad = Lisp.Run("(nosuchfunction)"));
            Assert.Null(bad);
        }

        [Fact]
        public void HelpIsRegisteredUnderTheFunctionNameOfEachCommand()
        {
            Host.NewDrawing();
            var cfg = Path.GetTempFileName();
            // Lines are name, tab, topic. The line without a tab is ignored, HSB with three fields
            // gets an empty topic, and HSX, absent from the file, also gets an empty topic.
            File.WriteAllText(cfg, "HSA\ttopicA\nnot a help line\nHSB\ttopicB\textra\nHSC\ttopicC\n");
            var factory = new HelpFactory("help.chm", cfg);
            var status = ErrorStatus.NotApplicable;
            var output = Host.Run("", () =>
            {
                foreach (var name in new[] { "HSA", "HSB", "HSC", "HSX" })
                    factory.newCommandHelp(name).Define();
                status = new Help7().Init();
            });
            // Each help line is registered under "C:" plus the command name, in call order.
            Assert.Equal("[Help] C:HSA \"help.chm\" \"topicA\"\n[Help] C:HSB \"help.chm\" \"\"\n[Help] C:HSC \"help.chm\" \"topicC\"\n" +
                "[Help] C:HSX \"help.chm\" \"\"\n[Help] C:HSHELP \"h.chm\" \"id7\"\n", output);
            Assert.Equal(ErrorStatus.OK, status);
        }

        [Fact]
        public void PrinterAndLoggersWriteOnTheCommandLineUnlessMuted()
        {
            Host.NewDrawing();
            var output = Host.Run("", () =>
            {
                // Expected trace: OK prints its name, then 5 and 2.5, Handle 26 prints as hex
                // "1A", NewLine adds "\n" and Display adds "shown", giving "OK52.51A\nshown".
                ZWPrinter.Print(ErrorStatus.OK); ZWPrinter.Print(5); ZWPrinter.Print(2.5);
                ZWPrinter.Print((object)new Handle(26)); ZWPrinter.NewLine(); new ZWPrinter().Display("shown");
                ZWPrinter.Print(new InvalidOperationException("boom"));
            });
            Assert.StartsWith("OK52.51A\nshown", output);
            Assert.Contains("InvalidOperationException: boom", output);
            // Mute is static, so it is set back to false for later tests.
            MuttableLogger_Command.Mute = true;
            Assert.Equal("", Host.Run("", () => { new MuttableLogger_Command().Print("a"); new MuttableLogger_Command().Print("b"); }));
            MuttableLogger_Command.Mute = false;
            // When not muted, each print starts with a newline.
            Assert.Equal("\nc", Host.Run("", () => new MuttableLogger_Command().Print("c")));
        }

        [Fact]
        public void TransactionableEventsAreLoggedWithItsName()
        {
            Host.NewDrawing();
            var t = new Transactionable { Name = "hsT" };
            var log = new Logger_Command();
            t.TransactionStarted += log.TransactionStarted;
            t.TransactionCommited += log.TransactionCommited;
            var output = Host.Run("", () => { t.StartTransaction(); t.CommitTransaction(); });
            // Each event line carries the Transactionable's name and a date stamp, using the words
            // the logger writes.
            Assert.Matches("transaction: hsT started \\d{4}-\\d\\d-\\d\\d ", output);
            Assert.Matches("transaction: hsT comited \\d{4}-\\d\\d-\\d\\d ", output);
        }

        [Fact]
        public void TooltipDisplayerAppendsItsTextToEachMonitoredPoint()
        {
            var ed = Host.NewDrawing().Editor;
            // The first prompt takes 1,2 and the second gets "bad" before 3,4. Exactly one
            // "[Tooltip] more" line is still expected.
            var output = Host.Run("1,2\nbad\n3,4\n", () =>
            {
                var tip = new TooltipDisplayer();
                ed.GetPoint(new PromptPointOptions(""));
                ed.GetPoint(new PromptPointOptions(""));
                tip.Display("more");
            });
            Assert.Equal(new[] { "[Tooltip] more" }, output.Split('\n').Where(l => l.StartsWith("[Tooltip]")));
        }

        [Fact]
        public void ProgressBarShowsTheMeterFromZeroToSteps()
        {
            Host.NewDrawing();
            ProgressBar bar = null;
            var output = Host.Run("", () =>
            {
                bar = new ProgressBar("work", 3);
                // Step() adds 1 and Step(5) adds 5, so the meter shows 6 even though the range is
                // 0..3.
                bar.Step(); bar.Step(5); bar.Stop();
                var model = new Model();
                // The event handlers take their range from the sender's ItemsCount (4) and show no
                // label.
                ProgressBar_EventHandler.Initialize(model, EventArgs.Empty);
                ProgressBar_EventHandler.Step(model, EventArgs.Empty);
                ProgressBar_EventHandler.Finalize(model, EventArgs.Empty);
            });
            // Carriage returns are removed so the comparison uses newlines only.
            Assert.Equal("[Progress] \"work\" 0..3\n[Progress] 1 of 0..3\n[Progress] 6 of 0..3\n[Progress] stop\n" +
                "[Progress] \"\" 0..4\n[Progress] 1 of 0..4\n[Progress] stop\n", output.Replace("\r", ""));
            Assert.True(bar.Duration >= TimeSpan.Zero);
        }

        [Fact]
        public void DocLockerAndZWDrawingFocusTheDrawingView()
        {
            Host.NewDrawing();
            var locker = new DocLocker();
            // The three calls are expected to give exactly two focus lines.
            Assert.Equal("[Focus] drawing view\n[Focus] drawing view\n", Host.Run("", () => { locker.Lock(); locker.Unlock(); ZWDrawing.Focus(); }));
        }

        [Fact]
        public void ZWObjectIdFindsAHexHandleAndComparesByHandle()
        {
            Host.NewDrawing();
            var id = Host.Db.CurrentSpaceId;
            // The handle's text is parsed as hex to find the same object again.
            var zw = new ZWObjectId(id.Handle.ToString());
            Assert.Equal(id, zw.Id);
            Assert.True(zw.Equals(id) && zw.Equals(new ZWObjectId(id)));
            Assert.False(zw.Equals(Host.Db.LayerTableId));
            // Comparison with a string goes by handle and ignores case. "0" matches no object.
            Assert.True(zw.Equals(id.Handle.ToString().ToLower()) && !zw.Equals("0"));
            ZWObjectId bad = null;
            // Non-hex text writes a FormatException to the command line, and the object is still
            // built, with a null Id.
            Assert.Contains("FormatException", Host.Run("", () => bad = new ZWObjectId("zz")));
            Assert.True(bad.Id.IsNull);
        }

        [Fact]
        public void EventArgsOpenTheEntityAndCopyTheIdList()
        {
            Host.NewDrawing();
            using (var tr = Host.Db.TransactionManager.StartTransaction())
            {
                // A using variable is read-only and cannot be passed by ref, so a copy is passed
                // instead.
                var t = tr;
                var line = new Line(new Point3d(0, 0, 0), new Point3d(5, 0, 0));
                var id = ((BlockTableRecord)tr.GetObject(Host.Db.CurrentSpaceId, OpenMode.ForWrite)).AppendEntity(line);
                Assert.Same(line, new EntityEventArgs(id, ref t).entity);
                // The current space is a block table record and not an Entity, so no entity is
                // given.
                Assert.Null(new EntityEventArgs(Host.Db.CurrentSpaceId, ref t).entity);
            }
            var list = new List<ObjectId> { Host.Db.LayerTableId };
            var args = new ObjectIdsEventArgs(list);
            // The list is cleared after the args are built, and the args still hold the layer
            // table id, so they keep their own copy.
            list.Clear();
            Assert.Equal(new[] { Host.Db.LayerTableId }, args.AsSelectionSet().GetObjectIds());
        }
    }
}
