// Stand-in for the Revit API (Autodesk.Revit.DB): document units (millimetres, square metres; unit conversion,
// formatting and parsing), sub-components, floor span
// direction and the DWG export. The export writes the elements the view shows into a drawing file
// of the AutoCAD stand-in's JSON shape (see stubs/AutoCAD/DatabaseServices/Database.cs): per
// element its box as a solid (the export asks for ACIS solids; the AutoCAD stand-in's solid is a
// box), or a line along its location curve, on a layer named after its category, with the element
// id as "Revit" xdata.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Autodesk.Revit.DB
{
    public enum UnitType { UT_Length, UT_Area }
    public enum DisplayUnitType { DUT_METERS, DUT_CENTIMETERS, DUT_MILLIMETERS, DUT_SQUARE_METERS }
    public enum DecimalSymbol { Dot, Comma }

    public class FormatOptions
    {
        internal FormatOptions(DisplayUnitType units, double accuracy) { DisplayUnits = units; Accuracy = accuracy; }
        public DisplayUnitType DisplayUnits { get; }
        public double Accuracy { get; }
    }

    public static class UnitUtils
    {
        static double PerFoot(DisplayUnitType u)
        {
            switch (u)
            {
                case DisplayUnitType.DUT_METERS: return 0.3048;
                case DisplayUnitType.DUT_CENTIMETERS: return 30.48;
                case DisplayUnitType.DUT_SQUARE_METERS: return 0.3048 * 0.3048;
                default: return 304.8;
            }
        }
        /// <summary>Internal units are feet (square feet for areas).</summary>
        public static double ConvertFromInternalUnits(double value, DisplayUnitType u) => value * PerFoot(u);
        public static double ConvertToInternalUnits(double value, DisplayUnitType u) => value / PerFoot(u);
    }

    /// <summary>Lengths shown and typed in the document's units: a number with the decimal symbol, no unit symbol;
    /// typed text may end in mm, cm or m.</summary>
    public static class UnitFormatUtils
    {
        public static string Format(Units units, UnitType unitType, double value, bool maxAccuracy, bool forEditing)
        {
            var fo = units.GetFormatOptions(unitType);
            var v = UnitUtils.ConvertFromInternalUnits(value, fo.DisplayUnits);
            v = maxAccuracy ? Math.Round(v, 9) : Math.Round(v / fo.Accuracy) * fo.Accuracy;
            return v.ToString("0.#########", CultureInfo.InvariantCulture).Replace(".", units.DecimalSymbol == DecimalSymbol.Comma ? "," : ".");
        }

        public static bool TryParse(Units units, UnitType unitType, string text, out double value)
        {
            value = 0;
            var t = (text ?? "").Trim().Replace(units.DecimalSymbol == DecimalSymbol.Comma ? "," : ".", ".");
            var u = units.GetFormatOptions(unitType).DisplayUnits;
            foreach (var suffix in new[] { "mm", "cm", "m" })
                if (unitType == UnitType.UT_Length && t.EndsWith(suffix))
                {
                    u = suffix == "mm" ? DisplayUnitType.DUT_MILLIMETERS : suffix == "cm" ? DisplayUnitType.DUT_CENTIMETERS : DisplayUnitType.DUT_METERS;
                    t = t.Substring(0, t.Length - suffix.Length).Trim();
                    break;
                }
            double v;
            if (!double.TryParse(t, NumberStyles.Float, CultureInfo.InvariantCulture, out v)) return false;
            value = UnitUtils.ConvertToInternalUnits(v, u);
            return true;
        }
    }

    /// <summary>The stand-in's documents show lengths in millimetres (to 1 mm) and areas in square metres (to 0.01).</summary>
    public class Units
    {
        public FormatOptions GetFormatOptions(UnitType unitType) => unitType == UnitType.UT_Area
            ? new FormatOptions(DisplayUnitType.DUT_SQUARE_METERS, 0.01) : new FormatOptions(DisplayUnitType.DUT_MILLIMETERS, 1);
        public DecimalSymbol DecimalSymbol => DecimalSymbol.Dot;
    }

    public enum SolidGeometry { ACIS }
    public enum ACADVersion { R2007 }
    public enum ExportUnit { Millimeter }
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
        /// name is appended). Lengths are feet, scaled to the target unit, millimetres.
        /// </summary>
        public bool Export(string folder, string name, ICollection<ElementId> views, DWGExportOptions options)
        {
            if (!Directory.Exists(folder)) throw new System.ArgumentException("The folder does not exist: " + folder);
            double scale = 304.8;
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
