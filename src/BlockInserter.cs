/*
 * Adds a prepared block reference to a given owner record inside the caller's transaction and
 * gives it attribute references for each non-constant attribute definition. The outcome is
 * reported as an ErrorStatus, and the new id is exposed through NewRef.
 */
using System;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Runtime;

namespace ZWLibrary
{
	public class BlockInserter : IBlockInserter
    {
		private ObjectId _id;
		public ObjectId NewRef { get { return _id; } }
		private ObjectId parent;
		private Transaction _tr;
		private BlockReference _block;

		public BlockInserter(BlockReference block, ObjectId parent, Transaction tr)
        {
			this.parent = parent;
			this._tr = tr;
			this._block = block;
		}
		public ErrorStatus Insert() {
			ObjectId defId = _block.BlockTableRecord;
			// A reference with no definition id is rejected before anything is written.
			if (defId.IsNull) return ErrorStatus.KeyNotFound;

			try
			{
				(_tr.GetObject(parent, OpenMode.ForWrite) as BlockTableRecord).AppendEntity(_block);
				_tr.AddNewlyCreatedDBObject(_block, true);
				// NewRef is set right after the append, so it can hold an id even when a later
				// attribute step fails and status 123 is returned.
				_id = _block.ObjectId;
				foreach (ObjectId id in (_tr.GetObject(_block.BlockTableRecord, OpenMode.ForRead) as BlockTableRecord))
				{
					AttributeDefinition def = id.GetObject(OpenMode.ForRead) as AttributeDefinition;
					if (def != null && !def.Constant)
						using (AttributeReference attr = new AttributeReference())
						{
							attr.SetAttributeFromBlock(def, _block.BlockTransform);
							attr.TextString = def.TextString;
							attr.Color = def.Color;
							_block.AttributeCollection.AppendAttribute(attr);
							_tr.AddNewlyCreatedDBObject(attr, true);
						}
				}
				return ErrorStatus.OK;
			}
			catch (System.Exception ex)
			{
				ZWPrinter.Print(ex);
				return (ErrorStatus)123;
			}



		}
	}
}
