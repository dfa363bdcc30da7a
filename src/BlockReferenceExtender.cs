/*
 * Extension methods that insert block references, read their names, rescale them while moving
 * attributes along, and read or write attribute values by tag, each working through the caller's
 * transaction. The scale setters change one axis and recompute attribute positions relative to the
 * insertion point in the block's rotated frame.
 */
using System;
using ZwSoft.ZwCAD.Geometry;

using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Runtime;
using ZwSoft.ZwCAD.ApplicationServices;


namespace ZWLibrary
{
	public static class BlockReferenceExtender
	{
		/// <summary>
		/// Appends to the owner record, then adds attribute references for non-constant
		/// definitions; any exception is printed and swallowed, so the caller gets no failure
		/// signal.
		/// </summary>
		public static void Insert(this BlockReference block, ObjectId parent, Transaction tr)
		{
			try
			{
				(tr.GetObject(parent, OpenMode.ForWrite) as BlockTableRecord).AppendEntity(block);
				tr.AddNewlyCreatedDBObject(block, true);
				foreach (ObjectId id in (tr.GetObject(block.BlockTableRecord, OpenMode.ForRead) as BlockTableRecord))
				{
					AttributeDefinition def = id.GetObject(OpenMode.ForRead) as AttributeDefinition;
					if (def != null && !def.Constant)
						using (AttributeReference attr = new AttributeReference())
						{
							attr.SetAttributeFromBlock(def, block.BlockTransform);
							attr.TextString = def.TextString;
							block.AttributeCollection.AppendAttribute(attr);
							tr.AddNewlyCreatedDBObject(attr, true);
						}
				}
			}
			catch (System.Exception ex)
			{
				ZWPrinter.Print(ex);
			}


		}

		public static string EffectiveName(this BlockReference block, Transaction tr)
		{
			if (block == null) throw new ArgumentNullException();
			if (!block.IsReadEnabled) throw new ZwSoft.ZwCAD.Runtime.Exception(ErrorStatus.InvalidOpenState);
			try
			{
				string name = "";
				if (block.IsDynamicBlock)
					name = (tr.GetObject(block.DynamicBlockTableRecord, OpenMode.ForRead) as BlockTableRecord).Name;
				else
					name = block.Name;
				return name;
			}
			catch
			{
				// If reading the dynamic definition fails, the reference's own name is used, with
				// null turned into an empty string.
				string name = block.Name;
				if (string.IsNullOrEmpty(name)) return "";
				return name;
			}
		}

		public static void SetXScale(this BlockReference block, double val, Transaction tr)
		{
			var originalScale = block.ScaleFactors;
			var newScale = new Scale3d(val, block.ScaleFactors.Y, block.ScaleFactors.Z);
			block.ScaleFactors = newScale;
			// Example: an X scale going from 2 to 4 gives a factor of 2; if the old X scale is 0,
			// the factor is infinite, or NaN when val is also 0.
			var scalFactorX = val / originalScale.X;
			//treat rotation separately
			var originalRot = block.Rotation;

			foreach (ObjectId item in block.AttributeCollection)
			{
				var attr = tr.GetObject(item, OpenMode.ForWrite) as AttributeReference;
				// Offsets are turned into the block's own axes while they are scaled, so the factor
				// applies along the block's X axis rather than world X.
				var v = (attr.Position - block.Position).RotateBy(-originalRot, Vector3d.ZAxis);

				// Continuing the example, an attribute at block-frame offset (3, 1) moves to (6,
				// 1) and is then rotated back; the Z offset is dropped.
				var newV = new Vector3d(v.X * scalFactorX, v.Y, 0).RotateBy(originalRot, Vector3d.ZAxis);
				attr.Position = block.Position + newV;
				var sfX = attr.WidthFactor;
				attr.WidthFactor = sfX * scalFactorX;
			}
		}

		public static void SetYScale(this BlockReference block, double val, Transaction tr)
		{
			var originalScale = block.ScaleFactors;
			var newScale = new Scale3d(block.ScaleFactors.X, val, block.ScaleFactors.Z);
			block.ScaleFactors = newScale;
			var scalFactorY = val / originalScale.Y;
			//treat rotation separately
			var originalRot = block.Rotation;

			foreach (ObjectId item in block.AttributeCollection)
			{
				var attr = tr.GetObject(item, OpenMode.ForWrite) as AttributeReference;

				var v = (attr.Position - block.Position).RotateBy(-originalRot, Vector3d.ZAxis);

				var newV = new Vector3d(v.X, v.Y * scalFactorY, 0).RotateBy(originalRot, Vector3d.ZAxis);
				attr.Position = block.Position + newV;
				var h = attr.Height;
				// Height grows by the Y factor while the width factor shrinks by it, so the text's
				// actual width stays put: a factor of 2 turns height 2.5 into 5 and width factor 1
				// into 0.5.
				attr.Height = h * scalFactorY;

				var sfX = attr.WidthFactor;
				attr.WidthFactor = sfX * (1 / scalFactorY);

			}
		}



		/// <summary>
		/// Only the reference's Z scale changes; attributes are left as they are.
		/// </summary>
		public static void SetZScale(this BlockReference block, double val)
		{
			var newScale = new Scale3d(block.ScaleFactors.X, block.ScaleFactors.Y, val);
			block.ScaleFactors = newScale;
		}
		public static void SynchronizeAttributesValues(this BlockReference block, BlockReference baseBlock, Transaction tr)
		{
			foreach (ObjectId id in block.AttributeCollection)
			{
				var newRef = tr.GetObject(id, OpenMode.ForWrite, false) as AttributeReference;
				// Every old attribute with the same tag is checked, so the last match wins; tags
				// are compared case-sensitively.
				foreach (ObjectId oldId in baseBlock.AttributeCollection)
				{
					var oldRef = tr.GetObject(oldId, OpenMode.ForRead, false) as AttributeReference;
					if (oldRef.Tag.Equals(newRef.Tag))
					{
						newRef.TextString = oldRef.TextString;
					}

				}
			}
		}
		public static ErrorStatus SetAttribute(this BlockReference block, string tag, string value, Transaction tr)
		{
			foreach (ObjectId id in block.AttributeCollection)
			{
				AttributeReference attr_orig = tr.GetObject(id, OpenMode.ForWrite, false) as AttributeReference;

				// Tags match ignoring case, and every match is set; OK is returned even when no
				// tag matched.
				if (string.Compare(attr_orig.Tag, tag, true) == 0)
				{
					attr_orig.TextString = value;
				}
			}
			return ErrorStatus.OK;
		}
		public static AttributeReference GetAttribute(this BlockReference block, string tag, Transaction tr)
		{
			foreach (ObjectId id in block.AttributeCollection)
			{
				AttributeReference attr_orig = tr.GetObject(id, OpenMode.ForRead, false) as AttributeReference;

				if (string.Compare(attr_orig.Tag, tag, true) == 0)
				{
					// The first attribute whose tag matches ignoring case is returned, opened for
					// read; null means none matched.
					return attr_orig;
				}
			}
			return null;
		}

		public static bool IsDynamic(this BlockReference block)
		{
			if (block.IsDynamicBlock)
				return true;
			else
				return false;
		}


	}
}
