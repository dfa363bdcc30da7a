/*
 * Tests the library's data helpers: groups, layers, text styles, extended data, tags and extended
 * records, each on a new drawing. Lines adds vertical lines and returns their ids. In runs a
 * delegate in its own transaction and commits only after the delegate returns. Helpers that take a
 * transaction are therefore called inside In, and those without one are called outside it.
 * Expected group lists compare ObjectIds in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using ZWLibrary.Decorators;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;
using CadException = ZwSoft.ZwCAD.Runtime.Exception;
using Core = ZwSoft.ZwCAD.ApplicationServices.Core;

namespace ZWLibrary.Tests
{
    public class DataTests
    {
        static ObjectId[] Lines(int n)
        {
            // Line i runs from (i,0) to (i,9); ToArray must run inside the transaction, because
            // Select is lazy and would otherwise create the lines only after In had committed and
            // disposed tr.
            return In(tr => Enumerable.Range(0, n).Select(i =>
            {
                var l = new Line(new Point3d(i, 0, 0), new Point3d(i, 9, 0));
                var id = ((BlockTableRecord)tr.GetObject(Host.Db.CurrentSpaceId, OpenMode.ForWrite)).AppendEntity(l);
                tr.AddNewlyCreatedDBObject(l, true);
                return id;
            }).ToArray());
        }

        static T In<T>(Func<Transaction, T> f)
        {
            // Commit is reached only if f returns, so an assertion failing inside f leaves the
            // transaction uncommitted when using disposes it.
            using (var tr = Host.Db.TransactionManager.StartTransaction()) { var r = f(tr); tr.Commit(); return r; }
        }

        static Entity Ent(Transaction tr, ObjectId id) => (Entity)tr.GetObject(id, OpenMode.ForRead);

        static ObjectIdCollection Ids(params ObjectId[] ids) => new ObjectIdCollection(ids);

        [Fact]
        public void GroupFactoryProbesNamesFromTheCountAndGetOpensTheGroup()
        {
            Host.NewDrawing();
            var ids = Lines(2);
            // One group already exists, so Create names the next ones from the count: *A2, then
            // *A3; the group with no members is still made and counted.
            In(tr => GroupCreator.Join(Ids(ids[0]), tr));
            var a = GroupFactory.Create(Ids(ids));
            var b = GroupFactory.Create(new ObjectIdCollection());
            Assert.Equal(new[] { "*A2", "*A3" }, new[] { a.Name, b.Name });
            Assert.Equal(3, Groups.Count());
            Assert.Equal(ids, GroupFactory.Get(a.ObjectId).GetAllEntityIds());
            Assert.Empty(GroupFactory.Get(b.ObjectId).GetAllEntityIds());
        }

        [Fact]
        public void GroupReaderFindsGroupsOfAnIdAnEntityAndASetWithoutRepeats()
        {
            Host.NewDrawing();
            var ids = Lines(3);
            ObjectId first = ObjectId.Null;
            In(tr => GroupCreator.Join(Ids(ids[0], ids[1]), tr, out first));
            In(tr => GroupCreator.Join(new List<Entity> { Ent(tr, ids[1]), Ent(tr, ids[2]) }, tr));
            In(tr =>
            {
                Assert.Equal(new[] { first }, GroupReader.GetGroups(ids[0], tr));
                Assert.Equal(2, GroupReader.GetGroups(Ent(tr, ids[1]), tr).Count);
                Assert.Equal(2, GroupReader.GetGroups(Ids(ids), tr).Count);
                Assert.Empty(GroupReader.GetGroups(Host.Db.LayerTableId, tr));
                return 0;
            });
        }

        [Fact]
        public void GroupsAreFoundByItemsInEveryForm()
        {
            Host.NewDrawing();
            var ids = Lines(3);
            var a = GroupFactory.Create(Ids(ids[0], ids[1]));
            var b = GroupFactory.Create(Ids(ids[1]));
            // Once per member entity; ids of non-entities are skipped.
            Assert.Equal(new[] { a.ObjectId, a.ObjectId, b.ObjectId }, Groups.GetByItems(Ids(ids[0], ids[1], ids[2], Host.Db.LayerTableId)));
            var line = In(tr => Ent(tr, ids[1]));
            var both = new[] { a.ObjectId, b.ObjectId };
            Assert.Equal(both, Groups.GetByItem(line));
            Assert.Equal(both, In(tr => Groups.GetByItem(line, tr)));
            Assert.Equal(new[] { a.ObjectId }, Groups.GetByItem(ids[0]));
            Assert.Empty(Groups.GetByItem(ids[2]));
            Assert.Equal(2, Groups.Count());
        }

        [Fact]
        public void GroupExpanderEditsExcludesAndExplodesAGroup()
        {
            Host.NewDrawing();
            var ids = Lines(3);
            var g = GroupFactory.Create(Ids(ids[0], ids[1]));
            // A second group named Taken makes Rename("taken") clash below, so group names compare
            // without regard to case.
            GroupFactory.Create(Ids(ids[2])).Rename("Taken");
            Assert.True(g.Has(ids[0]));
            Assert.False(g.Has(ids[2]));
            // Excluding ids[2], which is not a member, prints nothing, and only ids[0] leaves g.
            Assert.Equal("", Host.Run("", () => g.Exclude(Ids(ids[0], ids[2]))));
            Assert.Equal(new[] { ids[1] }, g.GetAllEntityIds());

            g.Rename("Doors");
            g.SetDescription("front");
            g.SetSelectable(false);
            Assert.Throws<CadException>(() => g.Rename("taken"));
            Assert.Throws<CadException>(() => g.Rename("a<b"));
            // Both rejected renames throw and leave the name Doors.
            Assert.Equal("Doors|front|False", g.Name + "|" + g.Description + "|" + g.Selectable);

            Assert.Equal("", Host.Run("", () => { g.Explode(); ((Group)null).Explode(); }));
            Assert.True(g.IsErased);
            Assert.Equal(1, Groups.Count());
            Assert.Empty(Groups.GetByItem(ids[1]));
        }

        [Fact]
        public void GroupNameIsValidRefusesSpacesAndAllowsALeadingStar()
        {
            Host.NewDrawing();
            var names = new[] { "Doors", "*A12", "two doors", "a<b", "*", null };
            // A leading star is accepted when a name follows it, so "*A12" passes, while "*"
            // alone, a space, '<' and null are all refused.
            Assert.Equal(new[] { true, true, false, false, false, false }, names.Select(GroupExpander.NameIsValid));
        }

        [Fact]
        public void GroupExanderOnlyTakesTheGroupOutOfTheDictionary()
        {
            Host.NewDrawing();
            var ids = Lines(1);
            var g = GroupFactory.Create(Ids(ids));
            // Called with a transaction, Explode removes the group from the dictionary but leaves
            // the object unerased, unlike the overload without tr above.
            In(tr => { g.Explode(tr); return 0; });
            Assert.False(g.IsErased);
            Assert.Equal(0, Groups.Count());
            Assert.Empty(In(tr => GroupReader.GetGroups(ids[0], tr)));
        }

        [Fact]
        public void LayerGetOrCreateMakesAMissingLayerOnce()
        {
            Host.NewDrawing();
            var made = Layer.GetOrCreate("Walls");
            Assert.Equal("Walls", made.Name);
            // A second call with different case returns the same layer, and empty or null names
            // give null instead of a layer.
            Assert.Equal(made.ObjectId, Layer.GetOrCreate("walls").ObjectId);
            Assert.True(Layer.GetOrCreate("") == null && Layer.GetOrCreate(null) == null);
            Assert.Equal(new[] { "0", "Walls" }, Layers.AllNames);
            Assert.True(In(tr => Layers.Has("WALLS", tr)));
            Assert.False(In(tr => Layers.Has("Roof", tr)));
        }

        [Fact]
        public void TextStylesListMakeAndNameTheActiveStyle()
        {
            Host.NewDrawing();
            Assert.Equal(new[] { "Standard" }, TextStyles.Names);
            var id = In(tr => TextStyles.GetOrCreate("Notes", tr));
            Assert.Equal(id, In(tr => TextStyles.GetOrCreate("NOTES", tr)));
            Assert.Equal(new[] { "Standard", "Notes" }, TextStyles.Names);
            try
            {
                // TEXTSTYLE is reset in finally so that a failure here does not leave Notes active
                // for other tests.
                Core.Application.SetSystemVariable("TEXTSTYLE", "Notes");
                Assert.Equal("Notes", TextStyles.Active);
            }
            finally { Core.Application.SetSystemVariable("TEXTSTYLE", "Standard"); }
        }

        static ResultBuffer Data(string app, string text) =>
            new ResultBuffer(new TypedValue((int)DxfCode.ExtendedDataRegAppName, app), new TypedValue((int)DxfCode.ExtendedDataAsciiString, text));

        static string Text(ResultBuffer rb) => string.Join(",", rb.Cast<TypedValue>().Select(v => v.Value));

        [Fact]
        public void XDataIsSavedReadAndRemovedPerApplication()
        {
            Host.NewDrawing();
            var ids = Lines(2);
            // Four forms are used: by id, by id with tr, by opened object with tr, and two saves
            // in one transaction; each application name is registered in turn after the built-in
            // ACAD.
            XData.Save(ids[0], Data("APP1", "one"), "APP1");
            In(tr => XData.Save(ids[0], Data("APP2", "two"), "APP2", tr));
            In(tr => XData.Save(tr.GetObject(ids[1], OpenMode.ForWrite), Data("APP3", "three"), "APP3", tr));
            In(tr => new[] { XData.Save(ids[1], Data("APP4", "four"), "APP4", tr), XData.Save(ids[1], Data("APP5", "five"), "APP5", tr) });
            Assert.Equal(new[] { "ACAD", "APP1", "APP2", "APP3", "APP4", "APP5" }, XDatas.Names);

            Assert.Equal("APP1,one", Text(XData.Get(ids[0], "APP1")));
            Assert.Equal("APP2,two", Text(In(tr => XData.Get(ids[0], "APP2", tr))));
            Assert.Equal("APP3,three", Text(In(tr => XData.Get(tr.GetObject(ids[1], OpenMode.ForRead), "APP3"))));
            Assert.Null(XData.Get(ids[1], "APP1"));

            // Removing APP1 keeps APP2's data on the same line.
            Assert.Equal(ErrorStatus.OK, In(tr => XData.Remove(ids[0], "APP1", tr)));
            Assert.Null(XData.Get(ids[0], "APP1"));
            Assert.Equal("APP2,two", Text(XData.Get(ids[0], "APP2")));

            // An unknown name passes without error, and "app1" erases the APP1 registration, so
            // names compare without regard to case.
            XDatas.EraseDefinition("NoSuchApp");
            XDatas.EraseDefinition("app1");
            Assert.Equal(new[] { "ACAD", "APP2", "APP3", "APP4", "APP5" }, XDatas.Names);
        }

        [Fact]
        public void TaggedMarksAnObjectAndComparesTheTagWithoutCase()
        {
            Host.NewDrawing();
            var ids = Lines(1);
            In(tr =>
            {
                var tag = new Tagged("TAGS", tr);
                var line = tr.GetObject(ids[0], OpenMode.ForWrite);
                // A null object gives NullEntityPointer as a status; the tag value then matches
                // without regard to case, and a Tagged with another name sees nothing.
                Assert.Equal(ErrorStatus.NullEntityPointer, tag.Mark(null, "Red"));
                Assert.False(tag.IsMarked(line, "Red"));
                Assert.Equal(ErrorStatus.OK, tag.Mark(line, "Red"));
                Assert.True(tag.IsMarked(line, "RED"));
                Assert.False(tag.IsMarked(line, "Blue"));
                Assert.False(new Tagged("OTHER", tr).IsMarked(line, "Red"));
                return 0;
            });
            // The tag's name is registered as an application name.
            Assert.Contains("TAGS", XDatas.Names);
        }

        [Fact]
        public void XRecordSplitsAndAppendsAfterTheEarlierEntries()
        {
            // Split cuts the text into chunks of the given length, with the last one shorter, and
            // adds no empty chunk when the length divides evenly.
            Assert.Equal(new[] { "abc", "def", "g" }, XRecord.Split("abcdefg", 3));
            Assert.Equal(new[] { "abc", "def" }, XRecord.Split("abcdef", 3));
            Host.NewDrawing();
            var ids = Lines(1);
            var read = In(tr =>
            {
                var line = tr.GetObject(ids[0], OpenMode.ForWrite);
                XRecord.Append(line, "notes", "first", tr);
                XRecord.Append(line, "notes", new string('x', 90001), tr);
                Assert.True(XRecord.Has(line, "notes", tr));
                Assert.False(XRecord.Has(line, "other", tr));
                XRecord.Read(line, "notes", tr, out List<string> r);
                return r;
            });
            Assert.Equal("first", read[0]);
            // The 90001-character text is appended after "first" in chunks of 45000: 90001 = 45000
            // + 45000 + 1.
            Assert.Equal(new[] { 5, 45000, 45000, 1 }, read.Select(s => s.Length));
        }

        [Fact]
        public void XRecordReadIsEmptyWithoutDictionaryKeyOrData()
        {
            Host.NewDrawing();
            var ids = Lines(1);
            In(tr =>
            {
                var line = tr.GetObject(ids[0], OpenMode.ForWrite);
                // Read gives an empty list and Has is false in three states: no extension
                // dictionary, a dictionary without key k, and k holding an Xrecord with no data.
                Func<bool> readsNothing = () => { XRecord.Read(line, "k", tr, out List<string> r); return r.Count == 0 && !XRecord.Has(line, "k", tr); };
                Assert.True(readsNothing());
                line.CreateExtensionDictionary();
                Assert.True(readsNothing());
                ((DBDictionary)tr.GetObject(line.ExtensionDictionary, OpenMode.ForWrite)).SetAt("k", new Xrecord());
                Assert.True(readsNothing());
                // Append also works on that empty Xrecord and gives just the one entry.
                XRecord.Append(line, "k", "first", tr);
                XRecord.Read(line, "k", tr, out List<string> appended);
                Assert.Equal(new[] { "first" }, appended);
                return 0;
            });
        }
    }
}
