// Stand-in for the Revit API (Autodesk.Revit.DB): compound structures of wall, floor and roof types, roofs,
// project location, imports, links and other element classes of the in-memory model.
// A type's layers come from the model file as "layers": [{ "width": 0.2, "material": 40 }, ...].
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum WallKind { Unknown = -1, Basic, Curtain, Stacked }
    public enum MaterialFunctionAssignment { None, Structure, Substrate, Insulation, Finish1, Finish2, Membrane, StructuralDeck }

    public class CompoundStructureLayer
    {
        public CompoundStructureLayer(double width, MaterialFunctionAssignment function, ElementId materialId) { Width = width; Function = function; MaterialId = materialId; }
        public double Width { get; set; }
        public MaterialFunctionAssignment Function { get; set; }
        public ElementId MaterialId { get; set; }
    }
    public class CompoundStructure
    {
        readonly List<CompoundStructureLayer> _layers;
        public CompoundStructure(IList<CompoundStructureLayer> layers) { _layers = layers.ToList(); }
        public IList<CompoundStructureLayer> GetLayers() => _layers.ToList();
        public int LayerCount => _layers.Count;
        public double GetWidth() => _layers.Sum(l => l.Width);
    }

    public partial class HostObjAttributes
    {
        internal CompoundStructure Structure;
        public CompoundStructure GetCompoundStructure() => Structure;
        public void SetCompoundStructure(CompoundStructure cs) { Structure = cs; Touch(); }
    }
    public partial class WallType { public WallKind Kind => Structure == null ? WallKind.Curtain : WallKind.Basic; }
    public class RoofType : HostObjAttributes { }
    public class FootPrintRoof : RoofBase { }
    public partial class RoofBase { public RoofType RoofType => Document?.GetElement(TypeId) as RoofType; }

    public class ProjectPosition
    {
        public ProjectPosition(double eastWest, double northSouth, double elevation, double angle) { EastWest = eastWest; NorthSouth = northSouth; Elevation = elevation; Angle = angle; }
        public double EastWest { get; }
        public double NorthSouth { get; }
        public double Elevation { get; }
        public double Angle { get; }
    }
    /// <summary>The survey point's position gives the shared coordinates of the internal origin.</summary>
    public class ProjectLocation : Element
    {
        public ProjectPosition get_ProjectPosition(XYZ point)
        {
            var survey = Document.Elements.OfType<BasePoint>().FirstOrDefault(b => b.IsShared);
            var p = point - (survey?.Position ?? XYZ.Zero);
            return new ProjectPosition(p.X, p.Y, p.Z, 0);
        }
    }

    public class Outline
    {
        public Outline(XYZ min, XYZ max) { MinimumPoint = min; MaximumPoint = max; }
        public XYZ MinimumPoint { get; }
        public XYZ MaximumPoint { get; }
    }
    public class BoundingBoxIntersectsFilter : ElementFilter
    {
        readonly Outline _o;
        public BoundingBoxIntersectsFilter(Outline o) : this(o, false) { }
        public BoundingBoxIntersectsFilter(Outline o, bool inverted) { _o = o; Inverted = inverted; }
        internal override bool Test(Element e)
        {
            var b = e.Box;
            return b != null && b.Min.X <= _o.MaximumPoint.X && b.Max.X >= _o.MinimumPoint.X && b.Min.Y <= _o.MaximumPoint.Y && b.Max.Y >= _o.MinimumPoint.Y
                && b.Min.Z <= _o.MaximumPoint.Z && b.Max.Z >= _o.MinimumPoint.Z;
        }
    }

    public class RevitLinkType : ElementType { }
    public class ImportInstance : Element { }
    public class ScheduleSheetInstance : Element { }
    public class GenericForm : Element { }
    public class CombinableElement : Element { }
}

namespace Autodesk.Revit.DB.Structure
{
    /// <summary>The analytical model of a structural element follows its location line, or its level-to-level height.</summary>
    public class AnalyticalModel
    {
        readonly Element _e;
        internal AnalyticalModel(Element e) { _e = e; }
        public Curve GetCurve()
        {
            if (_e.Location is LocationCurve lc) return lc.Curve;
            var p = (_e.Location as LocationPoint)?.Point ?? XYZ.Zero;
            var b = _e.get_BoundingBox(null);
            return Line.CreateBound(new XYZ(p.X, p.Y, b?.Min.Z ?? p.Z), new XYZ(p.X, p.Y, b?.Max.Z ?? p.Z));
        }
    }
}
