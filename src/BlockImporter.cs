/*
 * Copies block definitions from DWG files on disk into a target database, each method returning an
 * ErrorStatus and the resulting definition id through an out parameter. The instance Import brings
 * in a whole drawing as one block named after the file, and reuses a definition already present
 * under that name. The two static methods clone one named block out of the file with
 * WblockCloneObjects, replacing a same-named definition in the target. A missing file yields
 * FileNotFound before anything is opened.
 */
using System;
using System.IO;
using ZwSoft.ZwCAD.ApplicationServices.Core;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Runtime;

namespace ZWLibrary
{
	public class BlockImporter
	{
		public ErrorStatus Import(string path, Database dwgdb, Transaction tr, out ObjectId id)
		{
			id = ObjectId.Null;

			if (!File.Exists(path)) return ErrorStatus.FileNotFound;

			// A path ending in Door.dwg gives the block name Door, which serves both as the lookup
			// key and as the name of the new definition.
			string blockName = Path.GetFileNameWithoutExtension(path);

			using (Database blockDwg = new Database(false, true))
			{
				BlockTable bt = (BlockTable)tr.GetObject(dwgdb.BlockTableId, OpenMode.ForWrite);
				// An existing definition wins: the file is not read, and its id is returned with
				// OK.
				if (bt.Has(blockName))
				{
					id = bt[blockName];
					return ErrorStatus.OK;
				}

				blockDwg.ReadDwgFile(path, FileShare.Read, true, "");
				// Insert copies the read drawing into a new definition named blockName and returns
				// that definition's id.
				id = dwgdb.Insert(blockName, blockDwg, true);
			}
			return ErrorStatus.OK;
		}


		public static ErrorStatus Import(string path, string blockName, Database dwgdb, Transaction tr, out ObjectId id)
		{
			id = ObjectId.Null;
			if (!File.Exists(path)) return ErrorStatus.FileNotFound;

			// The active document's editor is fetched up front so the catch below can report the
			// error on the command line.
			var ed = Application.DocumentManager.MdiActiveDocument.Editor;


			using (Database sourceDb = new Database(false, true))
			{
				try
				{
					sourceDb.ReadDwgFile(path, FileOpenMode.OpenForReadAndAllShare, true, "");
					ObjectIdCollection blocksIdsToImport = new ObjectIdCollection();
					TransactionManager tm = sourceDb.TransactionManager;
					using (Transaction myT = tm.StartTransaction())
					{
						BlockTable bt = (BlockTable)tm.GetObject(sourceDb.BlockTableId, OpenMode.ForRead);
						if (bt.Has(blockName)) blocksIdsToImport.Add(bt[blockName]);
					}

					if (blocksIdsToImport.Count > 0)
					{
						IdMapping iMap = new IdMapping();
						// Replace makes a same-named definition in the target take the source's
						// content, and the mapping links each source id to its cloned id in the
						// target.
						sourceDb.WblockCloneObjects(blocksIdsToImport, dwgdb.BlockTableId, iMap, DuplicateRecordCloning.Replace, false);
						id = iMap[blocksIdsToImport[0]].Value;
					}
					else
						return (ErrorStatus)379;

				}
				catch (ZwSoft.ZwCAD.Runtime.Exception ex)
				{
					ed.WriteMessage("\nError during copy: " + ex.Message + "\n" + ex.StackTrace);
					return (ErrorStatus)356;
				}

			}

			return ErrorStatus.OK;
		}

		public static ErrorStatus ImportFrom(string BlockName, string path, out ObjectId id)
		{
			var doc = Application.DocumentManager.MdiActiveDocument;
			var db = doc.Database;
			id = ObjectId.Null;
			if (!File.Exists(path)) return ErrorStatus.FileNotFound;

			using (Database sourceDb = new Database(false, true))
			{
				sourceDb.ReadDwgFile(path, FileShare.Read, true, "");
				Transaction tr = sourceDb.TransactionManager.StartTransaction();
				using (tr)
				{
					BlockTable bt = (BlockTable)tr.GetObject(sourceDb.BlockTableId, OpenMode.ForWrite);
					if (!bt.Has(BlockName))
					{
						return ErrorStatus.KeyNotFound;
					}
					var name = bt[BlockName];
					IdMapping iMap = new IdMapping();
					sourceDb.WblockCloneObjects(new ObjectIdCollection() { name }, db.BlockTableId, iMap, DuplicateRecordCloning.Replace, false);

					id = iMap[name].Value;
					// The transaction belongs to the source database and commits only on success.
					tr.Commit();
				}

			}

			return ErrorStatus.OK;
		}


	}
}
