// Stand-in for the Revit API: reads and writes the in-memory model as a small JSON file (the stand-in's one model format).
//
// Model file format:
// {
//   "title": "Demo",                 document title (default: file name without extension)
//   "activeView": 10,                id of the view that is active when the model opens
//   "worksets": [ { "id": 1, "name": "Shared Levels and Grids" } ],   the user worksets of a workshared model
//   "categories": [ { "id": 900, "name": "Red dashed", "parent": "OST_Lines" },   a subcategory (negative id: a built-in one,
//     { "id": 910, "name": "plan.dwg" }, { "id": 911, "name": "A-WALL", "parent": 910 } ],   read-only); a category made in the
//                                                                 document (an imported file's) and its subcategories
//   "elements": [
//     { "id": 10, "class": "View", "name": "Level 1", "viewType": "FloorPlan",
//       "overrides": { "20": [255, 0, 0] },                       written by SaveAs: projection line colour per element
//       "viewTemplateId": 11, "hiddenCategories": ["OST_Doors"],   the view template that drives it; categories hidden in it
//       "isTemplate": false,                                      true for a view template
//       "cropBoxActive": true,                                    whether its crop region ("box") crops
//       "sectionBox": [[min],[max]], "sectionBoxActive": true,     3D views: the section box (its element: category
//                                                                 OST_SectionBox, "ownerViewId" the view)
//       "perspective": true, "orientation": [[eye],[up],[forward]] },   3D views
//     { "id": 20, "class": "Wall", "category": "OST_Walls", "name": "Wall A", "typeId": 30, "levelId": 5,
//       "ownerViewId": 10, "groupId": 50,                         only for view-specific / grouped elements
//       "parameters": { "Mark": "W1", "Length": 4.5, "Count": 2, "Host": { "id": 5 } },
//       "readOnly": ["Length"],                                   parameters the user cannot change
//       "location": [[0,0,0],[4,0,0]],                            a point [x,y,z] or a line [[x,y,z],[x,y,z]]
//       "box": [[0,0,0],[4,0.2,3]] },                             bounding box min and max
//     { "id": 60, "class": "Rebar", "category": "OST_Rebar",
//       "unobscuredIn": [10], "solidIn": [12] },                  views showing it unobscured; 3D views showing it solid
//     { "id": 61, "class": "Dimension", "ownerViewId": 10, "location": [[0,5,0],[1,5,0]],   its line
//       "references": [ { "id": 20, "line": [[0,0,0],[4,0,0]] }, { "id": 21, "face": [[0,2.1,0],[0,1,0]] } ] },
//                                                                 what it measures to: a line of an element, or a face (origin, normal)
//     { "id": 30, "class": "WallType", "name": "Basic 200", "layers": [{ "width": 0.2, "material": 40 }] }
//   ]
// }
// "class" is a class name of Autodesk.Revit.DB (or .Architecture, .Structure, .Mechanical, .Electrical); unknown names load as Element.
// A view's "viewType" is FloorPlan (default), Elevation, Section, ThreeD, CeilingPlan, EngineeringPlan, AreaPlan,
// DrawingSheet, Schedule or Legend; the classes ViewSheet, View3D and ViewSchedule are views too.
// Parameter values: a string is a text parameter, a whole number an integer, a number with a point a double,
// {"id": n} an element id (of a material: a material parameter), true/false 1/0 (a Yes/No parameter); a parameter
// named like a BuiltInParameter member answers get_Parameter(that member). A workset may be "isDefault": true.
// Some properties are read from parameters: a level's "Elevation", a symbol's "Family" (id), an instance's or rebar's
// "Host" (id), a type's "Family Name", an element's "Workset" (integer), a nested instance's "SuperComponent" (id),
// a view's "Assembly" (id of its assembly instance), a viewport's "ViewId", a material's "CutPatternId" and
// "SurfacePatternId" (fill pattern ids), a room's or space's ROOM_NUMBER, a text note's "Text", "Width" and "Alignment",
// a tag's "Leader" (1: with a leader), a colour ("Color", "CutPatternColor", "SurfacePatternColor") as r + 256 g + 65536 b, a text type's
// TEXT_SIZE and TEXT_FONT, a view's "Scale" (1:n),
// a view type's (ViewFamilyType) "ViewFamily" (e.g. "Elevation"); a room's area (and ROOM_AREA) and outline are those of
// its box. A view's box is its crop box; a title block type's box is the size of the sheets it is placed on. A sheet's
// name is its SHEET_NAME; a SunAndShadowSettings' "Altitude" and "Azimuth" (radians).
// A grid's DATUM_TEXT, a viewport's VIEWPORT_DETAIL_NUMBER on its sheet, and a sheet's SHEET_NUMBER can't be set to one another element holds.
// A floor type's "IsFoundationSlab" (1); a schedule's "ScheduleCategory" (OST_...) and "ScheduleFields" (parameter names,
// comma-separated); a dimension's "Value", "ValueOverride", "Prefix", "Suffix", "Above", "Below". A floor's "outline": its
// loops of points.
// A family document has "familyParameters" (see FamilyManager.cs); opened from or saved as a family file (.rfa), its model
// is the family file's "Model" stream (see Family.cs).
// Views without a category get OST_Views. Rooms and spaces hold the instances whose location point lies in their box.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Autodesk.Revit.DB
{
    internal static class ModelFile
    {
        internal static Document Load(ApplicationServices.Application app, string path)
        {
            if (!File.Exists(path)) throw new InvalidOperationException("The model file does not exist: " + path);
            if (IsFamilyFile(path))
                using (var root = OpenMcdf.RootStorage.OpenRead(path))
                using (var reader = new StreamReader(root.OpenStream("Model")))
                    return Load(app, path, reader.ReadToEnd());
            return Load(app, path, File.ReadAllText(path));
        }

        /// <summary>A model given as text (a family file keeps its model in a stream).</summary>
        internal static Document Load(ApplicationServices.Application app, string path, string json)
        {
            var root = JObject.Parse(json);
            var doc = new Document(app)
            {
                PathName = Path.GetFullPath(path),
                Title = (string)root["title"] ?? Path.GetFileNameWithoutExtension(path),
            };
            foreach (JObject je in (JArray)root["elements"] ?? new JArray())
            {
                var e = Create((string)je["class"] ?? "Element");
                e.Name = (string)je["name"] ?? "";
                BuiltInCategory bic;
                if (Enum.TryParse((string)je["category"] ?? "", out bic)) e.Category = Category.Get(bic);
                else if (e is View) e.Category = Category.Get(BuiltInCategory.OST_Views);
                e.TypeId = Id(je["typeId"]);
                e.LevelId = Id(je["levelId"]);
                e.OwnerViewId = Id(je["ownerViewId"]);
                e.GroupId = Id(je["groupId"]);
                foreach (var p in (je["parameters"] as JObject)?.Properties() ?? Enumerable.Empty<JProperty>())
                {
                    e.AddParameter(p.Name, Value(p.Value));
                    if (p.Value.Type == JTokenType.Boolean) e.LookupParameter(p.Name).Definition.ParameterType = ParameterType.YesNo;
                }
                foreach (var name in (je["readOnly"] as JArray) ?? new JArray())
                    if (e.LookupParameter((string)name) is Parameter ro) ro.IsReadOnly = true;
                if (je["location"] is JArray loc)
                    e.Location = loc[0] is JArray ? (Location)new LocationCurve(new Line(Xyz(loc[0]), Xyz(loc[1]))) : new LocationPoint(Xyz(loc));
                if (je["box"] is JArray box) e.Box = new BoundingBoxXYZ { Min = Xyz(box[0]), Max = Xyz(box[1]) };
                if (e is SpatialElement room && room.Box != null && room.get_Parameter(BuiltInParameter.ROOM_AREA) == null) e.AddParameter(nameof(BuiltInParameter.ROOM_AREA), room.Area);
                foreach (JObject r in (je["references"] as JArray) ?? new JArray())
                    ((Dimension)e).References.Append(new Reference(Id(r["id"]), r["face"] is JArray f ? new PlanarFace(Xyz(f[0]), Xyz(f[1])) : (GeometryObject)new Line(Xyz(r["line"][0]), Xyz(r["line"][1]))));
                if (e is Floor fl && je["outline"] is JArray ol)
                    fl.Loops.AddRange(ol.Select(l => l.Select(Xyz).ToList()));
                if (e is HostObjAttributes ha && je["layers"] is JArray ls)
                    ha.Structure = new CompoundStructure(ls.Select(l => new CompoundStructureLayer((double)l["width"], Id(l["material"]))));
                if (e is Structure.Rebar rb)
                {
                    foreach (var i in (je["unobscuredIn"] as JArray) ?? new JArray()) rb.Unobscured.Add((int)i);
                    foreach (var i in (je["solidIn"] as JArray) ?? new JArray()) rb.Solid.Add((int)i);
                }
                ViewType vt;
                if (e is View v)
                {
                    if (Enum.TryParse((string)je["viewType"] ?? "", out vt)) v.ViewType = vt;
                    v.ViewTemplateId = Id(je["viewTemplateId"]);
                    v.IsTemplate = (bool?)je["isTemplate"] ?? false;
                    foreach (var c in (je["hiddenCategories"] as JArray) ?? new JArray())
                        if (Enum.TryParse((string)c, out bic)) v.HiddenCategories.Add(new ElementId(bic));
                    v.CropActive = (bool?)je["cropBoxActive"] ?? false;
                    if (v is View3D v3)
                    {
                        if (je["sectionBox"] is JArray sb) v3.Section = Box(sb);
                        v3.SectionActive = (bool?)je["sectionBoxActive"] ?? false;
                        v3.Perspective = (bool?)je["perspective"] ?? false;
                        if (je["orientation"] is JArray o) v3.Orientation = new ViewOrientation3D(Xyz(o[0]), Xyz(o[1]), Xyz(o[2]));
                    }
                }
                doc.AddElement(e, (int)je["id"]);
            }
            var categories = doc.Settings.Categories;
            foreach (JObject jc in (JArray)root["categories"] ?? new JArray())
            {
                var jp = jc["parent"];
                var parent = jp == null || jp.Type == JTokenType.Null ? null : jp.Type == JTokenType.Integer ? categories.Made.First(c => c.Id.IntegerValue == (int)jp)
                    : categories.get_Item((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), (string)jp));
                var cat = new Category((int)jc["id"], (string)jc["name"], parent);
                if (parent == null) categories.Made.Add(cat); else parent.Subs.Add(cat);
            }
            foreach (JObject jw in (JArray)root["worksets"] ?? new JArray())
            {
                var w = new Workset { Name = (string)jw["name"] ?? "", IsDefaultWorkset = (bool?)jw["isDefault"] ?? false };
                w.Id.IntegerValue = (int)jw["id"];
                doc.Worksets.Add(w);
            }
            if (root["familyParameters"] is JArray fps) doc.LoadFamily(fps);
            foreach (var p in doc.Elements.SelectMany(e => e._params).Where(p => p.Raw is ElementId id && doc.GetElement(id) is Material))
                p.Definition.ParameterType = ParameterType.Material;
            doc.ActiveView = doc.GetElement(Id(root["activeView"])) as View ?? doc.Elements.OfType<View>().FirstOrDefault();
            doc._loaded = true;
            return doc;
        }

        internal static void Save(Document doc, string path)
        {
            var elements = new JArray();
            foreach (var e in doc.Elements)
            {
                var je = new JObject { ["id"] = e.Id.IntegerValue, ["class"] = e.GetType().Name, ["name"] = e.Name };
                if (e.Category != null) je["category"] = ((BuiltInCategory)e.Category.Id.IntegerValue).ToString();
                if (e.TypeId != ElementId.InvalidElementId) je["typeId"] = e.TypeId.IntegerValue;
                if (e.LevelId != ElementId.InvalidElementId) je["levelId"] = e.LevelId.IntegerValue;
                if (e.OwnerViewId != ElementId.InvalidElementId) je["ownerViewId"] = e.OwnerViewId.IntegerValue;
                if (e.GroupId != ElementId.InvalidElementId) je["groupId"] = e.GroupId.IntegerValue;
                if (e._params.Count > 0)
                    je["parameters"] = new JObject(e._params.Select(p => new JProperty(p.Definition.Name,
                        p.Raw is ElementId id ? new JObject { ["id"] = id.IntegerValue } : p.Raw == null ? JValue.CreateNull()
                        : p.Definition.ParameterType == ParameterType.YesNo ? new JValue(p.AsInteger() != 0) : new JValue(p.Raw))));
                if (e._params.Any(p => p.IsReadOnly)) je["readOnly"] = new JArray(e._params.Where(p => p.IsReadOnly).Select(p => p.Definition.Name));
                if (e.Location is LocationPoint lp) je["location"] = Arr(lp.Point);
                else if (e.Location is LocationCurve lc) je["location"] = new JArray(Arr(lc.Curve.GetEndPoint(0)), Arr(lc.Curve.GetEndPoint(1)));
                if (e.Box != null) je["box"] = new JArray(Arr(e.Box.Min), Arr(e.Box.Max));
                if (e is Dimension dim)
                    je["references"] = new JArray(dim.References.Items.Select(r => new JObject { ["id"] = r.ElementId.IntegerValue,
                        [r.Object is PlanarFace ? "face" : "line"] = r.Object is PlanarFace f ? new JArray(Arr(f.Origin), Arr(f.FaceNormal)) : new JArray(Arr(((Curve)r.Object).GetEndPoint(0)), Arr(((Curve)r.Object).GetEndPoint(1))) }));
                if (e is Floor fl && fl.Loops.Count > 0) je["outline"] = new JArray(fl.Loops.Select(l => new JArray(l.Select(Arr))));
                if (e is HostObjAttributes ha && ha.Structure != null)
                    je["layers"] = new JArray(ha.Structure.GetLayers().Select(l => new JObject { ["width"] = l.Width, ["material"] = l.MaterialId.IntegerValue }));
                if (e is Structure.Rebar rb && rb.Unobscured.Count > 0) je["unobscuredIn"] = new JArray(rb.Unobscured);
                if (e is Structure.Rebar rs && rs.Solid.Count > 0) je["solidIn"] = new JArray(rs.Solid);
                if (e is View v)
                {
                    je["viewType"] = v.ViewType.ToString();
                    var ov = new JObject();
                    foreach (var kv in v.Overrides)
                        if (kv.Value.ProjectionLineColor.IsValid) ov[kv.Key.IntegerValue.ToString()] = new JArray(kv.Value.ProjectionLineColor.Red, kv.Value.ProjectionLineColor.Green, kv.Value.ProjectionLineColor.Blue);
                    if (ov.Count > 0) je["overrides"] = ov;
                    if (v.ViewTemplateId != ElementId.InvalidElementId) je["viewTemplateId"] = v.ViewTemplateId.IntegerValue;
                    if (v.IsTemplate) je["isTemplate"] = true;
                    if (v.HiddenCategories.Count > 0) je["hiddenCategories"] = new JArray(v.HiddenCategories.Select(c => ((BuiltInCategory)c.IntegerValue).ToString()));
                    if (v.CropActive) je["cropBoxActive"] = true;
                    if (v is View3D v3)
                    {
                        je["sectionBox"] = new JArray(Arr(v3.Section.Min), Arr(v3.Section.Max));
                        je["sectionBoxActive"] = v3.SectionActive;
                        if (v3.Perspective) je["perspective"] = true;
                        je["orientation"] = new JArray(Arr(v3.Orientation.EyePosition), Arr(v3.Orientation.UpDirection), Arr(v3.Orientation.ForwardDirection));
                    }
                }
                elements.Add(je);
            }
            var root = new JObject { ["title"] = doc.Title, ["activeView"] = doc.ActiveView?.Id.IntegerValue ?? -1, ["elements"] = elements };
            if (doc.IsFamilyDocument) root["familyParameters"] = doc.SaveFamily();
            var cats = new JArray(doc.Settings.Categories.All.Where(c => c.Parent != null || c.Id.IntegerValue > 0).Select(c => new JObject { ["id"] = c.Id.IntegerValue, ["name"] = c.Name,
                ["parent"] = c.Parent == null ? null : c.Parent.Id.IntegerValue > 0 ? (JToken)c.Parent.Id.IntegerValue : ((BuiltInCategory)c.Parent.Id.IntegerValue).ToString() }));
            if (cats.Count > 0) root["categories"] = cats;
            if (doc.Worksets.Count > 0) root["worksets"] = new JArray(doc.Worksets.Select(w => w.IsDefaultWorkset
                ? new JObject { ["id"] = w.Id.IntegerValue, ["name"] = w.Name, ["isDefault"] = true } : new JObject { ["id"] = w.Id.IntegerValue, ["name"] = w.Name }));
            if (!doc.IsFamilyDocument || !path.EndsWith(".rfa", StringComparison.OrdinalIgnoreCase))
            {
                File.WriteAllText(path, root.ToString(Formatting.Indented));
                return;
            }
            // A family document saved as a family file: its model in the "Model" stream (the thumbnail stays).
            var bytes = System.Text.Encoding.UTF8.GetBytes(root.ToString(Formatting.Indented));
            using (var storage = IsFamilyFile(path) ? OpenMcdf.RootStorage.Open(path, FileMode.Open, FileAccess.ReadWrite) : OpenMcdf.RootStorage.Create(path))
            {
                if (storage.EnumerateEntries().Any(en => en.Name == "Model")) storage.Delete("Model");
                using (var s = storage.CreateStream("Model")) s.Write(bytes, 0, bytes.Length);
            }
        }

        /// <summary>A family file: an OLE compound file (see Family.cs).</summary>
        static bool IsFamilyFile(string path)
        {
            var head = new byte[8];
            if (!File.Exists(path)) return false;
            using (var f = File.OpenRead(path)) f.Read(head, 0, 8);
            return head.SequenceEqual(new byte[] { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 });
        }

        static Element Create(string cls)
        {
            var asm = typeof(Element).Assembly;
            var t = new[] { "", ".Architecture", ".Structure", ".Mechanical", ".Electrical" }.Select(ns => asm.GetType("Autodesk.Revit.DB" + ns + "." + cls)).FirstOrDefault(x => x != null);
            if (t == null || !typeof(Element).IsAssignableFrom(t) || t.IsAbstract) t = typeof(Element);
            return (Element)Activator.CreateInstance(t, true);
        }
        static ElementId Id(JToken t) => t == null || t.Type == JTokenType.Null ? ElementId.InvalidElementId : new ElementId((int)t);
        static XYZ Xyz(JToken t) => new XYZ((double)t[0], (double)t[1], (double)t[2]);
        static JArray Arr(XYZ p) => new JArray(p.X, p.Y, p.Z);
        static BoundingBoxXYZ Box(JArray b) => new BoundingBoxXYZ { Min = Xyz(b[0]), Max = Xyz(b[1]) };
        static object Value(JToken t)
        {
            switch (t.Type)
            {
                case JTokenType.Integer: return (int)t;
                case JTokenType.Float: return (double)t;
                case JTokenType.Object: return Id(t["id"]);
                case JTokenType.Null: return null;
                case JTokenType.Boolean: return (bool)t ? 1 : 0;
                default: return (string)t;
            }
        }
    }
}
