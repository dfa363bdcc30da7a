/*
 * Holds a private copy of object ids and applies bulk edits or filters to them, most of them
 * through a database transaction. The constructors fill the collection once, and every method
 * after that only reads it. Methods that take a Transaction leave opening and committing to the
 * caller, while the parameterless Erase locks the active document and opens and commits its own
 * transaction.
 */
using System;
using System.Linq;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.Colors;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;
using Core = ZwSoft.ZwCAD.ApplicationServices.Core;

namespace ZWLibrary
{
    public class Entities
    {
        private ObjectIdCollection _ids;
        /// <summary>
        /// Copies each id, so later changes to the caller's collection do not reach this instance;
        /// a null argument yields an empty set.
        /// </summary>
        public Entities(ObjectIdCollection ids)
        {
            _ids = new ObjectIdCollection();
            if (ids == null) return;
            foreach (ObjectId id in ids)
            {
                _ids.Add(id);
            }
        }
        /// <summary>
        /// Drains the enumerator from its current position, so an enumerator that has already been
        /// advanced contributes only its remaining ids.
        /// </summary>
        public Entities(BlockTableRecordEnumerator items)
        {
            _ids = new ObjectIdCollection();
            if (items == null) return;
            while(items.MoveNext())
            {
                _ids.Add(items.Current);
            }
        }

        public Entities(ObjectId[] ids)
        {
            _ids = new ObjectIdCollection(ids);
        }
        /// <summary>
        /// Opens each id for write in the caller's transaction and skips objects that are not
        /// entities; nothing is committed here.
        /// </summary>
        public void TransformBy(Matrix3d transMatrix, Transaction tr)
        {
            foreach (ObjectId id in _ids)
            {
                Entity ent = tr.GetObject(id, OpenMode.ForWrite, false) as Entity;
                if (ent != null)
                {
                    ent.TransformBy(transMatrix);
                }
            }
        }
        /// <summary>
        /// The document lock is held around the whole transaction. If Erase(tr) throws, the
        /// exception goes to ZWPrinter.Print, and the uncommitted transaction is rolled back when
        /// disposed, so no entity stays erased.
        /// </summary>
        public void Erase()
        {
            Document doc = Core.Application.DocumentManager.MdiActiveDocument;
            using (doc.LockDocument())
            {
                try
                {
                    using (Transaction tr = doc.TransactionManager.StartTransaction())
                    {
                        Erase(tr);
                        tr.Commit();
                    }
                }
                catch (System.Exception ex)
                {
                    ZWPrinter.Print(ex);
                }
            }
        }
        public void Erase(Transaction tr)
        {
            
            foreach (ObjectId id in _ids)
            {
                Entity ent = tr.GetObject(id, OpenMode.ForWrite, false) as Entity;
                if (ent == null) continue;
                ent.Erase();
            }
        }
        /// <summary>
        /// Sets the colour index on every entity opened in the caller's transaction and skips ids
        /// that are not entities.
        /// </summary>
        public void SetColor(int colorindex, Transaction tr)
        {
            foreach (ObjectId id in _ids)
            {
                Entity ent = tr.GetObject(id, OpenMode.ForWrite, false) as Entity;
                if (ent == null) continue;
                ent.ColorIndex = colorindex;
            }
        }
        /// <summary>
        /// Matches the exact runtime type, so passing a base type such as Curve returns no Line
        /// entities, because GetType() of a Line is never Curve.
        /// </summary>
        public ObjectIdCollection Filter(Type entititype, Transaction tr)
        {

            var preresult = ((from ObjectId id in _ids select (Entity)tr.GetObject(id, OpenMode.ForRead)).Where((Entity ent) => ent.GetType() == entititype)).Select((Entity s) => s.ObjectId);
            var result = new ObjectIdCollection(preresult.ToArray());
            return result;
        }
        /// <summary>
        /// Compares the id's runtime class name with the type's runtime class name, without opening
        /// objects, so it needs no transaction.
        /// </summary>
        public ObjectIdCollection Filter(Type entititype)
        {

            if (_ids == null) return new ObjectIdCollection();
            ObjectIdCollection result = new ObjectIdCollection();
            foreach (ObjectId ent in _ids)
            {
                // Class names are compared exactly, so derived classes that carry their own names
                // are not included.
                if(ent.ObjectClass.Name == RXObject.GetClass(entititype).Name) result.Add(ent);
            }
            return result;
        }
        /// <summary>
        /// The name is compared with ObjectClass.Name exactly and case-sensitively, so it must be
        /// the runtime class name as ObjectClass.Name reports it.
        /// </summary>
        public ObjectIdCollection Filter(string entititype)
        {


            if (_ids == null) return new ObjectIdCollection();
            ObjectIdCollection result = new ObjectIdCollection();
            foreach (ObjectId ent in _ids)
            {
                if (ent.ObjectClass.Name == entititype) result.Add(ent);
            }
            return result;
        }

        /// <summary>
        /// Layer names are compared with ordinal string equality, so an entity on layer "WALLS" is
        /// not returned for "Walls".
        /// </summary>
        public ObjectIdCollection FilterByLayer(string layerName, Transaction tr)
        {

            var preresult = ((from ObjectId id in _ids select (Entity)tr.GetObject(id, OpenMode.ForRead)).Where((Entity ent) => ent.Layer == layerName)).Select((Entity s) => s.ObjectId);
            var result = new ObjectIdCollection(preresult.ToArray());
            return result;
        }
    }
}
