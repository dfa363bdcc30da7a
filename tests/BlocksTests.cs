/*
 * Tests the library's block helpers on drawings written as short text scripts: Write puts a script
 * into a temp folder, and Open starts a new drawing and reads the script into it. Start then
 * stores a transaction in the static tr, which Get, Add, Items, Att and LineIn all use, so each
 * test calls Open and then Start. Expected values are grouped with A so that one assertion checks
 * several results. Attribute positions are traced from the block origin, the insertion point, the
 * scale and the rotation.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.DatabaseServices.Filters;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;
using static ZwSoft.ZwCAD.Runtime.ErrorStatus;

namespace ZWLibrary.Tests
{
    public class BlocksTests
    {
        static readonly string Dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "BlocksTests")).FullName;
        // Block Door, origin (1,0): a line, attribute NUMBER at (2,1) reading D-1 in red, a constant attribute.
        const string Door = "BLOCK Door 1,0\nLINE 1,0 1,4\nATTDEF NUMBER 2,1 1 D-1 COLOR=1\nATTDEF KIND 0,0 1 door CONSTANT\nENDBLOCK\n";
        static string Write(string name, string text) { var p = Path.Combine(Dir, name); File.WriteAllText(p, text); return p; }
        static void Open(string text) { Host.NewDrawing(); Host.Db.ReadDwgFile(Write("t.dwg", text), FileShare.Read, true, ""); }
        /// <summary>
        /// Static and replaced by each Start; a helper called before Start would use the previous
        /// test's transaction.
        /// </summary>
        static Transaction tr;
        static Transaction Start() => tr = Host.Db.TransactionManager.StartTransaction();
        /// <summary>
        /// The true argument opens erased objects too; the cast throws InvalidCastException when
        /// the id is of another type.
        /// </summary>
        static T Get<T>(ObjectId id) where T : DBObject => (T)tr.GetObject(id, OpenMode.ForWrite, true);
        static Point3d P(double x, double y, double z = 0) => new Point3d(x, y, z);
        static object[] A(params object[] a) => a;
        static ObjectIdCollection Ids(params ObjectId[] ids) => new ObjectIdCollection(ids);
        static ObjectId[] Items(ObjectId block) => Get<BlockTableRecord>(block).Cast<ObjectId>().ToArray();
        static ObjectId Ms => Host.Db.CurrentSpaceId;
        static ObjectId Add(Entity e)
        {
            var id = Get<BlockTableRecord>(Ms).AppendEntity(e);
            tr.AddNewlyCreatedDBObject(e, true);
            return id;
        }
        /// <summary>
        /// Single requires exactly one attribute reference: Door defines two attributes, but the
        /// constant KIND is expected to give none.
        /// </summary>
        static AttributeReference Att(ObjectId br) => Get<AttributeReference>(Get<BlockReference>(br).AttributeCollection.Single());
        static Line LineIn(ObjectId block) => Get<Line>(Items(block).Single());

        [Fact]
        public void DefinitionsAreMadeClonedFoundAndEmptied()
        {
            Open(Door);
            Start();
            var line = Ids(Add(new Line(P(0, 0), P(5, 0))));
            // With base point (1,1) the definition's origin becomes (1,1), while the copied line
            // still ends at (5,0), so the entities are not moved.
            var b = Get<BlockTableRecord>(BlockFactory.Create("B", line, P(1, 1), tr));
            Assert.Equal(A(P(1, 1), P(5, 0)), A(b.Origin, LineIn(b.Id).EndPoint));
            Assert.StartsWith("*U", Get<BlockTableRecord>(BlockFactory.CreateAnonymous(line, P(0, 0), tr)).Name);
            Assert.Equal("A1", BlockFactory.CreatePseudoAnonymous("A", tr).Name);
            Assert.Equal("A2", BlockFactory.CreatePseudoAnonymous("A", tr).Name);
            // C gets one copy of b's line, the second Clone adds another to C, and Insert adds the
            // model-space line, which makes 3 items.
            var c = BlockFactory.Clone(b, "C", tr);
            BlockFactory.Clone(b, c, tr);
            new BlockDef(c.Id).Insert(line, tr);
            Assert.Equal(3, Items(c.Id).Length);
            Assert.Equal(c.Id, BlockFactory.ByReference(Add(new BlockReference(P(0, 0), c.Id)), tr).Id);
            Assert.Null(BlockFactory.ByReference(line[0], tr));
            // Lookup ignores case ("door" finds Door) but needs the whole name, so "D" throws.
            Assert.Throws<KeyNotFoundException>(() => Blocks.ByName("D", tr));
            var d = Blocks.ByName("door", tr);
            Assert.Equal(A(2, "D-1"), A(d.GetAttributes(tr).Count, d.GetAttribute("number", tr).TextString));
            var items = Items(d.Id);
            d.Remove(Ids(items[0]), tr);
            Assert.Equal(items.Skip(1), Items(d.Id));
            d.RemoveAllEntities(tr);
            Assert.Empty(Items(d.Id));
            tr.Commit();
            Assert.Equal(A(Ms, Ms), A(Blocks.ActiveSpace(), new Blocks().ModelSpace()));
            var def = new BlockDef(Blocks.ByName("B").Id);
            Assert.Contains("InvalidSymbolTableName", Host.Run("", () => def.SetName("Bad<Name")));
            def.SetName("E");
            Assert.True(Blocks.Has("E") && !Blocks.Has("B"));
        }

        [Fact]
        public void InsertedReferencesGetAttributesThatFollowScaling()
        {
            Open(Door);
            Start();
            var door = Blocks.ByName("Door", tr).Id;
            // NUMBER at (2,1) is offset (1,1) from Door's origin (1,0); scaled by 2 it is (2,2),
            // rotated 90° it is (-2,2), and at (10,0) it lands at (8,2).
            var br = new BlockReference(P(10, 0), door) { Rotation = Math.PI / 2, ScaleFactors = new Scale3d(2, 2, 2) };
            br.Insert(Ms, tr);
            var a = Att(br.Id);
            // Colour index 256 is expected here, while the reference made by BlockInserter below
            // is expected to keep the definition's colour 1.
            Assert.Equal(A(Ms, "D-1", P(8, 2), 256), A(br.OwnerId, a.TextString, a.Position, a.ColorIndex));
            var ins = new BlockInserter(new BlockReference(P(0, 5), door), Ms, tr);
            Assert.Equal(OK, ins.Insert());
            var n = Get<BlockReference>(ins.NewRef);
            a = Att(n.Id);
            // At (0,5) with scale 1 the attribute is at (0,5)+(1,1) = (1,6).
            Assert.Equal(A("D-1", P(1, 6), 1), A(a.TextString, a.Position, a.ColorIndex));
            Assert.Equal(KeyNotFound, new BlockInserter(new BlockReference(P(0, 0), ObjectId.Null), Ms, tr).Insert());
            // X scale 3 moves the attribute to x = 0+1·3 = 3 and becomes its width factor, with
            // the height staying 1; a is the same attribute, read again.
            n.SetXScale(3, tr);
            Assert.Equal(A(P(3, 6), 3.0, 1.0), A(a.Position, a.WidthFactor, a.Height));
            // Y scale 2 leaves Z at 1, moves y to 5+1·2 = 7, and sets height 2 and width factor
            // 3/2 = 1.5, the ratio of X to Y.
            n.SetYScale(2, tr);
            Assert.Equal(A(new Scale3d(3, 2, 1), P(3, 7), 1.5, 2.0), A(n.ScaleFactors, a.Position, a.WidthFactor, a.Height));
            n.SetAttribute("number", "N-5", tr);
            Assert.Equal("N-5", n.GetAttribute("Number", tr).TextString);
            // br keeps its 90° rotation: offset (1,1) scaled by (4,6) is (4,6), rotated it is
            // (-6,4), and plus (10,0) it gives (4,4).
            br.SetXScale(4, tr);
            br.SetYScale(6, tr);
            Assert.Equal(P(4, 4), Att(br.Id).Position);
            br.SynchronizeAttributesValues(n, tr);
            Assert.Equal(A("N-5", "Door"), A(Att(br.Id).TextString, br.EffectiveName(tr)));
        }

        [Fact]
        public void BlockSetsAttributesExplodesAndErases()
        {
            Open(Door + "BLOCK Box\nINSERT Door 0,0\nENDBLOCK\nINSERT Door 10,0\n");
            Start();
            var blk = new Block(Items(Ms)[0]);
            // Unlike GetAttribute, GetAttributeValue is expected to match the tag exactly, so
            // lowercase "number" throws.
            Assert.Throws<KeyNotFoundException>(() => blk.GetAttributeValue("number", tr));
            var layer = Get<LayerTableRecord>(Get<LayerTable>(Host.Db.LayerTableId)["0"]);
            // Reading must still work on the locked layer; the layer is unlocked before the value
            // is written.
            layer.IsLocked = true;
            Assert.Equal(A(true, "D-1"), A(blk.HasAttribute("NUMBER", tr), blk.GetAttributeValue("NUMBER", tr)));
            layer.IsLocked = false;
            blk.SetAttributeValue("NUMBER", "D-2", tr);
            Assert.Equal("D-2", blk.GetAttributeValue("NUMBER", tr));
            Assert.False(blk.IsDynamic(tr));
            var box = Blocks.ByName("Box", tr).Id;
            var inBox = new Block(Items(box)[0]);
            // Both parts go into Box and, after Erase, are all that Box holds, so the exploded
            // reference is gone.
            inBox.Explode(tr, out var parts);
            inBox.Erase(tr);
            Assert.Equal(2, parts.Count);
            Assert.Equal(parts, Items(box));
            // The overloads without tr act in model space: the line end (1,4) lies (0,4) from
            // origin (1,0), so at (10,0) it ends at (10,4).
            blk.Explode(out var items);
            blk.Erase();
            Assert.Equal(P(10, 4), Get<Line>(items[0]).EndPoint);
            Assert.Equal(items, Items(Ms));
        }

        [Fact]
        public void ModificatorChangesValuesEqualToTheOldOne()
        {
            Open(Door + "INSERT Door 0,0\nINSERT Door 10,0\nINSERT Door 20,0 @NUMBER=X\n");
            Start();
            var refs = Items(Ms);
            var m = new AttributeModificator();
            m.SetBlocks(Ids(Blocks.ByName("Door", tr).Id));
            string[] Values() => refs.Select(r => new Block(r).GetAttributeValue("NUMBER", tr)).ToArray();
            m.SetAttributes(new List<string> { "KIND", "NUMBER" });
            // Only values equal to D-1 change, so the third reference keeps X.
            m.SetOldValue("D-1");
            m.SetValue("D-9");
            m.Run();
            Assert.Equal(new[] { "D-9", "D-9", "X" }, Values());
            // Selecting by reference ids touches only refs[0] and refs[2]: X becomes Y on the
            // third, and an empty tag leaves refs[0] at D-9.
            m.SetBlocks(Ids(refs[0], refs[2]));
            m.Set("NUMBER", "X", "Y");
            m.Set("", "D-9", "Z");
            Assert.Equal(new[] { "D-9", "D-9", "Y" }, Values());
        }

        [Fact]
        public void InserterTheSameAsReplacesAReference()
        {
            Open("BLOCK Old\nATTDEF NUMBER 0,1 1 D-1\nDYNPROP W 10\nFLEXIPROP F 0\nENDBLOCK\nBLOCK New 0,1\n"
                + "ATTDEF NUMBER 0,2 1 N-0\nDYNPROP L 5\nDYNPROP W 0\nFLEXIPROP M 0\nFLEXIPROP F 0\nENDBLOCK\nINSERT Old 10,0 SCALE=2 ROT=90 @NUMBER=D-7\n");
            Start();
            var old = Get<BlockReference>(Items(Ms)[0]);
            old.DynamicBlockReferencePropertyCollection[0].Value = 25.0;
            old.SmartBlockReferencePropertyCollection[0].Value = 1.0;
            var g = new Group();
            Get<DBDictionary>(Host.Db.GroupDictionaryId).SetAt("G", g);
            g.Append(old.Id);
            var ins = new BlockInserterTheSameAs(Blocks.ByName("New", tr), old.Id, tr);
            ins.Insert();
            var nr = Get<BlockReference>(ins.NewRef);
            // Placement comes from the old reference, and properties are matched by name: L,
            // absent in Old, keeps 5, W takes 25, M keeps 0 and F takes 1.
            Assert.Equal(A(Ms, "New", P(10, 0), new Scale3d(2, 2, 2), Math.PI / 2, 5.0, 25.0, 0.0, 1.0), A(nr.OwnerId, nr.Name, nr.Position, nr.ScaleFactors, nr.Rotation,
                nr.DynamicBlockReferencePropertyCollection[0].Value, nr.DynamicBlockReferencePropertyCollection[1].Value,
                nr.SmartBlockReferencePropertyCollection[0].Value, nr.SmartBlockReferencePropertyCollection[1].Value));
            var a = nr.GetAttribute("NUMBER", tr);
            // D-7 carries over; New's NUMBER lies (0,1) from its origin (0,1), scaled by 2 it is
            // (0,2), rotated 90° it is (-2,0), and at (10,0) it is (8,0).
            Assert.Equal(A("D-7", P(8, 0)), A(a.TextString, a.Position));
            Assert.True(g.Has(nr));
            // A block record id in place of a reference id gives status 379, not an exception.
            Assert.Equal((ErrorStatus)379, new BlockInserterTheSameAs(Blocks.ByName("New", tr), Ms, tr).Insert());
        }

        [Fact]
        public void ImporterMakesBlocksFromDrawingFiles()
        {
            Host.NewDrawing();
            var door = Write("Door.dwg", "BLOCK Leaf\nENDBLOCK\nLINE 0,0 3,0\nINSERT Leaf 0,0\n");
            var lib = Write("lib.dwg", "BLOCK Leaf\nLINE 0,0 0,9\nENDBLOCK\nBLOCK Frame\nLINE 0,0 5,5\nENDBLOCK\n");
            var none = Path.Combine(Dir, "none.dwg");
            var imp = new BlockImporter();
            Start();
            // The block takes the file's name, Door, and holds the file's model-space line and
            // Leaf reference in that order.
            Assert.Equal(OK, imp.Import(door, Host.Db, tr, out var id));
            var parts = Items(id);
            Assert.Equal(A("Door", P(3, 0)), A(Get<BlockTableRecord>(id).Name, Get<Line>(parts[0]).EndPoint));
            var leaf = Get<BlockReference>(parts[1]).BlockTableRecord;
            // The file is rewritten, yet importing again gives the same items, so the existing
            // Door block is reused.
            File.WriteAllText(door, "LINE 0,0 1,1\n");
            imp.Import(door, Host.Db, tr, out var again);
            Assert.Equal(parts, Items(again));
            // "leaf" matches Leaf without regard to case, and the existing record is refilled in
            // place: it keeps the same id and now holds the line to (0,9).
            Assert.Equal(OK, BlockImporter.Import(lib, "leaf", Host.Db, tr, out var replaced));
            Assert.Equal(A(leaf, P(0, 9)), A(replaced, LineIn(leaf).EndPoint));
            Assert.Equal((ErrorStatus)379, BlockImporter.Import(lib, "None", Host.Db, tr, out _));
            Assert.Equal(A(FileNotFound, FileNotFound, FileNotFound), A(imp.Import(none, Host.Db, tr, out _),
                BlockImporter.Import(none, "Leaf", Host.Db, tr, out _), BlockImporter.ImportFrom("Frame", none, out _)));
            Assert.Equal(OK, BlockImporter.ImportFrom("Frame", lib, out var frame));
            Assert.Equal(P(5, 5), LineIn(frame).EndPoint);
        }

        [Fact]
        public void ClipStoresTheBoundaryInBlockCoordinates()
        {
            Open("BLOCK C\nENDBLOCK\nINSERT C 10,0\n");
            Start();
            var br = Get<BlockReference>(Items(Ms)[0]);
            SpatialFilter Filter() => Get<SpatialFilter>(Get<DBDictionary>(Get<DBDictionary>(br.ExtensionDictionary).GetAt("ACAD_FILTER")).GetAt("SPATIAL"));
            // Block coordinates are world coordinates minus the insertion point (10,0), so (12,3)
            // and (14,5) are stored as (2,3) and (4,5); true inverts the clip.
            new BlockClip(br.Id, tr).Clip(new Point2dCollection { new Point2d(12, 3), new Point2d(14, 5) }, true);
            Assert.True(Filter().Inverted);
            Assert.Equal(new[] { new Point2d(2, 3), new Point2d(4, 5) }, Filter().Definition.GetPoints());
            // A second clip replaces the filter: Z = 7 is dropped, (10,0) and (11,1) become (0,0)
            // and (1,1), and the default clip is not inverted.
            new BlockClip(br, tr).Clip(new Point3dCollection { P(10, 0, 7), P(11, 1, 7) });
            Assert.False(Filter().Inverted);
            Assert.Equal(new[] { new Point2d(0, 0), new Point2d(1, 1) }, Filter().Definition.GetPoints());
        }
    }
}
