// ZWCAD stand-in: TransactionManager and Transaction (nesting, commit, roll back to the state before the start; an entity on a locked layer is not opened for write)
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ZwSoft.ZwCAD.Runtime;

namespace ZwSoft.ZwCAD.DatabaseServices
{
    public enum OpenMode { ForRead = 0, ForWrite = 1 }

    public class TransactionManager
    {
        internal readonly Database Db;
        internal readonly List<Transaction> Stack = new List<Transaction>();
        internal TransactionManager(Database db) { Db = db; }
        internal Transaction Top => Stack.Count == 0 ? null : Stack[Stack.Count - 1];

        public Transaction StartTransaction()
        {
            var t = new Transaction(this);
            Stack.Add(t);
            return t;
        }

        public DBObject GetObject(ObjectId id, OpenMode mode)
        {
            var top = Top;
            return top != null ? top.GetObject(id, mode) : Transaction.Open(null, id, mode, false);
        }
    }

    sealed class RefEq : IEqualityComparer<DBObject>
    {
        public static readonly RefEq Instance = new RefEq();
        public bool Equals(DBObject a, DBObject b) => ReferenceEquals(a, b);
        public int GetHashCode(DBObject o) => RuntimeHelpers.GetHashCode(o);
    }

    public class Transaction : IDisposable
    {
        readonly TransactionManager _tm;
        bool _ended;
        readonly Dictionary<DBObject, DBObject> _snaps = new Dictionary<DBObject, DBObject>(RefEq.Instance);
        readonly List<DBObject> _new = new List<DBObject>();
        readonly HashSet<DBObject> _newSet = new HashSet<DBObject>(RefEq.Instance);
        readonly HashSet<DBObject> _opened = new HashSet<DBObject>(RefEq.Instance);

        internal Transaction(TransactionManager tm) { _tm = tm; }

        public DBObject GetObject(ObjectId id, OpenMode mode) => GetObject(id, mode, false, false);
        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased) => GetObject(id, mode, openErased, false);
        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased, bool forceOpenOnLockedLayer) =>
            mode == OpenMode.ForWrite && !forceOpenOnLockedLayer && id.Target is Entity e
                && (e.Database.LayerTableId.Target as LayerTable)?.Find(e.Layer) is LayerTableRecord l && l.IsLocked
                ? throw new Runtime.Exception(ErrorStatus.OnLockedLayer) : Open(_ended ? null : this, id, mode, openErased);

        internal static DBObject Open(Transaction tr, ObjectId id, OpenMode mode, bool openErased)
        {
            if (id.IsNull) throw new Runtime.Exception(ErrorStatus.NullEntityPointer);
            var o = id.Target;
            if (o == null) throw new Runtime.Exception(ErrorStatus.UnknownObjectId);
            if (o.IsErased && !openErased) throw new Runtime.Exception(ErrorStatus.WasErased);
            if (tr != null) tr._opened.Add(o);
            if (mode == OpenMode.ForWrite)
            {
                tr?.Snapshot(o);
                o._open = 2;
            }
            else if (o._open == 0) o._open = 1;
            return o;
        }

        /// <summary>
        /// With add false this stub does nothing, unlike the library, which then takes the object
        /// out of the top transaction.
        /// </summary>
        public void AddNewlyCreatedDBObject(DBObject obj, bool add)
        {
            if (obj == null || !add || obj.Database == null || _ended) return;
            foreach (var t in obj.Database.TransactionManager.Stack) if (t._newSet.Contains(obj)) return;
            RegisterNew(obj);
        }

        internal void RegisterNew(DBObject obj)
        {
            if (_newSet.Add(obj)) _new.Add(obj);
            _opened.Add(obj);
        }

        internal void Snapshot(DBObject obj)
        {
            if (_ended || obj.Database == null || _newSet.Contains(obj) || _snaps.ContainsKey(obj)) return;
            _snaps[obj] = obj.TakeSnapshot();
            _opened.Add(obj);
        }

        public void Commit() { if (!_ended) End(true); }

        public void Dispose() { if (!_ended) End(false); }

        void End(bool commit)
        {
            _ended = true;
            int idx = _tm.Stack.IndexOf(this);
            if (idx < 0) return;
            while (_tm.Stack.Count - 1 > idx) _tm.Stack[_tm.Stack.Count - 1].End(false);
            _tm.Stack.RemoveAt(idx);
            var parent = _tm.Top;
            if (!commit)
            {
                foreach (var kv in _snaps) kv.Key.RestoreFrom(kv.Value);
                for (int i = _new.Count - 1; i >= 0; i--)
                {
                    var o = _new[i];
                    o.Database?.RemoveObject(o);
                    _opened.Remove(o);
                }
            }
            else if (parent != null)
            {
                foreach (var kv in _snaps)
                    if (!parent._newSet.Contains(kv.Key) && !parent._snaps.ContainsKey(kv.Key)) parent._snaps[kv.Key] = kv.Value;
                foreach (var o in _new) parent.RegisterNew(o);
            }
            if (parent != null) parent._opened.UnionWith(_opened);
            else foreach (var o in _opened) o._open = 0;
        }
    }
}
