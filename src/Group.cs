/*
 * Reads, creates and edits entity groups held in the drawing's group dictionary. GroupReader finds
 * the groups an entity belongs to by scanning its persistent reactors, and GroupCreator adds a new
 * group under the "*" key and appends entities to it. GroupExander.Explode works inside the
 * caller's transaction. The GroupExpander edits start and commit their own transaction on the
 * active document's database and reopen the passed group there by its ObjectId.
 */
using System;
using System.Collections.Generic;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.Colors;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;
using Core = ZwSoft.ZwCAD.ApplicationServices.Core;

namespace ZWLibrary
{
    public class GroupReader
    {
        public static ObjectIdCollection GetGroups(ObjectId id, Transaction trans)
        {
            var Ent = trans.GetObject(id, OpenMode.ForRead) as Entity;
            if (Ent == null) return new ObjectIdCollection();
            return GetGroups(Ent, trans);
        }
        /// <summary>
        /// An entity in a group lists that group among its persistent reactors, so each reactor is
        /// opened and kept only if it is a Group; every other kind of reactor is skipped.
        /// </summary>
        public static ObjectIdCollection GetGroups(Entity Ent, Transaction trans)
        {
            ObjectIdCollection ids = new ObjectIdCollection();
            var exs = Ent.GetPersistentReactorIds();
            if (exs == null) return ids;
            foreach (ObjectId exid in exs)
            {
                exid.GetObject(OpenMode.ForRead, false);
                DBObject obj = trans.GetObject(exid, OpenMode.ForRead, false);
                var group = obj as Group;
                if (group != null)
                {
                    ids.Add(group.ObjectId);
                }
            }
            return ids;
        }
        /// <summary>
        /// Merges the groups of every id and adds each group once, even when several ids share it.
        /// </summary>
        public static ObjectIdCollection GetGroups(ObjectIdCollection ids, Transaction trans)
        {
            ObjectIdCollection groups = new ObjectIdCollection();
            foreach (var s in ids)
            {
                var grx = GetGroups((ObjectId)s, trans);
                foreach (ObjectId gr in grx)
                {
                    if (!groups.Contains(gr))
                        groups.Add(gr);
                }
            }
            return groups;

        }
    }
    public class GroupCreator
    {
        public static ErrorStatus Join(ObjectIdCollection ids, Transaction tr)
        {
            ObjectId gro;
            return Join(ids, tr, out gro);
        }
        public static ErrorStatus Join(ObjectIdCollection ids, Transaction tr, out ObjectId groupId)
        {
            var Db = HostApplicationServices.WorkingDatabase;

            DBDictionary groups = tr.GetObject(Db.GroupDictionaryId, OpenMode.ForWrite, false) as DBDictionary;
            // Returns AutoGroupCreationError with a null group id when the group dictionary cannot
            // be opened as a DBDictionary.
            if (groups == null)
            {
                groupId = ObjectId.Null;
                return ErrorStatus.AutoGroupCreationError;
            }

            Group gr = new Group();
            // The "*" key asks the dictionary for an anonymous, automatically numbered group name.
            // groupId is read only after SetAt, because the group gets its ObjectId once it is
            // added to the database.
            groups.SetAt("*", gr);
            groupId = gr.ObjectId;
            tr.AddNewlyCreatedDBObject(gr, true);
            gr.Append(ids);

            return ErrorStatus.OK;
        }
        /// <summary>
        /// Collects each entity's ObjectId in list order and delegates to the overload that
        /// discards the new group id.
        /// </summary>
        public static ErrorStatus Join(List<Entity> entities, Transaction tr)
        {
            ObjectIdCollection ids = new ObjectIdCollection();
            entities.ForEach((n) => ids.Add(n.ObjectId)) ;
            
            return Join(ids, tr);
        }
    }
    public static class GroupExander
    {
        /// <summary>
        /// Works in the caller's transaction and only removes the group's dictionary entry; the
        /// Group object itself is not erased here, unlike GroupExpander.Explode.
        /// </summary>
        public static void Explode(this Group group, Transaction tr)
        {
            Database Db = HostApplicationServices.WorkingDatabase;

            DBDictionary groups = tr.GetObject(Db.GroupDictionaryId, OpenMode.ForWrite, false) as DBDictionary;
            if (groups == null) return;   

            groups.Remove(group.ObjectId);
        }
    }
    public static class GroupExpander
    {
        public static void Explode(this Group group)
        {
            if (group == null) return;

            var db = Core.Application.DocumentManager.MdiActiveDocument.Database;
            // Uses its own transaction; on any exception the transaction is disposed uncommitted,
            // so neither the dictionary removal nor the erase is kept.
            Transaction tr = db.TransactionManager.StartTransaction(); // Start the transaction

            using (tr)
            {
                try
                {
                    // Open the group dictionary
                    DBDictionary groupDic = (DBDictionary)tr.GetObject(db.GroupDictionaryId, OpenMode.ForWrite);

                    // Open the group object for write
                    Group GroupObj = (Group)tr.GetObject(group.ObjectId, OpenMode.ForWrite);

                    // Delete the Group from the Group dictionary
                    groupDic.Remove(group.Name);

                    // Delete the Group object
                    GroupObj.Erase();

                    tr.Commit();
                }
                catch (System.Exception ex)
                {
                    ZWPrinter.Print(ex);
                }
            }
        }
        public static bool Has (this Group group, ObjectId id)
        {
           // Copies the group's entity ids into a collection so that its Contains lookup can be
           // used.
           var ids = new ObjectIdCollection(group.GetAllEntityIds());
            return ids.Contains(id);
        }
        /// <summary>
        /// All removals share one transaction, so a single failure goes to ZWPrinter.Print and
        /// undoes every removal; ids that are not in the group are skipped by the Has check.
        /// </summary>
        public static void Exclude (this Group group, ObjectIdCollection ids)
        {
            if (ids == null) return;
            if (group == null) return;
            Transaction tr = Core.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction();
            using (tr)
            {
                try
                {
                    Group GroupObj = (Group)tr.GetObject(group.ObjectId, OpenMode.ForWrite);
                    foreach (ObjectId id in ids)
                    {
                        if (Has(GroupObj, id))
                        {
                            GroupObj.Remove(id);
                        }
                    }
                    tr.Commit();
                }
                catch (System.Exception ex)
                {
                    ZWPrinter.Print(ex);
                }
            }
        }
        /// <summary>
        /// Accepts any object and validates its ToString() text. ValidateSymbolName signals an
        /// invalid name by throwing, and the catch turns that into false. For example, "*Beams" is
        /// checked as "Beams", while "my group" fails the space check.
        /// </summary>
        public static bool NameIsValid(object p)
        {
            try
            {

                //Se non è nemmeno un oggetto il nome non è valido
                if (p == null) return false;

                //Convertiamo a stringa
                string gname = p.ToString();

                //Non può contenere spazi
                if (gname.Contains(" ")) return false;

                //Se inizia con * facciamo finta di niente
                gname = gname.TrimStart('*');

                //Chiediamo al sistema se il nome è valido (non tiene conto dello *)
                SymbolUtilityServices.ValidateSymbolName(gname, false);

            }
            catch (System.Exception)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Commits even when the object is not a Group, so the transaction ends normally.
        /// Exceptions from the name assignment are not caught here; they leave the using block,
        /// which disposes the transaction uncommitted.
        /// </summary>
        public static void Rename(this Group gr, string newName)
        {
            Transaction tr = Core.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction();
            using (tr)
            {
                Group group = tr.GetObject(gr.ObjectId, OpenMode.ForWrite, false) as Group;
                if (group == null)
                {
                    tr.Commit();
                    return;
                }

                group.Name = newName;
                    tr.Commit();
            }
        }
        /// <summary>
        /// Same pattern as Rename: reopen the group by its ObjectId for write in a fresh
        /// transaction, assign the value, then commit.
        /// </summary>
        public static void SetDescription(this Group gr, string newDescription)
        {
            Transaction tr = Core.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction();
            using (tr)
            {
                Group group = tr.GetObject(gr.ObjectId, OpenMode.ForWrite, false) as Group;
                if (group == null)
                {
                    tr.Commit();
                    return;
                }

                group.Description = newDescription;
                tr.Commit();
            }
        }
        /// <summary>
        /// Same pattern again, setting whether the group is selected as a unit.
        /// </summary>
        public static void SetSelectable(this Group gr, bool selectable)
        {
            Transaction tr = Core.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction();
            using (tr)
            {
                Group group = tr.GetObject(gr.ObjectId, OpenMode.ForWrite, false) as Group;
                if (group == null)
                {
                    tr.Commit();
                    return;
                }

                group.Selectable = selectable;
                tr.Commit();
            }
        }
    }
}
