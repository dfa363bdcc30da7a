// ZWCAD stand-in: DBDictionary (keys without case, "*" anonymous keys), Group (persistent reactor of its entities; takes entities once it is in a drawing), Xrecord
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZwSoft.ZwCAD.Runtime;

namespace ZwSoft.ZwCAD.DatabaseServices
{
    public struct DBDictionaryEntry
    {
        public DBDictionaryEntry(string key, ObjectId value) { Key = key; Value = value; }
        public string Key { get; }
        public ObjectId Value { get; }
    }

    public class DBDictionary : DBObject, IEnumerable<DBDictionaryEntry>
    {
        internal List<DBDictionaryEntry> _entries = new List<DBDictionaryEntry>();

        static bool Live(ObjectId id) => id.Target is DBObject o && !o.IsErased;
        int IndexOf(string key) => _entries.FindIndex(e => string.Equals(e.Key, key, StringComparison.OrdinalIgnoreCase));
        IEnumerable<DBDictionaryEntry> LiveEntries => _entries.Where(e => Live(e.Value));

        public int Count => LiveEntries.Count();
        public bool Contains(string key) { int i = IndexOf(key); return i >= 0 && Live(_entries[i].Value); }
        internal bool Contains(ObjectId id) => _entries.Any(e => e.Value == id);
        internal string KeyOf(ObjectId id) => _entries.Where(e => e.Value == id).Select(e => e.Key).FirstOrDefault();

        public ObjectId GetAt(string key)
        {
            if (!Contains(key)) throw new Runtime.Exception(ErrorStatus.KeyNotFound);
            return _entries[IndexOf(key)].Value;
        }

        public ObjectId SetAt(string key, DBObject value)
        {
            if (Database == null || value == null || string.IsNullOrEmpty(key)) throw new Runtime.Exception(ErrorStatus.InvalidInput);
            if (key == "*")
            {
                int n = 1;
                while (IndexOf("*A" + n) >= 0) n++;
                key = "*A" + n;
            }
            Touch();
            int i = IndexOf(key);
            if (i >= 0)
            {
                var old = _entries[i].Value.Target;
                _entries.RemoveAt(i);
                if (old != null && old != value && old.OwnerId == ObjectId && !old.IsErased) old.Erase();
            }
            if (value.Database == null) Database.AddObject(value, ObjectId);
            else if (value.OwnerId != ObjectId) { value.Touch(); value._owner = ObjectId; }
            _entries.Add(new DBDictionaryEntry(key, value.ObjectId));
            if (value is Group g) g._name = key;
            return value.ObjectId;
        }

        public ObjectId Remove(string key)
        {
            int i = IndexOf(key);
            if (i < 0) throw new Runtime.Exception(ErrorStatus.KeyNotFound);
            Touch();
            var id = _entries[i].Value;
            _entries.RemoveAt(i);
            return id;
        }

        public void Remove(ObjectId id)
        {
            int i = _entries.FindIndex(e => e.Value == id);
            if (i < 0) throw new Runtime.Exception(ErrorStatus.KeyNotFound);
            Touch();
            _entries.RemoveAt(i);
        }

        internal void Rename(ObjectId id, string newKey)
        {
            int i = _entries.FindIndex(e => e.Value == id);
            if (i < 0) return;
            int j = IndexOf(newKey);
            if (j >= 0 && j != i) throw new Runtime.Exception(ErrorStatus.DuplicateKey);
            Touch();
            _entries[i] = new DBDictionaryEntry(newKey, id);
        }

        public IEnumerator<DBDictionaryEntry> GetEnumerator() => LiveEntries.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Group : DBObject
    {
        internal string _name = "";
        string _description = "";
        bool _selectable = true;
        List<ObjectId> _ids = new List<ObjectId>();

        public string Name
        {
            get => _name;
            set
            {
                if (value == _name) return;
                if (string.IsNullOrEmpty(value)) throw new Runtime.Exception(ErrorStatus.InvalidInput);
                SymbolUtilityServices.ValidateSymbolName(value.TrimStart('*'), false);
                if (OwnerId.Target is DBDictionary d && d.Contains(ObjectId)) d.Rename(ObjectId, value);
                Touch();
                _name = value;
            }
        }
        public string Description { get => _description; set { Touch(); _description = value ?? ""; } }
        public bool Selectable { get => _selectable; set { Touch(); _selectable = value; } }

        public void Append(ObjectId id)
        {
            if (Database == null) throw new Runtime.Exception(ErrorStatus.NoDatabase);
            if (id.IsNull) throw new Runtime.Exception(ErrorStatus.NullEntityPointer);
            Touch();
            if (!_ids.Contains(id)) _ids.Add(id);
        }

        public void Append(ObjectIdCollection ids) { foreach (ObjectId id in ids) Append(id); }

        public void Remove(ObjectId id)
        {
            if (!_ids.Contains(id)) throw new Runtime.Exception(ErrorStatus.KeyNotFound);
            Touch();
            _ids.Remove(id);
        }

        public ObjectId[] GetAllEntityIds() => _ids.Where(id => id.Target is DBObject o && !o.IsErased).ToArray();

        public bool Has(Entity entity) => entity != null && !entity.ObjectId.IsNull && _ids.Contains(entity.ObjectId);

        // A group reacts to its entities while it is in the drawing: not erased and listed in its dictionary.
        internal bool IsReactorOf(ObjectId id) =>
            !IsErased && _ids.Contains(id) && OwnerId.Target is DBDictionary d && !d.IsErased && d.Contains(ObjectId);
    }

    public class Xrecord : DBObject
    {
        List<TypedValue> _data;
        public ResultBuffer Data
        {
            get => _data == null || _data.Count == 0 ? null : new ResultBuffer(_data.ToArray());
            set { Touch(); _data = value == null ? null : new List<TypedValue>(value.Items); }
        }
    }
}
