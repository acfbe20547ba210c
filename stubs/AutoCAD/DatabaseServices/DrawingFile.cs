// Stand-in for AutoCAD's DWG reading and writing (not the real AutoCAD): reads and writes the
// JSON drawing shape described at the top of Database.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Newtonsoft.Json.Linq;

namespace Autodesk.AutoCAD.DatabaseServices
{
    internal class DrawingReader
    {
        private readonly Database m_db;
        internal DrawingReader(Database db) { m_db = db; }

        internal void Read(JObject j)
        {
            var layers = (LayerTable)m_db.LayerTableId.Target;
            foreach (JObject l in Items(j, "layers"))
            {
                string name = (string)l["name"];
                var r = layers.Has(name) ? (LayerTableRecord)layers[name].Target : null;
                if (r == null) { r = new LayerTableRecord { Name = name }; layers.Add(r); }
                r.ColorIndex = (short)(l.Value<int?>("color") ?? 7);
                r.Linetype = (string)l["linetype"] ?? "Continuous";
                r.IsLocked = l.Value<bool?>("locked") ?? false;
            }
            var styles = (TextStyleTable)m_db.TextStyleTableId.Target;
            foreach (JObject s in Items(j, "textStyles"))
            {
                string name = (string)s["name"];
                if (!styles.Has(name)) styles.Add(new TextStyleTableRecord { Name = name });
            }
            foreach (JObject b in Items(j, "blocks"))
            {
                BlockTableRecord r = m_db.Block((string)b["name"]);
                if (r == null) { r = new BlockTableRecord { Name = (string)b["name"] }; m_db.Blocks.Add(r); }
                if ((bool?)b["annotative"] == true) r.Annotative = AnnotativeStates.True;
                r.m_dynamic = Items(b, "dynamic").Select(p => new DynamicBlockReferenceProperty((string)p["name"], Value(p["value"]),
                    Items(p, "allowed").Select(Value).ToArray(), (bool?)p["show"] ?? true, (bool?)p["readOnly"] ?? false)).ToList();
            }
            foreach (JObject b in Items(j, "blocks"))
                foreach (JObject e in Items(b, "entities")) ReadEntity(e, m_db.Block((string)b["name"]));
            foreach (JObject e in Items(j, "entities")) ReadEntity(e, m_db.Block(BlockTableRecord.ModelSpace));
            var groups = (DBDictionary)m_db.GroupDictionaryId.Target;
            foreach (JObject g in Items(j, "groups"))
            {
                var group = new Group { Name = (string)g["name"] };
                groups.SetAt((string)g["name"], group);
                foreach (JToken h in Items(g, "entities"))
                {
                    ObjectId id = m_db.GetObjectId(false, new Handle((long)h), 0);
                    if (!id.IsNull) group.Append(id);
                }
            }
            var dicts = j["dictionaries"] as JObject;
            if (dicts != null) ReadDictionary(dicts, (DBDictionary)m_db.NamedObjectsDictionaryId.Target);
        }

        private void ReadDictionary(JObject j, DBDictionary dict)
        {
            foreach (JProperty p in j.Properties())
            {
                if (p.Value is JObject)
                {
                    var sub = new DBDictionary();
                    dict.SetAt(p.Name, sub);
                    ReadDictionary((JObject)p.Value, sub);
                }
                else dict.SetAt(p.Name, new Xrecord { Data = Buffer(p.Value) });
            }
        }

        internal Entity ReadEntity(JObject j, BlockTableRecord owner)
        {
            Entity e = Create(j);
            long handle = j.Value<long?>("id") ?? 0;
            ObjectId id = m_db.AddObject(e, owner.ObjectId, handle);
            owner.UpgradeOpen();
            owner.m_entities.Add(id);
            var xdata = j["xdata"] as JArray;
            if (xdata != null)
            {
                var apps = (RegAppTable)m_db.RegAppTableId.Target;
                foreach (JArray p in xdata.Where(p => (int)p[0] == (int)DxfCode.ExtendedDataRegAppName && !apps.Has((string)p[1])))
                    apps.Add(new RegAppTableRecord { Name = (string)p[1] });
                e.XData = Buffer(xdata);
            }
            var br = e as BlockReference;
            if (br != null)
                foreach (JObject a in Items(j, "attributes"))
                {
                    var att = (AttributeReference)Create(a);
                    ObjectId aid = m_db.AddObject(att, br.ObjectId, a.Value<long?>("id") ?? 0);
                    br.m_attributes.Add(aid);
                }
            return e;
        }

        private Entity Create(JObject j)
        {
            string cls = (string)j["class"];
            Entity e;
            switch (cls)
            {
                case "Line":
                    e = new Line(P3(j["start"]), P3(j["end"]));
                    break;
                case "Text":
                case "AttributeDefinition":
                case "AttributeReference":
                    var t = cls == "Text" ? new DBText() : cls == "AttributeDefinition" ? (DBText)new AttributeDefinition() : new AttributeReference();
                    t.Position = P3(j["position"]);
                    t.TextString = (string)j["text"] ?? "";
                    t.Height = j.Value<double?>("height") ?? 2.5;
                    t.Rotation = j.Value<double?>("rotation") ?? 0;
                    t.WidthFactor = j.Value<double?>("widthFactor") ?? 1;
                    var at = t as AttributeText;
                    if (at != null) { at.Tag = (string)j["tag"]; at.FieldLength = j.Value<int?>("fieldLength") ?? 0; }
                    e = t;
                    break;
                case "BlockReference":
                    BlockTableRecord b = m_db.Block((string)j["block"]);
                    if (b == null) throw new KeyNotFoundException("eKeyNotFound: block '" + j["block"] + "'");
                    var r = new BlockReference(P3(j["position"]), b.ObjectId);
                    r.Rotation = j.Value<double?>("rotation") ?? 0;
                    var s = j["scale"] as JArray;
                    if (s != null) r.ScaleFactors = new Scale3d((double)s[0], (double)s[1], (double)s[2]);
                    foreach (JObject p in Items(j, "dynamic"))
                    {
                        var prop = r.DynamicProperties.FirstOrDefault(x => x.PropertyName == (string)p["name"]);
                        if (prop != null) prop.Value = Value(p["value"]);
                    }
                    e = r;
                    break;
                case "Polyline":
                    var pl = new Polyline();
                    foreach (JArray p in Items(j, "points"))
                        pl.AddVertexAt(pl.NumberOfVertices, new Point2d((double)p[0], (double)p[1]), p.Count > 2 ? (double)p[2] : 0, 0, 0);
                    pl.Closed = (bool?)j["closed"] ?? false;
                    pl.Elevation = j.Value<double?>("elevation") ?? 0;
                    e = pl;
                    break;
                case "Polyline2d":
                    var p2 = new Polyline2d();
                    p2.Points.AddRange(Items(j, "points").Select(P3));
                    p2.Closed = (bool?)j["closed"] ?? false;
                    e = p2;
                    break;
                case "Hatch":
                    var h = new Hatch();
                    h.SetHatchPattern(HatchPatternType.PreDefined, (string)j["pattern"] ?? "SOLID");
                    h.PatternScale = j.Value<double?>("scale") ?? 1;
                    h.PatternAngle = j.Value<double?>("angle") ?? 0;
                    int bg = j.Value<int?>("background") ?? 257;
                    h.BackgroundColor = Colors.Color.FromColorIndex(Colors.ColorMethod.ByAci, (short)bg);
                    e = h;
                    break;
                case "Solid3d":
                    e = new Solid3d { m_boxes = Items(j, "boxes").Select(b => new Box(P3(b["size"]).GetAsVector(), new Matrix3d(b["transform"].Select(v => (double)v).ToArray()))).ToList() };
                    break;
                case "Region":
                    e = new Region { m_loops = Items(j, "loops").Select(l => l.Select(P3).ToArray()).ToList() };
                    break;
                case "Polyline3d":
                    e = new Polyline3d(Poly3dType.SimplePoly, new Point3dCollection(Items(j, "points").Select(P3).ToArray()), (bool?)j["closed"] ?? false);
                    break;
                case "Body":
                    e = new Body();
                    break;
                case "Surface":
                    e = new Surface();
                    break;
                default:
                    throw new NotSupportedException("Entity class '" + cls + "' is not in the drawing file shape");
            }
            string layer = (string)j["layer"] ?? "0";
            var layers = (LayerTable)m_db.LayerTableId.Target;
            if (!layers.Has(layer)) layers.Add(new LayerTableRecord { Name = layer });
            e.m_layer = layer;
            e.ColorIndex = j.Value<int?>("color") ?? 256;
            e.Linetype = (string)j["linetype"] ?? "ByLayer";
            e.LineWeight = (LineWeight)(j.Value<int?>("lineweight") ?? -1);
            e.Visible = j.Value<bool?>("visible") ?? true;
            return e;
        }

        private static IEnumerable<JToken> Items(JToken j, string name)
        {
            var a = j[name] as JArray;
            return a == null ? Enumerable.Empty<JToken>() : a;
        }

        internal static Point3d P3(JToken t)
        {
            var a = t as JArray;
            if (a == null) return Point3d.Origin;
            return new Point3d((double)a[0], (double)a[1], a.Count > 2 ? (double)a[2] : 0);
        }

        internal static object Value(JToken t)
        {
            if (t == null || t.Type == JTokenType.Null) return null;
            if (t.Type == JTokenType.Integer || t.Type == JTokenType.Float) return (double)t;
            if (t.Type == JTokenType.Boolean) return (bool)t;
            return (string)t;
        }

        /// <summary>[[code, value], ...] with the value's type set by the code's range.</summary>
        internal static ResultBuffer Buffer(JToken t)
        {
            var rb = new ResultBuffer();
            foreach (JArray p in (JArray)t)
            {
                int code = (int)p[0];
                object v;
                if ((code >= 40 && code < 60) || (code >= 1010 && code < 1060)) v = (double)p[1];
                else if ((code >= 60 && code < 80) || code == 1070) v = (short)p[1];
                else if ((code >= 90 && code < 100) || code == 1071) v = (int)p[1];
                else v = (string)p[1];
                rb.Add(new TypedValue(code, v));
            }
            return rb;
        }
    }

    internal static class DrawingWriter
    {
        internal static JObject Write(Database db)
        {
            var j = new JObject();
            j["layers"] = new JArray(db.LayerTableRecords.Where(l => !l.IsErased).Select(l => new JObject {
                { "id", l.Handle }, { "name", l.Name }, { "color", (int)l.ColorIndex }, { "linetype", l.Linetype },
                { "locked", l.IsLocked } }));
            j["textStyles"] = new JArray(((TextStyleTable)db.TextStyleTableId.Target).Records.Where(s => !s.IsErased).Cast<TextStyleTableRecord>()
                .Select(s => new JObject { { "id", s.Handle }, { "name", s.Name } }));
            j["blocks"] = new JArray(db.Blocks.Records.Cast<BlockTableRecord>().Where(b => !b.IsLayout && !b.IsErased).Select(b => new JObject {
                { "id", b.Handle }, { "name", b.Name }, { "annotative", b.Annotative == AnnotativeStates.True },
                { "dynamic", new JArray(b.m_dynamic.Select(p => new JObject { { "name", p.PropertyName }, { "value", JToken.FromObject(p.Value) },
                    { "allowed", new JArray(p.GetAllowedValues()) }, { "show", p.Show }, { "readOnly", p.ReadOnly } })) },
                { "entities", new JArray(b.EntitiesInDrawOrder.Select(e => (JToken)WriteEntity(e))) } }));
            j["entities"] = new JArray(db.Block(BlockTableRecord.ModelSpace).EntitiesInDrawOrder.Select(e => (JToken)WriteEntity(e)));
            j["groups"] = new JArray(((DBDictionary)db.GroupDictionaryId.Target).Entries.Select(e => e.Value.Target).OfType<Group>().Select(g => new JObject {
                { "name", g.Name }, { "entities", new JArray(g.GetAllEntityIds().Select(i => i.Handle)) } }));
            var nod = WriteDictionary((DBDictionary)db.NamedObjectsDictionaryId.Target);
            nod.Remove("ACAD_GROUP");
            j["dictionaries"] = nod;
            return j;
        }

        private static JObject WriteDictionary(DBDictionary d)
        {
            var j = new JObject();
            foreach (DBDictionaryEntry e in d)
            {
                DBObject o = e.Value.Target;
                if (o is DBDictionary) j[e.Key] = WriteDictionary((DBDictionary)o);
                else if (o is Xrecord) j[e.Key] = Buffer(((Xrecord)o).Data);
            }
            return j;
        }

        private static JArray Buffer(ResultBuffer rb)
        {
            return rb == null ? new JArray() : new JArray(rb.AsArray().Select(v => new JArray(v.TypeCode, JToken.FromObject(v.Value ?? ""))));
        }

        private static JArray P(Point3d p) { return new JArray(p.X, p.Y, p.Z); }

        internal static JObject WriteEntity(Entity e)
        {
            var j = new JObject { { "id", e.Handle } };
            if (e is Line) { var l = (Line)e; j["class"] = "Line"; j["start"] = P(l.StartPoint); j["end"] = P(l.EndPoint); }
            else if (e is DBText)
            {
                var t = (DBText)e;
                j["class"] = e is AttributeDefinition ? "AttributeDefinition" : e is AttributeReference ? "AttributeReference" : "Text";
                j["position"] = P(t.Position); j["text"] = t.TextString; j["height"] = t.Height; j["rotation"] = t.Rotation; j["widthFactor"] = t.WidthFactor;
                var a = e as AttributeText;
                if (a != null) { j["tag"] = a.Tag; j["fieldLength"] = a.FieldLength; }
            }
            else if (e is BlockReference)
            {
                var r = (BlockReference)e;
                j["class"] = "BlockReference"; j["block"] = r.Name; j["position"] = P(r.Position); j["rotation"] = r.Rotation;
                j["scale"] = new JArray(r.ScaleFactors.X, r.ScaleFactors.Y, r.ScaleFactors.Z);
                j["attributes"] = new JArray(r.m_attributes.Select(i => i.Target).OfType<AttributeReference>().Where(a => !a.IsErased).Select(e => (JToken)WriteEntity(e)));
                j["dynamic"] = new JArray(r.DynamicProperties.Select(p => new JObject { { "name", p.PropertyName }, { "value", JToken.FromObject(p.Value) } }));
            }
            else if (e is Polyline)
            {
                var p = (Polyline)e;
                j["class"] = "Polyline"; j["closed"] = p.Closed; j["elevation"] = p.Elevation;
                j["points"] = new JArray(Enumerable.Range(0, p.NumberOfVertices).Select(i => new JArray(p.GetPoint2dAt(i).X, p.GetPoint2dAt(i).Y, p.GetBulgeAt(i))));
            }
            else if (e is Polyline2d) { var p = (Polyline2d)e; j["class"] = "Polyline2d"; j["closed"] = p.Closed; j["points"] = new JArray(p.Points.Select(P)); }
            else if (e is Hatch)
            {
                var h = (Hatch)e;
                j["class"] = "Hatch"; j["pattern"] = h.PatternName; j["scale"] = h.PatternScale;
                j["angle"] = h.PatternAngle; j["background"] = (int)h.BackgroundColor.ColorIndex;
            }
            else if (e is Solid3d)
            {
                j["class"] = "Solid3d";
                j["boxes"] = new JArray(((Solid3d)e).m_boxes.Select(b => new JObject { { "size", P(new Point3d(b.Size.X, b.Size.Y, b.Size.Z)) }, { "transform", new JArray(b.Place.ToArray()) } }));
            }
            else if (e is Region) { j["class"] = "Region"; j["loops"] = new JArray(((Region)e).m_loops.Select(l => new JArray(l.Select(P)))); }
            else if (e is Polyline3d) { var p = (Polyline3d)e; j["class"] = "Polyline3d"; j["closed"] = p.Closed; j["points"] = new JArray(p.Points.Select(P)); }
            else j["class"] = e.GetType().Name;
            j["layer"] = e.Layer; j["color"] = e.ColorIndex; j["linetype"] = e.Linetype; j["lineweight"] = (int)e.LineWeight;
            if (!e.Visible) j["visible"] = false;
            if (e.XData != null) j["xdata"] = Buffer(e.XData);
            return j;
        }
    }
}
