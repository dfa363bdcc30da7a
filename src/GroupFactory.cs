/*
 * Creates and looks up groups in the active document's database. Create opens the group dictionary
 * for write and picks an unused "*A" name through getEmptyName. It then registers the new group in
 * the dictionary and the transaction, appends the given ids and commits. Get opens a group by id
 * in its own transaction.
 */
using ZwSoft.ZwCAD.DatabaseServices;
using Application = ZwSoft.ZwCAD.ApplicationServices.Core.Application;

namespace ZWLibrary
{
    /// <summary>
    /// Factory class for working with groups
    /// </summary>
    public class GroupFactory
    {
        /// <summary>
        /// Creates a new group
        /// </summary>
        public static Group Create(ObjectIdCollection items)
        {
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            Transaction tr = db.TransactionManager.StartTransaction();
            using (tr)
            {
                Group group = new Group();

                DBDictionary grpDict = (DBDictionary) tr.GetObject(db.GroupDictionaryId, OpenMode.ForWrite);
                string emptyName = getEmptyName(grpDict);
                group.Name = emptyName;
                grpDict.SetAt(emptyName, group);
                tr.AddNewlyCreatedDBObject(group, true);
                // An empty collection skips Append, so the group is still committed, with no
                // members.
                if (items.Count > 0)
                {
                    group.Append(items);
                }

                tr.Commit();

                return group;
            }
        }

        /// <summary>
        /// Get a group by its id
        /// </summary>
        public static Group Get(ObjectId groupId)
        {
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            Transaction tr = db.TransactionManager.StartTransaction();
            using (tr)
            {
                Group group = (Group) tr.GetObject(
                    groupId,
                    OpenMode.ForRead);

                return group;
            }
        }

        private static string getEmptyName(DBDictionary gd)
        {
            // Probing starts at the entry count and climbs until a name is free. For example, with
            // 3 entries where "*A3" is taken and "*A4" is free, the result is "*A4".
            int i = gd.Count;
            while (gd.Contains("*A" + i.ToString()))
            {
                i++;
            }

            return "*A" + i.ToString();
        }
    }
}
