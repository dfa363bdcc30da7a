// ZWCAD stand-in: Database (in-memory drawing: handles, default tables and dictionaries, extents), HostApplicationServices, SymbolUtilityServices
using System;
using System.Collections.Generic;
using System.Linq;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;

namespace ZwSoft.ZwCAD.DatabaseServices
{
    public enum FileOpenMode { OpenForReadAndReadShare = 1, OpenForReadAndWriteNoShare = 2, OpenForReadAndAllShare = 3 }

    /// <summary>
    /// Only Replace is defined in this stub; the real enum also has other values, such as Ignore
    /// and MangleName.
    /// </summary>
    public enum DuplicateRecordCloning { Replace = 2 }

    public partial class Database : IDisposable
    {
        readonly SortedDictionary<long, DBObject> _objects = new SortedDictionary<long, DBObject>();
        long _lastHandle;
        bool _loading;

        public Database(bool buildDefaultDrawing, bool noDocument)
        {
            TransactionManager = new TransactionManager(this);
            // The buildDefaultDrawing argument is ignored, and tables and default records are
            // always built. The real constructor with false gives an empty database meant for
            // reading a file into.
            BuildDefault();
        }

        public TransactionManager TransactionManager { get; }
        public ObjectId BlockTableId { get; private set; }
        public ObjectId LayerTableId { get; private set; }
        public ObjectId TextStyleTableId { get; private set; }
        public ObjectId RegAppTableId { get; private set; }
        public ObjectId NamedObjectsDictionaryId { get; private set; }
        public ObjectId GroupDictionaryId { get; private set; }
        public ObjectId MLeaderStyleDictionaryId { get; private set; }
        public ObjectId CurrentSpaceId { get; private set; }
        /// <summary>
        /// This stub fixes the value to true, while the real property follows the TILEMODE setting
        /// and is false while a layout is current.
        /// </summary>
        public bool TileMode => true;

        internal DBObject Lookup(long handle) => _objects.TryGetValue(handle, out var o) ? o : null;
        internal IEnumerable<DBObject> Objects => _objects.Values.ToList();

        internal ObjectId AddObject(DBObject obj, ObjectId ownerId)
        {
            if (obj._db != null) throw new Runtime.Exception(ErrorStatus.InvalidInput);
            obj._db = this;
            obj._handle = ++_lastHandle;
            obj._owner = ownerId;
            _objects[obj._handle] = obj;
            var top = _loading ? null : TransactionManager.Top;
            if (top != null) { obj._open = 2; top.RegisterNew(obj); }
            else obj._open = 0;
            return obj.ObjectId;
        }

        internal void RemoveObject(DBObject obj)
        {
            if (obj._db != this) return;
            _objects.Remove(obj._handle);
            obj._db = null; obj._handle = 0; obj._owner = ObjectId.Null;
        }

        public ObjectId GetObjectId(bool createIfNotFound, Handle objHandle, int identifier)
        {
            // The createIfNotFound and identifier arguments are ignored, so an unknown handle
            // always throws here. The real call with createIfNotFound set makes an id for that
            // handle.
            if (_objects.ContainsKey(objHandle.Value)) return new ObjectId(this, objHandle.Value);
            throw new Runtime.Exception(ErrorStatus.UnknownObjectId);
        }

        void BuildDefault()
        {
            _objects.Clear();
            _lastHandle = 0;
            bool loading = _loading;
            _loading = true;
            try
            {
                var bt = new BlockTable();
                BlockTableId = AddObject(bt, ObjectId.Null);
                var lt = new LayerTable();
                LayerTableId = AddObject(lt, ObjectId.Null);
                var st = new TextStyleTable();
                TextStyleTableId = AddObject(st, ObjectId.Null);
                var rt = new RegAppTable();
                RegAppTableId = AddObject(rt, ObjectId.Null);
                var nod = new DBDictionary();
                NamedObjectsDictionaryId = AddObject(nod, ObjectId.Null);
                GroupDictionaryId = nod.SetAt("ACAD_GROUP", new DBDictionary());
                MLeaderStyleDictionaryId = nod.SetAt("ACAD_MLEADERSTYLE", new DBDictionary());
                CurrentSpaceId = bt.Add(new BlockTableRecord { Name = BlockTableRecord.ModelSpace });
                bt.Add(new BlockTableRecord { Name = BlockTableRecord.PaperSpace });
                lt.Add(new LayerTableRecord { Name = "0" });
                st.Add(new TextStyleTableRecord { Name = "Standard" });
                rt.Add(new RegAppTableRecord { Name = "ACAD" });
            }
            finally { _loading = loading; }
        }

        internal BlockTable BlockTable => (BlockTable)BlockTableId.Target;
        internal BlockTableRecord ModelSpaceRecord => (BlockTableRecord)BlockTable[BlockTableRecord.ModelSpace].Target;

        // The table of this database that holds the same kind of records as the given table.
        internal SymbolTable TableLike(SymbolTable table)
        {
            ObjectId id = table is BlockTable ? BlockTableId : table is LayerTable ? LayerTableId
                : table is TextStyleTable ? TextStyleTableId : table is RegAppTable ? RegAppTableId : ObjectId.Null;
            return id.Target as SymbolTable;
        }

        /// <summary>
        /// This stub's body is empty, because extents are summed from the entities on every read of
        /// Extmin and the other corners. The real call recomputes the stored extents.
        /// </summary>
        public void UpdateExt(bool bestFit) { }

        Extents3d SpaceExtents(string space)
        {
            var ext = new Extents3d();
            var bt = BlockTable;
            if (bt == null || !bt.Has(space)) return ext;
            foreach (var id in ((BlockTableRecord)bt[space].Target).EntityIds)
            {
                if (!(id.Target is Entity e) || e.IsErased) continue;
                try { ext.AddExtents(e.GeometricExtents); }
                catch (Runtime.Exception) { }
            }
            return ext;
        }

        static readonly Point3d NoMin = new Point3d(1e20, 1e20, 1e20), NoMax = new Point3d(-1e20, -1e20, -1e20);
        Point3d Corner(string space, bool min)
        {
            var e = SpaceExtents(space);
            if (double.IsNaN(e.MinPoint.X)) return min ? NoMin : NoMax;
            return min ? e.MinPoint : e.MaxPoint;
        }
        public Point3d Extmin => Corner(BlockTableRecord.ModelSpace, true);
        public Point3d Extmax => Corner(BlockTableRecord.ModelSpace, false);
        public Point3d Pextmin => Corner(BlockTableRecord.PaperSpace, true);
        public Point3d Pextmax => Corner(BlockTableRecord.PaperSpace, false);

        public void Dispose()
        {
            if (HostApplicationServices.Current == this) HostApplicationServices.WorkingDatabase = null;
        }
    }

    public static class HostApplicationServices
    {
        static Database s_working;
        internal static Database Current => s_working;
        public static Database WorkingDatabase
        {
            get
            {
                if (s_working == null)
                {
                    var doc = ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                    if (s_working == null && doc != null) s_working = doc.Database;
                }
                return s_working;
            }
            set { s_working = value; }
        }
    }

    public static class SymbolUtilityServices
    {
        const string Forbidden = "<>/\\\":;?*|,=`";
        public static void ValidateSymbolName(string name, bool allowVerticalBar)
        {
            bool bad = string.IsNullOrEmpty(name) || name.Length > 255 || name.Trim() != name
                || name.Any(c => char.IsControl(c) || (Forbidden.IndexOf(c) >= 0 && !(allowVerticalBar && c == '|')));
            if (bad) throw new Runtime.Exception(ErrorStatus.InvalidSymbolTableName);
        }
    }
}
