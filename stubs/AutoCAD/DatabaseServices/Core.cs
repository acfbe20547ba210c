// Stand-in for AutoCAD's Autodesk.AutoCAD.DatabaseServices (not the real AutoCAD): object ids,
// database objects, transactions with roll-back, typed values. A plain in-memory drawing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum OpenMode { ForRead = 0, ForWrite = 1 }
    public enum AnnotativeStates { NotApplicable = 0, False = 1, True = 2 }
    public enum FileOpenMode { OpenForReadAndAllShare = 4 }
    public enum FindFileHint { Default = 0 }
    public enum DwgVersion { Current = 33 }
    public enum DxfCode { Text = 1, ExtendedDataAsciiString = 1000, ExtendedDataRegAppName = 1001, ExtendedDataReal = 1040, ExtendedDataInteger16 = 1070 }
    public enum LineWeight { ByLineWeightDefault = -3, ByBlock = -2, ByLayer = -1, LineWeight000 = 0, LineWeight018 = 18, LineWeight030 = 30 }

    public struct SecurityParameters { }

    /// <summary>Names a database object. The number is unique in the session, across all databases.</summary>
    public struct ObjectId
    {
        private static readonly Dictionary<long, DBObject> s_objects = new Dictionary<long, DBObject>();
        private static long s_next = 0;
        private readonly long m_id;

        public ObjectId(IntPtr oldId) { m_id = oldId.ToInt64(); }

        public static ObjectId Null { get { return new ObjectId(); } }
        public bool IsNull { get { return m_id == 0; } }
        public bool IsErased { get { DBObject o = Target; return o != null && o.IsErased; } }
        /// <summary>True for an id of a live object that is not erased.</summary>
        public bool IsValid { get { DBObject o = Target; return o != null && !o.IsErased && o.Database != null; } }
        public Database Database { get { DBObject o = Target; return o == null ? null : o.Database; } }
        public RXClass ObjectClass { get { DBObject o = Target; return o == null ? null : RXClass.Of(o.GetType()); } }
        public long OldId { get { return m_id; } }
        public IntPtr OldIdPtr { get { return new IntPtr(m_id); } }
        public long Handle { get { DBObject o = Target; return o == null ? 0 : o.Handle; } }

        internal DBObject Target
        {
            get
            {
                DBObject o;
                lock (s_objects) s_objects.TryGetValue(m_id, out o);
                return o;
            }
        }

        internal static ObjectId Register(DBObject obj)
        {
            lock (s_objects)
            {
                long id = ++s_next;
                s_objects[id] = obj;
                return new ObjectId(new IntPtr(id));
            }
        }

        internal static void Unregister(ObjectId id) { lock (s_objects) s_objects.Remove(id.m_id); }

        public static bool operator ==(ObjectId a, ObjectId b) { return a.m_id == b.m_id; }
        public static bool operator !=(ObjectId a, ObjectId b) { return a.m_id != b.m_id; }
        public override bool Equals(object obj) { return obj is ObjectId && ((ObjectId)obj).m_id == m_id; }
        public override int GetHashCode() { return m_id.GetHashCode(); }
        public override string ToString() { return "(" + m_id + ")"; }
    }

    public class ObjectIdCollection : IEnumerable
    {
        private readonly List<ObjectId> m_ids = new List<ObjectId>();
        public ObjectIdCollection() { }
        public ObjectIdCollection(ObjectId[] ids) { m_ids.AddRange(ids); }
        public int Count { get { return m_ids.Count; } }
        public ObjectId this[int index] { get { return m_ids[index]; } }
        public int Add(ObjectId id) { m_ids.Add(id); return m_ids.Count - 1; }
        public bool Contains(ObjectId id) { return m_ids.Contains(id); }
        public void RemoveAt(int index) { m_ids.RemoveAt(index); }
        public void Remove(ObjectId id) { m_ids.Remove(id); }
        public IEnumerator GetEnumerator() { return m_ids.GetEnumerator(); }
    }

    public class DBObjectCollection : IEnumerable, IDisposable
    {
        private readonly List<DBObject> m_items = new List<DBObject>();
        public int Count { get { return m_items.Count; } }
        public DBObject this[int index] { get { return m_items[index]; } }
        public int Add(DBObject o) { m_items.Add(o); return m_items.Count - 1; }
        public void RemoveAt(int index) { m_items.RemoveAt(index); }
        public IEnumerator GetEnumerator() { return m_items.GetEnumerator(); }
        public void Dispose() { }
    }

    public struct TypedValue
    {
        public TypedValue(int typeCode, object value) { TypeCode = (short)typeCode; Value = value; }
        public short TypeCode { get; }
        public object Value { get; }
        public override string ToString() { return "(" + TypeCode + "," + Value + ")"; }
    }

    public class ResultBuffer : IEnumerable, IDisposable
    {
        private readonly List<TypedValue> m_values = new List<TypedValue>();
        public ResultBuffer() { }
        public ResultBuffer(params TypedValue[] values) { m_values.AddRange(values); }
        public void Add(TypedValue value) { m_values.Add(value); }
        public TypedValue[] AsArray() { return m_values.ToArray(); }
        public ResultBufferEnumerator GetEnumerator() { return new ResultBufferEnumerator(m_values); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
        public void Dispose() { }
    }

    public class ResultBufferEnumerator : IEnumerator
    {
        private readonly List<TypedValue> m_values;
        private int m_index = -1;
        internal ResultBufferEnumerator(List<TypedValue> values) { m_values = values; }
        public TypedValue Current { get { return m_values[m_index]; } }
        object IEnumerator.Current { get { return Current; } }
        public bool MoveNext() { return ++m_index < m_values.Count; }
        public void Reset() { m_index = -1; }
    }

    /// <summary>Any object that can live in a drawing database.</summary>
    public abstract class DBObject : GraphicsInterface.Drawable
    {
        private ObjectId m_id;
        private Database m_database;
        private long m_handle;
        private ObjectId m_ownerId;
        private bool m_erased;
        private ObjectId m_extensionDictionary;
        private AnnotativeStates m_annotative = AnnotativeStates.NotApplicable;
        private List<string> m_contexts = new List<string>();
        private object m_acadObject;

        public ObjectId ObjectId { get { return m_id; } }
        public ObjectId Id { get { return m_id; } }
        public Database Database { get { return m_database; } }
        public long Handle { get { return m_handle; } }
        internal ObjectId OwnerId { get { return m_ownerId; } }
        public bool IsErased { get { return m_erased; } }
        public ObjectId ExtensionDictionary { get { return m_extensionDictionary; } }
        public AnnotativeStates Annotative { get { return m_annotative; } set { Modify(); m_annotative = value; } }

        /// <summary>The automation (COM) object of this object: see Interop/AcadInteropFor008.cs.</summary>
        public object AcadObject
        {
            get { return m_acadObject ?? (m_acadObject = Interop.Common.AcadObjectFactory.Create(this)); }
        }

        private List<TypedValue> m_xdata = new List<TypedValue>();

        /// <summary>
        /// The extended data, each application's group led by its name (code 1001). Setting it
        /// replaces the groups of the applications it names; the application must be registered
        /// in the object's drawing.
        /// </summary>
        public ResultBuffer XData
        {
            get { return m_xdata.Count == 0 ? null : new ResultBuffer(m_xdata.ToArray()); }
            set
            {
                var groups = Groups(value.AsArray().ToList());
                if (m_database != null && groups.Any(g => !((RegAppTable)m_database.RegAppTableId.Target).Has((string)g[0].Value)))
                    throw new InvalidOperationException("eRegappIdNotFound");
                Modify();
                m_xdata = Groups(m_xdata).Where(g => !groups.Any(n => (string)n[0].Value == (string)g[0].Value)).Concat(groups).SelectMany(g => g).ToList();
            }
        }

        public ResultBuffer GetXDataForApplication(string applicationName)
        {
            var g = Groups(m_xdata).FirstOrDefault(x => (string)x[0].Value == applicationName);
            return g == null ? null : new ResultBuffer(g.ToArray());
        }

        private static List<List<TypedValue>> Groups(List<TypedValue> values)
        {
            var groups = new List<List<TypedValue>>();
            foreach (TypedValue v in values)
            {
                if (v.TypeCode == (int)DxfCode.ExtendedDataRegAppName) groups.Add(new List<TypedValue>());
                if (groups.Count > 0) groups[groups.Count - 1].Add(v);
            }
            return groups;
        }

        public void Erase() { Erase(true); }
        public void Erase(bool erasing) { Modify(); m_erased = erasing; }

        /// <summary>Makes a read-opened object writable; its state is kept for roll-back.</summary>
        public void UpgradeOpen() { Modify(); IsWriteEnabled = true; }
        public void DowngradeOpen() { IsWriteEnabled = false; }
        public bool IsWriteEnabled { get; private set; }

        public void AddContext(ObjectContext context) { Modify(); if (!m_contexts.Contains(context.Name)) m_contexts.Add(context.Name); }
        public bool HasContext(ObjectContext context) { return m_contexts.Contains(context.Name); }
        public void RemoveContext(ObjectContext context) { Modify(); m_contexts.Remove(context.Name); }

        /// <summary>Records the state before a change in the running transaction (for roll-back).</summary>
        protected void Modify()
        {
            if (m_database != null) m_database.TransactionManager.RecordChange(this);
        }

        internal void Attach(Database db, ObjectId id, long handle, ObjectId owner)
        {
            if (m_database != null) throw new InvalidOperationException("eAlreadyInDb");
            m_database = db; m_id = id; m_handle = handle; m_ownerId = owner;
        }

        /// <summary>A copy of the object's state that is in no database.</summary>
        internal DBObject CloneDetached()
        {
            var c = (DBObject)MemberwiseClone();
            c.RestoreState(CaptureState());
            c.m_id = ObjectId.Null; c.m_database = null; c.m_handle = 0; c.m_ownerId = ObjectId.Null;
            c.m_erased = false; c.m_extensionDictionary = ObjectId.Null; c.m_acadObject = null;
            return c;
        }

        // ---- state snapshots, for transaction roll-back and UNDO ----

        private static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();
        private static readonly string[] s_identity = { "m_id", "m_database", "m_handle", "m_acadObject" };

        private FieldInfo[] StateFields()
        {
            lock (s_fields)
            {
                FieldInfo[] f;
                if (!s_fields.TryGetValue(GetType(), out f))
                {
                    var list = new List<FieldInfo>();
                    for (Type t = GetType(); t != typeof(RXObject); t = t.BaseType)
                        list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly)
                            .Where(x => !(t == typeof(DBObject) && s_identity.Contains(x.Name))));
                    s_fields[GetType()] = f = list.ToArray();
                }
                return f;
            }
        }

        internal object[] CaptureState()
        {
            return StateFields().Select(f => Copy(f.GetValue(this))).ToArray();
        }

        internal void RestoreState(object[] state)
        {
            FieldInfo[] f = StateFields();
            for (int i = 0; i < f.Length; i++) f[i].SetValue(this, Copy(state[i]));
        }

        private static object Copy(object value)
        {
            Type t = value == null ? null : value.GetType();
            if (t != null && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                // Items that can be copied are copied too, so later changes to them roll back.
                if (typeof(ICloneable).IsAssignableFrom(t.GetGenericArguments()[0]))
                    value = ((IEnumerable)value).Cast<ICloneable>().Select(c => c.Clone()).ToList().Select(c => c);
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object o in (IEnumerable)value) copy.Add(o);
                return copy;
            }
            return value;
        }
    }

    /// <summary>One set of changes: the first state of each changed object and the objects added.</summary>
    internal class ChangeLog
    {
        internal readonly Dictionary<DBObject, object[]> States = new Dictionary<DBObject, object[]>();
        internal readonly List<DBObject> Added = new List<DBObject>();

        internal void Record(DBObject o)
        {
            if (!States.ContainsKey(o) && !Added.Contains(o)) States[o] = o.CaptureState();
        }

        internal void MergeInto(ChangeLog outer)
        {
            foreach (var kv in States)
                if (!outer.States.ContainsKey(kv.Key) && !outer.Added.Contains(kv.Key)) outer.States[kv.Key] = kv.Value;
            outer.Added.AddRange(Added);
        }

        internal void RollBack()
        {
            foreach (var kv in States) kv.Key.RestoreState(kv.Value);
            foreach (DBObject o in Added) o.Database.RemoveObject(o);
        }
    }

    public class TransactionManager
    {
        private readonly Database m_db;
        private readonly List<Transaction> m_stack = new List<Transaction>();

        internal TransactionManager(Database db) { m_db = db; }

        public Transaction StartTransaction()
        {
            var t = new Transaction(this);
            m_stack.Add(t);
            return t;
        }

        private Transaction TopTransaction { get { return m_stack.Count == 0 ? null : m_stack[m_stack.Count - 1]; } }

        /// <summary>The drawing is redrawn when the transaction ends; nothing to draw here.</summary>
        public void QueueForGraphicsFlush() { }

        internal void RecordChange(DBObject o)
        {
            Transaction top = TopTransaction;
            if (top != null) top.Log.Record(o);
            else m_db.Undo.Current.Record(o);
        }

        internal void RecordAdded(DBObject o)
        {
            Transaction top = TopTransaction;
            if (top != null) top.Log.Added.Add(o);
            else m_db.Undo.Current.Added.Add(o);
        }

        internal void End(Transaction t, bool commit)
        {
            int i = m_stack.IndexOf(t);
            if (i < 0) return;
            if (i != m_stack.Count - 1) throw new InvalidOperationException("eNotTopTransaction");
            m_stack.RemoveAt(i);
            if (!commit) t.Log.RollBack();
            else if (m_stack.Count > 0) t.Log.MergeInto(TopTransaction.Log);
            else t.Log.MergeInto(m_db.Undo.Current);
        }
    }

    /// <summary>
    /// Objects opened for write keep their first state; Commit keeps the changes, while Dispose
    /// without Commit puts every changed object back and removes the objects added.
    /// </summary>
    public class Transaction : IDisposable
    {
        private readonly TransactionManager m_manager;
        private bool m_ended;
        internal readonly ChangeLog Log = new ChangeLog();

        internal Transaction(TransactionManager manager) { m_manager = manager; }

        public TransactionManager TransactionManager { get { return m_manager; } }

        public DBObject GetObject(ObjectId id, OpenMode mode)
        {
            if (id.IsNull) throw new ArgumentException("eNullObjectId");
            DBObject o = id.Target;
            if (o == null || o.Database == null) throw new ArgumentException("eUnknownHandle");
            if (o.IsErased) throw new InvalidOperationException("eWasErased");
            if (mode == OpenMode.ForWrite) o.UpgradeOpen();
            return o;
        }

        public void AddNewlyCreatedDBObject(DBObject obj, bool add)
        {
            if (obj.Database == null) throw new InvalidOperationException("eNotInDatabase");
            if (add && !Log.Added.Contains(obj)) Log.Added.Add(obj);
        }

        public void Commit() { End(true); }
        public void Abort() { End(false); }
        public void Dispose() { End(false); }
        private void End(bool commit) { if (!m_ended) { m_ended = true; m_manager.End(this, commit); } }
    }
}
