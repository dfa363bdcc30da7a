/*
 * xUnit tests for ZWLibrary.UserInput: point, entity and area selectors, yes/no prompts, move and
 * rotate jigs, and the helpers that set or combine selections. Each test opens a new drawing and
 * feeds typed answers through Host.Run, one line per prompt, with "*Cancel*" lines making a prompt
 * cancel. Add, Def and Ref build entities and the block "B" in committed transactions. H turns an
 * id into handle text, so handles can be typed as answers and compared with echoed selections.
 * Picked reads the handles from the last "[ImpliedSelection]" line.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Library;
using Xunit;
using ZWLibrary.UserInput;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;
using static ZwSoft.ZwCAD.Runtime.ErrorStatus;

namespace ZWLibrary.Tests
{
    public class InputSelectionTests
    {
        // Adds entities to the block named owner (model space by default), returns their ids.
        static ObjectId[] Add(string owner, params Entity[] ents)
        {
            // Creates the owner block first if no block has that name, then appends and registers
            // each entity. It commits before the ids are returned so later transactions can see
            // them.
            using (var tr = Host.Db.TransactionManager.StartTransaction())
            {
                var bt = (BlockTable)tr.GetObject(Host.Db.BlockTableId, OpenMode.ForWrite);
                BlockTableRecord btr;
                if (bt.Has(owner)) btr = (BlockTableRecord)tr.GetObject(bt[owner], OpenMode.ForWrite);
                else { btr = new BlockTableRecord { Name = owner }; bt.Add(btr); tr.AddNewlyCreatedDBObject(btr, true); }
                var ids = ents.Select(e => { var id = btr.AppendEntity(e); tr.AddNewlyCreatedDBObject(e, true); return id; }).ToArray();
                tr.Commit();
                return ids;
            }
        }

        /// <summary>
        /// Uses model space as the owner.
        /// </summary>
        static ObjectId[] Add(params Entity[] ents) => Add(BlockTableRecord.ModelSpace, ents);

        static Point3d P(double x, double y) => new Point3d(x, y, 0);

        // A block "B" holding one more line (inner); returns the block's id.
        static ObjectId Def(out ObjectId inner)
        {
            // Each call appends one more line to B, so a block built by several calls holds
            // several lines.
            inner = Add("B", new Line(Point3d.Origin, P(1, 0)))[0];
            // A read-only lookup of B's id, so the transaction is not committed.
            using (var tr = Host.Db.TransactionManager.StartTransaction())
                return ((BlockTable)tr.GetObject(Host.Db.BlockTableId, OpenMode.ForRead))["B"];
        }

        /// <summary>
        /// The reference is added to no database, so callers either add it or use it as a
        /// free-standing object in the jig tests.
        /// </summary>
        static BlockReference Ref(Point3d at) => new BlockReference(at, Def(out _));

        static string H(ObjectId id) => id.Handle.ToString();

        /// <summary>
        /// Substring(18) skips the 18 characters of "[ImpliedSelection]", and Trim drops the space.
        /// Last throws if no such line exists.
        /// </summary>
        static string Picked(string output) => output.Split('\n').Last(l => l.StartsWith("[ImpliedSelection]")).Substring(18).Trim();

        [Fact]
        public void PointCornerAndDoubleSelectorsReadTypedValues_OnlyCancelFails()
        {
            Host.NewDrawing();
            var p = new PointSelector("P1: ");
            var pb = new PointSelector("P2: ", P(1, 1));
            var c = new CornerSelector("C: ", P(5, 5));
            var d = new DoubleSelector("D: ");
            var r = new ErrorStatus[7];
            // Trace: "x" is not taken and 1,2 is. "@2,3" is relative to the base 1,1 and gives
            // 3,4. The empty line is still OK. Then come corner 7,8 and double -2.5, and the two
            // cancels give CancelAll.
            Host.Run("x\n1,2\n@2,3\n\n7,8\n-2.5\n*Cancel*\n*Cancel*\n", () =>
            {
                r[0] = p.Evaluate(); Assert.Equal(P(1, 2), p.Selected);
                r[1] = pb.Evaluate(); Assert.Equal(P(3, 4), pb.Selected);
                r[2] = pb.Evaluate();
                r[3] = c.Evaluate(); Assert.Equal(P(7, 8), c.Selected);
                r[4] = d.Evaluate(); Assert.Equal(-2.5, d.Selected());
                r[5] = p.Evaluate(); r[6] = d.Evaluate();
            });
            Assert.Equal(new[] { OK, OK, OK, OK, OK, CancelAll, CancelAll }, r);
        }

        [Fact]
        public void EntityBlockAndCurveSelectorsTakeOnlyTheirClass()
        {
            Host.NewDrawing();
            var ids = Add(new Line(P(0, 0), P(4, 0)), new MText { Contents = "T" });
            var br = Add(Ref(P(10, 10)))[0];
            var es = new EntitySelector("E: ", "no entity");
            var bs = new BlockSelector("B: ", "no block");
            var cs = new CurveSelector("C: ", "no curve");
            ErrorStatus e1 = 0, e2 = 0, c1 = 0, c2 = 0;
            // Trace: "ZZZ" is not a handle, so the MText is taken and a cancel follows. The block
            // selector rejects the line with "no block", then takes the reference picked at 10,11.
            // The curve selector rejects the MText with "no curve", then takes the line picked at
            // 2,0, and a cancel ends it.
            var output = Host.Run($"ZZZ\n{H(ids[1])}\n*Cancel*\n{H(ids[0])}\n{H(br)} 10,11\n{H(ids[1])}\n{H(ids[0])} 2,0\n*Cancel*\n", () =>
            {
                e1 = es.AskForEntity(); Assert.Equal(ids[1], es.Selected);
                e2 = es.AskForEntity();
                bs.Evaluate(); Assert.Equal(br, bs.Selected); Assert.Equal(P(10, 11), bs.PickedPoint);
                c1 = cs.Evaluate(); Assert.Equal(ids[0], cs.Selected); Assert.Equal(P(2, 0), cs.PickedPoint);
                c2 = cs.Evaluate();
            });
            Assert.Equal(new[] { OK, CancelAll, OK, CancelAll }, new[] { e1, e2, c1, c2 });
            Assert.Contains("no block", output);
            Assert.Contains("no curve", output);
            // On cancel, BlockSelector throws UserBreakError where the other selectors return
            // CancelAll.
            Assert.Throws<UserBreakError>(() => Host.Run("*Cancel*\n", () => bs.Evaluate()));
        }

        [Fact]
        public void NestedSelectorGivesTheEntityInsideABlockReference()
        {
            Host.NewDrawing();
            Add(new BlockReference(P(5, 5), Def(out var inner)));
            ObjectId got = ObjectId.Null;
            // Typing the inner line's handle returns that line, not the block reference that
            // contains it.
            Host.Run(H(inner) + "\n", () => got = NestedSelector.AskForNestedItems("Pick: "));
            Assert.Equal(inner, got);
        }

        [Fact]
        public void ByUserAreaSelectGivesTheBoxOfTwoCornersAndLogs_ACancelledPickLeavesNull()
        {
            Host.NewDrawing();
            Logger log = new Logger_Command();
            var area = new ByUserAreaSelect("First: ", "Second: ", ref log);
            // The corners 5,1 and 2,7 are normalized into a box with min 2,1 and max 5,7, and each
            // pick is logged.
            var output = Host.Run("5,1\n2,7\n", () => area.Select());
            var box = area.Selected();
            Assert.Equal(new[] { 2.0, 1, 5, 7 }, new[] { box.Min.X, box.Min.Y, box.Max.X, box.Max.Y });
            Assert.Contains("Point selected: (5,1,0)", output);
            Assert.Contains("Point selected: (2,7,0)", output);
            area = new ByUserAreaSelect("First: ", "Second: ", ref log);
            // A cancelled second corner leaves Selected null and logs "Point not selected!".
            output = Host.Run("5,1\n*Cancel*\n", () => area.Select());
            Assert.Null(area.Selected());
            Assert.Contains("Point not selected!", output);
        }

        [Fact]
        public void YesNoSelectorByCommandMapsKeywordsDefaultAndCancel()
        {
            Host.NewDrawing();
            var plain = new YesNoSelector_ByCommand("Go on?", "Yes", "No");
            var withDefault = new YesNoSelector_ByCommand("Go on?", "Yes", "No", "No");
            var r = new DialogResult[5];
            // Trace: "yes" matches Yes regardless of case, and "No" gives No. The empty line takes
            // the default No, then "yes" gives Yes, and the cancel gives Cancel.
            Host.Run("yes\nNo\n\nyes\n*Cancel*\n", () =>
            {
                r[0] = plain.Ask(); r[1] = plain.Ask(); r[2] = withDefault.Ask(); r[3] = withDefault.Ask(); r[4] = plain.Ask();
            });
            Assert.Equal(new[] { DialogResult.Yes, DialogResult.No, DialogResult.No, DialogResult.Yes, DialogResult.Cancel }, r);
        }

        [Fact]
        public void JigMoverMovesBlockRasterAndMTextToTheTypedPoint()
        {
            Host.NewDrawing();
            var br = Ref(P(1, 1));
            // A raster image's position is the origin of its orientation.
            var img = new RasterImage { Orientation = new CoordinateSystem3d(P(2, 2), Vector3d.XAxis, Vector3d.YAxis) };
            var mt = new MText { Location = P(3, 3) };
            bool ok = false;
            // Each jig consumes one typed point, in call order.
            Host.Run("10,20\n30,40\n50,60\n", () => { ok = new JigMover(br).Evaluate(); new JigMover(img).Evaluate(); new JigMover(mt).Evaluate(); });
            Assert.True(ok);
            Assert.Equal(P(10, 20), br.Position);
            Assert.Equal(P(30, 40), img.Position);
            Assert.Equal(P(50, 60), mt.Location);
            // A cancelled jig returns false.
            Host.Run("*Cancel*\n", () => ok = new JigMover(mt).Evaluate());
            Assert.False(ok);
        }

        [Fact]
        public void JigRotatorAddsTheAngleToThePointToTheStartingRotation()
        {
            Host.NewDrawing();
            var br = Ref(P(1, 1)); br.Rotation = 0.5;
            var img = new RasterImage { Orientation = new CoordinateSystem3d(P(2, 2), Vector3d.XAxis, Vector3d.YAxis) };
            var mt = new MText { Location = P(3, 3), Rotation = 0.25 };
            // Each angle runs from the object's position to the typed point and is added to its
            // rotation. For the block, 1,1 to 1,5 gives PI/2 on top of 0.5. For the image, 2,2 to
            // 0,2 gives PI on top of 0. For the MText, 3,3 to 4,4 gives PI/4 on top of 0.25.
            // Positions stay unchanged.
            Host.Run("1,5\n0,2\n4,4\n", () => { new JigRotator(br).Evaluate(); new JigRotator(img).Evaluate(); new JigRotator(mt).Evaluate(); });
            Assert.Equal(0.5 + Math.PI / 2, br.Rotation, 9);
            Assert.Equal(Math.PI, img.Rotation, 9);
            Assert.Equal(0.25 + Math.PI / 4, mt.Rotation, 9);
            Assert.Equal(P(1, 1), br.Position);
            Assert.Equal(P(2, 2), img.Position);
        }

        [Fact]
        public void SelectorByObjectIdsSelectsWithoutRepeats_AnEmptySetClears()
        {
            Host.NewDrawing();
            var ids = Add(new Line(), new Line());
            // A repeated id is selected once, in first-seen order: ids[1], then ids[0].
            var output = Host.Run("", () => SelectorByObjectIds.Select(new ObjectIdCollection(new[] { ids[1], ids[0], ids[1] })));
            Assert.Equal(H(ids[1]) + " " + H(ids[0]), Picked(output));
            // An empty collection still writes a selection line, with no handles.
            output = Host.Run("", () => SelectorByObjectIds.Select(new ObjectIdCollection()));
            Assert.Equal("", Picked(output));
        }

        [Fact]
        public void MarkSelectedByIdOrHandle_AGroupSelectsItsEntities_AnInvalidIdDoesNothing()
        {
            Host.NewDrawing();
            var ids = Add(new Line(), new Line(), new Line());
            var group = GroupFactory.Create(new ObjectIdCollection(new[] { ids[0], ids[2] }));
            Assert.Equal(H(ids[1]), Picked(Host.Run("", () => EntitySelector.MarkSelected(ids[1]))));
            Assert.Equal(H(ids[1]), Picked(Host.Run("", () => EntitySelector.MarkSelected(H(ids[1])))));
            // A group id selects the group's members, in the order they were given.
            Assert.Equal(H(ids[0]) + " " + H(ids[2]), Picked(Host.Run("", () => EntitySelector.MarkSelected(group.ObjectId))));
            // A null id writes no selection line at all.
            Assert.DoesNotContain("[ImpliedSelection]", Host.Run("", () => EntitySelector.MarkSelected(ObjectId.Null)));
        }

        [Fact]
        public void FormElementsIDSelectorSelectsTheIdsTaggedOnTopLevelControls()
        {
            Host.NewDrawing();
            var ids = Add(new Line(), new Line(), new Line());
            var form = new Form();
            var panel = new Panel { Tag = new ZWObjectId(ids[1]) };
            panel.Controls.Add(new Label { Tag = new ZWObjectId(ids[2]) });
            form.Controls.Add(new Label { Tag = new ZWObjectId(ids[0]) });
            form.Controls.Add(new Label { Tag = "x" });
            form.Controls.Add(panel);
            // Only the direct controls of the form are read. The label gives ids[0] and the panel
            // gives ids[1], the label nested in the panel is skipped, and the string tag "x" is
            // ignored.
            Assert.Equal(H(ids[0]) + " " + H(ids[1]), Picked(Host.Run("", () => new FormElementsIDSelector(form).Select())));
        }

        [Fact]
        public void SelectionSetAndIdCollectionExtendersAddAndRemove()
        {
            Host.NewDrawing();
            var ids = Add(new Line(), new Line(), new Line());
            var a = new ObjectIdsEventArgs(new[] { ids[0], ids[1] }.ToList()).AsSelectionSet();
            var b = new ObjectIdsEventArgs(new ObjectIdCollection(new[] { ids[1], ids[2] })).AsSelectionSet();
            var empty = SelectionSet.FromObjectIds(new ObjectId[0]);
            // Add joins both sets and keeps duplicates. The next line shows that a is unchanged,
            // so Add returns a new set.
            Assert.Equal(new[] { ids[0], ids[1], ids[1], ids[2] }, a.Add(b).Cast<ObjectId>());
            Assert.Equal(new[] { ids[0], ids[1] }, a.Add(empty).Cast<ObjectId>());
            Assert.Equal(new[] { ids[0] }, a.Remove(b).Cast<ObjectId>());
            var coll = new ObjectIdCollection(new[] { ids[0] });
            coll.Add(new[] { ids[1], ids[0] });
            coll.Add(new ObjectIdCollection(new[] { ids[2] }));
            // A null array adds nothing.
            coll.Add((ObjectId[])null);
            Assert.Equal(new[] { ids[0], ids[1], ids[0], ids[2] }, coll.Cast<ObjectId>());
            // Only the first occurrence is removed: [0,1,0,2] minus {0,2} leaves [1,0].
            coll.Remove(new ObjectIdCollection(new[] { ids[0], ids[2] }));
            Assert.Equal(new[] { ids[1], ids[0] }, coll.Cast<ObjectId>());
        }
    }
}
