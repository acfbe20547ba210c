// Stand-in for the Revit API (Autodesk.Revit.DB): parameters hold a string, integer, double or element id value.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace Autodesk.Revit.DB
{
    public enum StorageType { None, Integer, Double, String, ElementId }

    public abstract class Definition
    {
        public string Name { get; internal set; }
        public ParameterType ParameterType { get; internal set; } = ParameterType.Text;
        public BuiltInParameterGroup ParameterGroup { get; internal set; } = BuiltInParameterGroup.INVALID;
    }
    public class InternalDefinition : Definition
    {
        public BuiltInParameter BuiltInParameter { get; internal set; } = BuiltInParameter.INVALID;
        public bool Visible => true;
    }
    public class ForgeTypeId
    {
        public ForgeTypeId(string id) { TypeId = id; }
        public string TypeId { get; }
    }
    public enum ParameterType { Invalid, Text, Integer, Number, Length, Area, Volume, Angle, YesNo, Material, FamilyType, Image, URL, MultilineText }
    public enum BuiltInParameterGroup { INVALID = -1, PG_IDENTITY_DATA, PG_DATA, PG_TEXT, PG_GEOMETRY, PG_CONSTRAINTS, PG_GRAPHICS, PG_MATERIALS, PG_GENERAL, PG_ENERGY_ANALYSIS, PG_ANALYTICAL_MODEL }

    public class Parameter
    {
        object _value;
        internal Parameter(Element owner, string name)
        {
            Element = owner;
            BuiltInParameter bip;
            var def = new InternalDefinition { Name = name };
            if (Enum.TryParse(name, out bip)) def.BuiltInParameter = bip;
            Definition = def;
            Id = def.BuiltInParameter != BuiltInParameter.INVALID ? new ElementId(bip) : new ElementId(name.GetHashCode() & 0x3fffffff);
        }
        public Element Element { get; }
        public Definition Definition { get; }
        public ElementId Id { get; }
        public Guid GUID { get; internal set; } = Guid.Empty;
        public bool IsShared => GUID != Guid.Empty;
        public bool IsReadOnly { get; internal set; }
        public bool HasValue => _value != null;
        public StorageType StorageType { get; private set; } = StorageType.String;

        internal object Raw => _value;
        internal void SetRaw(object v)
        {
            if (v is long l) v = (int)l;
            if (v is float f) v = (double)f;
            _value = v;
            if (v is int) StorageType = StorageType.Integer;
            else if (v is double) StorageType = StorageType.Double;
            else if (v is ElementId) StorageType = StorageType.ElementId;
            else if (v is string) StorageType = StorageType.String;
            ((InternalDefinition)Definition).ParameterType = StorageType == StorageType.Double ? ParameterType.Number
                : StorageType == StorageType.Integer ? ParameterType.Integer : ParameterType.Text;
        }

        public string AsString() => StorageType == StorageType.String ? (string)_value : null;
        public int AsInteger() => _value is int i ? i : 0;
        public double AsDouble() => _value is double d ? d : 0;
        public ElementId AsElementId() => _value as ElementId ?? ElementId.InvalidElementId;
        public string AsValueString()
        {
            switch (StorageType)
            {
                case StorageType.Double: return ((double)(_value ?? 0.0)).ToString("0.###", CultureInfo.InvariantCulture);
                case StorageType.Integer: return AsInteger().ToString(CultureInfo.InvariantCulture);
                case StorageType.ElementId: var e = Element.Document?.GetElement(AsElementId()); return e?.Name ?? "";
                default: return AsString();
            }
        }
        public bool SetValueString(string s)
        {
            double d;
            if (StorageType == StorageType.Double && double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return Set(d);
            return StorageType == StorageType.String && Set(s);
        }
        public bool Set(string v) => Put(v, StorageType.String);
        public bool Set(int v) => Put(v, StorageType.Integer);
        public bool Set(double v) => Put(v, StorageType.Double);
        public bool Set(ElementId v) => Put(v, StorageType.ElementId);
        bool Put(object v, StorageType t)
        {
            if (IsReadOnly) throw new Exceptions.InvalidOperationException("The parameter is read-only.");
            Element.Document?.CheckModifiable();
            if (HasValue && StorageType != t) return false;
            SetRaw(v);
            Element.Touch();
            return true;
        }
    }

    public class ParameterSet : IEnumerable
    {
        readonly List<Parameter> _items = new List<Parameter>();
        public int Size => _items.Count;
        public bool IsEmpty => _items.Count == 0;
        public bool Insert(Parameter p) { _items.Add(p); return true; }
        public IEnumerator GetEnumerator() => _items.GetEnumerator();
        public ParameterSetIterator ForwardIterator() => new ParameterSetIterator(_items);
    }
    public class ParameterSetIterator : IEnumerator
    {
        readonly IEnumerator _e;
        internal ParameterSetIterator(IEnumerable items) { _e = items.GetEnumerator(); }
        public object Current => _e.Current;
        public bool MoveNext() => _e.MoveNext();
        public void Reset() => _e.Reset();
    }

    public class CategorySet : System.Collections.IEnumerable
    {
        readonly List<Category> _items = new List<Category>();
        public int Size => _items.Count;
        public bool IsEmpty => _items.Count == 0;
        public bool Insert(Category c) { if (_items.Contains(c)) return false; _items.Add(c); return true; }
        public bool Contains(Category c) => _items.Contains(c);
        public System.Collections.IEnumerator GetEnumerator() => _items.GetEnumerator();
    }

    public class ElementSet : IEnumerable
    {
        readonly List<Element> _items = new List<Element>();
        public int Size => _items.Count;
        public bool IsEmpty => _items.Count == 0;
        public bool Insert(Element e) { if (_items.Contains(e)) return false; _items.Add(e); return true; }
        public bool Contains(Element e) => _items.Contains(e);
        public void Clear() => _items.Clear();
        public IEnumerator GetEnumerator() => _items.GetEnumerator();
        public ElementSetIterator ForwardIterator() => new ElementSetIterator(_items);
    }
    public class ElementSetIterator : ParameterSetIterator { internal ElementSetIterator(IEnumerable items) : base(items) { } }
}

namespace Autodesk.Revit.Exceptions
{
    public class ApplicationException : System.ApplicationException { public ApplicationException(string m) : base(m) { } }
    public class InvalidOperationException : ApplicationException { public InvalidOperationException(string m) : base(m) { } }
    public class ArgumentException : ApplicationException { public ArgumentException(string m) : base(m) { } }
    public class ArgumentNullException : ArgumentException { public ArgumentNullException(string m) : base(m) { } }
    public class OperationCanceledException : ApplicationException { public OperationCanceledException(string m) : base(m) { } }
    public class ModificationOutsideTransactionException : InvalidOperationException { public ModificationOutsideTransactionException(string m) : base(m) { } }
}
