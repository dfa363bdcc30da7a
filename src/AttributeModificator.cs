/*
 * Replaces attribute values on block references in one transaction, while the document is locked.
 * The caller first stores the new text, the text to match, the tags and the ids through the
 * setters. Run then walks every reference of each stored block definition. Set instead treats the
 * stored ids as references, and its tag and texts come as arguments. An attribute is rewritten
 * only when its current value equals the match text exactly, and the screen is redrawn after the
 * commit.
 */
using System;
using System.Collections.Generic;
using ZwSoft.ZwCAD;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices.Filters;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;
using ZwSoft.ZwCAD.EditorInput;

namespace ZWLibrary
{
	public class AttributeModificator
	{
		private string _txt;

		private string _oldTxt;

		private List<string> _tags;

		/// <summary>
		/// Run reads these as block definition ids, but Set reads them as block reference ids.
		/// </summary>
		private ObjectIdCollection _blocks;

		public void SetValue(string newText)
		{
			_txt = newText;
		}

		public void SetOldValue(string Text)
		{
			_oldTxt = Text;
		}

		public void SetAttributes(List<string> tags)
		{
			_tags = tags;
		}

		public void SetBlocks(ObjectIdCollection ids)
		{
			_blocks = ids;
		}

		public void Run()
		{
			Document doc = ZwSoft.ZwCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
			Database db = doc.Database;
			using (doc.LockDocument())
			{
				using (Transaction tr = db.TransactionManager.StartTransaction())
				{
					foreach (ObjectId id in _blocks)
					{
						// Ids that are not block definitions are skipped;
						// GetBlockReferenceIds(true, true) yields the references of this
						// definition.
						BlockTableRecord block = tr.GetObject(id, OpenMode.ForRead, false) as BlockTableRecord;
						if (block != null)
						{
							foreach (ObjectId refId in block.GetBlockReferenceIds(true, true))
							{
								foreach (string tag in _tags)
								{
									Block br = new Block(refId);
									// Example: with tags A and B, match "1" and new text "2", a
									// reference where A is "1" and B is "3" ends with A "2" and B
									// still "3".
									if (br.HasAttribute(tag, tr) && br.GetAttributeValue(tag, tr).Equals(_oldTxt))
										br.SetAttributeValue(tag, _txt, tr);
								}
							}
						}
					}
					tr.Commit();
				}
			}
			ZwSoft.ZwCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor.UpdateScreen();
		}

		public void Set(string tag, string oldText, string text)
		{
			if (string.IsNullOrEmpty(tag)) return;
			// Equal texts need no work; a null oldText throws here.
			if (oldText.Equals(text)) return;

			Document doc = ZwSoft.ZwCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
			Database db = doc.Database;
			using (doc.LockDocument())
			{
				using (Transaction tr = db.TransactionManager.StartTransaction())
				{
					foreach (var id in _blocks)
					{
						Block br = new Block((ObjectId)id);
						if (br.HasAttribute(tag, tr))
						{
							if (br.GetAttributeValue(tag, tr).Equals(oldText))
							br.SetAttributeValue(tag, text, tr);
						}
					}
					tr.Commit();
				}
			}
			ZwSoft.ZwCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor.UpdateScreen();
		}
	}
}
