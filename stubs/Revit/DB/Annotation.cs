// Stand-in for the Revit API (Autodesk.Revit.DB): view annotation of the in-memory model. Text notes (a box from the
// anchor down by the type's TEXT_SIZE times the view's scale, as wide as Width or one text height per character), tags
// with a leader, filled regions and their types, line patterns, dimensions along a line through references, references
// to a wall's location and core lines and to its side faces, and a ray cast through element boxes.
// A dimension's value, texts and view come from its parameters and owner view ("Value" in feet, "ValueOverride",
// "Prefix", "Suffix", "Above", "Below"); it has no segments.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum HorizontalTextAlignment { Left }
    public class TextNoteOptions { public HorizontalTextAlignment HorizontalAlignment { get; set; } }

    public class TextElement : Element
    {
        /// <summary>Its text reads upwards in the view (the stand-in turns no text).</summary>
        public XYZ UpDirection => XYZ.BasisY;
    }

    /// <summary>A text note: its text is its "Text" parameter, its width (model units) its "Width" parameter.</summary>
    public class TextNote : TextElement
    {
        public static TextNote Create(Document doc, ElementId viewId, XYZ position, string text, TextNoteOptions options)
        {
            var note = new TextNote { Category = Category.Get(BuiltInCategory.OST_TextNotes), OwnerViewId = viewId, Location = new LocationPoint(position) };
            note.TypeId = doc.Elements.OfType<TextNoteType>().FirstOrDefault()?.Id ?? ElementId.InvalidElementId;
            note.AddParameter("Text", text);
            note.AddParameter("Alignment", (int)options.HorizontalAlignment);
            note.Fit(doc);
            doc.Add(note);
            return note;
        }
        public string Text
        {
            get => LookupParameter("Text")?.AsString() ?? "";
            set { Put("Text", value); Fit(Document); }
        }
        public TextNoteType TextNoteType
        {
            get => Document?.GetElement(TypeId) as TextNoteType;
            set { ChangeTypeId(value.Id); Fit(Document); }
        }
        public double Width
        {
            get => Box == null ? 0 : Box.Max.X - Box.Min.X;
            set { Put("Width", value); Fit(Document); }
        }
        /// <summary>The box below the anchor point, left, centred or right of it by the alignment.</summary>
        void Fit(Document doc)
        {
            var p = (Location as LocationPoint)?.Point;
            if (p == null) return;
            var view = doc.GetElement(OwnerViewId) as View;
            var lines = Text.Split('\n');
            var h = (TextNoteType?.get_Parameter(BuiltInParameter.TEXT_SIZE)?.AsDouble() ?? 0.01) * (view?.Scale ?? 100);
            var w = LookupParameter("Width")?.AsDouble() ?? h * lines.Max(l => l.Length);
            var left = p.X - w * (LookupParameter("Alignment")?.AsInteger() ?? 0) / 2;
            var old = Box;
            Box = new BoundingBoxXYZ { Min = new XYZ(left, p.Y - h * lines.Length, p.Z), Max = new XYZ(left + w, p.Y, p.Z) };
            if (old != null) doc.AddUndo(() => Box = old);
        }
    }

    /// <summary>A tag with or without a leader (its "Leader" parameter), at its location point.</summary>
    public class IndependentTag : Element { public bool HasLeader { get => LookupParameter("Leader")?.AsInteger() == 1; set => Put("Leader", value ? 1 : 0); } }
    public class SpatialElementTag : Element { public bool HasLeader { get => LookupParameter("Leader")?.AsInteger() == 1; set => Put("Leader", value ? 1 : 0); } }
    public class AreaTag : SpatialElementTag { }

    public class LineAndTextAttrSymbol : ElementType { }
    /// <summary>Its fill pattern is its ANY_PATTERN_ID_PARAM_NO_NO parameter, its colour its "Color" parameter (r + 256 g + 65536 b).</summary>
    public class FilledRegionType : LineAndTextAttrSymbol
    {
        public Color Color { get => ColorParameter("Color"); set => Put("Color", value.Red + 256 * value.Green + 65536 * value.Blue); }
    }
    public class FilledRegion : Element { }

    public partial class Element
    {
        /// <summary>Stand-in's own: sets a parameter, adding it first when missing (undone with the transaction).</summary>
        internal void Put(string name, object value)
        {
            var p = LookupParameter(name);
            if (p == null) { Document?.CheckModifiable(); AddParameter(name, value); var d = Document; d?.AddUndo(() => _params.Remove(LookupParameter(name))); Touch(); }
            else if (value is int i) p.Set(i); else if (value is double x) p.Set(x); else if (value is ElementId id) p.Set(id); else p.Set((string)value);
        }
        internal Color ColorParameter(string name)
        {
            var p = LookupParameter(name);
            if (p == null) return Color.InvalidColorValue;
            var c = p.AsInteger();
            return new Color((byte)(c & 255), (byte)((c >> 8) & 255), (byte)((c >> 16) & 255));
        }
        public void ChangeTypeId(ElementId typeId)
        {
            Document?.CheckModifiable();
            var old = TypeId;
            TypeId = typeId;
            Document?.AddUndo(() => TypeId = old);
            Touch();
        }
    }

    public class ReferenceArray : IEnumerable
    {
        internal readonly List<Reference> Items = new List<Reference>();
        public int Size => Items.Count;
        public void Append(Reference r) => Items.Add(r);
        public IEnumerator GetEnumerator() => Items.GetEnumerator();
    }

    public class PlanarFace : Face
    {
        internal PlanarFace(XYZ origin, XYZ normal, List<XYZ> loop = null) : base(loop == null ? new List<List<XYZ>>() : new List<List<XYZ>> { loop }) { Origin = origin; FaceNormal = normal; }
        public XYZ Origin { get; }
        public XYZ FaceNormal { get; }
        public XYZ GetNormal() => FaceNormal;
    }

    /// <summary>A linear dimension in a view: its line and the references it measures between, in its own order.</summary>
    public class Dimension : Element
    {
        public ReferenceArray References { get; } = new ReferenceArray();
        public Curve Curve => (Location as LocationCurve)?.Curve;
        string Text(string name) => LookupParameter(name)?.AsString() ?? "";
        public double? Value => LookupParameter("Value")?.AsDouble();
        public string ValueString => Value?.ToString("0.###", CultureInfo.InvariantCulture) ?? "";
        public string ValueOverride => Text("ValueOverride");
        public string Prefix => Text("Prefix");
        public string Suffix => Text("Suffix");
        public string Above => Text("Above");
        public string Below => Text("Below");
        public View View => Document?.GetElement(OwnerViewId) as View;
        public DimensionSegmentArray Segments { get; } = new DimensionSegmentArray();
    }

    public class DimensionSegment
    {
        public double? Value => null;
        public string ValueString => "";
        public string ValueOverride => "";
        public string Prefix => "";
        public string Suffix => "";
        public string Above => "";
        public string Below => "";
        public bool IsLocked => false;
        public bool IsReadOnly => true;
    }

    public class DimensionSegmentArray : IEnumerable
    {
        readonly List<DimensionSegment> _items = new List<DimensionSegment>();
        public int Size => _items.Count;
        public IEnumerator GetEnumerator() => _items.GetEnumerator();
    }

    public class LinePatternElement : Element { }

    public enum ShellLayerType { Interior, Exterior }

    public partial class Wall
    {
        internal XYZ ExteriorNormal { get { var c = ((LocationCurve)Location).Curve; var d = (c.GetEndPoint(1) - c.GetEndPoint(0)).Normalize(); return new XYZ(-d.Y, d.X, 0); } }
        /// <summary>Lines that are not drawn: the location line and the two core boundaries (all layers are core).</summary>
        internal IEnumerable<GeometryObject> HiddenLines()
        {
            var c = (Location as LocationCurve)?.Curve;
            if (c == null) yield break;
            foreach (var k in Width > 0 ? new[] { 0.0, 0.5, -0.5 } : new[] { 0.0 })
            {
                var o = ExteriorNormal * (k * Width);
                yield return new Line(c.GetEndPoint(0) + o, c.GetEndPoint(1) + o).Referring(this);
            }
        }
    }

    public enum FindReferenceTarget { Face }
    public class ReferenceWithContext
    {
        readonly Reference _r;
        internal ReferenceWithContext(Reference r, double proximity) { _r = r; Proximity = proximity; }
        public Reference GetReference() => _r;
        public double Proximity { get; }
    }

    /// <summary>Casts a ray through the boxes of the elements that pass the filter: each box gives the face where the ray enters and the one where it leaves.</summary>
    public class ReferenceIntersector
    {
        readonly ElementFilter _filter;
        readonly View3D _view;
        ICollection<ElementId> _targets;
        public ReferenceIntersector(ElementFilter filter, FindReferenceTarget target, View3D view) { _filter = filter; _view = view; }
        public void SetTargetElementIds(ICollection<ElementId> ids) { _targets = ids; }
        public IList<ReferenceWithContext> Find(XYZ origin, XYZ direction)
        {
            var d = direction.Normalize();
            var hits = new List<ReferenceWithContext>();
            foreach (var e in new FilteredElementCollector(_view.Document, _view.Id).WherePasses(_filter))
            {
                if (e.Box == null || (_targets != null && !_targets.Contains(e.Id))) continue;
                double tIn = double.MinValue, tOut = double.MaxValue; int axisIn = 0, axisOut = 0;
                var o = new[] { origin.X, origin.Y, origin.Z }; var v = new[] { d.X, d.Y, d.Z };
                var lo = new[] { e.Box.Min.X, e.Box.Min.Y, e.Box.Min.Z }; var hi = new[] { e.Box.Max.X, e.Box.Max.Y, e.Box.Max.Z };
                for (int a = 0; a < 3 && tIn <= tOut; a++)
                {
                    if (Math.Abs(v[a]) < 1e-12) { if (o[a] < lo[a] || o[a] > hi[a]) tIn = double.MaxValue; continue; }
                    double t1 = (lo[a] - o[a]) / v[a], t2 = (hi[a] - o[a]) / v[a];
                    if (Math.Min(t1, t2) > tIn) { tIn = Math.Min(t1, t2); axisIn = a; }
                    if (Math.Max(t1, t2) < tOut) { tOut = Math.Max(t1, t2); axisOut = a; }
                }
                if (tIn > tOut || tOut < 0) continue;
                foreach (var hit in new[] { Tuple.Create(tIn, axisIn, -1.0), Tuple.Create(tOut, axisOut, 1.0) }.Where(h => h.Item1 >= 0))
                {
                    var p = origin + d * hit.Item1;
                    var n = hit.Item2 == 0 ? XYZ.BasisX : hit.Item2 == 1 ? XYZ.BasisY : XYZ.BasisZ;
                    n = n * (Math.Sign(v[hit.Item2]) * hit.Item3);
                    hits.Add(new ReferenceWithContext(new Reference(e.Id, new PlanarFace(p, n)) { GlobalPoint = p }, hit.Item1));
                }
            }
            return hits.OrderBy(h => h.Proximity).ToList();
        }
    }

    public enum ViewDetailLevel { Medium, Fine }
}

namespace Autodesk.Revit.DB.Architecture
{
    public class RoomTag : SpatialElementTag { }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public class SpaceTag : SpatialElementTag { }
}

namespace Autodesk.Revit.DB.Electrical
{
    /// <summary>A conduit along its location line; its size is its RBS_CONDUIT_DIAMETER_PARAM parameter.</summary>
    public class Conduit : Element { }
}

namespace Autodesk.Revit.Creation
{
    using Autodesk.Revit.DB;

    public partial class Document
    {
        /// <summary>A dimension owned by the view, along the line, through at least two references.</summary>
        public Dimension NewDimension(View view, Line line, ReferenceArray references)
        {
            if (references.Size < 2) throw new ArgumentException("A dimension needs at least two references.");
            var dim = new Dimension { Category = Category.Get(BuiltInCategory.OST_Dimensions), OwnerViewId = view.Id, Location = new LocationCurve(line) };
            dim.References.Items.AddRange(references.Items);
            _doc.Add(dim);
            return dim;
        }
    }
    /// <summary>Document.FamilyCreate: what a family document makes (here, as a project document does).</summary>
    public class FamilyItemFactory : Document { internal FamilyItemFactory(DB.Document doc) : base(doc) { } }
}
