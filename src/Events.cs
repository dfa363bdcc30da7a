/*
 * Event argument types that carry an error status, ids, an entity with its transaction, a point or
 * a transaction, plus exception types with no message that serve as signals.
 */
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;
using ZwSoft.ZwCAD.EditorInput;
using System;
using System.Collections.Generic;
using System.Linq;


namespace ZWLibrary
{
	public class ErrorArgs : EventArgs
	{
		private ErrorStatus Es;

		public ErrorArgs(ErrorStatus es)
		{
			Es = es;
		}


		/// <summary>
		/// Yields the enum member name of the status.
		/// </summary>
		public override string ToString()
		{
			return Es.ToString();
		}
	}

    class CommandCanceledException : System.Exception
    {
        public CommandCanceledException() : base()
        {
        }
    }

    public class UserBreakError : System.Exception
    {
        public UserBreakError() : base()
        {
        }
    }

    public class NotInitializedYetException : System.Exception
    {
        public NotInitializedYetException() : base()
        {
        }
    }

    public class InvalidEntityException : System.Exception
    {
        public InvalidEntityException() : base()
        {
        }
    }

    public class ObjectIdEventArgs : EventArgs
	{
		public ObjectId id;

		public ObjectIdEventArgs(ObjectId id)
		{
			this.id = id;
		}
	}

	public class ObjectIdsEventArgs : EventArgs
	{
		public ObjectIdCollection ids;

		public ObjectIdsEventArgs(ObjectIdCollection ids)
		{
			this.ids = ids;
		}

		/// <summary>
		/// Copies the list into a new collection, so later changes to the list are not seen here.
		/// </summary>
		public ObjectIdsEventArgs(List<ObjectId> ids)
		{
			this.ids = new ObjectIdCollection(ids.ToArray());
		}

		/// <summary>
		/// Copies the ids into an array, which is the form SelectionSet.FromObjectIds takes.
		/// </summary>
		public SelectionSet AsSelectionSet()
		{
			ObjectId[] array = new ObjectId[ids.Count];
			ids.CopyTo(array, 0);
			return SelectionSet.FromObjectIds(array);
		}
	}

	public class EntityEventArgs : EventArgs
	{
		public Entity entity;

		public Transaction tr;

		/// <summary>
		/// tr is passed by ref but only read, so the caller's variable is not changed.
		/// </summary>
		public EntityEventArgs(Entity entity, ref Transaction tr)
		{
			this.entity = entity;
			this.tr = tr;
		}

		/// <summary>
		/// Opens the id for read in the given transaction; an object that is not an Entity leaves
		/// entity null, and the entity is usable only while tr is open.
		/// </summary>
		public EntityEventArgs(ObjectId id, ref Transaction tr)
		{
			this.tr = tr;
			this.entity = (tr.GetObject(id, OpenMode.ForRead, false) as Entity);
		}
	}

	public class PointEventArgs : EventArgs
	{
		public Point3d Point { get; }

        public PointEventArgs(Point3d point)
		{
			Point = point;
		}
	}

    public class TransactionEventArgs : EventArgs
    {
        public Transaction tr;
        public TransactionEventArgs(Transaction tr)
        {
            this.tr = tr;
        }
    }
}
