// Stand-in for the Revit API (Autodesk.Revit.DB): elements of the in-memory model with their parameters and location.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class Element : IDisposable
    {
        internal readonly List<Parameter> _params = new List<Parameter>();
        string _name = "";
        protected Element() { }

        public ElementId Id { get; internal set; } = ElementId.InvalidElementId;
        public string UniqueId => (Document?.Title ?? "") + "-" + Id.IntegerValue.ToString("x8");
        public Document Document { get; internal set; }
        public virtual string Name { get { return _name; } set { _name = value ?? ""; Touch(); } }
        public Category Category { get; set; }
        public ElementId LevelId { get; set; } = ElementId.InvalidElementId;
        public ElementId OwnerViewId { get; set; } = ElementId.InvalidElementId;
        public ElementId GroupId { get; set; } = ElementId.InvalidElementId;
        internal ElementId TypeId { get; set; } = ElementId.InvalidElementId;
        public Location Location { get; set; }
        internal BoundingBoxXYZ Box { get; set; }
        public bool IsValidObject => Document != null;
        public bool Pinned { get; set; }
        public WorksetId WorksetId => new WorksetId(LookupParameter("Workset")?.AsInteger() ?? 0);

        public ElementId GetTypeId() => TypeId;
        public ElementId ChangeTypeId(ElementId typeId) { TypeId = typeId; Touch(); return Id; }
        public BoundingBoxXYZ get_BoundingBox(View view) => Box;
        public bool IsHidden(View view) => view.IsElementHidden(Id);
        public ParameterSet Parameters { get { var s = new ParameterSet(); foreach (var p in _params) s.Insert(p); return s; } }
        public Parameter LookupParameter(string name) => _params.FirstOrDefault(p => p.Definition.Name == name);
        public Parameter get_Parameter(BuiltInParameter bip) => _params.FirstOrDefault(p => p.Id.IntegerValue == (int)bip);
        public Parameter get_Parameter(Guid guid) => _params.FirstOrDefault(p => p.GUID == guid);
        public Parameter get_Parameter(Definition def) => _params.FirstOrDefault(p => p.Definition.Name == def.Name);
        public virtual GeometryElement get_Geometry(Options options) => null;
        public Structure.AnalyticalModel GetAnalyticalModel() => Category != null && Category.Name.StartsWith("Structural") ? new Structure.AnalyticalModel(this) : null;
        public ElementId CreatedPhaseId => get_Parameter(BuiltInParameter.PHASE_CREATED)?.AsElementId() ?? ElementId.InvalidElementId;
        public ElementId DemolishedPhaseId => LookupParameter("Phase Demolished")?.AsElementId() ?? ElementId.InvalidElementId;
        public void Dispose() { }

        /// <summary>Stand-in's own: adds or replaces a parameter (used by the model loader and tests).</summary>
        public Parameter AddParameter(string name, object value, bool readOnly = false)
        {
            var p = LookupParameter(name);
            if (p == null) { p = new Parameter(this, name); _params.Add(p); }
            p.IsReadOnly = readOnly;
            p.SetRaw(value);
            return p;
        }
        internal void Touch() { Document?.MarkModified(Id); }
    }

    public class ElementType : Element
    {
        public string FamilyName => LookupParameter("Family Name")?.AsString() ?? "";
    }
    public class FamilySymbol : ElementType
    {
        public Family Family => Document?.GetElement(LookupParameter("Family")?.AsElementId() ?? ElementId.InvalidElementId) as Family;
        public bool IsActive { get; private set; } = true;
        public void Activate() { IsActive = true; }
    }
    public class Family : Element
    {
        public Category FamilyCategory { get { return Category; } set { Category = value; } }
        public bool IsEditable => true;
    }
    public partial class FamilyInstance : Element
    {
        public FamilySymbol Symbol => Document?.GetElement(TypeId) as FamilySymbol;
        public Element Host => Document?.GetElement(LookupParameter("Host")?.AsElementId() ?? ElementId.InvalidElementId);
        public XYZ FacingOrientation { get; set; } = XYZ.BasisY;
        public XYZ HandOrientation { get; set; } = XYZ.BasisX;
        public Transform GetTransform() => new Transform { Origin = (Location as LocationPoint)?.Point ?? XYZ.Zero };
        /// <summary>The room whose box holds the instance's location point.</summary>
        public Architecture.Room Room => Around<Architecture.Room>();
        public Mechanical.Space Space => Around<Mechanical.Space>();
        T Around<T>() where T : SpatialElement
        {
            var p = (Location as LocationPoint)?.Point;
            return p == null || Document == null ? null : Document.Elements.OfType<T>().FirstOrDefault(r => r.Contains(p));
        }
    }
    public class HostObject : Element { }
    public class Wall : HostObject
    {
        public double Width => LookupParameter("Width")?.AsDouble() ?? 0;
        public WallType WallType => Document?.GetElement(TypeId) as WallType;
        public XYZ Orientation { get; set; } = XYZ.BasisY;
    }
    public partial class Floor : HostObject { public FloorType FloorType => Document?.GetElement(TypeId) as FloorType; }
    public partial class RoofBase : HostObject { }
    public class Ceiling : HostObject { }
    public partial class HostObjAttributes : ElementType { }
    public partial class WallType : HostObjAttributes { public double Width => LookupParameter("Width")?.AsDouble() ?? 0; }
    public class FloorType : HostObjAttributes { }
    public class Level : Element
    {
        public double Elevation => LookupParameter("Elevation")?.AsDouble() ?? 0;
        public double ProjectElevation => Elevation;
    }
    public class DatumPlane : Element { }
    public class Grid : DatumPlane { public Curve Curve => (Location as LocationCurve)?.Curve; }
    public class ReferencePlane : Element { }
    public class Material : Element
    {
        public Color Color { get; set; } = new Color(128, 128, 128);
        public int Transparency { get; set; }
    }
    public class Dimension : Element { }
    public class TextElement : Element
    {
        public string Text { get { return LookupParameter("Text")?.AsString() ?? ""; } set { AddParameter("Text", value); Touch(); } }
    }
    public class TextNote : TextElement { }
    public class IndependentTag : Element
    {
    }
    public class SpatialElement : Element
    {
        public string Number { get { return LookupParameter("Number")?.AsString() ?? ""; } set { AddParameter("Number", value); Touch(); } }
        public double Area => LookupParameter("Area")?.AsDouble() ?? 0;
        public Level Level => Document?.GetElement(LevelId) as Level;
        internal bool Contains(XYZ p) { var b = Box; return b != null && p.X >= b.Min.X && p.X <= b.Max.X && p.Y >= b.Min.Y && p.Y <= b.Max.Y && p.Z >= b.Min.Z && p.Z <= b.Max.Z; }
    }
    public class AssemblyInstance : Element { }
    public class Group : Element
    {
        public IList<ElementId> GetMemberIds() => Document.Elements.Where(e => e.GroupId == Id).Select(e => e.Id).ToList();
    }
    public class Phase : Element { }
    /// <summary>The project base point (IsShared false) or the survey point (IsShared true), at its location point.</summary>
    public class BasePoint : Element
    {
        public bool IsShared => Category?.Id.IntegerValue == (int)BuiltInCategory.OST_SharedBasePoint;
        public XYZ Position => (Location as LocationPoint)?.Point ?? XYZ.Zero;
    }
    public class RevitLinkInstance : Element { }
    public class Viewport : Element
    {
        public ElementId ViewId => LookupParameter("View")?.AsElementId() ?? ElementId.InvalidElementId;
    }
    public class Options
    {
        public bool ComputeReferences { get; set; }
        public bool IncludeNonVisibleObjects { get; set; }
        public View View { get; set; }
        public ViewDetailLevel DetailLevel { get; set; }
    }
    public enum ViewDetailLevel { Undefined, Coarse, Medium, Fine }
    public class GeometryObject { }
    public class GeometryElement : GeometryObject, IEnumerable<GeometryObject>
    {
        internal readonly List<GeometryObject> Items = new List<GeometryObject>();
        public IEnumerator<GeometryObject> GetEnumerator() => Items.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => Items.GetEnumerator();
    }

    public class Location { }
    public class LocationPoint : Location
    {
        public LocationPoint(XYZ p) { Point = p; }
        public XYZ Point { get; set; }
        public double Rotation { get; set; }
    }
    public class LocationCurve : Location
    {
        public LocationCurve(Curve c) { Curve = c; }
        public Curve Curve { get; set; }
    }
    public class Curve : GeometryObject
    {
        protected XYZ _a, _b;
        public XYZ GetEndPoint(int i) => i == 0 ? _a : _b;
        public double Length => _a.DistanceTo(_b);
        public IList<XYZ> Tessellate() => new List<XYZ> { _a, _b };
        public double ApproximateLength => Length;
        public XYZ Evaluate(double p, bool normalized) => _a + (_b - _a) * (normalized ? p : p / Math.Max(Length, 1e-12));
    }
    public class Line : Curve
    {
        public static Line CreateBound(XYZ a, XYZ b) => new Line { _a = a, _b = b };
        public XYZ Direction => (_b - _a).Normalize();
        public XYZ Origin => _a;
    }
}
