/*
 * Builds block definitions in the working database's block table, inside the caller's transaction.
 * The private Create adds an empty named record with a base point. The public Create then
 * deep-clones a selection into it through BlockDef.Insert, and the anonymous and prefixed variants
 * differ only in how the name is chosen. Clone copies an existing definition record together with
 * its entities, and ByReference goes from an inserted block back to its definition.
 */
using System;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;

namespace ZWLibrary
{
    public class BlockFactory
    {
        public static ObjectId CreateAnonymous(ObjectIdCollection sset, Point3d px, Transaction tr)
        {
            // Passes the name *U through the shared Create path with the given base point and
            // selection.
            return BlockFactory.Create("*U", sset, px, tr);
        }

        public static BlockTableRecord CreatePseudoAnonymous(string prefix, Transaction tr)
        {
            INameGenerator generator = new BlockUniqueNameGenerator(prefix);
            // The generator turns the prefix into a name using the transaction; the resulting
            // block has its origin at (0,0,0) and holds no entities.
            string name = generator.GetName(tr);
            return BlockFactory.Create(name, Point3d.Origin, tr);
        }

        public static ObjectId Create(string name, ObjectIdCollection sset, Point3d px, Transaction tr)
        {
            try
            {
                // The record is already in the block table and the transaction when Insert runs.
                // If Insert throws, the empty record stays unless the caller aborts; the error
                // goes to ZWPrinter.Print and ObjectId.Null is returned.
                BlockTableRecord newDef = BlockFactory.Create(name, px, tr);
                BlockDef defCreated = new BlockDef(newDef.ObjectId);
                defCreated.Insert(sset, tr);
                return newDef.ObjectId;
            }
            catch (Exception ex)
            {
                ZWPrinter.Print(ex);
            }
            return ObjectId.Null;
        }

        public static BlockTableRecord ByReference(ObjectId Reference, Transaction tr)
        {
            // Returns null if the id is not a block reference or if its definition does not open
            // as a block table record.
            BlockReference br = tr.GetObject(Reference, OpenMode.ForRead, false) as BlockReference;
            if (br == null)
                return null;
            BlockTableRecord record = tr.GetObject(br.BlockTableRecord, OpenMode.ForRead, false) as BlockTableRecord;
            if (record == null)
                return null;
            return record;

        }

        public static BlockTableRecord Clone(BlockTableRecord orgDef, string name, Transaction tr)
        {
            Database acCurDb = HostApplicationServices.WorkingDatabase;
            BlockTable acBlkTbl = tr.GetObject(acCurDb.BlockTableId, OpenMode.ForWrite, false) as BlockTable;

            // The copy is given the new name and the original's origin before it is added to the
            // table; the original's entities are then deep-cloned into it through the enumerator
            // overload of Insert.
            BlockTableRecord btr = (BlockTableRecord)orgDef.Clone();
            btr.Name = name;
            btr.Origin = orgDef.Origin;
            acBlkTbl.Add(btr);
            tr.AddNewlyCreatedDBObject(btr, true);
            BlockTableRecordEnumerator items = orgDef.GetEnumerator();

            btr.Insert(items);

            return btr;
        }

        public static ZwSoft.ZwCAD.Runtime.ErrorStatus Clone(BlockTableRecord orgDef, BlockTableRecord clone, Transaction tr)
        {
            BlockTableRecordEnumerator items = orgDef.GetEnumerator();
            clone.Insert(items);
            // Always returns OK, because Insert passes its errors to ZWPrinter.Print instead of
            // throwing them.
            return ZwSoft.ZwCAD.Runtime.ErrorStatus.OK;
        }

        static BlockTableRecord Create(string name, Point3d px, Transaction tr)
        {
            Database acCurDb = HostApplicationServices.WorkingDatabase;
            BlockTable acBlkTbl = tr.GetObject(acCurDb.BlockTableId, OpenMode.ForWrite, false) as BlockTable;
            BlockTableRecord blkRec = new BlockTableRecord();
            // Name and origin are set before Add, and the record is registered with the
            // transaction right after it joins the table.
            blkRec.Name = name;
            blkRec.Origin = px;
            acBlkTbl.Add(blkRec);
            tr.AddNewlyCreatedDBObject(blkRec, true);
            return blkRec;
        }
    }
}
