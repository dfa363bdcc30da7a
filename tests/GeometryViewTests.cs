/*
 * Tests angle, extents, polyline, view and zoom helpers in a fresh drawing per test. Entities are
 * appended by Add in their own committed transactions; views are set through the editor by SetView
 * and read back through CurentView, so each zoom is checked by the box that View returns. The
 * helpers that send commands are checked by their text in the console output, captured by Host.Run
 * or by a swapped Console.Out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Library;
using Xunit;
using ZWLibrary.services;
using ZWLibrary.services.AreaReaders;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using Core = ZwSoft.ZwCAD.ApplicationServices.Core;

namespace ZWLibrary.Tests
{
    public class GeometryViewTests
    {
        const double Pi = Math.PI;

        /// <summary>
        /// Appends the entity to the current space and commits at once, so later reads in other
        /// transactions see it.
        /// </summary>
        static ObjectId Add(Entity e)
        {
            using (var tr = Host.Db.TransactionManager.StartTransaction())
            {
                ObjectId id = ((BlockTableRecord)tr.GetObject(Host.Db.CurrentSpaceId, OpenMode.ForWrite)).AppendEntity(e);
                tr.AddNewlyCreatedDBObject(e, true);
                tr.Commit();
                return id;
            }
        }

        /// <summary>
        /// Takes x, y pairs; vertex i / 2 comes from xy[i] and xy[i + 1].
        /// </summary>
        static Polyline Pline(params double[] xy)
        {
            var p = new Polyline();
            for (int i = 0; i < xy.Length; i += 2) p.AddVertexAt(i / 2, new Point2d(xy[i], xy[i + 1]), 0, 0, 0);
            return p;
        }

        static void AssertPoint(double x, double y, double z, Point3d p)
        {
            Assert.Equal(x, p.X, 9); Assert.Equal(y, p.Y, 9); Assert.Equal(z, p.Z, 9);
        }

        static void AssertBox(double x0, double y0, double x1, double y1, Extents3d e)
        {
            Assert.Equal(x0, e.MinPoint.X, 9); Assert.Equal(y0, e.MinPoint.Y, 9);
            Assert.Equal(x1, e.MaxPoint.X, 9); Assert.Equal(y1, e.MaxPoint.Y, 9);
        }

        /// <summary>
        /// Sets the view's center, size and target, the target defaulting to the origin.
        /// </summary>
        static void SetView(double cx, double cy, double w, double h, Point3d target = new Point3d())
        {
            var ed = Core.Application.DocumentManager.MdiActiveDocument.Editor;
            using (var v = ed.GetCurrentView()) { v.CenterPoint = new Point2d(cx, cy); v.Width = w; v.Height = h; v.Target = target; ed.SetCurrentView(v); }
        }

        static Extents3d View() => new Extents3d(CurentView.Min, CurentView.Max);

        [Fact]
        public void AnglesProjectionAndPointConversion()
        {
            Host.NewDrawing();
            // The point overload gives angles in (0, 2π]: straight down is 3π/2 and along +X is
            // 2π, not 0.
            Assert.Equal(3 * Pi / 2, AngleCalculator.AngleOXInRadians(Point3d.Origin, new Point3d(0, -1, 0)), 9);
            Assert.Equal(2 * Pi, AngleCalculator.AngleOXInRadians(Point3d.Origin, new Point3d(1, 0, 0)), 9);
            Assert.Equal(Pi / 2, AngleCalculator.AngleOXInRadians(new Point3d(1, 1, 0), new Point3d(1, 3, 0)), 9);
            // The vector overload gives π/2 for (0, -1), unlike 3π/2 from the point overload for
            // the same direction.
            Assert.Equal(Pi / 2, AngleCalculator.AngleOXInRadians(new Vector3d(0, -1, 0)), 9);
            Assert.Equal(7 * Pi / 4, AngleCalculator.ComputeAngle(new Point3d(2, 2, 0), Point3d.Origin, new Vector3d(0, -1, 0), Matrix3d.Identity), 9);
            Assert.Equal(Pi / 4, new Vector3d(-2, -2, 0).Azimuth(), 9);
            // Gives (1, 0), the foot of the perpendicular from (1, 3) to the line through the
            // origin and (2, 0).
            AssertPoint(1, 0, 0, new Point3d(1, 3, 0).PPA(Point3d.Origin, new Point3d(2, 0, 0)));
            AssertPoint(1, 2, 0, new Point2d(1, 2).As3D());
            Assert.Equal(new Point2d(1, 2), new Point3d(1, 2, 3).As2D());
        }

        [Fact]
        public void ExtentsOfIdsAndEntitiesCoverThemAll()
        {
            Host.NewDrawing();
            var a = new Line(new Point3d(0, 0, 0), new Point3d(2, 1, 0));
            var b = new Line(new Point3d(-1, 3, 0), new Point3d(1, 5, 2));
            var ids = new ObjectIdCollection(new[] { Add(a), Add(b) });
            // The box covers both lines: x from -1 to 2, y from 0 to 5.
            AssertBox(-1, 0, 2, 5, ids.GeometricExtents());
            using (var tr = Host.Db.TransactionManager.StartTransaction())
                AssertBox(-1, 0, 2, 5, ids.GeometricExtents(tr));
            AssertBox(-1, 0, 2, 5, new List<Entity> { a, b }.GeometricExtents(null));
            // An entity without extents (an empty polyline) gives the empty box.
            ids.Add(Add(new Polyline()));
            Host.Run("", () => Assert.True(ids.GeometricExtents().IsEqualTo(new Extents3d())));
            Assert.True(new List<Entity> { a, new Polyline() }.GeometricExtents(null).IsEqualTo(new Extents3d()));
        }

        [Fact]
        public void ExtentsHelpersMeasureAndConvert()
        {
            Host.NewDrawing();
            var e = new Extents3d(new Point3d(1, 2, 5), new Point3d(4, 8, 9));
            Assert.Equal(3, e.Width()); Assert.Equal(6, e.Height());
            var e2 = e.To2d();
            Assert.Equal(new Vector2d(3, 6), e2.Size());
            Assert.Equal(3, e2.Width()); Assert.Equal(6, e2.Height());
            Assert.Equal(new Vector3d(3, 6, 4), e.Size());
            // LeftTop takes min X, max Y and min Z, giving (1, 8, 5); RightBottom gives (4, 2, 5).
            AssertPoint(1, 8, 5, e.LeftTop()); AssertPoint(4, 2, 5, e.RightBottom());
            AssertPoint(2.5, 5, 7, e.Center());
            AssertBox(1, 2, 4, 8, e.ToBBox().ToExtents());
            AssertBox(1, 2, 4, 8, e2.ToBBox().ToExtents());
            // Contains ignores Z, since z = 100 still counts, and includes the box's edges.
            Assert.True(e.Contains(new Point3d(1, 8, 100)) && e.Contains(new Point3d(4, 2, 0)));
            foreach (var p in new[] { new Point3d(0.9, 5, 5), new Point3d(4.1, 5, 5), new Point3d(2, 1.9, 5), new Point3d(2, 8.1, 5) })
                Assert.False(e.Contains(p));
            // Adding the 2D point (5, 9) grows the box's maximum to it.
            e.AddPoint(new Point2d(5, 9));
            AssertBox(1, 2, 5, 9, e);
        }

        [Fact]
        public void MTextsRealExtentsSpanAllLabels()
        {
            Host.NewDrawing();
            // Both an empty list and null give null rather than an empty box.
            Assert.Null(MTextsRealExtentsCalculator.GetRealExtents2d(new List<MText>()));
            Assert.Null(MTextsRealExtentsCalculator.GetRealExtents3d(null));
            var a = new MText { Contents = "AB", TextHeight = 1, Location = new Point3d(0, 10, 3) };
            var b = new MText { Contents = "X", TextHeight = 2, Location = new Point3d(5, 0, 3) };
            var labels = new List<MText> { a, b };
            Extents3d eb = b.GeometricExtents;
            var e2 = MTextsRealExtentsCalculator.GetRealExtents2d(labels).Value;
            // The span runs from a's left edge at x = 0 and its top at y = 10 to b's right and
            // bottom edges.
            AssertBox(0, eb.MinPoint.Y, eb.MaxPoint.X, 10, new Extents3d(e2.MinPoint.As3D(), e2.MaxPoint.As3D()));
            AssertBox(0, eb.MinPoint.Y, eb.MaxPoint.X, 10, MTextsRealExtentsCalculator.GetRealExtents3d(labels).Value);
        }

        [Fact]
        public void PolylineCoordinatesLongestEdgeAndArea()
        {
            Host.NewDrawing();
            var p = Pline(0, 0, 3, 0, 3, 5);
            // Edges have lengths 3 and 5, and the longer one ends at vertex 2.
            Assert.Equal(2, p.LongestEdgeIndex());
            p.Closed = true; p.Elevation = 7;
            Assert.Equal(new[] { new Point2d(0, 0), new Point2d(3, 0), new Point2d(3, 5) }, p.Coordinates());
            // Coordinates3d takes Z from the elevation 7.
            AssertPoint(3, 5, 7, p.Coordinates3d()[2]);
            Assert.Equal(Pi / 2, p.LongestEdgeRotation(Vector3d.XAxis), 9);
            // With two equal edges of length 4, the first one is reported.
            Assert.Equal(1, Pline(0, 0, 4, 0, 4, 4).LongestEdgeIndex());
            var sq = Pline(0, 0, 4, 0, 4, 3, 0, 3);
            sq.Closed = true;
            ObjectId sqId = Add(sq), lineId = Add(new Line(Point3d.Origin, new Point3d(5, 5, 0)));
            using (var tr = Host.Db.TransactionManager.StartTransaction())
            {
                // The closed 4 x 3 rectangle gives 12; a line gives 0.
                Assert.Equal(12, new AnyEntityAreaReader(sqId, tr).Area(), 9);
                Assert.Equal(0, new AnyEntityAreaReader(lineId, tr).Area());
            }
        }

        [Fact]
        public void EyeToWorldFollowsTargetAndTwist()
        {
            Host.NewDrawing();
            var view = new ViewTableRecord { Target = new Point3d(1, 2, 0), ViewDirection = Vector3d.ZAxis, ViewTwist = Pi / 2 };
            // With target (1, 2) and twist π/2, the eye point (1, 0) is turned to (0, -1) and
            // shifted by the target to (1, 1); WorldToEye maps it back.
            AssertPoint(1, 1, 0, new Point3d(1, 0, 0).TransformBy(view.EyeToWorld()));
            AssertPoint(1, 0, 0, new Point3d(1, 1, 0).TransformBy(view.WorldToEye()));
            Assert.Throws<ArgumentNullException>(() => ((ViewTableRecord)null).EyeToWorld());
        }

        [Fact]
        public void CurrentViewIsReadFromTheSystemVariables()
        {
            Host.NewDrawing();
            SetView(5, 5, 10, 5);
            var ext = ActiveView.Extents;
            // Center (5, 5) with width 10 and height 5 gives the box (0, 2.5) to (10, 7.5).
            Assert.Equal(new Point2d(0, 2.5), ext.MinPoint); Assert.Equal(new Point2d(10, 7.5), ext.MaxPoint);
            AssertPoint(5, 5, 0, CurentView.Center);
            Assert.Equal(5, CurentView.Height, 9); Assert.Equal(10, CurentView.Width, 9);
            AssertPoint(0, 2.5, 0, CurentView.Min); AssertPoint(10, 7.5, 0, CurentView.Max);
            AssertBox(0, 2.5, 10, 7.5, CurentView.Size);
            Assert.NotNull(new CurentView().ActveView);
            AssertBox(0, 2.5, 10, 7.5, new VisibleAreaSelect().Selected().ToExtents());
        }

        [Fact]
        public void ZoomToObjectsExtentsAndGroups()
        {
            Host.NewDrawing();
            ObjectId a = Add(new Line(new Point3d(0, 0, 0), new Point3d(10, 4, 0)));
            ObjectId b = Add(new Line(new Point3d(20, 0, 0), new Point3d(30, 10, 0)));
            // A target makes eye and world coordinates differ.
            SetView(0, 0, 1, 1, new Point3d(100, 50, 0));
            Zoom.Objects(new ObjectIdCollection(new[] { a, b }));
            // The lines span (0, 0) to (30, 10); the view keeps their center and width and grows
            // the height to 15, giving y from -2.5 to 12.5.
            AssertBox(0, -2.5, 30, 12.5, View());
            using (var tr = Host.Db.TransactionManager.StartTransaction())
            {
                Zoom.Extends(a, tr);
                // Line a spans 10 x 4, so the height grows to 5 around y = 2.
                AssertBox(0, -0.5, 10, 4.5, View());
                Zoom.Objects(new ObjectIdCollection(new[] { b }), tr);
                // Line b spans 10 x 10, so here the width grows to 20 around x = 25.
                AssertBox(15, 0, 35, 10, View());
            }
            Zoom.Extends(new Extents2d(0, 0, 4, 1));
            // The 4 x 1 box becomes 4 x 2 around y = 0.5.
            AssertBox(0, -0.5, 4, 1.5, View());
            Zoom.Extends();
            // Without arguments the zoom covers both lines.
            AssertBox(0, -2.5, 30, 12.5, View());
            Zoom.Extends(new Extents3d());
            // An empty box leaves the view as it was.
            AssertBox(0, -2.5, 30, 12.5, View());
            Zoom.Groups(new ObjectIdCollection(new[] { GroupFactory.Create(new ObjectIdCollection(new[] { a })).ObjectId }));
            AssertBox(0, -0.5, 10, 4.5, View());
            new ByZWCommandZoom().Zoom(new BBox());
            // An empty BBox also leaves the view unchanged.
            AssertBox(0, -0.5, 10, 4.5, View());
            var box = new BBox();
            box.Add(new Library.Point(20, 0, 0)); box.Add(new Library.Point(30, 10, 0));
            new ByZWCommandZoom().Zoom(box);
            AssertBox(15, 0, 35, 10, View());
        }

        /// <summary>
        /// Records CMDECHO at each written line, so the test sees its value while the zoom strings
        /// are sent.
        /// </summary>
        class EchoWatch : StringWriter
        {
            public string Echo = "";
            public override void WriteLine(string value) { Echo += Core.Application.GetSystemVariable("CMDECHO"); base.WriteLine(value); }
        }

        [Fact]
        public void ZoomScaleAndCenterSendZoomStrings()
        {
            Host.NewDrawing();
            var oldOut = Console.Out; var watch = new EchoWatch();
            try
            {
                // LUPREC 2 sets two decimals in the zoom strings; the finally block restores the
                // console and LUPREC 4.
                Core.Application.SetSystemVariable("LUPREC", 2);
                Console.SetOut(watch);
                Zoom.Scale(1234.5);
                Zoom.Center(new Point3d(1.5, -2, 0));
            }
            finally { Console.SetOut(oldOut); Core.Application.SetSystemVariable("LUPREC", 4); }
            Assert.Contains("\"_ZOOM _S 1234.50x \"", watch.ToString());
            Assert.Contains("\"_ZOOM _c 1.50,-2.00  \"", watch.ToString());
            // The two records are 1 and then 0, and CMDECHO is 1 again after the calls.
            Assert.Equal("10", watch.Echo);
            Assert.Equal(1, Convert.ToInt32(Core.Application.GetSystemVariable("CMDECHO")));
        }

        [Fact]
        public void RegenSendsTheRegenCommand()
        {
            Host.NewDrawing();
            // Both UpdateScreen and Run are called, and the output must contain the REGEN command
            // string.
            Assert.Contains("\"_REGEN \"", Host.Run("", () => { Regen.UpdateScreen(); Regen.Run(); }));
        }
    }
}
