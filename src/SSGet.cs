using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using Core = ZwSoft.ZwCAD.ApplicationServices.Core;

namespace ZWLibrary
{
	public static class SSGet
	{
		/// <summary>
		/// Empties the pickfirst selection of the active document.
		/// </summary>
		public static void ClearSelection()
		{
			Editor ed = Core.Application.DocumentManager.MdiActiveDocument.Editor;
			ed.SetImpliedSelection(new ObjectId[0]);
		}
	}
}
