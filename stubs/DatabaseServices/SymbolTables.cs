// ZWCAD stand-in: symbol tables (block, layer, text style, regapp) with their records, BlockTableRecord, ViewTableRecord
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;

namespace ZwSoft.ZwCAD.DatabaseServices
{
    public abstract class SymbolTable : DBObject, IEnumerable<ObjectId>
    {
        internal List<ObjectId> _records = new List<ObjectId>();

        internal IEnumerable<SymbolTableRecord> Records =>
            _records.Select(id => id.Target as SymbolTableRecord).Where(r => r != null && !r.IsErased && r.OwnerId == ObjectId);

        internal SymbolTableRecord Find(string name) =>
            Records.FirstOrDefault(r => string.Equals(r.Name, name, StringComparison.OrdinalIgnoreCase));

        public bool Has(string name) => Find(name) != null;

        public ObjectId this[string name]
        {
            get
            {
                var r = Find(name);
                if (r == null) throw new Runtime.Exception(ErrorStatus.KeyNotFound);
                return r.ObjectId;
            }
        }

        /// <summary>
        /// This stub does not check that the table is open for write, unlike the library, which
        /// throws when a record is added to a table opened only for read.
        /// </summary>
        public ObjectId Add(SymbolTableRecord record)
        {
            if (Database == null || record == null) throw new Runtime.Exception(ErrorStatus.InvalidInput);
            if (record.Database != null) throw new Runtime.Exception(ErrorStatus.InvalidInput);
            string name = record.Name;
            if (this is BlockTable && string.Equals(name, "*U", StringComparison.OrdinalIgnoreCase))
            {
                int n = 1;
                while (Has("*U" + n)) n++;
                record._name = name = "*U" + n;
            }
            if (string.IsNullOrEmpty(name)) throw new Runtime.Exception(ErrorStatus.InvalidSymbolTableName);
            if (Has(name)) throw new Runtime.Exception(ErrorStatus.DuplicateKey);
            Touch();
            var id = Database.AddObject(record, ObjectId);
            _records.Add(id);
            return id;
        }

        public SymbolTableEnumerator GetEnumerator() => new SymbolTableEnumerator(Records.Select(r => r.ObjectId).ToList());
        IEnumerator<ObjectId> IEnumerable<ObjectId>.GetEnumerator() => GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class SymbolTableEnumerator : IEnumerator<ObjectId>
    {
        readonly List<ObjectId> _ids;
        int _i = -1;
        internal SymbolTableEnumerator(List<ObjectId> ids) { _ids = ids; }
        public bool MoveNext() => ++_i < _ids.Count;
        public ObjectId Current => _ids[_i];
        object IEnumerator.Current => Current;
        public void Reset() { _i = -1; }
        void IDisposable.Dispose() { }
    }

    public abstract class SymbolTableRecord : DBObject
    {
        internal string _name = "";
        public string Name
        {
            get => _name;
            set
            {
                if (string.Equals(value, _name, StringComparison.Ordinal)) return;
                if (string.IsNullOrEmpty(value)) throw new Runtime.Exception(ErrorStatus.InvalidSymbolTableName);
                if (OwnerId.Target is SymbolTable table)
                {
                    var other = table.Find(value);
                    if (other != null && other != this) throw new Runtime.Exception(ErrorStatus.DuplicateKey);
                }
                Touch();
                _name = value;
            }
        }
    }

    public class BlockTable : SymbolTable { }

    public class LayerTable : SymbolTable { }
    public class LayerTableRecord : SymbolTableRecord { public bool IsLocked { get; set; } }

    public class TextStyleTable : SymbolTable { }
    public class TextStyleTableRecord : SymbolTableRecord { }

    public class RegAppTable : SymbolTable { }
    public class RegAppTableRecord : SymbolTableRecord { }

    public class BlockTableRecord : SymbolTableRecord, IEnumerable<ObjectId>
    {
        public static string ModelSpace => "*Model_Space";
        public static string PaperSpace => "*Paper_Space";

        internal List<ObjectId> _entities = new List<ObjectId>();
        // Dynamic and flexi (smart) properties with their default values; each new reference of the block gets them.
        internal List<KeyValuePair<string, object>> _dynamicProps = new List<KeyValuePair<string, object>>(), _smartProps = new List<KeyValuePair<string, object>>();
        Point3d _origin;

        public Point3d Origin { get => _origin; set => _origin = value; }

        // The non-erased entities, in the order they were appended.
        internal IEnumerable<ObjectId> EntityIds => _entities.Where(id => id.Target is Entity e && !e.IsErased && e.OwnerId == ObjectId).ToList();

        /// <summary>
        /// This stub does not check that the record is open for write, unlike the library, which
        /// throws when an entity is appended to a record opened only for read.
        /// </summary>
        public ObjectId AppendEntity(Entity entity)
        {
            if (Database == null || entity == null) throw new Runtime.Exception(ErrorStatus.InvalidInput);
            Touch();
            var id = Database.AddObject(entity, ObjectId);
            _entities.Add(id);
            return id;
        }

        public BlockTableRecordEnumerator GetEnumerator() => new BlockTableRecordEnumerator(EntityIds.ToList());
        IEnumerator<ObjectId> IEnumerable<ObjectId>.GetEnumerator() => GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public bool HasAttributeDefinitions => EntityIds.Any(id => id.Target is AttributeDefinition);

        internal bool IsLayout =>
            Name.StartsWith(ModelSpace, StringComparison.OrdinalIgnoreCase) || Name.StartsWith(PaperSpace, StringComparison.OrdinalIgnoreCase);

        public ObjectIdCollection GetBlockReferenceIds(bool directOnly, bool forceValidity)
        {
            var r = new ObjectIdCollection();
            if (Database == null) return r;
            var defs = new List<ObjectId> { ObjectId };
            for (int i = 0; i < defs.Count; i++)
            {
                foreach (var o in Database.Objects)
                {
                    if (!(o is BlockReference br) || br.IsErased || br.BlockTableRecord != defs[i] || r.Contains(br.ObjectId)) continue;
                    if (!(br.OwnerId.Target is BlockTableRecord owner) || owner.IsErased) continue;
                    r.Add(br.ObjectId);
                    if (!directOnly && !owner.IsLayout && !defs.Contains(owner.ObjectId)) defs.Add(owner.ObjectId);
                }
            }
            return r;
        }

        public override object Clone()
        {
            var c = (BlockTableRecord)base.Clone();
            if (!KeepIdentity) c._entities = new List<ObjectId>();
            return c;
        }
    }

    public class BlockTableRecordEnumerator : IEnumerator<ObjectId>
    {
        readonly List<ObjectId> _ids;
        int _i = -1;
        internal BlockTableRecordEnumerator(List<ObjectId> ids) { _ids = ids; }
        public bool MoveNext() => ++_i < _ids.Count;
        public ObjectId Current => _ids[_i];
        object IEnumerator.Current => Current;
        public void Reset() { _i = -1; }
        void IDisposable.Dispose() { }
    }

    /// <summary>
    /// Derives straight from DBObject in this stub; in the library it is a symbol table record, so
    /// Name and the other record members are missing here.
    /// </summary>
    public class ViewTableRecord : DBObject
    {
        public Point2d CenterPoint { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public Vector3d ViewDirection { get; set; } = Vector3d.ZAxis;
        public Point3d Target { get; set; }
        public double ViewTwist { get; set; }
    }
}
