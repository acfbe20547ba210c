// Stand-in for the Revit API (Autodesk.Revit.DB): compound structures of wall, floor and roof types,
// project location, outlines and the analytical model of the in-memory model.
// A type's layers come from the model file as "layers": [{ "width": 0.2, "material": 40 }, ...].
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum WallKind { Basic, Curtain, Stacked }

    public class CompoundStructureLayer
    {
        internal CompoundStructureLayer(double width, ElementId materialId) { Width = width; MaterialId = materialId; }
        public double Width { get; }
        public ElementId MaterialId { get; }
    }
    /// <summary>Layers from the exterior side; all of them core (no shell layers).</summary>
    public class CompoundStructure
    {
        readonly List<CompoundStructureLayer> _layers;
        internal CompoundStructure(IEnumerable<CompoundStructureLayer> layers) { _layers = layers.ToList(); }
        public IList<CompoundStructureLayer> GetLayers() => _layers.ToList();
        public int LayerCount => _layers.Count;
        public bool DeleteLayer(int index) { _layers.RemoveAt(index); return true; }
        public int GetNumberOfShellLayers(ShellLayerType side) => 0;
    }

    public class ProjectPosition
    {
        internal ProjectPosition(double elevation) { Elevation = elevation; }
        public double Elevation { get; }
    }
    /// <summary>The survey point's position gives the shared coordinates of the internal origin.</summary>
    public class ProjectLocation : Element
    {
        public ProjectPosition get_ProjectPosition(XYZ point)
        {
            var survey = Document.Elements.OfType<BasePoint>().FirstOrDefault(b => b.IsShared);
            return new ProjectPosition(point.Z - (survey?.Position ?? XYZ.Zero).Z);
        }
    }

    public class Outline
    {
        public Outline(XYZ min, XYZ max) { MinimumPoint = min; MaximumPoint = max; }
        internal readonly XYZ MinimumPoint, MaximumPoint;
    }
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
            var b = _e.Box;
            return new Line(new XYZ(p.X, p.Y, b?.Min.Z ?? p.Z), new XYZ(p.X, p.Y, b?.Max.Z ?? p.Z));
        }
    }
}
