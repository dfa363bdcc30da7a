/*
 * Creates entities and appends them to a block table record through the caller's transaction,
 * which must stay open and which the caller commits. The line, polyline and spline helpers build
 * geometry and pass it to one of two Add overloads. These use the working database's current space
 * when no space is given. Each method returns ErrorStatus.OK, and failures surface as exceptions.
 */
using Library;
using System.Collections.Generic;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;
using ZwSoft.ZwCAD.EditorInput;

namespace ZWLibrary
{
	public class ZWDrawer
	{
		public static ErrorStatus AddLine(Point2d sp, Point2d ep, Transaction tr, out Line line, BlockTableRecord space = null)
		{
			// Point2d input is placed at Z = 0.
			line = new Line(new Point3d(sp.X, sp.Y, 0.0), new Point3d(ep.X, ep.Y, 0.0));
			return ZWDrawer.Add(line, tr, space);
		}

		public static ErrorStatus AddLine(Point3d sp, Point3d ep, Transaction tr, out Line line, BlockTableRecord space = null)
		{
			line = new Line(sp, ep);
			return ZWDrawer.Add(line, tr, space);
		}

		public static ErrorStatus Add(Entity ent, Transaction tr, BlockTableRecord space = null)
		{
			// Applies the database's current settings, such as layer and color, before the entity
			// is appended.
			ent.SetDatabaseDefaults();
			if (space == null)
			{
				Database database = HostApplicationServices.WorkingDatabase;
				space = (tr.GetObject(database.CurrentSpaceId, OpenMode.ForWrite, false) as BlockTableRecord);
			}
			space.AppendEntity(ent);
			// Registering the new object ties it to the transaction, so it is committed or rolled
			// back along with it.
			tr.AddNewlyCreatedDBObject(ent, true);
			return ErrorStatus.OK;
		}

		/// <summary>
		/// Takes the space as an id and, unlike the overload above, does not call
		/// SetDatabaseDefaults; an id that is not a BlockTableRecord makes the cast throw.
		/// </summary>
		public static ErrorStatus Add(Entity entity, Transaction tr, ObjectId space)
		{
			if (space.IsNull)
			{
				space = HostApplicationServices.WorkingDatabase.CurrentSpaceId;
			}

			BlockTableRecord blockTableRecord = (BlockTableRecord)tr.GetObject(space, OpenMode.ForWrite, false);
			blockTableRecord.AppendEntity(entity);
			tr.AddNewlyCreatedDBObject(entity, true);
			return ErrorStatus.OK;
		}

		public static ErrorStatus AddPolyline(Point2d p1, Point2d p2, Transaction tr, out Polyline polyline, BlockTableRecord space = null)
		{
			return ZWDrawer.AddPolyline(new List<Point2d>
			{
			p1,
			p2
			}, tr, out polyline, space);
		}

		public static ErrorStatus AddPolyline(Point3d p1, Point3d p2, Transaction tr, out Polyline polyline, BlockTableRecord space = null)
		{
			return ZWDrawer.AddPolyline(new List<Point3d>
			{
			p1,
			p2
			}, tr, out polyline, space);
		}

		public static ErrorStatus AddPolyline(List<Point2d> coordinates, Transaction tr, out Polyline polyline, BlockTableRecord space = null)
		{
			polyline = new Polyline();
			int num = 0;
			foreach (Point2d coordinate in coordinates)
			{
				// Vertices go in list order with zero bulge and zero widths, which gives straight
				// segments.
				polyline.AddVertexAt(num, coordinate, 0.0, 0.0, 0.0);
				num++;
			}
			return ZWDrawer.Add(polyline, tr, space);
		}

		public static ErrorStatus AddPolyline(List<Point3d> coordinates, Transaction tr, out Polyline polyline, BlockTableRecord space = null)
		{
			polyline = new Polyline();
			int num = 0;
			foreach (Point3d coordinate in coordinates)
			{
				// As2D drops Z, and the polyline's elevation is not set here.
				polyline.AddVertexAt(num, coordinate.As2D(), 0.0, 0.0, 0.0);
				num++;
			}
			return ZWDrawer.Add(polyline, tr, space);
		}

		public static ErrorStatus AddPolyline(Point3dCollection coordinates, Transaction tr, out Polyline polyline, BlockTableRecord space = null)
		{
			polyline = new Polyline();
			int num = 0;
			foreach (Point3d coordinate in coordinates)
			{
				polyline.AddVertexAt(num, coordinate.As2D(), 0.0, 0.0, 0.0);
				num++;
			}
			return ZWDrawer.Add(polyline, tr, space);
		}

		public static ErrorStatus AddSpline(Point3d P1, Point3d P2, out Spline result, Transaction tr, ObjectId space)
		{
			Point3dCollection point3dCollection = new Point3dCollection();
			point3dCollection.Add(P1);
			point3dCollection.Add(P2);
			Vector3d direction = P2 - P1;
			Vector3d direction2 = P2 - P1;
			// Fits a spline through the two points with both end tangents along P2 - P1, order 4
			// and zero fit tolerance. PurgeFitData then drops the fit data and leaves the
			// control-point form.
			result = new Spline(point3dCollection, direction, direction2, 4, 0.0);
			result.PurgeFitData();
			ErrorStatus errorStatus = ZWDrawer.Add(result, tr, space);
			bool flag = errorStatus != ErrorStatus.OK;
			ErrorStatus result2;
			if (flag)
			{
				result2 = errorStatus;
			}
			else
			{
				result2 = ErrorStatus.OK;
			}
			return result2;
		}

		public static ErrorStatus Clone(ObjectIdCollection items, out ObjectIdCollection clones, Transaction tr, BlockTableRecord space)
		{
			clones = new ObjectIdCollection();
			foreach (ObjectId objectId in items)
			{
				// Clone makes an in-memory copy that is not yet in the database; it gets an
				// ObjectId only after Add appends it, hence the order below.
				Entity entity = (tr.GetObject(objectId, OpenMode.ForRead, false) as Entity).Clone() as Entity;
				bool flag = entity != null;
				if (flag)
				{
					// A null space adds the copy to the current space.
					ZWDrawer.Add(entity, tr, space?.ObjectId ?? ObjectId.Null);
					clones.Add(entity.ObjectId);
				}
			}
			return ErrorStatus.OK;
		}
	}
}
