// ZWCAD stand-in: ObjectId, Handle, ObjectIdCollection, IdMapping (ids of the in-memory drawing database)
using System;
using System.Collections;
using System.Collections.Generic;

namespace ZwSoft.ZwCAD.DatabaseServices
{
    public struct Handle
    {
        public Handle(long value) { Value = value; }
        public long Value { get; }
        public override string ToString() => Value.ToString("X");
    }

    public struct ObjectId : IEquatable<ObjectId>
    {
        readonly Database _db;
        readonly long _h;
        internal ObjectId(Database db, long handle) { _db = db; _h = handle; }
        public static ObjectId Null => default(ObjectId);
        public bool IsNull => _db == null || _h == 0;
        public bool IsValid => Target != null;
        public Handle Handle => new Handle(_h);
        public Runtime.RXClass ObjectClass => Target == null ? null : Runtime.RXObject.GetClass(Target.GetType());
        internal Database Database => _db;
        internal DBObject Target => IsNull ? null : _db.Lookup(_h);
        public DBObject GetObject(OpenMode mode) => GetObject(mode, false);
        public DBObject GetObject(OpenMode mode, bool openErased)
        {
            var top = _db?.TransactionManager.Top;
            return top != null ? top.GetObject(this, mode, openErased) : Transaction.Open(null, this, mode, openErased);
        }
        public bool Equals(ObjectId other) => ReferenceEquals(_db, other._db) && _h == other._h;
        public override bool Equals(object obj) => obj is ObjectId o && Equals(o);
        public override int GetHashCode() => _h.GetHashCode();
        public static bool operator ==(ObjectId a, ObjectId b) => a.Equals(b);
        public static bool operator !=(ObjectId a, ObjectId b) => !a.Equals(b);
        /// <summary>
        /// This gives the handle in hex, where the library prints the object's internal id instead.
        /// </summary>
        public override string ToString() => "(" + _h.ToString("X") + ")";
    }

    public class ObjectIdCollection : IEnumerable<ObjectId>
    {
        readonly List<ObjectId> _ids = new List<ObjectId>();
        public ObjectIdCollection() { }
        public ObjectIdCollection(ObjectId[] ids) { if (ids != null) _ids.AddRange(ids); }
        public int Count => _ids.Count;
        public ObjectId this[int index] => _ids[index];
        public int Add(ObjectId id) { _ids.Add(id); return _ids.Count - 1; }
        public void Remove(ObjectId id) { _ids.Remove(id); }
        public bool Contains(ObjectId id) => _ids.Contains(id);
        public void CopyTo(ObjectId[] array, int index) => _ids.CopyTo(array, index);
        public IEnumerator<ObjectId> GetEnumerator() => _ids.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class IdPair
    {
        internal IdPair(ObjectId key, ObjectId value) { Key = key; Value = value; }
        public ObjectId Key { get; }
        public ObjectId Value { get; }
    }

    public class IdMapping
    {
        readonly Dictionary<ObjectId, ObjectId> _map = new Dictionary<ObjectId, ObjectId>();
        public IdPair this[ObjectId key] => new IdPair(key, _map.TryGetValue(key, out var v) ? v : ObjectId.Null);
        internal void Add(ObjectId key, ObjectId value) { _map[key] = value; }
        internal bool TryGet(ObjectId key, out ObjectId value) => _map.TryGetValue(key, out value);
    }
}
