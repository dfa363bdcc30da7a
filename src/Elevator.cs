/*
 * Moves an entity to height h: a polyline gets its Elevation, a block reference keeps X and Y and
 * takes Z as h, and other types stay unchanged.
 */
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.DatabaseServices;

namespace ZWLibrary
{
	public class Elevator
	{
		Entity entity;

		public Elevator(Entity e)
		{
			entity = e;
		}

		public void Elevate(double h)
		{
			if (entity is Polyline)
			{
				(entity as Polyline).Elevation = h;
			}

			if (entity is BlockReference)
			{
				var b = entity as BlockReference;
				Point3d ppt = new Point3d(b.Position.X, b.Position.Y, h);
				b.Position = ppt;
			}

		}
	}
}
