// Stand-in for the Revit API (Autodesk.Revit.DB): dimensions and line patterns of the in-memory model.
// A dimension's value, texts and view come from its parameters and owner view ("Value" in feet, "ValueOverride",
// "Prefix", "Suffix", "Above", "Below"); it has no segments.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace Autodesk.Revit.DB
{
    public class Dimension : Element
    {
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
}
