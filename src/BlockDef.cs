/*
 * Wraps the id of a block definition. Insert deep-clones a set of entities into that definition
 * and lets any errors reach the caller. SetName validates a new name and renames the record,
 * passing any error to ZWPrinter.Print instead of throwing it. The one-argument SetName does the
 * rename in its own transaction on the active document's database.
 */
using System;
using System.Collections.Generic;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;

namespace ZWLibrary
{
    public class BlockDef
    {
        ObjectId _id;

        public BlockDef(ObjectId objectId)
        {
            _id = objectId;
        }

        public void Insert(ObjectIdCollection sset, Transaction tr)
        {
            if (_id.Equals(ObjectId.Null))
                throw new KeyNotFoundException();

            // Opened for write before cloning; an id that is not a block table record throws with
            // the NotThatKindOfClass status text.
            BlockTableRecord blkRec = tr.GetObject(_id, OpenMode.ForWrite, false) as BlockTableRecord;
            if (blkRec == null)
                throw new System.Exception(ZwSoft.ZwCAD.Runtime.ErrorStatus.NotThatKindOfClass.ToString());

            try
            {
                IdMapping idMap = new IdMapping();
                // Deep-clones the entities into the block owned by _id, in the working database.
                // Any exception goes on to the caller, unlike SetName, which prints it.
                HostApplicationServices.WorkingDatabase.DeepCloneObjects(sset, _id, idMap, false);
            }
            catch (System.Exception)
            {
                throw;
            }

        }

        public void SetName(string name, Transaction tr)
        {
            try
            {
                // Throws for a name the symbol table would reject; the catch below hands that
                // error to ZWPrinter.Print and no rename happens.
                SymbolUtilityServices.ValidateSymbolName(name, false);

                BlockTableRecord blkRec = tr.GetObject(_id, OpenMode.ForWrite, false) as BlockTableRecord;
                if (blkRec == null)
                    throw new System.Exception(ZwSoft.ZwCAD.Runtime.ErrorStatus.NotThatKindOfClass.ToString());

                blkRec.Name = name;
            }
            catch (System.Exception ex)
            {
                ZWPrinter.Print(ex);
            }
        }

        public void SetName(string name)
        {
            try
            {
                Transaction tr = ZwSoft.ZwCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction();
                using (tr)
                {
                    // The inner SetName catches its own errors, so the commit runs even when the
                    // rename fails; the outer catch covers starting and committing the
                    // transaction.
                    this.SetName(name, tr);
                    tr.Commit();
                }
            }
            catch (System.Exception ex)
            {
                ZWPrinter.Print(ex);
            }
        }
    }
}
