// Stand-in for the Revit API (Autodesk.Revit.DB): elements of the in-memory model with their parameters and location.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class Element
    {
        internal readonly List<Parameter> _params = new List<Parameter>();
        protected Element() { }

        public ElementId Id { get; internal set; } = ElementId.InvalidElementId;
        public Document Document { get; internal set; }
        public string Name { get; internal set; } = "";
        public Category Category { get; set; }
        public ElementId LevelId { get; internal set; } = ElementId.InvalidElementId;
        internal ElementId OwnerViewId = ElementId.InvalidElementId, GroupId = ElementId.InvalidElementId, TypeId = ElementId.InvalidElementId;
        public Location Location { get; internal set; }
        internal BoundingBoxXYZ Box;
        public bool IsValidObject => Document != null;

        public ElementId GetTypeId() => TypeId;
        public BoundingBoxXYZ get_BoundingBox(View view) => Box;
        public ParameterSet Parameters { get { var s = new ParameterSet(); s._items.AddRange(_params); return s; } }
        public Parameter LookupParameter(string name) => _params.FirstOrDefault(p => p.Definition.Name == name);
        public Parameter get_Parameter(BuiltInParameter bip) => _params.FirstOrDefault(p => p.Definition.BuiltInParameter == bip);
        public Structure.AnalyticalModel GetAnalyticalModel() => Category != null && Category.Name.StartsWith("Structural") ? new Structure.AnalyticalModel(this) : null;

        /// <summary>Stand-in's own: adds or replaces a parameter (model loader, parameter bindings).</summary>
        internal void AddParameter(string name, object value)
        {
            var p = LookupParameter(name);
            if (p == null) { p = new Parameter(this, name); _params.Add(p); }
            p.SetRaw(value);
        }
        internal void Touch() { Document?.MarkModified(Id); }
        internal ElementId IdParameter(string name) => LookupParameter(name)?.AsElementId() ?? ElementId.InvalidElementId;
    }

    public class ElementType : Element
    {
        public string FamilyName => LookupParameter("Family Name")?.AsString() ?? "";
    }
    public class FamilySymbol : ElementType
    {
        public Family Family => Document?.GetElement(IdParameter("Family")) as Family;
    }
    public class Family : Element
    {
        public Category FamilyCategory => Category;
    }
    public partial class FamilyInstance : Element
    {
        public FamilySymbol Symbol => Document?.GetElement(TypeId) as FamilySymbol;
        public Element Host => Document?.GetElement(IdParameter("Host"));
        public XYZ FacingOrientation { get; set; } = XYZ.BasisY;
        public XYZ HandOrientation { get; } = XYZ.BasisX;
        /// <summary>The room whose box holds the instance's location point.</summary>
        public Architecture.Room Room => Around<Architecture.Room>();
        public Mechanical.Space Space => Around<Mechanical.Space>();
        T Around<T>() where T : SpatialElement
        {
            var p = (Location as LocationPoint)?.Point;
            return p == null || Document == null ? null : Document.Elements.OfType<T>().FirstOrDefault(r => r.Contains(p));
        }
    }
    public class Wall : Element
    {
        public WallType WallType => Document?.GetElement(TypeId) as WallType;
        public XYZ Orientation { get; } = XYZ.BasisY;
    }
    public partial class Floor : Element { public FloorType FloorType => Document?.GetElement(TypeId) as FloorType; }
    public class HostObjAttributes : ElementType
    {
        internal CompoundStructure Structure;
        public CompoundStructure GetCompoundStructure() => Structure;
    }
    public class WallType : HostObjAttributes { public WallKind Kind => Structure == null ? WallKind.Curtain : WallKind.Basic; }
    public class FloorType : HostObjAttributes { }
    public class RoofType : HostObjAttributes { }
    public class RoofBase : Element { public RoofType RoofType => Document?.GetElement(TypeId) as RoofType; }
    public class FootPrintRoof : RoofBase { }
    public class Level : Element
    {
        public double Elevation => LookupParameter("Elevation")?.AsDouble() ?? 0;
        public double ProjectElevation => Elevation;
    }
    public class SpatialElement : Element
    {
        internal bool Contains(XYZ p) { var b = Box; return b != null && p.X >= b.Min.X && p.X <= b.Max.X && p.Y >= b.Min.Y && p.Y <= b.Max.Y && p.Z >= b.Min.Z && p.Z <= b.Max.Z; }
    }
    public class Group : Element
    {
        public IList<ElementId> GetMemberIds() => Document.Elements.Where(e => e.GroupId == Id).Select(e => e.Id).ToList();
    }
    /// <summary>The project base point or, in category OST_SharedBasePoint, the survey point, at its location point.</summary>
    public class BasePoint : Element
    {
        public bool IsShared => Category?.Id.IntegerValue == (int)BuiltInCategory.OST_SharedBasePoint;
        public XYZ Position => (Location as LocationPoint)?.Point ?? XYZ.Zero;
    }
    // Element classes the add-ins only test an element against.
    public class Viewport : Element { }
    public class RevitLinkType : ElementType { }
    public class ImportInstance : Element { }
    public class ScheduleSheetInstance : Element { }
    public class GenericForm : Element { }
    public class CombinableElement : Element { }

    public class Location { }
    public class LocationPoint : Location
    {
        internal LocationPoint(XYZ p) { Point = p; }
        public XYZ Point { get; }
    }
    public class LocationCurve : Location
    {
        internal LocationCurve(Curve c) { Curve = c; }
        public Curve Curve { get; }
    }
    /// <summary>A straight line between two points.</summary>
    public class Curve
    {
        readonly XYZ _a, _b;
        internal Curve(XYZ a, XYZ b) { _a = a; _b = b; }
        internal XYZ GetEndPoint(int i) => i == 0 ? _a : _b;
        public double Length => (_b - _a).GetLength();
        public IList<XYZ> Tessellate() => new List<XYZ> { _a, _b };
        public double ApproximateLength => Length;
    }
}
