// Stand-in for the Revit API (Autodesk.Revit.DB): element ids, categories, colours and points of the in-memory model.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class ElementId : IEquatable<ElementId>
    {
        public static readonly ElementId InvalidElementId = new ElementId(-1);
        public ElementId(int id) { IntegerValue = id; }
        internal ElementId(BuiltInCategory bic) { IntegerValue = (int)bic; }
        public int IntegerValue { get; }
        public bool Equals(ElementId other) => !ReferenceEquals(other, null) && other.IntegerValue == IntegerValue;
        public override bool Equals(object obj) => Equals(obj as ElementId);
        public override int GetHashCode() => IntegerValue;
        public override string ToString() => IntegerValue.ToString();
        public static bool operator ==(ElementId a, ElementId b) => ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        public static bool operator !=(ElementId a, ElementId b) => !(a == b);
    }

    /// <summary>A category: built in, or made in the document (an imported file's category, a subcategory). Each document has its
    /// own category objects (Document.Settings.Categories), holding its subcategories; an element's Category is the shared one.
    /// A built-in subcategory (negative id) is read-only and can't be deleted.</summary>
    public class Category
    {
        static readonly Dictionary<BuiltInCategory, Category> _all = new Dictionary<BuiltInCategory, Category>();
        internal Category(BuiltInCategory bic)
        {
            Id = new ElementId(bic);
            var n = bic.ToString();
            Name = n.StartsWith("OST_") ? n.Substring(4) : n;
        }
        internal Category(int id, string name, Category parent) { Id = new ElementId(id); Name = name; Parent = parent; }
        public ElementId Id { get; }
        public string Name { get; }
        public Category Parent { get; }
        internal readonly List<Category> Subs = new List<Category>();
        public CategoryNameMap SubCategories => new CategoryNameMap(Subs);
        public bool IsReadOnly => Parent != null && Id.IntegerValue < 0;
        /// <summary>As Revit's: the integer value of the category's id.</summary>
        public override int GetHashCode() => Id.IntegerValue;
        public static Category GetCategory(Document doc, BuiltInCategory bic) => doc.Settings.Categories.get_Item(bic);
        internal static Category Get(BuiltInCategory bic)
        {
            if (bic == BuiltInCategory.INVALID) return null;
            Category c;
            if (!_all.TryGetValue(bic, out c)) _all[bic] = c = new Category(bic);
            return c;
        }
    }

    public class CategoryNameMap : System.Collections.IEnumerable
    {
        readonly List<Category> _items;
        internal CategoryNameMap(IEnumerable<Category> items) { _items = new List<Category>(items); }
        public System.Collections.IEnumerator GetEnumerator() => _items.GetEnumerator();
    }

    public class Color
    {
        public Color(byte red, byte green, byte blue) { Red = red; Green = green; Blue = blue; IsValid = true; }
        Color() { }
        public static Color InvalidColorValue => new Color();
        public byte Red { get; }
        public byte Green { get; }
        public byte Blue { get; }
        public bool IsValid { get; }
    }

    public class XYZ
    {
        public static readonly XYZ Zero = new XYZ(0, 0, 0);
        public static readonly XYZ BasisX = new XYZ(1, 0, 0);
        public static readonly XYZ BasisY = new XYZ(0, 1, 0);
        public static readonly XYZ BasisZ = new XYZ(0, 0, 1);
        public XYZ(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public static XYZ operator -(XYZ a, XYZ b) => new XYZ(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static XYZ operator +(XYZ a, XYZ b) => new XYZ(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static XYZ operator -(XYZ a) => new XYZ(-a.X, -a.Y, -a.Z);
        public static XYZ operator *(XYZ a, double d) => new XYZ(a.X * d, a.Y * d, a.Z * d);
        public XYZ Multiply(double d) => this * d;
        public XYZ Negate() => -this;
        public XYZ CrossProduct(XYZ o) => new XYZ(Y * o.Z - Z * o.Y, Z * o.X - X * o.Z, X * o.Y - Y * o.X);
        public double GetLength() => Math.Sqrt(X * X + Y * Y + Z * Z);
        public double DotProduct(XYZ o) => X * o.X + Y * o.Y + Z * o.Z;
        public XYZ Normalize() { var l = GetLength(); return l == 0 ? this : this * (1 / l); }
        /// <summary>The angle (0 to 2π) turning this vector to the other, counterclockwise about the normal.</summary>
        public double AngleOnPlaneTo(XYZ right, XYZ normal)
        {
            var a = Math.Atan2(CrossProduct(right).DotProduct(normal.Normalize()), DotProduct(right));
            return a < 0 ? a + 2 * Math.PI : a;
        }
        public bool IsAlmostEqualTo(XYZ o) => (this - o).GetLength() < 1e-9;
    }

    public class BoundingBoxXYZ
    {
        public XYZ Min { get; set; } = XYZ.Zero;
        public XYZ Max { get; set; } = XYZ.Zero;
        public Transform Transform { get; set; } = Transform.Identity;
    }
}
