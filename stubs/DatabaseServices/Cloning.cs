// ZWCAD stand-in: DeepCloneObjects, WblockCloneObjects (with Replace), Database.Insert, and the id translation of copies
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZwSoft.ZwCAD.Runtime;

namespace ZwSoft.ZwCAD.DatabaseServices
{
    public partial class Database
    {
        // Copies the objects (with what they own: attributes, extension dictionaries) into the owner, in the owner's database.
        public void DeepCloneObjects(ObjectIdCollection objectIds, ObjectId owner, IdMapping idMap, bool deferXlation)
        {
            var ownerObj = owner.Target ?? throw new Runtime.Exception(ErrorStatus.UnknownObjectId);
            var ctx = new CloneContext(ownerObj.Database, idMap);
            foreach (ObjectId id in objectIds)
            {
                var src = id.Target;
                if (src == null || src.IsErased) continue;
                ctx.Source = src.Database;
                ctx.CloneInto(src, ownerObj);
            }
            // The deferXlation argument is ignored in this stub: ids are translated before every
            // call returns, while the real call with true defers translation so that several clone
            // calls can share one map before it is translated.
            ctx.Translate();
        }

        // Copies records (with their entities) or entities of this database into the owner of another database; a record of the same
        // name is kept, or with Replace refilled from the source, so references to it stay valid; a null id throws.
        public void WblockCloneObjects(ObjectIdCollection identifiers, ObjectId id, IdMapping mappingObject, DuplicateRecordCloning cloning, bool deferTranslation)
        {
            var ownerObj = id.Target ?? throw new Runtime.Exception(ErrorStatus.UnknownObjectId);
            var ctx = new CloneContext(ownerObj.Database, mappingObject);
            foreach (ObjectId sid in identifiers)
            {
                if (sid.IsNull) throw new Runtime.Exception(ErrorStatus.NullObjectId);
                var src = sid.Target;
                if (src == null || src.IsErased) continue;
                if (src.Database != this) throw new Runtime.Exception(ErrorStatus.WrongDatabase);
                ctx.Source = src.Database;
                if (src is SymbolTableRecord rec && ownerObj is SymbolTable table && table.Find(rec.Name) is SymbolTableRecord existing)
                {
                    mappingObject.Add(sid, existing.ObjectId);
                    if (cloning == DuplicateRecordCloning.Replace && existing != src) ctx.Refill(existing, rec);
                }
                else ctx.CloneInto(src, ownerObj);
            }
            // The deferTranslation argument is likewise ignored here, so translation always runs
            // before the call returns.
            ctx.Translate();
        }

        // Makes (or refills) a block of this database from the source's model space.
        public ObjectId Insert(string blockName, Database dataBase, bool preserveSourceDatabase)
        {
            if (dataBase == null) throw new Runtime.Exception(ErrorStatus.InvalidInput);
            SymbolUtilityServices.ValidateSymbolName(blockName, false);
            var bt = BlockTable;
            var ms = dataBase.ModelSpaceRecord;
            var ctx = new CloneContext(this, new IdMapping()) { Source = dataBase };
            BlockTableRecord rec;
            if (bt.Find(blockName) is BlockTableRecord existing)
            {
                rec = existing;
                ctx.Refill(rec, ms);
            }
            else
            {
                bt.Touch();
                rec = new BlockTableRecord { Name = blockName };
                bt.Add(rec);
                ctx.Map.Add(ms.ObjectId, rec.ObjectId);
                foreach (var eid in ms.EntityIds) ctx.CloneInto(eid.Target, rec);
            }
            ctx.Translate();
            return rec.ObjectId;
        }
    }

    sealed class CloneContext
    {
        readonly Database _dest;
        internal readonly IdMapping Map;
        internal Database Source;
        readonly List<DBObject> _copies = new List<DBObject>();
        Dictionary<Database, Dictionary<ObjectId, List<DBObject>>> _owned = new Dictionary<Database, Dictionary<ObjectId, List<DBObject>>>();

        internal CloneContext(Database dest, IdMapping map) { _dest = dest; Map = map; }

        List<DBObject> OwnedBy(DBObject src)
        {
            if (!_owned.TryGetValue(src.Database, out var index))
                _owned[src.Database] = index = src.Database.Objects.Where(o => !o.OwnerId.IsNull)
                    .GroupBy(o => o.OwnerId).ToDictionary(g => g.Key, g => g.ToList());
            return index.TryGetValue(src.ObjectId, out var l) ? l : new List<DBObject>();
        }

        internal DBObject CloneInto(DBObject src, DBObject owner)
        {
            var c = (DBObject)src.Clone();
            if (owner is BlockTableRecord btr && c is Entity e) btr.AppendEntity(e);
            else if (owner is SymbolTable st && c is SymbolTableRecord r) st.Add(r);
            else if (owner is DBDictionary d) d.SetAt((src.OwnerId.Target as DBDictionary)?.KeyOf(src.ObjectId) ?? "*", c);
            else owner.Database.AddObject(c, owner.ObjectId);
            Map.Add(src.ObjectId, c.ObjectId);
            _copies.Add(c);
            CloneChildren(src, c);
            return c;
        }

        void CloneChildren(DBObject src, DBObject c)
        {
            if (src is BlockTableRecord sb)
                foreach (var id in sb.EntityIds) CloneInto(id.Target, c);
            else if (src is DBDictionary sd)
                foreach (var entry in sd) CloneInto(entry.Value.Target, c);
            else
                foreach (var child in OwnedBy(src))
                    if (!child.IsErased && child.ObjectId != src.ExtensionDictionary) CloneInto(child, c);
            if (src.ExtensionDictionary.Target is DBDictionary ext && !ext.IsErased)
            {
                var dc = new DBDictionary();
                c.Database.AddObject(dc, c.ObjectId);
                c._extDict = dc.ObjectId;
                Map.Add(ext.ObjectId, dc.ObjectId);
                foreach (var entry in ext) CloneInto(entry.Value.Target, dc);
            }
        }

        // Empties the record (its entities are erased) and fills it with copies of the source's entities.
        internal void Refill(SymbolTableRecord target, SymbolTableRecord src)
        {
            target.Touch();
            if (target is BlockTableRecord tb && src is BlockTableRecord sb)
            {
                foreach (var id in tb.EntityIds) id.Target.Erase();
                tb.Origin = sb.Origin;
                tb._dynamicProps = new List<KeyValuePair<string, object>>(sb._dynamicProps);
                tb._smartProps = new List<KeyValuePair<string, object>>(sb._smartProps);
                Map.Add(sb.ObjectId, tb.ObjectId);
                foreach (var id in sb.EntityIds) CloneInto(id.Target, tb);
            }
        }

        // Points the ids held by the copies at the copies; ids of another database become the record of the same
        // name in the destination (copied there when missing) or Null.
        internal void Translate()
        {
            for (int i = 0; i < _copies.Count; i++)
            {
                var c = _copies[i];
                XlateFields(c, true, new HashSet<object>());
                if (c.Database == null || c.Database == Source) continue;
                if (c is Entity e && !((LayerTable)c.Database.LayerTableId.Target).Has(e.Layer))
                    ((LayerTable)c.Database.LayerTableId.Target).Add(new LayerTableRecord { Name = e.Layer });
                var apps = (RegAppTable)c.Database.RegAppTableId.Target;
                foreach (var app in c.XDataAppNames)
                    if (!apps.Has(app)) apps.Add(new RegAppTableRecord { Name = app });
            }
        }

        ObjectId X(ObjectId id)
        {
            if (id.IsNull) return id;
            if (Map.TryGet(id, out var v)) return v;
            if (id.Database == _dest) return id;
            var t = id.Target;
            if (t is SymbolTableRecord r && t.OwnerId.Target is SymbolTable st && _dest.TableLike(st) is SymbolTable dt)
            {
                var found = dt.Find(r.Name);
                if (found != null) { Map.Add(id, found.ObjectId); return found.ObjectId; }
                return CloneInto(r, dt).ObjectId;
            }
            return ObjectId.Null;
        }

        static readonly System.Reflection.Assembly Asm = typeof(DBObject).Assembly;
        static bool IsNested(object v) => v != null && !(v is DBObject) && !(v is Database) && !(v is string) && v.GetType().IsClass && v.GetType().Assembly == Asm;

        void XlateFields(object o, bool root, HashSet<object> seen)
        {
            foreach (var f in DBObject.FieldsOf(o.GetType()))
            {
                if (root && f.DeclaringType == typeof(DBObject)) continue;
                var v = f.GetValue(o);
                if (v == null) continue;
                if (f.FieldType == typeof(ObjectId) || f.FieldType == typeof(ObjectId?)) f.SetValue(o, X((ObjectId)v));
                else if (v is List<ObjectId> l) { for (int i = 0; i < l.Count; i++) l[i] = X(l[i]); }
                else if (v is ObjectId[] a) { for (int i = 0; i < a.Length; i++) a[i] = X(a[i]); }
                else if (v is IEnumerable seq && !(v is string))
                {
                    foreach (var item in seq)
                        if (IsNested(item) && seen.Add(item)) XlateFields(item, false, seen);
                        else if (item is IEnumerable inner && !(item is string))
                            foreach (var x in inner) if (IsNested(x) && seen.Add(x)) XlateFields(x, false, seen);
                }
                else if (IsNested(v) && seen.Add(v)) XlateFields(v, false, seen);
            }
        }
    }
}
