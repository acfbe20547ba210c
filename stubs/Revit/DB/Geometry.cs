// Stand-in for the Revit API (Autodesk.Revit.DB): plain geometry. Planes, sketch planes, lines and arcs; model and
// detail curves; copying, moving and rotating elements (their location and box); element geometry as boxes: an
// element's geometry is one box solid (its bounding box), a family instance's a symbol box placed by a translation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class Plane
    {
        /// <summary>The plane's X axis is level (along X for a level plane), its Y axis the normal turned from it: up for an upright plane.</summary>
        Plane(XYZ normal, XYZ origin)
        {
            Normal = normal.Normalize(); Origin = origin;
            var level = XYZ.BasisZ.CrossProduct(Normal);
            XVec = level.GetLength() < 1e-9 ? XYZ.BasisX : level.Normalize();
            YVec = Normal.CrossProduct(XVec);
        }
        public static Plane CreateByNormalAndOrigin(XYZ normal, XYZ origin) => new Plane(normal, origin);
        public XYZ Normal { get; }
        public XYZ Origin { get; }
        public XYZ XVec { get; }
        public XYZ YVec { get; }
    }

    public class SketchPlane : Element
    {
        Plane _plane;
        public static SketchPlane Create(Document doc, Plane plane)
        {
            var sp = new SketchPlane { _plane = plane };
            doc.Add(sp);
            return sp;
        }
        public Plane GetPlane() => _plane;
    }

    public class Line : Curve
    {
        internal Line(XYZ a, XYZ b) : base(a, b) { }
        public static Line CreateBound(XYZ a, XYZ b) => new Line(a, b);
        /// <summary>An endless line, held by its origin and a point one direction away.</summary>
        public static Line CreateUnbound(XYZ origin, XYZ direction) => new Line(origin, origin + direction) { IsBound = false };
        public bool IsBound { get; private set; } = true;
        public XYZ Origin => GetEndPoint(0);
        public XYZ Direction => (GetEndPoint(1) - GetEndPoint(0)).Normalize();
    }

    /// <summary>A circular arc through its two ends and a point on it.</summary>
    public class Arc : Curve
    {
        readonly XYZ _mid;
        Arc(XYZ a, XYZ b, XYZ mid) : base(a, b) { _mid = mid; }
        public override IList<XYZ> Tessellate() => new List<XYZ> { GetEndPoint(0), _mid, GetEndPoint(1) };
        internal override Curve Moved(XYZ d) => new Arc(GetEndPoint(0) + d, GetEndPoint(1) + d, _mid + d);
    }

    /// <summary>A curve drawn in the model (model line) or in one view (detail line).</summary>
    public class CurveElement : Element
    {
        public Curve GeometryCurve => (Location as LocationCurve)?.Curve.Referring(this);
    }
    public class ModelCurve : CurveElement { }
    public class DetailCurve : CurveElement { }

    public static class ElementTransformUtils
    {
        public static ICollection<ElementId> CopyElement(Document doc, ElementId id, XYZ translation)
        {
            var e = doc.GetElement(id);
            var copy = (Element)Activator.CreateInstance(e.GetType(), true);
            copy.Name = e.Name; copy.Category = e.Category; copy.LevelId = e.LevelId; copy.TypeId = e.TypeId; copy.OwnerViewId = e.OwnerViewId;
            foreach (var p in e._params) copy.AddParameter(p.Definition.Name, p.Raw);
            copy.Location = e.Location; copy.Box = e.Box;
            doc.Add(copy);
            MoveElement(doc, copy.Id, translation);
            return new List<ElementId> { copy.Id };
        }

        public static void MoveElement(Document doc, ElementId id, XYZ translation)
        {
            var e = doc.GetElement(id);
            doc.CheckModifiable();
            Location oldLocation = e.Location; var oldBox = e.Box;
            if (e.Location is LocationPoint lp) e.Location = new LocationPoint(lp.Point + translation);
            else if (e.Location is LocationCurve lc) e.Location = new LocationCurve(lc.Curve.Moved(translation));
            if (e.Box != null) e.Box = new BoundingBoxXYZ { Min = e.Box.Min + translation, Max = e.Box.Max + translation };
            doc.AddUndo(() => { e.Location = oldLocation; e.Box = oldBox; });
            e.Touch();
        }

        /// <summary>Turns the element's location and box about the axis (taken as vertical through its origin).</summary>
        public static void RotateElement(Document doc, ElementId id, Line axis, double angle)
        {
            var e = doc.GetElement(id);
            doc.CheckModifiable();
            var o = axis.GetEndPoint(0);
            Func<XYZ, XYZ> turn = p => new XYZ(o.X + (p.X - o.X) * Math.Cos(angle) - (p.Y - o.Y) * Math.Sin(angle), o.Y + (p.X - o.X) * Math.Sin(angle) + (p.Y - o.Y) * Math.Cos(angle), p.Z);
            Location oldLocation = e.Location; var oldBox = e.Box;
            if (e.Location is LocationPoint lp) e.Location = new LocationPoint(turn(lp.Point));
            else if (e.Location is LocationCurve lc) e.Location = new LocationCurve(new Line(turn(lc.Curve.GetEndPoint(0)), turn(lc.Curve.GetEndPoint(1))));
            if (e.Box != null)
            {
                var corners = new[] { e.Box.Min, new XYZ(e.Box.Max.X, e.Box.Min.Y, e.Box.Min.Z), new XYZ(e.Box.Min.X, e.Box.Max.Y, e.Box.Min.Z), e.Box.Max }.Select(turn).ToList();
                e.Box = new BoundingBoxXYZ { Min = new XYZ(corners.Min(c => c.X), corners.Min(c => c.Y), e.Box.Min.Z), Max = new XYZ(corners.Max(c => c.X), corners.Max(c => c.Y), e.Box.Max.Z) };
            }
            doc.AddUndo(() => { e.Location = oldLocation; e.Box = oldBox; });
            e.Touch();
        }
    }

    /// <summary>The stand-in's geometry is the same in every view; lines that come from an element refer to it.</summary>
    public class Options
    {
        public View View { get; set; }
        public bool ComputeReferences { get; set; }
        /// <summary>Also the lines that are not drawn: a wall's location line and core boundaries.</summary>
        public bool IncludeNonVisibleObjects { get; set; }
        public ViewDetailLevel DetailLevel { get; set; } = ViewDetailLevel.Medium;
    }

    /// <summary>A rotation (its basis: the images of X, Y and Z) followed by a translation; the stand-in's model has no rotated instances.</summary>
    public class Transform
    {
        Transform(XYZ origin) : this(XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ, origin) { }
        Transform(XYZ x, XYZ y, XYZ z, XYZ origin) { BasisX = x; BasisY = y; BasisZ = z; Origin = origin; }
        public static Transform Identity => new Transform(XYZ.Zero);
        public static Transform CreateTranslation(XYZ v) => new Transform(v);
        /// <summary>Turns by the angle (radians) about the axis through the origin, counter-clockwise seen from the axis's tip.</summary>
        public static Transform CreateRotation(XYZ axis, double angle)
        {
            var a = axis.Normalize();
            Func<XYZ, XYZ> turn = v => v * Math.Cos(angle) + a.CrossProduct(v) * Math.Sin(angle) + a * (a.DotProduct(v) * (1 - Math.Cos(angle)));
            return new Transform(turn(XYZ.BasisX), turn(XYZ.BasisY), turn(XYZ.BasisZ), XYZ.Zero);
        }
        public XYZ Origin { get; }
        public XYZ BasisX { get; }
        public XYZ BasisY { get; }
        public XYZ BasisZ { get; }
        /// <summary>The basis is orthonormal: its transpose turns back.</summary>
        public Transform Inverse
        {
            get
            {
                XYZ x = new XYZ(BasisX.X, BasisY.X, BasisZ.X), y = new XYZ(BasisX.Y, BasisY.Y, BasisZ.Y), z = new XYZ(BasisX.Z, BasisY.Z, BasisZ.Z);
                return new Transform(x, y, z, -(x * Origin.X + y * Origin.Y + z * Origin.Z));
            }
        }
        public XYZ OfVector(XYZ v) => BasisX * v.X + BasisY * v.Y + BasisZ * v.Z;
        public XYZ OfPoint(XYZ p) => OfVector(p) + Origin;
    }

    public class GeometryObject { }

    public class GeometryElement : GeometryObject, IEnumerable<GeometryObject>
    {
        readonly List<GeometryObject> _items;
        internal GeometryElement(IEnumerable<GeometryObject> items) { _items = items.ToList(); }
        public GeometryElement GetTransformed(Transform t) => new GeometryElement(_items.Select(o => o is Solid s ? s.Transformed(t) : o));
        public IEnumerator<GeometryObject> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class GeometryInstance : GeometryObject
    {
        internal GeometryInstance(GeometryElement symbol, Transform t) { SymbolGeometry = symbol; Transform = t; }
        public GeometryElement SymbolGeometry { get; }
        public Transform Transform { get; }
    }

    /// <summary>A box: six faces, twelve edges.</summary>
    public class Solid : GeometryObject
    {
        readonly BoundingBoxXYZ _box;
        internal Solid(BoundingBoxXYZ box) { _box = box; }
        public FaceArray Faces { get; } = new FaceArray { Size = 6 };
        /// <summary>The twelve edges of the box: between the corners that differ in one coordinate.</summary>
        public EdgeArray Edges
        {
            get
            {
                Func<int, XYZ> corner = i => new XYZ((i & 1) == 0 ? _box.Min.X : _box.Max.X, (i & 2) == 0 ? _box.Min.Y : _box.Max.Y, (i & 4) == 0 ? _box.Min.Z : _box.Max.Z);
                var edges = new EdgeArray();
                for (int i = 0; i < 8; i++)
                    foreach (var bit in new[] { 1, 2, 4 })
                        if ((i & bit) == 0) edges.Items.Add(new Edge(corner(i), corner(i | bit)));
                return edges;
            }
        }
        public BoundingBoxXYZ GetBoundingBox() => new BoundingBoxXYZ { Min = _box.Min, Max = _box.Max };
        internal Solid Transformed(Transform t) => new Solid(new BoundingBoxXYZ { Min = t.OfPoint(_box.Min), Max = t.OfPoint(_box.Max) });
    }
    public class FaceArray { public int Size { get; internal set; } }
    public class EdgeArray : IEnumerable
    {
        internal readonly List<Edge> Items = new List<Edge>();
        public int Size => Items.Count;
        public IEnumerator GetEnumerator() => Items.GetEnumerator();
    }
    /// <summary>A straight edge between two points.</summary>
    public class Edge : GeometryObject
    {
        readonly XYZ _a, _b;
        internal Edge(XYZ a, XYZ b) { _a = a; _b = b; }
        public IList<XYZ> Tessellate() => new List<XYZ> { _a, _b };
    }

    /// <summary>An element placed by a transform: a family instance.</summary>
    public class Instance : Element
    {
        public Transform GetTransform() => Transform.CreateTranslation((Location as LocationPoint)?.Point ?? XYZ.Zero);
    }

    public partial class Element
    {
        /// <summary>Stand-in's own: a face of the element's box, side 0..5 (east, west, north, south, top, bottom); none without a box.</summary>
        internal PlanarFace BoxFace(int side)
        {
            if (Box == null) return null;
            double[] lo = { Box.Min.X, Box.Min.Y, Box.Min.Z }, hi = { Box.Max.X, Box.Max.Y, Box.Max.Z };
            var loop = new[] { 0, 1, 3, 2 }.Select(k =>
            {
                var c = new double[3];
                for (int i = 0, j = 0; i < 3; i++) c[i] = i == side / 2 ? (side % 2 == 0 ? hi[i] : lo[i]) : ((k >> j++) & 1) == 0 ? lo[i] : hi[i];
                return new XYZ(c[0], c[1], c[2]);
            }).ToList();
            var normal = new[] { XYZ.BasisX, -XYZ.BasisX, XYZ.BasisY, -XYZ.BasisY, XYZ.BasisZ, -XYZ.BasisZ }[side];
            return new PlanarFace(new XYZ(loop.Average(p => p.X), loop.Average(p => p.Y), loop.Average(p => p.Z)), normal, loop);
        }

        /// <summary>The element's box as one solid; for a family instance, its box around its location point as the symbol's geometry.</summary>
        public GeometryElement get_Geometry(Options options)
        {
            var hidden = options.IncludeNonVisibleObjects && this is Wall w ? w.HiddenLines() : Enumerable.Empty<GeometryObject>();
            if (Box == null) return new GeometryElement(hidden);
            if (this is Instance inst)
            {
                var t = inst.GetTransform();
                var symbol = new GeometryElement(new[] { new Solid(Box).Transformed(t.Inverse) });
                return new GeometryElement(new[] { new GeometryInstance(symbol, t) });
            }
            return new GeometryElement(new[] { new Solid(Box) }.Concat(hidden));
        }
    }

    public partial class Document
    {
        public Creation.Document Create => new Creation.Document(this);
        public Creation.FamilyItemFactory FamilyCreate => new Creation.FamilyItemFactory(this);

        /// <summary>Stand-in's own: puts a new element into the document, inside the open transaction.</summary>
        internal void Add(Element e)
        {
            CheckModifiable();
            AddElement(e, _elements.Count == 0 ? 1 : Math.Max(_elements.Keys.Max() + 1, 1));
            AddUndo(() => _elements.Remove(e.Id.IntegerValue));
            MarkAdded(e.Id);
        }

        public ICollection<ElementId> Delete(ElementId id)
        {
            CheckModifiable();
            Element e;
            if (!_elements.TryGetValue(id.IntegerValue, out e)) return DeleteSubcategory(id);
            _elements.Remove(id.IntegerValue);
            AddUndo(() => _elements[id.IntegerValue] = e);
            MarkDeleted(id);
            return new List<ElementId> { id };
        }

        /// <summary>A subcategory made in the document is deleted with its own subcategories; a built-in one can't be.</summary>
        ICollection<ElementId> DeleteSubcategory(ElementId id)
        {
            var sub = Settings.Categories.All.FirstOrDefault(c => c.Parent != null && c.Id == id);
            if (sub == null) throw new ArgumentException("The element does not exist in the document.");
            if (sub.IsReadOnly) throw new ArgumentException("The built-in subcategory " + sub.Name + " can't be deleted.");
            var index = sub.Parent.Subs.IndexOf(sub);
            sub.Parent.Subs.Remove(sub);
            AddUndo(() => sub.Parent.Subs.Insert(index, sub));
            MarkDeleted(id);
            return new List<ElementId> { id };
        }

        /// <summary>Nothing to bring up to date: the stand-in keeps no derived geometry.</summary>
        public void Regenerate() { }
    }
}

namespace Autodesk.Revit.Creation
{
    using System;
    using System.Linq;
    using Autodesk.Revit.DB;

    /// <summary>Document.Create: makes model and detail curves, dimensions, rooms, areas and family instances.</summary>
    public partial class Document
    {
        readonly DB.Document _doc;
        internal Document(DB.Document doc) { _doc = doc; }

        /// <summary>A room on the level around the point: a box of 1 x 1 x the level's height (10 feet) centred there.</summary>
        public DB.Architecture.Room NewRoom(Level level, UV point) =>
            Spatial(new DB.Architecture.Room(), BuiltInCategory.OST_Rooms, level?.Id ?? ElementId.InvalidElementId, new XYZ(point.U, point.V, level?.Elevation ?? 0));
        public Area NewArea(View areaView, UV point) => Spatial(new Area(), BuiltInCategory.OST_Areas, areaView.LevelId, new XYZ(point.U, point.V, 0));

        T Spatial<T>(T e, BuiltInCategory bic, ElementId levelId, XYZ p) where T : SpatialElement
        {
            e.Category = Category.Get(bic);
            e.LevelId = levelId;
            e.Location = new LocationPoint(p);
            e.Box = new BoundingBoxXYZ { Min = new XYZ(p.X - 0.5, p.Y - 0.5, p.Z), Max = new XYZ(p.X + 0.5, p.Y + 0.5, p.Z + 10) };
            _doc.Add(e);
            return e;
        }

        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, DB.Structure.StructuralType structuralType)
        {
            var e = new FamilyInstance { Category = symbol.Category, TypeId = symbol.Id, Location = new LocationPoint(location), Name = symbol.Name };
            _doc.Add(e);
            return e;
        }

        public ModelCurve NewModelCurve(Curve curve, SketchPlane sketchPlane) => Add(new ModelCurve(), curve, ElementId.InvalidElementId, BuiltInCategory.OST_Lines);
        public DetailCurve NewDetailCurve(View view, Curve curve) => Add(new DetailCurve(), curve, view.Id, BuiltInCategory.OST_Lines);

        /// <summary>A floor of the document's first floor type on the outline, at the active view's level (or none).</summary>
        public Floor NewFloor(CurveArray profile, bool structural)
        {
            var floor = new Floor { Category = Category.Get(BuiltInCategory.OST_Floors), TypeId = _doc.Elements.OfType<FloorType>().FirstOrDefault()?.Id ?? ElementId.InvalidElementId };
            floor.Loops.Add(Floor.Loop(profile, true));
            var points = floor.Loops[0];
            floor.Box = new BoundingBoxXYZ { Min = new XYZ(points.Min(p => p.X), points.Min(p => p.Y), 0), Max = new XYZ(points.Max(p => p.X), points.Max(p => p.Y), 0) };
            floor.AddParameter(nameof(BuiltInParameter.LEVEL_PARAM), _doc.ActiveView?.LevelId ?? ElementId.InvalidElementId);
            floor.AddParameter(nameof(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM), 0.0);
            _doc.Add(floor);
            return floor;
        }

        /// <summary>An opening cut in a floor on the outline: the floor gets the outline as a hole.</summary>
        public Opening NewOpening(Element host, CurveArray profile, bool perpendicularFace)
        {
            var floor = host as Floor ?? throw new ArgumentException("The host can't take an opening.");
            var opening = new Opening { Category = Category.Get(BuiltInCategory.OST_FloorOpening) };
            opening.AddParameter("Host", host.Id);
            _doc.Add(opening);
            var loop = Floor.Loop(profile, false);
            floor.Loops.Add(loop);
            _doc.AddUndo(() => floor.Loops.Remove(loop));
            return opening;
        }

        T Add<T>(T e, Curve curve, ElementId viewId, BuiltInCategory bic) where T : CurveElement
        {
            e.Category = Category.Get(bic);
            e.Location = new LocationCurve(curve);
            e.OwnerViewId = viewId;
            _doc.Add(e);
            return e;
        }
    }
}
