// Stand-in for AutoCAD's symbol tables, dictionaries, xrecords, groups and draw order
// (Autodesk.AutoCAD.DatabaseServices), plain in-memory containers. Not the real AutoCAD.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public abstract class SymbolTableRecord : DBObject
    {
        private string m_name = "";
        public string Name
        {
            get { return m_name; }
            set
            {
                // A leading '*' marks the program's own records (*Model_Space).
                if (string.IsNullOrEmpty(value) || value.IndexOfAny("<>/\\\":;?*|,=`".ToCharArray(), 1) >= 0 || "<>/\\\":;?|,=`".IndexOf(value[0]) >= 0)
                    throw new ArgumentException("eInvalidInput: symbol name '" + value + "'");
                Modify(); m_name = value;
            }
        }
    }

    /// <summary>A named table of records; names compare without case.</summary>
    public abstract class SymbolTable : DBObject, IEnumerable
    {
        private List<ObjectId> m_records = new List<ObjectId>();

        internal IEnumerable<SymbolTableRecord> Records { get { return m_records.Select(i => (SymbolTableRecord)i.Target); } }

        private SymbolTableRecord Find(string name)
        {
            var all = Records.Where(r => string.Equals(r.Name, name, StringComparison.OrdinalIgnoreCase)).ToList();
            return all.FirstOrDefault(r => !r.IsErased) ?? all.FirstOrDefault();
        }

        /// <summary>Erased records count too.</summary>
        public bool Has(string name) { return Find(name) != null; }

        public ObjectId this[string name]
        {
            get
            {
                SymbolTableRecord r = Find(name);
                if (r == null) throw new KeyNotFoundException("eKeyNotFound: " + name);
                return r.ObjectId;
            }
        }

        public ObjectId Add(SymbolTableRecord record)
        {
            if (Database == null) throw new InvalidOperationException("eNoDatabase");
            SymbolTableRecord old = Find(record.Name);
            if (old != null && !old.IsErased) throw new ArgumentException("eDuplicateRecordName: " + record.Name);
            Modify();
            ObjectId id = Database.AddObject(record, ObjectId);
            m_records.Add(id);
            return id;
        }

        /// <summary>Enumerates the ids of the records that are not erased.</summary>
        public IEnumerator GetEnumerator() { return Records.Where(r => !r.IsErased).Select(r => r.ObjectId).ToList().GetEnumerator(); }
    }

    public class LayerTable : SymbolTable { }
    public class RegAppTable : SymbolTable { }
    public class RegAppTableRecord : SymbolTableRecord { }
    public class TextStyleTable : SymbolTable { }
    public class BlockTable : SymbolTable { }

    public class LayerTableRecord : SymbolTableRecord
    {
        private bool m_locked, m_frozen, m_off, m_hidden;
        private short m_color = 7;
        private string m_linetype = "Continuous";
        public bool IsLocked { get { return m_locked; } set { Modify(); m_locked = value; } }
        public bool IsFrozen { get { return m_frozen; } set { Modify(); m_frozen = value; } }
        public bool IsOff { get { return m_off; } set { Modify(); m_off = value; } }
        public bool IsHidden { get { return m_hidden; } set { Modify(); m_hidden = value; } }
        public short ColorIndex { get { return m_color; } set { Modify(); m_color = value; } }
        public string Linetype { get { return m_linetype; } set { Modify(); m_linetype = value; } }
    }

    public class TextStyleTableRecord : SymbolTableRecord { }

    public class BlockTableRecord : SymbolTableRecord, IEnumerable
    {
        public const string ModelSpace = "*Model_Space";

        internal List<ObjectId> m_entities = new List<ObjectId>();
        private ObjectId m_drawOrderTable;
        internal List<DynamicBlockReferenceProperty> m_dynamic = new List<DynamicBlockReferenceProperty>();

        public ObjectId AppendEntity(Entity entity)
        {
            if (Database == null) throw new InvalidOperationException("eNoDatabase");
            Modify();
            ObjectId id = Database.AddObject(entity, ObjectId);
            m_entities.Add(id);
            return id;
        }

        internal IEnumerable<Entity> Entities { get { return m_entities.Select(i => i.Target).OfType<Entity>().Where(e => !e.IsErased); } }

        /// <summary>Ids of the entities that are not erased, in the order they were added.</summary>
        public BlockTableRecordEnumerator GetEnumerator() { return new BlockTableRecordEnumerator(Entities.Select(e => e.ObjectId).ToList()); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        internal bool IsLayout { get { return string.Equals(Name, ModelSpace, StringComparison.OrdinalIgnoreCase); } }

        /// <summary>The references to this block in its database that are not erased.</summary>
        public ObjectIdCollection GetBlockReferenceIds(bool directOnly, bool forceValidity)
        {
            var ids = new ObjectIdCollection();
            foreach (BlockReference r in Database.AllObjects.OfType<BlockReference>())
                if (!r.IsErased && r.BlockTableRecord == ObjectId) ids.Add(r.ObjectId);
            return ids;
        }

        public ObjectId DrawOrderTableId
        {
            get
            {
                if (m_drawOrderTable.IsNull && Database != null)
                {
                    Modify();
                    m_drawOrderTable = Database.AddObject(new DrawOrderTable(), ObjectId);
                }
                return m_drawOrderTable;
            }
        }

        /// <summary>Entities in drawing order: first drawn first.</summary>
        internal IEnumerable<Entity> EntitiesInDrawOrder
        {
            get
            {
                var table = m_drawOrderTable.IsNull ? null : m_drawOrderTable.Target as DrawOrderTable;
                return table == null ? Entities : table.Sort(Entities);
            }
        }
    }

    /// <summary>Drawing order of the entities of one block: later entries are drawn on top.</summary>
    public class BlockTableRecordEnumerator : IEnumerator, IDisposable
    {
        private readonly List<ObjectId> m_ids;
        private int m_index = -1;
        internal BlockTableRecordEnumerator(List<ObjectId> ids) { m_ids = ids; }
        public ObjectId Current { get { return m_ids[m_index]; } }
        object IEnumerator.Current { get { return Current; } }
        public bool MoveNext() { return ++m_index < m_ids.Count; }
        public void Reset() { m_index = -1; }
        public void Dispose() { }
    }

    /// <summary>A view: its centre and size (in display coordinates).</summary>
    public class ViewTableRecord : SymbolTableRecord
    {
        public Point2d CenterPoint { get; set; }
        public double Height { get; set; }
        public double Width { get; set; }
    }

    public class DrawOrderTable : DBObject
    {
        private List<ObjectId> m_order = new List<ObjectId>();

        internal IEnumerable<Entity> Sort(IEnumerable<Entity> entities)
        {
            var list = entities.ToList();
            var ordered = m_order.Select(i => list.FirstOrDefault(e => e.ObjectId == i)).Where(e => e != null).ToList();
            return ordered.Concat(list.Where(e => !ordered.Contains(e)));
        }

        private void Move(ObjectIdCollection ids, bool top)
        {
            BlockTableRecord btr = (BlockTableRecord)OwnerId.Target;
            foreach (ObjectId id in ids)
                if (!btr.Entities.Any(e => e.ObjectId == id)) throw new ArgumentException("eInvalidInput: " + id + " is not in " + btr.Name);
            Modify();
            m_order = Sort(btr.Entities).Select(e => e.ObjectId).Where(i => !ids.Contains(i)).ToList();
            var moved = ids.Cast<ObjectId>().ToList();
            if (top) m_order.AddRange(moved); else m_order.InsertRange(0, moved);
        }

        public void MoveToTop(ObjectIdCollection ids) { Move(ids, true); }
        public void MoveToBottom(ObjectIdCollection ids) { Move(ids, false); }
    }

    public struct DBDictionaryEntry
    {
        internal DBDictionaryEntry(string key, ObjectId value) { Key = key; Value = value; }
        public string Key { get; }
        public ObjectId Value { get; }
    }

    /// <summary>Named entries owning their objects; keys compare without case.</summary>
    public class DBDictionary : DBObject, IEnumerable
    {
        private List<DBDictionaryEntry> m_entries = new List<DBDictionaryEntry>();

        public DBDictionary() { }

        private int IndexOf(string key) { return m_entries.FindIndex(e => string.Equals(e.Key, key, StringComparison.OrdinalIgnoreCase)); }

        public bool Contains(string key) { return IndexOf(key) >= 0; }

        public ObjectId GetAt(string key)
        {
            int i = IndexOf(key);
            if (i < 0) throw new KeyNotFoundException("eKeyNotFound: " + key);
            return m_entries[i].Value;
        }

        /// <summary>Adds the object under the key; an entry already there is replaced and its object erased.</summary>
        public ObjectId SetAt(string key, DBObject value)
        {
            if (Database == null) throw new InvalidOperationException("eNoDatabase");
            if (string.IsNullOrEmpty(key)) throw new ArgumentException("eInvalidInput: empty key");
            Modify();
            ObjectId id = value.Database == null ? Database.AddObject(value, ObjectId) : value.ObjectId;
            int i = IndexOf(key);
            if (i >= 0)
            {
                DBObject old = m_entries[i].Value.Target;
                if (old != null && old != value) old.Erase();
                m_entries[i] = new DBDictionaryEntry(key, id);
            }
            else m_entries.Add(new DBDictionaryEntry(key, id));
            return id;
        }

        /// <summary>Takes the entry out; its object stays in the database without an owner.</summary>
        public ObjectId Remove(string key)
        {
            int i = IndexOf(key);
            if (i < 0) throw new KeyNotFoundException("eKeyNotFound: " + key);
            Modify();
            ObjectId id = m_entries[i].Value;
            m_entries.RemoveAt(i);
            return id;
        }

        internal List<DBDictionaryEntry> Entries { get { return m_entries.Where(e => !e.Value.IsErased).ToList(); } }

        public IEnumerator<DBDictionaryEntry> GetEnumerator() { return Entries.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class Xrecord : DBObject
    {
        private ResultBuffer m_data;
        public Xrecord() { }
        public ResultBuffer Data { get { return m_data; } set { Modify(); m_data = value; } }
    }

    /// <summary>A named set of entities.</summary>
    public class Group : DBObject
    {
        private List<ObjectId> m_entities = new List<ObjectId>();
        private string m_name;

        public Group() { }
        /// <summary>Whether picking one member selects the group is not kept here.</summary>
        public Group(string name, bool selectable) { m_name = name; }

        public string Name { get { return m_name; } set { Modify(); m_name = value; } }

        public void Append(ObjectId id)
        {
            if (id.IsNull) throw new ArgumentException("eNullObjectId");
            Modify();
            if (!m_entities.Contains(id)) m_entities.Add(id);
        }

        public void Append(ObjectIdCollection ids) { foreach (ObjectId id in ids) Append(id); }

        public ObjectId[] GetAllEntityIds() { return m_entities.Where(i => !i.IsErased).ToArray(); }
    }
}
