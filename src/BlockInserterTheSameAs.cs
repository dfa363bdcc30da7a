/*
 * Puts a reference to a new block definition in place of an existing reference and carries its
 * state across. Insert creates the new reference at the old one's position, scale and rotation in
 * the same owner space, and adds attribute references from the new definition. It then copies
 * attribute text by tag, joins the old reference's groups, and copies dynamic and smart property
 * values by name. The sync methods read the newRef and oldRef fields that Insert sets, so they
 * only work after it.
 */
using ZWLibrary;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Runtime;

namespace ZWLibrary
{
	public class BlockInserterTheSameAs:IBlockInserter
	{
		private ObjectId _baseRef;
		private BlockTableRecord _newDef;
		private Transaction _tr;
		private BlockReference newRef;
		private BlockReference oldRef;

		public ObjectId NewRef { get { return _newRef; } }
		private ObjectId _newRef = ObjectId.Null;

		public BlockInserterTheSameAs(BlockTableRecord NewDef, ObjectId BaseRef, Transaction tr)
		{
			_baseRef = BaseRef;
			_newDef = NewDef;
			_tr = tr;
		}
	

		public ErrorStatus Insert()
		{
			// When BlockFactory.ByReference returns null for the base id, status 379 is returned
			// and nothing is created.
			if (BlockFactory.ByReference(_baseRef, _tr) == null) return (ErrorStatus)379;
			oldRef= _tr.GetObject(_baseRef, OpenMode.ForRead, false) as BlockReference;
			newRef = new BlockReference(oldRef.Position, _newDef.ObjectId)  ;
			newRef.ScaleFactors = oldRef.ScaleFactors;
			newRef.Rotation = oldRef.Rotation;

			try
			{
				(_tr.GetObject(oldRef.OwnerId, OpenMode.ForWrite) as BlockTableRecord).AppendEntity(newRef);
				_tr.AddNewlyCreatedDBObject(newRef, true);
				foreach (ObjectId id in _newDef.GetAttributes(_tr))
				{
					AttributeDefinition def = id.GetObject(OpenMode.ForRead) as AttributeDefinition;
					if (def != null && !def.Constant)
						using (AttributeReference attr = new AttributeReference())
						{
							// The new reference's transform holds the new definition's base point.
							attr.SetAttributeFromBlock(def, newRef.BlockTransform);
							attr.TextString = def.TextString;
							newRef.AttributeCollection.AppendAttribute(attr);
							_tr.AddNewlyCreatedDBObject(attr, true);
						}
				}
			}
			catch (System.Exception ex)
			{
				ZWPrinter.Print(ex);
				return (ErrorStatus)123;
			}
			// The id is only taken once the try block succeeds, so a failure leaves NewRef null.
			_newRef = newRef.ObjectId;
			// Values are copied only after the new attribute references exist, so they have a
			// place to go.
			newRef.SynchronizeAttributesValues(oldRef,_tr);

			AddToGroups();
			SynchronizeDynamicBlocks();
			SynchronizeFlexiBlocks();
			return ErrorStatus.OK;
		}

		/// <summary>
		/// Each property takes the value of the old reference's property of the same name.
		/// </summary>
		private void SynchronizeFlexiBlocks()
		{
			if (newRef.SmartBlockReferencePropertyCollection != null)
			{
				for (int i = 0; i < newRef.SmartBlockReferencePropertyCollection.Count; i++)
				{
					for (int j = 0; j < oldRef.SmartBlockReferencePropertyCollection.Count; j++)
						if (newRef.SmartBlockReferencePropertyCollection[i].PropertyName == oldRef.SmartBlockReferencePropertyCollection[j].PropertyName)
							newRef.SmartBlockReferencePropertyCollection[i].Value = oldRef.SmartBlockReferencePropertyCollection[j].Value;
				}
			}
		}

		private void SynchronizeDynamicBlocks()
		{
			if (newRef.DynamicBlockReferencePropertyCollection != null)
			{
				for (int i = 0; i < newRef.DynamicBlockReferencePropertyCollection.Count; i++)
				{
					// For each new property, the last old property of the same name wins; names
					// found on only one side are left untouched.
					for (int j = 0; j < oldRef.DynamicBlockReferencePropertyCollection.Count; j++)
						if (newRef.DynamicBlockReferencePropertyCollection[i].PropertyName == oldRef.DynamicBlockReferencePropertyCollection[j].PropertyName)
							newRef.DynamicBlockReferencePropertyCollection[i].Value = oldRef.DynamicBlockReferencePropertyCollection[j].Value;
				}
			}
		}

		private void AddToGroups()
		{
			// Group.Append receives NewRef, which must already hold the new id set in Insert.
			foreach (var itemId in Groups.GetByItem(_tr.GetObject(_baseRef, OpenMode.ForRead, false) as BlockReference, _tr))
			{
				(_tr.GetObject(itemId, OpenMode.ForWrite) as Group).Append(NewRef);
			}
		}
	}
}
