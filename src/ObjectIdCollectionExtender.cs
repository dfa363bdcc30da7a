/*
 * Adds bulk add and remove helpers to ObjectIdCollection, copying ids one at a time from an array
 * or another collection.
 */
using System.Collections.Generic;
using ZwSoft.ZwCAD.DatabaseServices;

namespace ZWLibrary
{
    public static class ObjectIdCollectionExtender
    {
        public static void Add(this ObjectIdCollection coll, ObjectId[] ids)
        {
            // A null source adds nothing instead of throwing, so a possibly missing result can be
            // passed straight in.
            if (ids == null)
            {
                return;
            }

            foreach (ObjectId id in ids)
            {
                coll.Add(id);
            }
        }

        public static void Add(this ObjectIdCollection coll, ObjectIdCollection ids)
        {
            if (ids == null)
            {
                return;
            }

            foreach (ObjectId id in ids)
            {
                coll.Add(id);
            }
        }

        public static void Remove(this ObjectIdCollection coll, ObjectIdCollection ids)
        {
            foreach (ObjectId id in ids)
            {
                coll.Remove(id);
            }
        }
    }
}
