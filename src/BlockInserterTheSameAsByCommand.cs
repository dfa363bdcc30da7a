/*
 * Runs a fixed command-line INSERT with ATTDIA set to 0, so attribute values are asked for on the
 * command line rather than in a dialog, then restores the previous ATTDIA value.
 */
using ZWLibrary;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Runtime;

namespace ZWLibrary
{
	internal class BlockInserterTheSameAsByCommand : IBlockInserter
	{
		private ObjectId _baseRef;
		private BlockTableRecord _newDef;
		private Transaction _tr;

		public ObjectId NewRef { get { return _newRef; } }
		private ObjectId _newRef = ObjectId.Null;

		public BlockInserterTheSameAsByCommand(BlockTableRecord NewDef, ObjectId BaseRef, Transaction tr)
		{
			_baseRef = BaseRef;
			_newDef = NewDef;
			_tr = tr;
		}

		public ErrorStatus Insert()
		{
			try
			{
				var v = new ZWVariable("ATTDIA");
				int attdia = v.GetAsInt();
				v.Set(0);
				Cmd.Execute("_-INSERT P_Opis_Pionowe\n100,100,0\nXYZ\n1\n2\n1\n0\n");
				// The restore of the previous value is skipped if Execute throws.
				v.Set(attdia);
				// Both paths return NotImplementedYet, and NewRef stays null, so callers get
				// neither a success status nor an id from this class.
				return ErrorStatus.NotImplementedYet;
			}
			catch (System.Exception)
			{
				return ErrorStatus.NotImplementedYet;
			}

		}
	}
}
