using ZwSoft.ZwCAD.DatabaseServices;
using Application = ZwSoft.ZwCAD.ApplicationServices.Core.Application;

namespace ZWLibrary
{
    /// <summary>
    /// A class which contains the information about all groups in a Document
    /// </summary>
    public class Groups
    {
        /// <summary>
        /// Search for groups which include given items
        /// </summary>
        /// <returns>Collection object ids of matches</returns>
        public static ObjectIdCollection GetByItems(ObjectIdCollection ids)
        {
            ObjectIdCollection matches = new ObjectIdCollection();
            try
            {
                using (Transaction tr = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
                {
                    foreach (ObjectId id in ids)
                    {
                        // Non-entity ids give null from the as cast and are skipped.
                        Entity entity = tr.GetObject(id, OpenMode.ForRead) as Entity;
                        if (entity != null)
                        {
                            // Group membership is found through the entity's persistent reactors,
                            // since a group reacts to its members.
                            ObjectIdCollection dependencies = entity.GetPersistentReactorIds();
                            if (dependencies == null)
                                continue;

                            foreach (ObjectId oid in dependencies)
                            {
                                DBObject obj = tr.GetObject(oid, OpenMode.ForRead);
                                // Reactors of other kinds are ignored; a group reached from
                                // several input entities is added once per entity.
                                if (obj is Group)
                                {
                                    matches.Add(obj.ObjectId);
                                }
                            }
                        }
                    }

                    tr.Commit();
                }

                return matches;
            }
            catch (System.Exception ex)
            {
                // On any failure the error is printed and null is returned instead of a partial
                // collection.
                ZWPrinter.Print(ex);
            }

            return null;
        }

        /// <summary>
        /// Checks whether the given entity is part of any groups
        /// </summary>
        /// <param name="ent">The entity to test</param>
        /// <returns>Collection of group object ids</returns>
        public static ObjectIdCollection GetByItem(Entity ent)
        {
            // On failure this overload returns an empty collection, unlike the ObjectId overload,
            // which returns null.
            ObjectIdCollection matches = new ObjectIdCollection();
            try
            {
                Transaction tr = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction();
                using (tr)
                {
                    matches = GetByItem(ent, tr);
                    tr.Commit();
                }
            }
            catch (System.Exception ex)
            {
                ZWPrinter.Print(ex);
            }

            return matches;
        }

        /// <summary>
        /// Checks whether the given entity is part of any group
        /// </summary>
        /// <param name="entity">The entity to test</param>
        /// <returns>Collection of group object ids</returns>
        public static ObjectIdCollection GetByItem(Entity entity, Transaction tr)
        {
            // Errors are printed and the groups found before the failure are returned, so the
            // result can be partial.
            ObjectIdCollection ids = new ObjectIdCollection();
            try
            {
                Database db = Application.DocumentManager.MdiActiveDocument.Database;
                DBDictionary gd = (DBDictionary) tr.GetObject(db.GroupDictionaryId, OpenMode.ForRead);
                // Scans every group in the dictionary, so cost grows with the number of groups.
                foreach (DBDictionaryEntry entry in gd)
                {
                    ObjectId entGroupId = entry.Value;
                    // The hard cast assumes every group dictionary entry is a Group.
                    Group entGroup = (Group) tr.GetObject(
                        entGroupId,
                        OpenMode.ForRead);
                    if (entGroup.Has(entity))
                    {
                        ids.Add(entGroupId);
                    }
                }
            }
            catch (System.Exception ex)
            {
                ZWPrinter.Print(ex);
            }

            return ids;
        }

        /// <summary>
        /// Checks whether the given entity is part of any groups
        /// </summary>
        /// <param name="id">The entity id to test</param>
        /// <returns>Collection of group object ids</returns>
        public static ObjectIdCollection GetByItem(ObjectId id)
        {
            ObjectIdCollection matches = new ObjectIdCollection();
            try
            {
                Database db = Application.DocumentManager.MdiActiveDocument.Database;

                Transaction tr = db.TransactionManager.StartTransaction();
                using (tr)
                {
                    // Membership here is tested by id through GroupExpander rather than by entity.
                    DBDictionary gd = (DBDictionary) tr.GetObject(
                        db.GroupDictionaryId,
                        OpenMode.ForRead);
                    foreach (DBDictionaryEntry entry in gd)
                    {
                        ObjectId gid = entry.Value;
                        Group group = (Group) tr.GetObject(
                            gid,
                            OpenMode.ForRead);
                        if (GroupExpander.Has(group, id))
                        {
                            matches.Add(gid);
                        }
                    }

                    // The return sits inside the using block, so the transaction is disposed after
                    // the commit.
                    tr.Commit();
                    return matches;
                }
            }
            catch (System.Exception ex)
            {
                ZWPrinter.Print(ex);
            }

            return null;
        }

        /// <summary>
        /// Get the count of groups in the current document
        /// </summary>
        /// <returns>Value of Int32 if all good</returns>
        public static int Count()
        {
            // Any exception goes on to the caller, so a failure is not read as a drawing with no
            // groups.
            int count = 0;
            try
            {
                Database db = Application.DocumentManager.MdiActiveDocument.Database;
                Transaction tr = db.TransactionManager.StartTransaction();
                using (tr)
                {
                    DBDictionary gd = (DBDictionary) tr.GetObject(
                        db.GroupDictionaryId,
                        OpenMode.ForRead);
                    count = gd.Count;
                    tr.Commit();
                }
                return count;
            }
            catch
            {
                throw;
            }
            return count;
        }
    }
}
