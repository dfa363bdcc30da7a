/*
 * Wraps one block reference by its ObjectId and offers explode, erase and attribute read and write
 * on it. Overloads that take a Transaction work inside the caller's transaction and leave
 * committing to the caller. The parameterless Explode and Erase start their own transaction on the
 * active document's database and commit it. Attribute methods open each AttributeReference in the
 * reference's AttributeCollection and compare its tag with the given text using ordinary
 * case-sensitive string equality.
 */
using System;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.Geometry;
using Application = ZwSoft.ZwCAD.ApplicationServices.Core.Application;

namespace ZWLibrary
{
    public class Block
    {
        public Block(ObjectId id)
        {
            _id = id;
        }

        /// <summary>
        /// Keeps only the reference's ObjectId, so later calls reopen the object through a
        /// transaction.
        /// </summary>
        public Block(BlockReference reference)
        {
            _id = reference.ObjectId;
        }

        private ObjectId _id;

        /// <summary>
        /// Only checks that the stored id is valid; it does not open the object.
        /// </summary>
        public bool IsInitialized()
        {
            if (!_id.IsValid)
                return false;
            return true;
        }

        /// <summary>
        /// Exploded pieces are appended to the block table record that owns the reference, so they
        /// land in the same space as the block. Each is registered with tr, so it is saved only
        /// when the caller commits. The reference itself is left in place; items receives the new
        /// ids in explode order and stays empty if the reference cannot be opened.
        /// </summary>
        public void Explode(Transaction tr, out ObjectIdCollection items)
        {
            items = new ObjectIdCollection();

            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;

            BlockReference br = (BlockReference)tr.GetObject(_id, OpenMode.ForRead, false);
            if (br == null) return;
            BlockTableRecord currSpace = (tr.GetObject(br.OwnerId, OpenMode.ForWrite)
                as BlockTableRecord);

            using (DBObjectCollection entCol = new DBObjectCollection())
            {
                br.Explode(entCol);
                foreach (DBObject obj in entCol)
                {
                    Entity ent = obj as Entity;
                    currSpace.AppendEntity(ent);
                    // The new object gets its id from AppendEntity, and AddNewlyCreatedDBObject
                    // ties it to the transaction so a commit keeps it and an abort drops it.
                    tr.AddNewlyCreatedDBObject(obj, true);

                    items.Add(obj.ObjectId);
                }
            }
        }

        /// <summary>
        /// Unlike the overload taking a transaction, the pieces go to the database's current space
        /// rather than the reference's owner. The transaction is committed even when the reference
        /// is not opened, leaving items empty.
        /// </summary>
        public void Explode(out ObjectIdCollection items)
        {
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                items = new ObjectIdCollection();

                BlockTableRecord currSpace = (tr.GetObject(db.CurrentSpaceId,
                    OpenMode.ForWrite) as BlockTableRecord);

                BlockReference br = (BlockReference)tr.GetObject(_id, OpenMode.ForRead, false);
                if (br != null)
                {
                    using (DBObjectCollection entCol = new DBObjectCollection())
                    {
                        br.Explode(entCol);
                        foreach (DBObject obj in entCol)
                        {
                            Entity ent = obj as Entity;
                            currSpace.AppendEntity(ent);
                            tr.AddNewlyCreatedDBObject(obj, true);

                            items.Add(obj.ObjectId);
                        }
                    }
                }
                tr.Commit();
            }
        }

        /// <summary>
        /// Skips an invalid id; the erase takes effect only when the caller commits tr.
        /// </summary>
        public void Erase(Transaction tr)
        {
            if (!IsInitialized())
                return;
            BlockReference br = (BlockReference)tr.GetObject(_id, OpenMode.ForWrite, false);
            if (br != null)
                br.Erase();
        }

        public void Erase()
        {
            if (!IsInitialized())
                return;
            Transaction tr = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction();
            using (tr)
            {
                BlockReference br = (BlockReference)tr.GetObject(_id, OpenMode.ForWrite, false);
                if (br != null)
                    br.Erase();
                tr.Commit();
            }
        }

        /// <summary>
        /// Returns the collection of attribute ids without opening the attributes, so callers open
        /// each id with the same transaction.
        /// </summary>
        public AttributeCollection GetAttributes(Transaction tr)
        {
            BlockReference br = (BlockReference)tr.GetObject(_id, OpenMode.ForRead, false);
            return br.AttributeCollection;
        }

        /// <summary>
        /// Returns the text of the first attribute whose tag equals tag exactly. Throws
        /// NullReferenceException when the id is not a block reference and KeyNotFoundException
        /// when no attribute matches.
        /// </summary>
        public string GetAttributeValue(string tag, Transaction tr)
        {
            BlockReference br = tr.GetObject(_id, OpenMode.ForRead, false) as BlockReference;
            {
                if (br == null)
                    throw new NullReferenceException();

                foreach (ObjectId subId in br.AttributeCollection)
                {
                    AttributeReference attr = tr.GetObject(subId, OpenMode.ForRead, false) as AttributeReference;
                    if (attr == null) continue;
                    if (attr.Tag == tag)
                    {
                        return attr.TextString;
                    }
                }
                throw new System.Collections.Generic.KeyNotFoundException();
            }
        }

        /// <summary>
        /// Every attribute with a matching tag is changed, not just the first. Nothing happens if
        /// the id is not a block reference or no tag matches. The change is written within tr.
        /// </summary>
        public void SetAttributeValue(string tag, string text, Transaction tr)
        {
            BlockReference br = tr.GetObject(_id, OpenMode.ForWrite, false) as BlockReference;
            {
                if (br == null)
                    return;

                foreach (ObjectId subId in br.AttributeCollection)
                {
                    AttributeReference attr = tr.GetObject(subId, OpenMode.ForWrite, false) as AttributeReference;
                    if (attr == null) continue;
                    if (attr.Tag == tag)
                    {
                        attr.TextString = text;
                    }
                }
            }
        }

        /// <summary>
        /// Same lookup as GetAttributeValue, but it reports whether the tag is present instead of
        /// throwing when it is absent.
        /// </summary>
        public bool HasAttribute(string tag, Transaction tr)
        {
            BlockReference br = tr.GetObject(_id, OpenMode.ForRead, false) as BlockReference;
            {
                if (br == null)
                    throw new NullReferenceException();

                foreach (ObjectId subId in br.AttributeCollection)
                {
                    AttributeReference attr = tr.GetObject(subId, OpenMode.ForRead, false) as AttributeReference;
                    if (attr == null) continue;
                    if (attr.Tag == tag)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Reports whether the reference belongs to a dynamic block.
        /// </summary>
        public bool IsDynamic(Transaction tr)
        {
            BlockReference br = tr.GetObject(_id, OpenMode.ForRead, false) as BlockReference;
            if (br.IsDynamicBlock)
            {//dynamiczny
                tr.Dispose();
                return true;
            }
            else
            {//nie
                return false;
            }
        }
    }
}
