// Stand-in for AutoCAD's drawing database (Autodesk.AutoCAD.DatabaseServices.Database), not the
// real AutoCAD: an in-memory drawing read from and saved to one small JSON file shape.
//
// Drawing file (whatever its extension, .dwg or .json): one JSON object, every part optional.
//   "layers":     [ {"id":2, "name":"0", "color":7, "linetype":"Continuous", "locked":false} ]
//   "textStyles": [ {"id":3, "name":"Standard"} ]
//   "blocks":     [ {"id":20, "name":"DOOR", "annotative":false,
//                    "dynamic":[ {"name":"Width", "value":900.0, "allowed":[800.0,900.0], "show":true, "readOnly":false} ],
//                    "entities":[ ...entities of the definition... ]} ]
//   "entities":   [ ...model space entities, in drawing order... ]
//   "groups":     [ {"name":"G1", "entities":[101,102]} ]      (entity ids)
//   "dictionaries": { "KEY": { "SUBKEY": [[1,"text"]] } }   named objects: an object is a dictionary,
//                                                            an array an xrecord of [typecode, value] pairs
// An entity: {"id":101, "class":..., "layer":"0", "color":256, "linetype":"ByLayer", "lineweight":-1,
//             "visible":true} and by class:
//   "Line": "start":[x,y,z], "end":[x,y,z]
//   "Text", "AttributeDefinition", "AttributeReference": "position":[x,y,z], "text", "height", "rotation",
//           "widthFactor", and for attributes "tag", "fieldLength"
//   "BlockReference": "block" (name), "position", "rotation", "scale":[x,y,z],
//           "attributes":[ AttributeReference entities ], "dynamic":[ {"name":"Width", "value":800.0} ]
//   "Polyline": "points":[[x,y] or [x,y,bulge]], "closed", "elevation";  "Polyline2d": "points":[[x,y,z]], "closed"
//   "Hatch": "pattern", "scale", "angle", "background" (colour index)
//   "Solid3d": "boxes":[ {"size":[x,y,z], "transform":[16 numbers, row by row]} ]  (each box centred on
//           the origin, then placed by the transform; the solid is their union)
//   "Region": "loops":[ [[x,y,z], ...] ];  "Polyline3d": "points":[[x,y,z]], "closed";  "Body", "Surface": no geometry
//   any entity: "xdata":[[1001,"APP"],[1070,1],[1000,"text"],[1040,0.5], ...] (extended data, each
//           application's group led by its name; reading registers the applications it names)
// Ids are the entities' handles: kept when read, so groups and answers to entity prompts can name them.
// JSON integers read as dynamic property values become doubles; strings stay strings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class Database : IDisposable
    {
        private readonly Dictionary<long, DBObject> m_objects = new Dictionary<long, DBObject>();
        private long m_nextHandle = 1;
        private bool m_loading;

        /// <summary>A new drawing with its tables, layer "0", style "Standard" and model space.</summary>
        public Database() : this(true, false) { }

        /// <summary>With buildDefaultDrawing the tables, layer "0", style "Standard" and model space are made.</summary>
        public Database(bool buildDefaultDrawing, bool noDocument)
        {
            TransactionManager = new TransactionManager(this);
            Undo = new UndoRecorder();
            ObjectContextManager = new ObjectContextManager();
            if (buildDefaultDrawing) Build();
        }

        public TransactionManager TransactionManager { get; }
        public ObjectContextManager ObjectContextManager { get; }
        public ObjectId BlockTableId { get; private set; }
        public ObjectId LayerTableId { get; private set; }
        public ObjectId TextStyleTableId { get; private set; }
        public ObjectId RegAppTableId { get; private set; }
        public ObjectId NamedObjectsDictionaryId { get; private set; }
        public ObjectId GroupDictionaryId { get; private set; }
        public string Filename { get; private set; } = "";
        public DwgVersion OriginalFileVersion { get; private set; } = DwgVersion.Current;
        public SecurityParameters SecurityParameters { get { return new SecurityParameters(); } }
        internal UndoRecorder Undo { get; }

        internal IEnumerable<DBObject> AllObjects { get { return m_objects.Values.ToList(); } }
        internal IEnumerable<LayerTableRecord> LayerTableRecords
        {
            get { var t = LayerTableId.Target as LayerTable; return t == null ? Enumerable.Empty<LayerTableRecord>() : t.Records.OfType<LayerTableRecord>(); }
        }

        internal BlockTable Blocks { get { return (BlockTable)BlockTableId.Target; } }
        internal BlockTableRecord Block(string name) { return Blocks.Has(name) ? (BlockTableRecord)Blocks[name].Target : null; }

        internal ObjectId AddObject(DBObject o, ObjectId owner) { return AddObject(o, owner, 0); }

        internal ObjectId AddObject(DBObject o, ObjectId owner, long handle)
        {
            if (handle <= 0 || m_objects.ContainsKey(handle)) handle = m_nextHandle;
            m_nextHandle = Math.Max(m_nextHandle, handle + 1);
            ObjectId id = ObjectId.Register(o);
            o.Attach(this, id, handle, owner);
            m_objects[handle] = o;
            if (!m_loading) TransactionManager.RecordAdded(o);
            return id;
        }

        internal void RemoveObject(DBObject o)
        {
            m_objects.Remove(o.Handle);
            ObjectId.Unregister(o.ObjectId);
        }

        /// <summary>The object with this handle, or a null id.</summary>
        public ObjectId GetObjectId(bool createIfNotFound, Handle handle, int identifier)
        {
            DBObject o;
            return m_objects.TryGetValue(handle.Value, out o) ? o.ObjectId : ObjectId.Null;
        }

        private void Build()
        {
            bool loading = m_loading;
            m_loading = true;
            BlockTableId = AddObject(new BlockTable(), ObjectId.Null);
            LayerTableId = AddObject(new LayerTable(), ObjectId.Null);
            TextStyleTableId = AddObject(new TextStyleTable(), ObjectId.Null);
            RegAppTableId = AddObject(new RegAppTable(), ObjectId.Null);
            NamedObjectsDictionaryId = AddObject(new DBDictionary(), ObjectId.Null);
            GroupDictionaryId = ((DBDictionary)NamedObjectsDictionaryId.Target).SetAt("ACAD_GROUP", new DBDictionary());
            Blocks.Add(new BlockTableRecord { Name = BlockTableRecord.ModelSpace });
            ((LayerTable)LayerTableId.Target).Add(new LayerTableRecord { Name = "0" });
            ((TextStyleTable)TextStyleTableId.Target).Add(new TextStyleTableRecord { Name = "Standard" });
            m_loading = loading;
        }

        /// <summary>Replaces this database's content by the drawing in the file (JSON, see above).</summary>
        public void ReadDwgFile(string fileName, FileOpenMode mode, bool allowCPConversion, string password)
        {
            if (!File.Exists(fileName)) throw new FileNotFoundException("eFileNotFound", fileName);
            JObject j;
            try { j = JObject.Parse(File.ReadAllText(fileName)); }
            catch (JsonException ex) { throw new InvalidDataException("eBadDwgHeader: " + fileName + ": " + ex.Message, ex); }
            foreach (DBObject o in m_objects.Values.ToList()) RemoveObject(o);
            m_objects.Clear();
            m_nextHandle = 1 + Math.Max(0, j.Descendants().OfType<JProperty>().Where(p => p.Name == "id" && p.Value.Type == JTokenType.Integer).Select(p => (long)p.Value).DefaultIfEmpty(0).Max());
            Build();
            m_loading = true;
            try { new DrawingReader(this).Read(j); }
            finally { m_loading = false; }
            Filename = Path.GetFullPath(fileName);
            Undo.Clear();
        }

        public void ReadDwgFile(string fileName, FileShare shareMode, bool allowCPConversion, string password)
        {
            ReadDwgFile(fileName, FileOpenMode.OpenForReadAndAllShare, allowCPConversion, password);
        }

        /// <summary>The drawing is read whole by ReadDwgFile: no file stays open.</summary>
        public void CloseInput(bool closeFile) { }

        /// <summary>
        /// Copies the entities into the model space of the other drawing, with their layers and the
        /// applications of their extended data (names that are there already are kept).
        /// </summary>
        public void Wblock(Database outputDatabase, ObjectIdCollection outObjIds, Point3d basePoint, DuplicateRecordCloning cloning)
        {
            var reader = new DrawingReader(outputDatabase);
            using (Transaction t = outputDatabase.TransactionManager.StartTransaction())
            {
                BlockTableRecord ms = outputDatabase.Block(BlockTableRecord.ModelSpace);
                foreach (ObjectId id in outObjIds)
                {
                    JObject je = DrawingWriter.WriteEntity((Entity)id.Target);
                    je.Remove("id");
                    reader.ReadEntity(je, ms);
                }
                t.Commit();
            }
        }

        public void SaveAs(string fileName, bool bakAndRename, DwgVersion version, SecurityParameters security)
        {
            string dir = Path.GetDirectoryName(Path.GetFullPath(fileName));
            if (!Directory.Exists(dir)) throw new DirectoryNotFoundException("eFileAccessErr: " + dir);
            if (bakAndRename && File.Exists(fileName)) File.Copy(fileName, Path.ChangeExtension(fileName, ".bak"), true);
            File.WriteAllText(fileName, DrawingWriter.Write(this).ToString(Formatting.Indented));
            Filename = Path.GetFullPath(fileName);
            OriginalFileVersion = version;
        }

        /// <summary>
        /// Makes (or redefines) the block blockName from the model space of the source drawing, with
        /// the layers, text styles and blocks it uses that this drawing lacks. Returns the block's id.
        /// </summary>
        public ObjectId Insert(string blockName, Database dataBase, bool preserveSourceDatabase)
        {
            using (Transaction t = TransactionManager.StartTransaction())
            {
                var layers = (LayerTable)t.GetObject(LayerTableId, OpenMode.ForWrite);
                foreach (LayerTableRecord l in dataBase.LayerTableRecords.Where(l => !l.IsErased && !layers.Has(l.Name)))
                    layers.Add(new LayerTableRecord { Name = l.Name, ColorIndex = l.ColorIndex, Linetype = l.Linetype });
                var styles = (TextStyleTable)t.GetObject(TextStyleTableId, OpenMode.ForWrite);
                foreach (TextStyleTableRecord s in ((TextStyleTable)dataBase.TextStyleTableId.Target).Records.Where(s => !s.IsErased && !styles.Has(s.Name)).Cast<TextStyleTableRecord>())
                    styles.Add(new TextStyleTableRecord { Name = s.Name });
                foreach (BlockTableRecord b in dataBase.Blocks.Records.Cast<BlockTableRecord>().Where(b => !b.IsLayout && !b.IsErased && !Blocks.Has(b.Name)))
                    CopyBlock(t, b, b.Name);
                ObjectId id = CopyBlock(t, dataBase.Block(BlockTableRecord.ModelSpace), blockName);
                t.Commit();
                return id;
            }
        }

        private ObjectId CopyBlock(Transaction t, BlockTableRecord source, string name)
        {
            BlockTableRecord btr = Block(name);
            if (btr == null)
            {
                t.GetObject(BlockTableId, OpenMode.ForWrite);
                btr = new BlockTableRecord { Name = name };
                Blocks.Add(btr);
                t.AddNewlyCreatedDBObject(btr, true);
            }
            else
            {
                t.GetObject(btr.ObjectId, OpenMode.ForWrite);
                foreach (Entity old in btr.Entities.ToList()) old.Erase();
            }
            btr.m_dynamic = source.m_dynamic.Select(p => p.Clone()).ToList();
            var reader = new DrawingReader(this);
            foreach (Entity e in source.EntitiesInDrawOrder)
            {
                JObject je = DrawingWriter.WriteEntity(e);
                je.Remove("id");
                reader.ReadEntity(je, btr);
            }
            return btr.ObjectId;
        }

        internal void ForgetFilename() { Filename = ""; }

        public bool IsDisposed { get; private set; }
        public void Dispose() { IsDisposed = true; }
    }

    public enum DuplicateRecordCloning { Ignore = 1 }

    public struct Handle
    {
        public Handle(long value) { Value = value; }
        public long Value { get; }
    }

    /// <summary>UNDO marks: the changes since each mark, so BACK can put them back.</summary>
    internal class UndoRecorder
    {
        private readonly List<ChangeLog> m_marks = new List<ChangeLog> { new ChangeLog() };
        internal ChangeLog Current { get { return m_marks[m_marks.Count - 1]; } }
        internal void Mark() { m_marks.Add(new ChangeLog()); }
        internal void Clear() { m_marks.Clear(); m_marks.Add(new ChangeLog()); }

        /// <summary>Undoes everything since the last mark and removes that mark.</summary>
        internal void Back()
        {
            ChangeLog last = Current;
            m_marks.RemoveAt(m_marks.Count - 1);
            if (m_marks.Count == 0) m_marks.Add(new ChangeLog());
            last.RollBack();
        }
    }

    /// <summary>Where the host program finds files and which database is current.</summary>
    public class HostApplicationServices
    {
        public static HostApplicationServices Current { get; } = new HostApplicationServices();
        public static Database WorkingDatabase { get; set; }

        /// <summary>
        /// Looks for the file as given, then in the drawing's folder, the current folder and the
        /// folders of the ACADPREFIX system variable (';'-separated). Throws when it is nowhere.
        /// </summary>
        public string FindFile(string fileName, Database database, FindFileHint hint)
        {
            var dirs = new List<string>();
            if (database != null && !string.IsNullOrEmpty(database.Filename)) dirs.Add(Path.GetDirectoryName(database.Filename));
            dirs.Add(Directory.GetCurrentDirectory());
            object prefix = ApplicationServices.Core.Application.TryGetSystemVariable("ACADPREFIX");
            if (prefix is string) dirs.AddRange(((string)prefix).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
            if (Path.IsPathRooted(fileName) && File.Exists(fileName)) return Path.GetFullPath(fileName);
            foreach (string d in dirs)
            {
                string f = Path.Combine(d, fileName);
                if (File.Exists(f)) return Path.GetFullPath(f);
            }
            throw new FileNotFoundException("eFileNotFound", fileName);
        }
    }
}
