// Stand-in for the Revit API (Autodesk.Revit.DB): document units (millimetres), sub-components, floor span
// direction and the DWG export. The export writes the elements the view shows into a drawing file
// of the AutoCAD stand-in's JSON shape (see stubs/AutoCAD/DatabaseServices/Database.cs): per
// element its box as a solid (the export asks for ACIS solids; the AutoCAD stand-in's solid is a
// box), or a line along its location curve, on a layer named after its category, with the element
// id as "Revit" xdata.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Autodesk.Revit.DB
{
    public enum UnitType { UT_Length }
    public enum DisplayUnitType { DUT_METERS, DUT_CENTIMETERS, DUT_MILLIMETERS }

    public class FormatOptions
    {
        public DisplayUnitType DisplayUnits { get; } = DisplayUnitType.DUT_MILLIMETERS;
    }

    /// <summary>The stand-in's documents show every unit type in millimetres.</summary>
    public class Units
    {
        public FormatOptions GetFormatOptions(UnitType unitType) => new FormatOptions();
    }

    public enum SolidGeometry { ACIS }
    public enum ACADVersion { R2007 }
    public enum ExportUnit { Default, Millimeter }
    public enum PropOverrideMode { ByEntity }
    public enum LineScaling { ModelSpace }

    public class DWGExportOptions
    {
        public bool ExportingAreas { get; set; }
        public SolidGeometry ExportOfSolids { get; set; }
        public ACADVersion FileVersion { get; set; }
        public ExportUnit TargetUnit { get; set; }
        public bool SharedCoords { get; set; }
        public PropOverrideMode PropOverrides { get; set; }
        public bool MergedViews { get; set; }
        public LineScaling LineScaling { get; set; }
    }

    public partial class Document
    {
        public Units GetUnits() => new Units();

        /// <summary>
        /// Writes each view into folder/name.dwg (with several views and MergedViews off, the view
        /// name is appended). Lengths are feet; Millimeter scales them to millimetres.
        /// </summary>
        public bool Export(string folder, string name, ICollection<ElementId> views, DWGExportOptions options)
        {
            if (!Directory.Exists(folder)) throw new System.ArgumentException("The folder does not exist: " + folder);
            double scale = options.TargetUnit == ExportUnit.Millimeter ? 304.8 : 1.0;
            foreach (ElementId viewId in views)
            {
                var entities = new JArray();
                var layers = new JArray();
                foreach (Element e in new FilteredElementCollector(this, viewId))
                {
                    string layer = e.Category?.Name ?? "0";
                    JObject je;
                    if (e.Box != null)
                    {
                        XYZ a = e.Box.Min * scale, b = e.Box.Max * scale, c = a - (a - b) * 0.5;
                        je = new JObject { ["class"] = "Solid3d", ["boxes"] = new JArray(new JObject { ["size"] = new JArray(b.X - a.X, b.Y - a.Y, b.Z - a.Z),
                            ["transform"] = new JArray(1, 0, 0, c.X, 0, 1, 0, c.Y, 0, 0, 1, c.Z, 0, 0, 0, 1) }) };
                    }
                    else if (e.Location is LocationCurve lc)
                    {
                        XYZ a = lc.Curve.GetEndPoint(0) * scale, b = lc.Curve.GetEndPoint(1) * scale;
                        je = new JObject { ["class"] = "Line", ["start"] = new JArray(a.X, a.Y, a.Z), ["end"] = new JArray(b.X, b.Y, b.Z) };
                    }
                    else continue;
                    je["layer"] = layer;
                    je["xdata"] = new JArray(new JArray(1001, "Revit"), new JArray(1070, 1), new JArray(1000, e.Id.IntegerValue.ToString()));
                    entities.Add(je);
                    if (!layers.Any(l => (string)l["name"] == layer)) layers.Add(new JObject { ["name"] = layer });
                }
                string file = views.Count > 1 && !options.MergedViews ? name + "-" + GetElement(viewId).Name : name;
                File.WriteAllText(Path.Combine(folder, file + ".dwg"), new JObject { ["layers"] = layers, ["entities"] = entities }.ToString(Formatting.Indented));
            }
            return true;
        }
    }

    public partial class FamilyInstance
    {
        /// <summary>The family instances nested in this one: those whose "SuperComponent" parameter names it.</summary>
        public ICollection<ElementId> GetSubComponentIds() =>
            Document.Elements.OfType<FamilyInstance>().Where(f => f.LookupParameter("SuperComponent")?.AsElementId() == Id).Select(f => f.Id).ToList();
    }

    public partial class Floor
    {
        public double SpanDirectionAngle { get; set; }
    }
}
