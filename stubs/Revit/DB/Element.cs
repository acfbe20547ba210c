// Stand-in for the Revit API (Autodesk.Revit.DB): elements of the in-memory model with their parameters and location.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Element
    {
        internal readonly List<Parameter> _params = new List<Parameter>();
        protected Element() { }

        public ElementId Id { get; internal set; } = ElementId.InvalidElementId;
        public Document Document { get; internal set; }
        string _name = "";
        /// <summary>Renaming happens inside the open transaction; a sheet's name is its SHEET_NAME parameter.</summary>
        public string Name
        {
            get => NameParameter?.AsString() ?? _name;
            set
            {
                if (NameParameter != null) { NameParameter.Set(value); return; }
                if (Document != null) { Document.CheckModifiable(); CheckName(value); var old = _name; Document.AddUndo(() => _name = old); }
                _name = value;
                Touch();
            }
        }
        internal virtual void CheckName(string name) { }
        internal virtual Parameter NameParameter => null;
        public Category Category { get; set; }
        public ElementId LevelId { get; internal set; } = ElementId.InvalidElementId;
        internal ElementId GroupId = ElementId.InvalidElementId, TypeId = ElementId.InvalidElementId;
        public ElementId OwnerViewId { get; internal set; } = ElementId.InvalidElementId;
        Location _location;
        public Location Location
        {
            get { return _location; }
            internal set { _location = value; if (value != null && value.Owner == null) value.Owner = this; }
        }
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

    public partial class ElementType : Element
    {
        public string FamilyName => LookupParameter("Family Name")?.AsString() ?? "";
        /// <summary>A type cannot take the name of another type of its family (or of its category, outside families).</summary>
        internal override void CheckName(string name)
        {
            if (Document.Elements.OfType<ElementType>().Any(t => t != this && t.Name == name && t.Category == Category && (t as FamilySymbol)?.Family == (this as FamilySymbol)?.Family))
                throw new ArgumentException("The name " + name + " is already in use.");
        }

        /// <summary>A copy of the type, with its parameters and layers, under a new name.</summary>
        public ElementType Duplicate(string name)
        {
            CheckName(name);
            var copy = (ElementType)System.Activator.CreateInstance(GetType(), true);
            copy.Name = name; copy.Category = Category;
            foreach (var p in _params) copy.AddParameter(p.Definition.Name, p.Raw);
            if (this is HostObjAttributes h) ((HostObjAttributes)copy).Structure = h.Structure;
            Document.Add(copy);
            return copy;
        }
    }
    public class FamilySymbol : ElementType
    {
        public Family Family => Document?.GetElement(IdParameter("Family")) as Family;
        /// <summary>A type is active once an instance of it is placed, or once it is activated.</summary>
        public bool IsActive => _active || (Document?.Elements.Any(e => e.TypeId == Id) ?? false);
        bool _active;
        public void Activate() { _active = true; }
        /// <summary>A blank picture: the stand-in renders no previews.</summary>
        public System.Drawing.Bitmap GetPreviewImage(System.Drawing.Size size) => new System.Drawing.Bitmap(size.Width, size.Height);
    }
    public class Family : Element
    {
        /// <summary>The family's category; a family document can change it (inside a transaction).</summary>
        public Category FamilyCategory
        {
            get { return Category; }
            set
            {
                Document?.CheckModifiable();
                var old = Category;
                Document?.AddUndo(() => Category = old);
                Category = value;
                Touch();
            }
        }
    }
    public partial class FamilyInstance : Instance
    {
        public FamilySymbol Symbol
        {
            get { return Document?.GetElement(TypeId) as FamilySymbol; }
            set
            {
                Document?.CheckModifiable();
                var old = TypeId;
                Document?.AddUndo(() => TypeId = old);
                TypeId = value.Id;
                Touch();
            }
        }
        public Element Host => Document?.GetElement(IdParameter("Host"));
        public XYZ FacingOrientation { get; set; } = XYZ.BasisY;
        public XYZ HandOrientation { get; } = XYZ.BasisX;
        /// <summary>The room whose box holds the instance's location point.</summary>
        public Architecture.Room Room => Around<Architecture.Room>(XYZ.Zero);
        public Mechanical.Space Space => Around<Mechanical.Space>(XYZ.Zero);
        /// <summary>For a door or window: the room its facing side opens to, and the room behind it (a foot from its location point).</summary>
        public Architecture.Room ToRoom => Around<Architecture.Room>(FacingOrientation);
        public Architecture.Room FromRoom => Around<Architecture.Room>(-FacingOrientation);
        T Around<T>(XYZ offset) where T : SpatialElement
        {
            var p = (Location as LocationPoint)?.Point;
            if (p != null) p = p + offset;
            return p == null || Document == null ? null : Document.Elements.OfType<T>().FirstOrDefault(r => r.Contains(p));
        }
    }
    public partial class Wall : HostObject
    {
        public WallType WallType => Document?.GetElement(TypeId) as WallType;
        public double Width => WallType?.Width ?? 0;
        public XYZ Orientation { get; } = XYZ.BasisY;
    }
    public partial class Floor : HostObject
    {
        public FloorType FloorType
        {
            get { return Document?.GetElement(TypeId) as FloorType; }
            set { Document?.CheckModifiable(); var old = TypeId; TypeId = value.Id; Document?.AddUndo(() => TypeId = old); Touch(); }
        }
    }
    public class HostObjAttributes : ElementType
    {
        internal CompoundStructure Structure;
        public CompoundStructure GetCompoundStructure() => Structure;
    }
    public class WallType : HostObjAttributes
    {
        public WallKind Kind => Structure == null ? WallKind.Curtain : WallKind.Basic;
        public void SetCompoundStructure(CompoundStructure cs)
        {
            Document?.CheckModifiable();
            var old = Structure;
            Structure = new CompoundStructure(cs.GetLayers());
            Document?.AddUndo(() => Structure = old);
            Touch();
        }
        public double Width => Structure?.GetLayers().Sum(l => l.Width) ?? 0;
    }
    public class FloorType : HostObjAttributes { public bool IsFoundationSlab => LookupParameter("IsFoundationSlab")?.AsInteger() == 1; }
    public class RoofType : HostObjAttributes { }
    public class RoofBase : Element { public RoofType RoofType => Document?.GetElement(TypeId) as RoofType; }
    public class FootPrintRoof : RoofBase { }
    public class Level : Element
    {
        public static Level Create(Document doc, double elevation)
        {
            var level = new Level { Category = Category.Get(BuiltInCategory.OST_Levels) };
            level.AddParameter("Elevation", elevation);
            doc.Add(level);
            level.Name = "Level " + level.Id.IntegerValue;
            return level;
        }
        public double Elevation => LookupParameter("Elevation")?.AsDouble() ?? 0;
        public double ProjectElevation => Elevation;
    }
    public partial class SpatialElement : Element
    {
        public string Number => get_Parameter(BuiltInParameter.ROOM_NUMBER)?.AsString() ?? "";
        /// <summary>The floor area of its box (square feet); none when it has no box.</summary>
        public double Area => Box == null ? 0 : (Box.Max.X - Box.Min.X) * (Box.Max.Y - Box.Min.Y);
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
    public class Phase : Element { }
    public class Material : Element
    {
        /// <summary>Its "CutPatternColor" and "SurfacePatternColor" parameters (r + 256 g + 65536 b).</summary>
        public Color CutPatternColor => ColorParameter("CutPatternColor");
        public Color SurfacePatternColor => ColorParameter("SurfacePatternColor");
        public ElementId CutPatternId => IdParameter("CutPatternId");
        public ElementId SurfacePatternId => IdParameter("SurfacePatternId");
    }
    public class FillPatternElement : Element { }
    public class TextNoteType : ElementType { }
    public class AssemblyInstance : Element { }
    public class FilterElement : Element { }
    /// <summary>A named set of elements.</summary>
    public class SelectionFilterElement : FilterElement
    {
        List<ElementId> _ids = new List<ElementId>();
        public static SelectionFilterElement Create(Document doc, string name)
        {
            var f = new SelectionFilterElement { Name = name };
            doc.Add(f);
            return f;
        }
        public ICollection<ElementId> GetElementIds() => _ids.ToList();
        public void Clear() => Change(new List<ElementId>());
        public void AddSingle(ElementId id) => Change(_ids.Concat(new[] { id }).ToList());
        void Change(List<ElementId> ids) { Document?.CheckModifiable(); var old = _ids; _ids = ids; Document?.AddUndo(() => _ids = old); Touch(); }
    }
    /// <summary>A view filter: the categories of its "Categories" parameter (comma-separated, "OST_Doors,OST_Windows"),
    /// the rules of its "Rules" parameter ("name=value", ';' between rules): a parameter of that name showing that value.</summary>
    public class ParameterFilterElement : FilterElement
    {
        public ICollection<ElementId> GetCategories() => (LookupParameter("Categories")?.AsString() ?? "").Split(',')
            .Select(c => { BuiltInCategory bic; return Enum.TryParse(c.Trim(), out bic) ? new ElementId(bic) : null; }).Where(id => id != null).ToList();
        public IList<FilterRule> GetRules() => (LookupParameter("Rules")?.AsString() ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
            .Select(r => r.Split(new[] { '=' }, 2)).Where(r => r.Length == 2).Select(r => new FilterRule(r[0].Trim(), r[1].Trim())).ToList();
    }
    /// <summary>A grid line along its location curve.</summary>
    public class Grid : Element { public Curve Curve => (Location as LocationCurve)?.Curve.Referring(this); }
    public class MultiSegmentGrid : Element { }
    public class Viewport : Element
    {
        /// <summary>Places the view on the sheet (as a viewport owned by the sheet, centred on the point).</summary>
        public static Viewport Create(Document doc, ElementId sheetId, ElementId viewId, XYZ point)
        {
            var vp = new Viewport { Category = Category.Get(BuiltInCategory.OST_Viewports), OwnerViewId = sheetId, Location = new LocationPoint(point) };
            vp.AddParameter("ViewId", viewId);
            vp.AddParameter(nameof(BuiltInParameter.VIEW_NAME), doc.GetElement(viewId)?.Name ?? "");
            vp.AddParameter(nameof(BuiltInParameter.VIEWPORT_VIEW_NAME), doc.GetElement(viewId)?.Name ?? "");
            vp.AddParameter(nameof(BuiltInParameter.VIEWPORT_DETAIL_NUMBER), (doc.Elements.OfType<Viewport>().Count(v => v.OwnerViewId == sheetId) + 1).ToString());
            vp.AddParameter(nameof(BuiltInParameter.VIEWPORT_SHEET_NUMBER), doc.GetElement(sheetId)?.get_Parameter(BuiltInParameter.SHEET_NUMBER)?.AsString() ?? "");
            // On the sheet the viewport is the view's crop box at the view's scale, centred on the point.
            var view = doc.GetElement(viewId) as View;
            var half = view?.CropBox == null ? XYZ.Zero : (view.CropBox.Max - view.CropBox.Min) * (0.5 / view.Scale);
            vp.Box = new BoundingBoxXYZ { Min = point - half, Max = point + half };
            doc.Add(vp);
            return vp;
        }
        public ElementId ViewId => IdParameter("ViewId");
    }
    public class ScheduleSheetInstance : Element
    {
        public static ScheduleSheetInstance Create(Document doc, ElementId sheetId, ElementId scheduleId, XYZ point)
        {
            var si = new ScheduleSheetInstance { Category = Category.Get(BuiltInCategory.OST_ScheduleGraphics), OwnerViewId = sheetId, Location = new LocationPoint(point), Name = doc.GetElement(scheduleId)?.Name ?? "" };
            si.AddParameter("ScheduleId", scheduleId);
            doc.Add(si);
            return si;
        }
    }

    public partial class Element
    {
        /// <summary>A grid's name, a viewport's detail number on its sheet, and a sheet's number, is held by one element only.</summary>
        internal bool IsTaken(BuiltInParameter bip, string value) =>
            (bip == BuiltInParameter.DATUM_TEXT && this is Grid || bip == BuiltInParameter.VIEWPORT_DETAIL_NUMBER && this is Viewport
            || bip == BuiltInParameter.SHEET_NUMBER && this is ViewSheet) && Document != null
            && Document.Elements.Any(e => e != this && e.GetType() == GetType() && e.OwnerViewId == OwnerViewId && e.get_Parameter(bip)?.AsString() == value);
        public ElementId CreatedPhaseId => get_Parameter(BuiltInParameter.PHASE_CREATED)?.AsElementId() ?? ElementId.InvalidElementId;
        public ElementId DemolishedPhaseId => get_Parameter(BuiltInParameter.PHASE_DEMOLISHED)?.AsElementId() ?? ElementId.InvalidElementId;
    }

    // Element classes the add-ins only test an element against.
    public class RevitLinkType : ElementType { }
    public class RevitLinkInstance : Instance { public RevitLinkType GetRevitLinkType() => Document?.GetElement(TypeId) as RevitLinkType; }
    public class ImportInstance : Element { }
    public class GenericForm : Element { }
    public class CombinableElement : Element { }

    public class Location { internal Element Owner; }
    public class LocationPoint : Location
    {
        XYZ _point;
        internal LocationPoint(XYZ p) { _point = p; }
        public XYZ Point
        {
            get { return _point; }
            set
            {
                var doc = Owner?.Document;
                doc?.CheckModifiable();
                var old = _point;
                doc?.AddUndo(() => _point = old);
                _point = value;
                Owner?.Touch();
            }
        }
    }
    public class LocationCurve : Location
    {
        internal LocationCurve(Curve c) { Curve = c; }
        public Curve Curve { get; }
    }
    /// <summary>A curve between two ends: a straight line unless it is an arc.</summary>
    public class Curve : GeometryObject
    {
        /// <summary>The element the curve belongs to, when it came from an element.</summary>
        public Reference Reference { get; private set; }
        internal Curve Referring(Element e) { var c = Moved(XYZ.Zero); c.Reference = new Reference(e.Id, c); return c; }
        readonly XYZ _a, _b;
        internal Curve(XYZ a, XYZ b) { _a = a; _b = b; }
        public XYZ GetEndPoint(int i) => i == 0 ? _a : _b;
        public double Length => Tessellate().Zip(Tessellate().Skip(1), (p, q) => (q - p).GetLength()).Sum();
        public virtual IList<XYZ> Tessellate() => new List<XYZ> { _a, _b };
        internal virtual Curve Moved(XYZ d) => new Line(_a + d, _b + d);
        public double ApproximateLength => Length;
    }
}
