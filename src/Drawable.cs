/*
 * Abstract base for drawing helpers: subclasses draw through the transaction given at construction
 * and collect the ids they create in Drawn.
 */
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Runtime;

namespace ZWLibrary
{
	public abstract class Drawable
	{
		protected Transaction Tr;
		public ObjectIdCollection Drawn;

		public Drawable(Transaction tr)
		{
			Tr = tr;
			Drawn = new ObjectIdCollection();
		}

		public abstract ErrorStatus Draw();

		public abstract int ItemsCount();
	}
}
