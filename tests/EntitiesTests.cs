/*
 * Tests the drawing helpers in a fresh drawing per test: adding and cloning entities, set
 * operations over ids, elevating and erasing, stripping MText colour codes, copying display
 * properties, the shared command transaction, hatches, raster images, multileader style import and
 * table filling. Entities are drawn through Draw or ZWDrawer, then opened through Open in a
 * transaction that the test either commits or leaves to be disposed. Erased opens its own
 * transaction with openErased set, so erased objects stay readable after commits. Failing calls
 * are run through Host.Run, whose captured output is then checked for the error text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;
using ZWLibrary.Decorators;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;

namespace ZWLibrary.Tests
{
	public class EntitiesTests
	{
		static Database Db => Host.Db;
		static Transaction Tr() => Db.TransactionManager.StartTransaction();
		static T Open<T>(Transaction tr, ObjectId id, OpenMode m = OpenMode.ForRead) where T : DBObject => (T)tr.GetObject(id, m);
		static Point3d P(double x, double y, double z = 0) => new Point3d(x, y, z);
		static Point2d Q(double x, double y) => new Point2d(x, y);
		static ObjectId[] Ids(ObjectIdCollection c) => c.Cast<ObjectId>().ToArray();
		static string Temp(string ext) => Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ext);
		static Line L() => new Line(P(0, 0), P(1, 0));

		/// <summary>
		/// The third GetObject argument lets an erased object be opened, so IsErased can be read
		/// instead of the open failing.
		/// </summary>
		static bool Erased(ObjectId id) { using (var tr = Tr()) return tr.GetObject(id, OpenMode.ForRead, true).IsErased; }

		static ObjectId[] Draw(params Entity[] ents)
		{
			var tr = Tr();
			// ObjectId is read after ZWDrawer.Add has appended each entity; before that it would
			// be null.
			var ids = ents.Select(e => { ZWDrawer.Add(e, tr); return e.ObjectId; }).ToArray();
			tr.Commit();
			return ids;
		}

		/// <summary>
		/// Paper space is opened for write so clones and images can be appended to it.
		/// </summary>
		static BlockTableRecord PaperSpace(Transaction tr) =>
			Open<BlockTableRecord>(tr, Open<BlockTable>(tr, Db.BlockTableId)[BlockTableRecord.PaperSpace], OpenMode.ForWrite);

		[Fact]
		public void DrawerAddsToTheCurrentOrGivenSpace()
		{
			Host.NewDrawing();
			var tr = Tr();
			var ms = Open<BlockTableRecord>(tr, Db.CurrentSpaceId, OpenMode.ForWrite);
			var a = new Line { Layer = "X", ColorIndex = 3 };
			ZWDrawer.Add(a, tr);
			// ZWDrawer.Add resets the layer to "0" and the colour to 256, ByLayer, and appends to
			// the current space.
			Assert.Equal(new object[] { "0", 256, ms.ObjectId }, new object[] { a.Layer, a.ColorIndex, a.OwnerId });

			ZWDrawer.AddLine(Q(1, 2), Q(3, 4), tr, out Line l2);
			ZWDrawer.AddLine(P(0, 0, 5), P(1, 1, 6), tr, out Line l3, ms);
			// The 2D overload places the points at z = 0, while the 3D overload keeps the given Z
			// of 6.
			Assert.Equal(new[] { P(1, 2), P(3, 4), P(1, 1, 6) }, new[] { l2.StartPoint, l2.EndPoint, l3.EndPoint });

			var pts = new List<Point3d> { P(0, 0, 7), P(5, 0, 8), P(5, 5, 9) };
			var pc = new Point3dCollection();
			pts.ForEach(p => pc.Add(p));
			ZWDrawer.AddPolyline(pts, tr, out Polyline p1);
			ZWDrawer.AddPolyline(pc, tr, out Polyline p2);
			ZWDrawer.AddPolyline(Q(1, 1), Q(2, 2), tr, out Polyline p3);
			ZWDrawer.AddPolyline(P(1, 1, 3), P(2, 2, 3), tr, out Polyline p4, ms);
			// Both 3D point overloads drop the Z values 7, 8 and 9, so every vertex lies at z = 0.
			foreach (var p in new[] { p1, p2 }) Assert.Equal(new[] { P(0, 0), P(5, 0), P(5, 5) }, new[] { 0, 1, 2 }.Select(p.GetPoint3dAt));
			Assert.Equal(new[] { P(1, 1), P(2, 2) }, new[] { p3.GetPoint3dAt(0), p4.GetPoint3dAt(1) });

			ZWDrawer.AddSpline(P(0, 0), P(9, 0), out Spline sp, tr, ObjectId.Null);
			// With ObjectId.Null as the space, the spline goes to the current space.
			Assert.Equal(ms.ObjectId, sp.OwnerId); // the id form of Add

			var ps = PaperSpace(tr);
			l3.Layer = "Walls";
			l3.ColorIndex = 1;
			// The layer and colour are set before cloning so the test can see that clones copy
			// them; clones keep the order of the source ids.
			ZWDrawer.Clone(new ObjectIdCollection(new[] { l3.ObjectId, p1.ObjectId }), out ObjectIdCollection clones, tr, ps);
			var copies = Ids(clones).Select(id => Open<Entity>(tr, id)).ToArray();
			Assert.Equal(new object[] { P(1, 1, 6), "Walls", 1 }, new object[] { Assert.IsType<Line>(copies[0]).EndPoint, copies[0].Layer, copies[0].ColorIndex });
			Assert.IsType<Polyline>(copies[1]);
			Assert.All(copies, c => Assert.Equal(ps.ObjectId, c.OwnerId));
		}

		[Fact]
		public void EntitiesTransformRecolourFilterAndErase()
		{
			Host.NewDrawing();
			var ids = Draw(L(), new Polyline(), new MText());
			var set = new Entities(ids);
			var tr = Tr();
			// A displacement of 5 along Y moves the line's end from (1, 0) to (1, 5).
			set.TransformBy(Matrix3d.Displacement(new Vector3d(0, 5, 0)), tr);
			set.SetColor(2, tr);
			Assert.Equal(P(1, 5), Open<Line>(tr, ids[0]).EndPoint);
			Assert.Equal(2, Open<MText>(tr, ids[2]).ColorIndex);
			Assert.Equal(new[] { ids[1] }, Ids(set.Filter(typeof(Polyline), tr)));
			// Line and Polyline derive from Curve, yet filtering by Curve gives nothing, so Filter
			// matches the exact type only.
			Assert.Empty(set.Filter(typeof(Curve), tr));
			Assert.Equal(new[] { ids[0] }, Ids(set.Filter(typeof(Line))));
			Assert.Equal(new[] { ids[2] }, Ids(set.Filter("AcDbMText")));
			Open<Line>(tr, ids[0], OpenMode.ForWrite).Layer = "Walls";
			Assert.Equal(new[] { ids[0] }, Ids(set.FilterByLayer("Walls", tr)));
			// The layer filter is case-sensitive: "walls" does not match "Walls".
			Assert.Empty(set.FilterByLayer("walls", tr));
			set.Erase(tr);
			tr.Commit();
			Assert.All(ids, id => Assert.True(Erased(id)));
		}

		[Fact]
		public void EraseInItsOwnTransactionErasesNothingWhenItFails()
		{
			Host.NewDrawing();
			var ids = Draw(L(), L(), L());
			new Entities(new[] { ids[0], ids[1] }).Erase();
			Assert.True(Erased(ids[0]) && Erased(ids[1]));
			// ids[0] is already erased, so this Erase fails with WasErased in the output and
			// ids[2], though listed first, is left as it was.
			Assert.Contains("WasErased", Host.Run("", () => new Entities(new[] { ids[2], ids[0] }).Erase()));
			Assert.False(Erased(ids[2]));
		}

		[Fact]
		public void ErasorElevatorMTextAndPropertiesClone()
		{
			Host.NewDrawing();
			var block = new BlockReference(P(1, 2, 3), ObjectId.Null);
			var pl = new Polyline { Elevation = 1 };
			var ids = Draw(L(), pl, block, new MText { Contents = @"{\C1;red} \c255;x\H2;" });
			var tr = Tr();
			foreach (var id in ids.Take(3)) new Elevator(Open<Entity>(tr, id, OpenMode.ForWrite)).Elevate(9);
			// The polyline's elevation and the block's Z become 9, while the line's end keeps Z =
			// 0.
			Assert.Equal(new[] { 9.0, 9, 0 }, new[] { pl.Elevation, block.Position.Z, Open<Line>(tr, ids[0]).EndPoint.Z });
			var m = Open<MText>(tr, ids[3]);
			// The MText is open only for read here, so its contents keep the \C1; code.
			m.RemoveColorFormating();
			Assert.Contains(@"\C1;", m.Contents);
			m.UpgradeOpen();
			m.RemoveColorFormating();
			// Once open for write, the \C1; and \c255; colour codes go, while braces and the \H2;
			// height code stay.
			Assert.Equal(@"{red} x\H2;", m.Contents);
			new Erasor(new ObjectIdCollection(ids.Take(2).ToArray())).Run(tr);
			tr.Commit();
			// The Erasor erased the line and the polyline; the block reference stays.
			Assert.Equal(new[] { true, true, false }, ids.Take(3).Select(Erased));

			var from = new Polyline { Layer = "A", ColorIndex = 5, LineWeight = LineWeight.LineWeight050, Plinegen = true };
			from.AddVertexAt(0, Q(0, 0), 0, 2, 2);
			pl.AddVertexAt(0, Q(0, 0), 0, 0, 0);
			// The width 2 of the source's first vertex becomes ConstantWidth; the null-source call
			// after it leaves every copied value in place.
			PropertiesClone.Format(pl, from);
			PropertiesClone.Format(pl, (Entity)null);
			Assert.Equal(new object[] { "A", 5, LineWeight.LineWeight050, 2.0, true }, new object[] { pl.Layer, pl.ColorIndex, pl.LineWeight, pl.ConstantWidth, pl.Plinegen });
			var h = new Hatch { PatternScale = 3, Layer = "H" };
			h.SetHatchPattern(HatchPatternType.UserDefined, "ANSI31");
			var h2 = new Hatch();
			PropertiesClone.Format(h2, h);
			PropertiesClone.Format(pl, null);
			// Null on either side is tolerated without throwing.
			PropertiesClone.Format(null, h);
			Assert.Equal(new object[] { "H", 3.0, "ANSI31" }, new object[] { h2.Layer, h2.PatternScale, h2.PatternName });
		}

		[Fact]
		public void ActiveCommandSharesOneTransactionUntilCommit()
		{
			Host.NewDrawing();
			// ActiveCommand.tr and ActiveSpace give the same objects on each read until Commit.
			var tr = ActiveCommand.tr;
			var space = ActiveCommand.ActiveSpace;
			Assert.Same(tr, ActiveCommand.tr);
			Assert.Same(space, ActiveCommand.ActiveSpace);
			Assert.True(space.IsWriteEnabled && space.ObjectId == Db.CurrentSpaceId);
			var line = L();
			ZWDrawer.Add(line, ActiveCommand.tr, ActiveCommand.ActiveSpace);
			ActiveCommand.Commit();
			Assert.False(Erased(line.ObjectId));
			// After Commit a new transaction is handed out and the space is open for write again;
			// the last Commit closes that transaction.
			Assert.NotSame(tr, ActiveCommand.tr);
			Assert.True(ActiveCommand.ActiveSpace.IsWriteEnabled);
			ActiveCommand.Commit();
		}

		[Fact]
		public void HatchFactoryMakesSolidAssociativeHatches()
		{
			Host.NewDrawing();
			var pl = new Polyline { Closed = true };
			// The vertices are (0, 0), (4, 3) and (0, 3), so the closed triangle's extents end at
			// (4, 3).
			for (int i = 0; i < 3; i++) pl.AddVertexAt(i, Q(i == 1 ? 4 : 0, i == 0 ? 0 : 3), 0, 0, 0);
			var id = Draw(pl)[0];
			var tr = Tr();
			HatchFactory.Create(Open<Entity>(tr, id), tr, out Hatch h1);
			HatchFactory.Create(id, tr, out Hatch h2);
			foreach (var h in new[] { h1, h2 })
				Assert.Equal(new object[] { "SOLID", true, P(4, 3) }, new object[] { h.PatternName, h.Associative, h.GeometricExtents.MaxPoint });
			Assert.Contains("ANSI31", Hatches.Names);
		}

		[Fact]
		public void RasterImportsOneDefinitionAndInsertsImages()
		{
			Host.NewDrawing();
			var file = Temp(".png");
			// An 8 x 4 bitmap saved to a temporary PNG file serves as the image.
			using (var bmp = new System.Drawing.Bitmap(8, 4)) bmp.Save(file);
			var raster = new Raster(file);
			var tr = Tr();
			var def = raster.Import(tr);
			Assert.Equal(new Vector2d(8, 4), def.Size);
			// A second Import returns the same definition, so one file gives one definition.
			Assert.Equal(def.ObjectId, raster.Import(tr).ObjectId);
			var dict = Open<DBDictionary>(tr, RasterImageDef.GetImageDictionary(Db));
			// The image dictionary keys the definition by the file name without extension.
			Assert.Equal(def.ObjectId, dict.GetAt(Path.GetFileNameWithoutExtension(file)));
			var other = Path.Combine(Directory.CreateDirectory(Temp("")).FullName, Path.GetFileName(file));
			using (var bmp = new System.Drawing.Bitmap(2, 6)) bmp.Save(other);
			// A file with the same name in another folder gives a definition with that file's own
			// 2 x 6 size.
			Assert.Equal(new Vector2d(2, 6), new Raster(other).Import(tr).Size);

			// Inserted at (10, 20) with size (30, 40), the image spans to (40, 60).
			var img = raster.Insert(Q(10, 20), new Vector2d(30, 40), tr);
			var ext = img.GeometricExtents;
			Assert.Equal(new object[] { P(10, 20), P(40, 60), true, def.ObjectId, Db.CurrentSpaceId },
				new object[] { ext.MinPoint, ext.MaxPoint, img.ShowImage, img.ImageDefId, img.OwnerId });
			var e3 = raster.Insert(Q(1, 1), new Extents3d(P(0, 0), P(2, 3)), tr);
			var e2 = raster.Insert(Q(1, 1), new Extents2d(0, 0, 5, 6), tr);
			// An Extents3d of 2 x 3 at (1, 1) ends at (3, 4); an Extents2d of 5 x 6 ends at (6,
			// 7).
			Assert.Equal(new[] { P(3, 4), P(6, 7) }, new[] { e3.GeometricExtents.MaxPoint, e2.GeometricExtents.MaxPoint });
			var ps = PaperSpace(tr);
			Assert.Equal(ps.ObjectId, raster.Insert(Q(0, 0), new Vector2d(1, 1), tr, ps).OwnerId);

			RasterImage none = null;
			// Inserting a file that does not exist fails with an exception in the output and
			// returns nothing.
			Assert.Contains("Exception", Host.Run("", () => none = new Raster(Temp(".png")).Insert(Q(0, 0), new Vector2d(1, 1), tr)));
			Assert.Null(none);
		}

		[Fact]
		public void MLeaderStyleImporterCopiesTheStyleAndItsArrowBlock()
		{
			Host.NewDrawing();
			var file = Temp(".dwg");
			// The source describes block Dot holding one line and two styles, of which Notes uses
			// Dot as its arrow.
			File.WriteAllLines(file, new[] { "BLOCK Dot 0,0", "LINE 0,0 1,1", "ENDBLOCK", "MLEADERSTYLE Notes", "ArrowSize 3.5",
				"EnableLanding false", "TextColor 1", "ArrowSymbolId Dot", "ENDMLEADERSTYLE", "MLEADERSTYLE Plain", "ArrowSize 2", "ENDMLEADERSTYLE" });
			var imp = new MLeaderStyleImporter(file);
			Assert.Equal(ErrorStatus.OK, imp.Import("Plain"));
			Assert.Equal(ErrorStatus.OK, imp.Import("Notes"));
			Assert.Equal(ErrorStatus.KeyNotFound, imp.Import("Other"));
			// A missing style gives KeyNotFound and a missing file gives FileNotFound.
			Assert.Equal(ErrorStatus.FileNotFound, new MLeaderStyleImporter(file + "x").Import("Notes"));
			var tr = Tr();
			var dict = Open<DBDictionary>(tr, Db.MLeaderStyleDictionaryId);
			var st = Open<MLeaderStyle>(tr, dict.GetAt("Notes"));
			Assert.Equal(new object[] { 3.5, false, (short)1 }, new object[] { st.ArrowSize, st.EnableLanding, st.TextColor.ColorIndex });
			var arrow = Open<BlockTableRecord>(tr, st.ArrowSymbolId);
			// The arrow block is copied into this drawing together with its one entity.
			Assert.Equal(new object[] { "Dot", Db, 1 }, new object[] { arrow.Name, arrow.Database, arrow.Cast<ObjectId>().Count() });
			Assert.False(dict.Contains("Other"));
			Assert.Equal(2.0, Open<MLeaderStyle>(tr, dict.GetAt("Plain")).ArrowSize);
		}

		[Fact]
		public void TableInsertWritesTheDataAndWideningNeverNarrows()
		{
			Host.NewDrawing();
			var data = new DataTable();
			foreach (var c in new[] { "Id", "Name", "Note" }) data.Columns.Add(c);
			data.Rows.Add("1", "Door", "a very long comment here");
			data.Rows.Add("2", "Window", "x");
			var tb = new Table();
			var tr = Tr();
			ZWDrawer.Add(tb, tr);
			var output = Host.Run("", () => tb.Insert(data, tr, "Writing"));
			Assert.Contains("\"Writing\"", output);
			// Insert reports progress under the given label, ending at 4 of the range 0..4.
			Assert.Contains("4 of 0..4", output);
			Assert.Equal(new[] { 4, 2 }, new[] { tb.Rows.Count, tb.Columns.Count });
			// Rows 1 to 3 hold the header and the two data rows; the Id column is not written,
			// leaving two columns.
			Assert.Equal(new[] { "Name", "Note", "Door", "a very long comment here", "Window", "x" },
				from r in new[] { 1, 2, 3 } from c in new[] { 0, 1 } select tb.Cells[r, c].TextString);

			var narrow = tb.Columns[0].Width;
			tb.EnsureWordsNotWrapping(tr);
			var m = new MText { TextHeight = tb.Cells[2, 1].TextHeight.Value, Contents = tb.Cells[2, 1].TextString };
			// Column 1 grows to the width of its longest text plus one text height.
			Assert.Equal(m.ActualWidth + m.TextHeight, tb.Columns[1].Width, 6);
			// Column 0 already fits its words, so its width is not reduced.
			Assert.Equal(narrow, tb.Columns[0].Width);
		}
	}
}
