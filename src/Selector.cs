/*
 * Subclasses supply ids through GetIds. SetPickFirst makes those ids the document's implied
 * selection, or clears the selection through SSGet.ClearSelection when none come back.
 */
using System;
using System.Collections.Generic;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.ApplicationServices;

namespace ZWLibrary
{
	public abstract class Selector
	{
		protected abstract ObjectIdCollection GetIds();

		public virtual void SetPickFirst()
		{
			Document doc = ZwSoft.ZwCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
			ObjectIdCollection ids = GetIds();
			if(ids.Count == 0)
            {
				SSGet.ClearSelection();
				return;
            }

			// SetImpliedSelection takes an array, hence the copy.
			ObjectId[] idArray = new ObjectId[ids.Count];
			ids.CopyTo(idArray, 0);
			doc.Editor.SetImpliedSelection(idArray);
		}
	}
}
