// Stand-in for the Revit API (Autodesk.Revit.DB): element ids, categories, colours and points of the in-memory model.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class ElementId : IComparable<ElementId>, IEquatable<ElementId>
    {
        public static readonly ElementId InvalidElementId = new ElementId(-1);
        public ElementId(int id) { IntegerValue = id; }
        public ElementId(long id) { IntegerValue = (int)id; }
        public ElementId(BuiltInCategory bic) { IntegerValue = (int)bic; }
        public ElementId(BuiltInParameter bip) { IntegerValue = (int)bip; }
        public int IntegerValue { get; }
        public long Value => IntegerValue;
        public int CompareTo(ElementId other) => IntegerValue.CompareTo(other?.IntegerValue ?? int.MinValue);
        public bool Equals(ElementId other) => !ReferenceEquals(other, null) && other.IntegerValue == IntegerValue;
        public override bool Equals(object obj) => Equals(obj as ElementId);
        public override int GetHashCode() => IntegerValue;
        public override string ToString() => IntegerValue.ToString();
        public static bool operator ==(ElementId a, ElementId b) => ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        public static bool operator !=(ElementId a, ElementId b) => !(a == b);
    }

    public enum CategoryType { Invalid, Model, Annotation, Internal, AnalyticalModel }

    public class Category
    {
        static readonly Dictionary<BuiltInCategory, Category> _all = new Dictionary<BuiltInCategory, Category>();
        internal Category(BuiltInCategory bic)
        {
            Id = new ElementId(bic);
            var n = bic.ToString();
            Name = n.StartsWith("OST_") ? n.Substring(4) : n;
            bool annotation = Name.EndsWith("Tags") || Name.Contains("Dimension") || Name.Contains("Text") || Name.Contains("Grid") || Name.Contains("Level") || Name.Contains("Section");
            CategoryType = annotation ? CategoryType.Annotation : CategoryType.Model;
        }
        public ElementId Id { get; }
        public string Name { get; set; }
        public CategoryType CategoryType { get; }
        public Category Parent => null;
        public CategoryNameMap SubCategories { get; } = new CategoryNameMap();
        public Material Material { get; set; }
        public static Category GetCategory(Document doc, BuiltInCategory bic) => Get(bic);
        public static Category GetCategory(Document doc, ElementId id) => Enum.IsDefined(typeof(BuiltInCategory), id.IntegerValue) ? Get((BuiltInCategory)id.IntegerValue) : null;
        internal static Category Get(BuiltInCategory bic)
        {
            if (bic == BuiltInCategory.INVALID) return null;
            Category c;
            if (!_all.TryGetValue(bic, out c)) _all[bic] = c = new Category(bic);
            return c;
        }
        internal static IEnumerable<Category> All()
        {
            foreach (BuiltInCategory b in Enum.GetValues(typeof(BuiltInCategory))) if (b != BuiltInCategory.INVALID) yield return Get(b);
        }
    }

    public class CategoryNameMap : System.Collections.IEnumerable
    {
        readonly Dictionary<string, Category> _map = new Dictionary<string, Category>();
        public int Size => _map.Count;
        public bool IsEmpty => _map.Count == 0;
        public bool Contains(string name) => _map.ContainsKey(name);
        public Category get_Item(string name) => _map[name];
        public void Insert(string name, Category c) => _map[name] = c;
        public System.Collections.IEnumerator GetEnumerator() => _map.Values.GetEnumerator();
    }

    public class Categories : CategoryNameMap
    {
        internal Categories() { foreach (var c in Category.All()) Insert(c.Name, c); }
        public Category get_Item(BuiltInCategory bic) => Category.Get(bic);
    }

    public class Settings
    {
        public Categories Categories { get; } = new Categories();
    }

    public class Color
    {
        public Color(byte red, byte green, byte blue) { Red = red; Green = green; Blue = blue; IsValid = true; }
        Color() { }
        public static Color InvalidColorValue => new Color();
        public byte Red { get; set; }
        public byte Green { get; set; }
        public byte Blue { get; set; }
        public bool IsValid { get; }
    }

    public class XYZ
    {
        public static readonly XYZ Zero = new XYZ(0, 0, 0);
        public static readonly XYZ BasisX = new XYZ(1, 0, 0);
        public static readonly XYZ BasisY = new XYZ(0, 1, 0);
        public static readonly XYZ BasisZ = new XYZ(0, 0, 1);
        public XYZ() { }
        public XYZ(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public double this[int i] => i == 0 ? X : i == 1 ? Y : Z;
        public static XYZ operator +(XYZ a, XYZ b) => new XYZ(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static XYZ operator -(XYZ a, XYZ b) => new XYZ(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static XYZ operator -(XYZ a) => new XYZ(-a.X, -a.Y, -a.Z);
        public static XYZ operator *(XYZ a, double d) => new XYZ(a.X * d, a.Y * d, a.Z * d);
        public static XYZ operator *(double d, XYZ a) => a * d;
        public static XYZ operator /(XYZ a, double d) => new XYZ(a.X / d, a.Y / d, a.Z / d);
        public XYZ Add(XYZ o) => this + o;
        public XYZ Multiply(double d) => this * d;
        public XYZ Negate() => -this;
        public double DotProduct(XYZ o) => X * o.X + Y * o.Y + Z * o.Z;
        public XYZ CrossProduct(XYZ o) => new XYZ(Y * o.Z - Z * o.Y, Z * o.X - X * o.Z, X * o.Y - Y * o.X);
        public double GetLength() => Math.Sqrt(DotProduct(this));
        public XYZ Normalize() { var l = GetLength(); return l == 0 ? this : this / l; }
        public double DistanceTo(XYZ o) => (this - o).GetLength();
        public bool IsAlmostEqualTo(XYZ o) => DistanceTo(o) < 1e-9;
        public bool IsAlmostEqualTo(XYZ o, double tol) => DistanceTo(o) < tol;
        public double AngleTo(XYZ o) { var d = GetLength() * o.GetLength(); return d == 0 ? 0 : Math.Acos(Math.Max(-1, Math.Min(1, DotProduct(o) / d))); }
        public override string ToString() => string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0}, {1}, {2})", X, Y, Z);
    }

    public class BoundingBoxXYZ
    {
        public XYZ Min { get; set; } = XYZ.Zero;
        public XYZ Max { get; set; } = XYZ.Zero;
        public bool Enabled { get; set; } = true;
        public Transform Transform { get; set; } = Transform.Identity;
    }

    public class Transform
    {
        public static Transform Identity => new Transform();
        public XYZ Origin { get; set; } = XYZ.Zero;
        public XYZ BasisX { get; set; } = XYZ.BasisX;
        public XYZ BasisY { get; set; } = XYZ.BasisY;
        public XYZ BasisZ { get; set; } = XYZ.BasisZ;
        public XYZ OfVector(XYZ v) => BasisX * v.X + BasisY * v.Y + BasisZ * v.Z;
    }
}
