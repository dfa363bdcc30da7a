// ZWCAD stand-in: DBObject (identity, open state, erase, xdata, extension dictionary, clone), Entity base, DBObjectCollection
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;

namespace ZwSoft.ZwCAD.DatabaseServices
{
    public class DBObject : IDisposable
    {
        internal Database _db;
        internal long _handle;
        internal ObjectId _owner;
        internal bool _erased;
        internal ObjectId _extDict;
        internal int _open = 2; // 0 closed, 1 read, 2 write
        List<TypedValue> _xdata = new List<TypedValue>();

        [ThreadStatic] static bool t_keepIdentity;
        internal static bool KeepIdentity => t_keepIdentity;

        public ObjectId ObjectId => _db == null ? ObjectId.Null : new ObjectId(_db, _handle);
        public ObjectId Id => ObjectId;
        public ObjectId OwnerId => _owner;
        public Database Database => _db;
        public bool IsErased => _erased;
        public bool IsWriteEnabled => _open == 2;
        public bool IsReadEnabled => _open >= 1;

        public void UpgradeOpen() { if (_open == 2) throw new Runtime.Exception(ErrorStatus.WasOpenForWrite); Touch(); _open = 2; }
        public void Erase() => Erase(true);
        public void Erase(bool erasing)
        {
            if (_erased == erasing) return;
            Touch();
            _erased = erasing;
        }

        public ResultBuffer XData
        {
            get => _xdata.Count == 0 ? null : new ResultBuffer(_xdata.ToArray());
            set
            {
                if (value == null) return;
                Touch();
                var cur = SplitApps(_xdata);
                foreach (var app in SplitApps(value.Items))
                {
                    string name = Convert.ToString(app[0].Value);
                    cur.RemoveAll(a => string.Equals(Convert.ToString(a[0].Value), name, StringComparison.OrdinalIgnoreCase));
                    if (app.Count > 1) cur.Add(app);
                }
                _xdata = cur.SelectMany(a => a).ToList();
            }
        }

        public ResultBuffer GetXDataForApplication(string applicationName)
        {
            var app = SplitApps(_xdata).FirstOrDefault(a => string.Equals(Convert.ToString(a[0].Value), applicationName, StringComparison.OrdinalIgnoreCase));
            return app == null ? null : new ResultBuffer(app.ToArray());
        }

        static List<List<TypedValue>> SplitApps(IEnumerable<TypedValue> values)
        {
            var r = new List<List<TypedValue>>();
            foreach (var tv in values)
            {
                if (tv.TypeCode == (int)DxfCode.ExtendedDataRegAppName) r.Add(new List<TypedValue> { tv });
                else if (r.Count > 0) r[r.Count - 1].Add(tv);
            }
            return r;
        }

        internal IEnumerable<string> XDataAppNames => SplitApps(_xdata).Select(a => Convert.ToString(a[0].Value));

        public ObjectId ExtensionDictionary => _extDict;

        public void CreateExtensionDictionary()
        {
            if (_db == null) throw new Runtime.Exception(ErrorStatus.UnknownObjectId);
            var cur = _extDict.Target;
            if (cur != null && !cur.IsErased) return;
            Touch();
            _extDict = _db.AddObject(new DBDictionary(), ObjectId);
        }

        public ObjectIdCollection GetPersistentReactorIds()
        {
            var r = new ObjectIdCollection();
            if (_db == null || _erased) return r;
            var id = ObjectId;
            foreach (var o in _db.Objects)
                if (o is Group g && g.IsReactorOf(id)) r.Add(g.ObjectId);
            return r;
        }

        public virtual object Clone()
        {
            var c = (DBObject)MemberwiseClone();
            foreach (var f in FieldsOf(GetType()))
            {
                var v = f.GetValue(c);
                if (v is Array a) f.SetValue(c, a.Clone());
                else if (v != null && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(v.GetType(), v));
            }
            if (!t_keepIdentity)
            {
                c._db = null; c._handle = 0; c._owner = ObjectId.Null; c._erased = false; c._extDict = ObjectId.Null; c._open = 2;
            }
            return c;
        }

        /// <summary>
        /// This stub's body is empty, so disposing neither closes nor frees the object. The real
        /// Dispose closes an object opened outside a transaction and deletes one that is not in a
        /// database.
        /// </summary>
        public virtual void Dispose() { }

        // State kept by a transaction so that an abort can put the object back as it was.
        internal DBObject TakeSnapshot()
        {
            t_keepIdentity = true;
            try { return (DBObject)Clone(); }
            finally { t_keepIdentity = false; }
        }

        internal void RestoreFrom(DBObject snapshot)
        {
            foreach (var f in FieldsOf(GetType()))
                if (f.Name != nameof(_open)) f.SetValue(this, f.GetValue(snapshot));
        }

        // Records the object as changed in the top transaction of its database (taken once per transaction).
        internal void Touch() { _db?.TransactionManager.Top?.Snapshot(this); }

        static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();
        internal static FieldInfo[] FieldsOf(Type type)
        {
            lock (s_fields)
            {
                if (s_fields.TryGetValue(type, out var r)) return r;
                var l = new List<FieldInfo>();
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                    l.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
                return s_fields[type] = l.ToArray();
            }
        }
    }

    public class DBObjectCollection : IDisposable, IEnumerable<DBObject>
    {
        readonly List<DBObject> _items = new List<DBObject>();
        public int Count => _items.Count;
        public DBObject this[int index] => _items[index];
        public int Add(DBObject value) { _items.Add(value); return _items.Count - 1; }
        public IEnumerator<DBObject> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public void Dispose() { }
    }

    public enum LineWeight
    {
        ByLineWeightDefault = -3, ByBlock = -2, ByLayer = -1, LineWeight000 = 0, LineWeight005 = 5, LineWeight009 = 9,
        LineWeight013 = 13, LineWeight015 = 15, LineWeight018 = 18, LineWeight020 = 20, LineWeight025 = 25,
        LineWeight030 = 30, LineWeight035 = 35, LineWeight050 = 50, LineWeight070 = 70, LineWeight100 = 100
    }

    public abstract class Entity : DBObject
    {
        string _layer = "0";
        string _linetype = "ByLayer";
        int _color = 256;
        LineWeight _lineWeight = LineWeight.ByLayer;
        Colors.Transparency _transparency;

        public string Layer { get => _layer; set => _layer = value; }
        public string Linetype { get => _linetype; set => _linetype = value; }
        public int ColorIndex { get => _color; set => _color = value; }
        public Colors.Color Color
        {
            // Only the color index is stored, so a true color set here reads back as an index
            // color, unlike the real Entity.Color, which keeps true colors.
            get => new Colors.Color { ColorIndex = (short)_color };
            set => _color = value == null ? 256 : value.ColorIndex;
        }
        public LineWeight LineWeight { get => _lineWeight; set => _lineWeight = value; }
        public Colors.Transparency Transparency { get => _transparency; set => _transparency = value; }

        public void SetPropertiesFrom(Entity entity)
        {
            _layer = entity._layer; _linetype = entity._linetype; _color = entity._color;
            _lineWeight = entity._lineWeight; _transparency = entity._transparency;
        }

        public void SetDatabaseDefaults()
        {
            // This stub uses fixed values, while the real call takes the current layer, linetype,
            // color and lineweight of the database.
            _layer = "0"; _linetype = "ByLayer"; _color = 256; _lineWeight = LineWeight.ByLayer;
        }

        public virtual void TransformBy(Matrix3d transform) { throw new Runtime.Exception(ErrorStatus.NotApplicable); }
        public virtual Extents3d GeometricExtents => throw new Runtime.Exception(ErrorStatus.InvalidExtents);
        public Extents3d GeomExtents => GeometricExtents;
    }
}
