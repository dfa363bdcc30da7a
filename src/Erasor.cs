/*
 * Erases each entity in the stored id set through the caller's transaction, skipping ids that are
 * not entities; the caller commits.
 */
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.DatabaseServices;

namespace ZWLibrary
{
	public class Erasor
	{
		ObjectIdCollection _sset;

		public Erasor(ObjectIdCollection sset)
		{
			_sset = sset;
		}

		public void Run(Transaction tr)
		{
			foreach (ObjectId id in _sset)
			{
				Entity e = tr.GetObject(id, OpenMode.ForWrite) as Entity;
				if (e != null)
				{
					e.Erase();
				}
			}
		}
	}
}
