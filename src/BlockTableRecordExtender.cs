/*
 * Extension methods on block definition records, used to read attribute definitions and to add or
 * erase the entities a record owns. Adding goes through DeepCloneObjects in the working database,
 * so the source entities stay where they are and copies land in the record. Removal erases
 * entities by id inside the caller's transaction. Every method returns quietly, or returns an
 * empty result, when the record is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;

namespace ZWLibrary
{
    public static class BlockTableRecordExtender
    {
        /// <summary>
        /// Returns the record's Name unchanged.
        /// </summary>
        public static string EfectiveName(this BlockTableRecord block)
        {
            return block.Name;
        }

        //get all attributes of this block

        public static ObjectIdCollection GetAttributes(this BlockTableRecord block, Transaction tr)
        {
            if (block == null)
                return new ObjectIdCollection();
            // A null record, or one without attribute definitions, yields an empty collection
            // rather than null.
            if (block.HasAttributeDefinitions == false)
                return new ObjectIdCollection();
            ObjectIdCollection attIds = new ObjectIdCollection();
            // Each owned entity is opened for read to test its type, so the cost grows with the
            // number of entities in the block.
            foreach (ObjectId objId in block)
            {
                DBObject obj = tr.GetObject(objId, OpenMode.ForRead);
                if (obj is AttributeDefinition)
                {
                    attIds.Add(obj.ObjectId);
                }
            }
            return attIds;
        }

        //get attribute of block by its tag or external name

        public static AttributeDefinition GetAttribute(this BlockTableRecord block, string tag, Transaction tr)
        {
            if (block == null)
                return null;
            if (block.HasAttributeDefinitions == false)
                return null;
            ObjectIdCollection attIds = new ObjectIdCollection();
            foreach (ObjectId objId in block)
            {
                DBObject obj = tr.GetObject(objId, OpenMode.ForRead);
                if (obj is AttributeDefinition)
                {
                    AttributeDefinition attDef = obj as AttributeDefinition;
                    // The comparison ignores case, so tag "title" matches a definition tagged
                    // TITLE; the first match in the record's order is returned, or null if there
                    // is none.
                    if (String.Compare(attDef.Tag, tag, true) == 0)
                        return attDef;
                }
            }
            return null;
        }

        //insert entities into block record

        public static void Insert(this BlockTableRecord block, ObjectIdCollection items)
        {
            try
            {
                if (block == null)
                    return;
                // Write access is needed because DeepCloneObjects adds the copies to this record.
                if (block.IsWriteEnabled == false)
                    block.UpgradeOpen();

                IdMapping idMap = new IdMapping();
                // Any failure here, including a failed upgrade, goes to ZWPrinter.Print and is not
                // thrown, so callers cannot tell from the return whether the copy happened.
                HostApplicationServices.WorkingDatabase.DeepCloneObjects(items, block.ObjectId, idMap, false);
            }
            catch (System.Exception ex)
            {
                ZWPrinter.Print(ex);
            }
        }

        public static void Insert(this BlockTableRecord block, BlockTableRecordEnumerator items)
        {
            if (block == null)
                return;
            ObjectIdCollection objIds = new ObjectIdCollection();
            // Gathers the enumerated ids so that the collection overload can clone them all in one
            // call.
            while (items.MoveNext())
                objIds.Add(items.Current);
            block.Insert(objIds);
        }

        //remove entities from block record

        public static void Remove(this BlockTableRecord block, ObjectIdCollection items, Transaction tr)
        {
            if (block == null)
                return;
            if (block.IsWriteEnabled == false)
                block.UpgradeOpen();

            BlockTableRecordEnumerator blockItems = block.GetEnumerator();
            // Only ids that this record owns and that are also listed in items are erased; ids in
            // items that the record does not own are ignored. Each match is cast to Entity and
            // opened for write, skipping erased objects and without forcing open entities on
            // locked layers.
            while (blockItems.MoveNext())
            {
                ObjectId objId = blockItems.Current;
                if (items.Contains(objId))
                    ((Entity)tr.GetObject(objId, OpenMode.ForWrite, false, false)).Erase();
            }
        }

        public static void RemoveAllEntities(this BlockTableRecord block, Transaction tr)
        {
            if (block == null)
                return;
            BlockTableRecordEnumerator blockItems = block.GetEnumerator();
            ObjectIdCollection allItems = new ObjectIdCollection();
            while (blockItems.MoveNext())
            {
                ObjectId objId = blockItems.Current;
                allItems.Add(objId);
            }
            // Collects every owned id first, then hands them all to Remove, which erases each one.
            block.Remove(allItems, tr);
        }
    }
}
