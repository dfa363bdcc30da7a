/*
 * Extension methods that combine two selection sets into a fresh ObjectIdCollection without
 * changing either set: Add puts the second set's ids after the first set's ids, and Remove drops
 * from a copy of the first set any id found in the second.
 */
using System.Collections.Generic;
using System.Linq;

namespace ZWLibrary
{
    using ZwSoft.ZwCAD.DatabaseServices;
    using ZwSoft.ZwCAD.EditorInput;

    public static class SelectionSetExtender
    {
        public static ObjectIdCollection Add(this SelectionSet val, SelectionSet that)
        {
            // An empty second set just yields a copy of the first set's ids, the same result the
            // loop would give.
            if (that.Count == 0)
            {
                return new ObjectIdCollection(val.GetObjectIds());
            }

            var result = new ObjectIdCollection(val.GetObjectIds());
            foreach (var id in that.GetObjectIds())
            {
                result.Add(id);
            }
            return result;
        }

        public static ObjectIdCollection Remove(this SelectionSet val, SelectionSet that)
        {
            if (that.Count == 0)
            {
                return new ObjectIdCollection(val.GetObjectIds());
            }

            var result = new ObjectIdCollection(val.GetObjectIds());
            foreach (var id in that.GetObjectIds())
            {
                // Ids of the second set that are absent from the first are skipped.
                if (result.Contains(id))
                {
                    result.Remove(id);
                }
            }
            return result;
        }
    }
}
