// Stand-in for the Revit API (Autodesk.Revit.DB): parameters hold a string, integer, double or element id value.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum StorageType { Integer, Double, String, ElementId, None }
    public enum ParameterType { Text, Integer, Number, Length, Angle, YesNo, Material, Invalid }
    public enum BuiltInParameterGroup { INVALID = -1, PG_IDENTITY_DATA, PG_DATA, PG_TEXT, PG_GEOMETRY, PG_ENERGY_ANALYSIS, PG_ANALYTICAL_MODEL }

    public class Definition
    {
        internal Definition() { }
        public string Name { get; internal set; }
        public ParameterType ParameterType { get; internal set; }
        public BuiltInParameterGroup ParameterGroup { get; internal set; } = BuiltInParameterGroup.INVALID;
        internal BuiltInParameter BuiltInParameter = BuiltInParameter.INVALID;
    }
    /// <summary>The definition of every parameter of the stand-in's elements (none comes from a shared parameter file).</summary>
    public class InternalDefinition : Definition
    {
        public new BuiltInParameter BuiltInParameter => base.BuiltInParameter;
    }

    /// <summary>The names Revit shows for parameter groups: the group's words ("PG_IDENTITY_DATA": "Identity Data"); no group: "Other".</summary>
    public static class LabelUtils
    {
        public static string GetLabelFor(BuiltInParameterGroup group) => group == BuiltInParameterGroup.INVALID ? "Other"
            : CultureInfo.InvariantCulture.TextInfo.ToTitleCase(group.ToString().Substring(3).Replace('_', ' ').ToLowerInvariant());
    }

    public class Parameter
    {
        object _value;
        readonly Element _owner;
        internal Parameter(Element owner, string name)
        {
            _owner = owner;
            BuiltInParameter bip;
            Definition = new InternalDefinition { Name = name };
            if (Enum.TryParse(name, out bip)) Definition.BuiltInParameter = bip;
        }
        public Definition Definition { get; }
        /// <summary>A built-in parameter's id is its BuiltInParameter value; another's is made from its name.</summary>
        public ElementId Id => new ElementId(Definition.BuiltInParameter != BuiltInParameter.INVALID ? (int)Definition.BuiltInParameter : Definition.Name.Aggregate(17, (h, c) => (h * 31 + c) & 0xFFFFFF));
        public bool IsReadOnly { get; internal set; }
        /// <summary>A shared parameter: one a binding of a shared parameter file's definition gave the element.</summary>
        public bool IsShared { get; internal set; }
        public Guid GUID { get; internal set; }
        public bool HasValue => _value != null;
        public StorageType StorageType { get; private set; } = StorageType.String;

        internal object Raw => _value;
        /// <summary>Stand-in's own: a parameter without a value keeps the kind of value its definition holds.</summary>
        internal void Of(ParameterType t)
        {
            Definition.ParameterType = t;
            StorageType = t == ParameterType.Text ? StorageType.String : t == ParameterType.Integer || t == ParameterType.YesNo ? StorageType.Integer
                : t == ParameterType.Material ? StorageType.ElementId : StorageType.Double;
        }
        internal void SetRaw(object v)
        {
            _value = v;
            if (v is int) StorageType = StorageType.Integer;
            else if (v is double) StorageType = StorageType.Double;
            else if (v is ElementId) StorageType = StorageType.ElementId;
            else if (v is string) StorageType = StorageType.String;
        }

        public string AsString() => StorageType == StorageType.String ? (string)_value : null;
        public int AsInteger() => _value is int i ? i : 0;
        public double AsDouble() => _value is double d ? d : 0;
        public ElementId AsElementId() => _value as ElementId ?? ElementId.InvalidElementId;
        public string AsValueString()
        {
            switch (StorageType)
            {
                case StorageType.Double: return AsDouble().ToString("0.###", CultureInfo.InvariantCulture);
                case StorageType.Integer: return AsInteger().ToString(CultureInfo.InvariantCulture);
                case StorageType.ElementId: return _owner.Document?.GetElement(AsElementId())?.Name ?? "";
                default: return AsString();
            }
        }
        /// <summary>A value as AsValueString writes it: a number with a point, or an element's name.</summary>
        public bool SetValueString(string text)
        {
            double d; int i;
            switch (StorageType)
            {
                case StorageType.Double: return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d) && Set(d);
                case StorageType.Integer: return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i) && Set(i);
                case StorageType.ElementId:
                    var e = _owner.Document?.Elements.FirstOrDefault(x => x.Name == text);
                    return e != null && Put(e.Id, StorageType.ElementId);
                default: return Set(text);
            }
        }
        public bool Set(ElementId v) => Put(v, StorageType.ElementId);
        public bool Set(string v) => Put(v, StorageType.String);
        public bool Set(int v) => Put(v, StorageType.Integer);
        public bool Set(double v) => Put(v, StorageType.Double);
        bool Put(object v, StorageType t)
        {
            if (IsReadOnly) throw new InvalidOperationException("The parameter is read-only.");
            _owner.Document?.CheckModifiable();
            if (HasValue && StorageType != t) return false;
            if (v is string s && _owner.IsTaken(Definition.BuiltInParameter, s)) throw new ArgumentException("The name is already in use.");
            var old = _value;
            SetRaw(v);
            _owner.Document?.AddUndo(() => SetRaw(old));
            _owner.Touch();
            return true;
        }
    }

    public class ParameterSet : IEnumerable
    {
        internal readonly List<Parameter> _items = new List<Parameter>();
        public IEnumerator GetEnumerator() => _items.GetEnumerator();
        public ParameterSetIterator ForwardIterator() => new ParameterSetIterator(_items.GetEnumerator());
    }
    public class ParameterSetIterator
    {
        readonly IEnumerator _e;
        internal ParameterSetIterator(IEnumerator e) { _e = e; }
        public object Current => _e.Current;
        public bool MoveNext() => _e.MoveNext();
    }

    public class CategorySet
    {
        readonly List<Category> _items = new List<Category>();
        public bool Insert(Category c) { if (_items.Contains(c)) return false; _items.Add(c); return true; }
        internal bool Contains(Category c) => _items.Any(x => x.Id == c.Id);
    }

    /// <summary>The elements a command hands back to the host: none in the stand-in.</summary>
    public class ElementSet { }
}
