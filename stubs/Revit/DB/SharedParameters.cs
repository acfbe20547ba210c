// Stand-in for the Revit API (Autodesk.Revit.DB): shared parameter definitions and their bindings to categories.
// The shared parameter file is kept in memory per file name (the stand-in does not write the file).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class ExternalDefinitionCreationOptions
    {
        public ExternalDefinitionCreationOptions(string name, ParameterType type) { Name = name; Type = type; }
        public string Name { get; }
        public ParameterType Type { get; }
        public bool Visible { get; set; } = true;
    }
    public class ExternalDefinition : Definition
    {
        public System.Guid GUID { get; internal set; }
        public DefinitionGroup OwnerGroup { get; internal set; }
    }
    public class Definitions : IEnumerable
    {
        readonly DefinitionGroup _group;
        readonly List<ExternalDefinition> _items = new List<ExternalDefinition>();
        internal Definitions(DefinitionGroup g) { _group = g; }
        public int Size => _items.Count;
        public Definition get_Item(string name) => _items.FirstOrDefault(d => d.Name == name);
        public Definition Create(ExternalDefinitionCreationOptions o)
        {
            var d = new ExternalDefinition { Name = o.Name, ParameterType = o.Type, GUID = System.Guid.NewGuid(), OwnerGroup = _group };
            _items.Add(d);
            return d;
        }
        public IEnumerator GetEnumerator() => _items.GetEnumerator();
    }
    public class DefinitionGroup
    {
        internal DefinitionGroup(string name) { Name = name; Definitions = new Definitions(this); }
        public string Name { get; }
        public Definitions Definitions { get; }
    }
    public class DefinitionGroups : IEnumerable
    {
        readonly List<DefinitionGroup> _items = new List<DefinitionGroup>();
        public int Size => _items.Count;
        public DefinitionGroup get_Item(string name) => _items.FirstOrDefault(g => g.Name == name);
        public DefinitionGroup Create(string name) { var g = new DefinitionGroup(name); _items.Add(g); return g; }
        public IEnumerator GetEnumerator() => _items.GetEnumerator();
    }
    public class DefinitionFile
    {
        internal DefinitionFile(string file) { Filename = file; }
        public string Filename { get; }
        public DefinitionGroups Groups { get; } = new DefinitionGroups();
    }

    public abstract class Binding { }
    public abstract class ElementBinding : Binding
    {
        protected ElementBinding(CategorySet categories) { Categories = categories; }
        public CategorySet Categories { get; set; }
    }
    public class InstanceBinding : ElementBinding { public InstanceBinding(CategorySet c) : base(c) { } }
    public class TypeBinding : ElementBinding { public TypeBinding(CategorySet c) : base(c) { } }

    /// <summary>Inserting a binding gives every element of its categories (types for a type binding) the parameter, without a value.</summary>
    public class BindingMap : IEnumerable
    {
        readonly Document _doc;
        readonly Dictionary<Definition, Binding> _map = new Dictionary<Definition, Binding>();
        internal BindingMap(Document doc) { _doc = doc; }
        public int Size => _map.Count;
        public bool Contains(Definition d) => _map.ContainsKey(d) || _map.Keys.Any(k => k.Name == d.Name);
        public Binding get_Item(Definition d) { Binding b; return _map.TryGetValue(d, out b) ? b : null; }
        public bool Insert(Definition d, Binding b) => Insert(d, b, BuiltInParameterGroup.PG_DATA);
        public bool Insert(Definition d, Binding b, BuiltInParameterGroup group)
        {
            _doc.CheckModifiable();
            if (Contains(d)) return false;
            _map[d] = b;
            var eb = (ElementBinding)b;
            var typeBinding = b is TypeBinding;
            foreach (var e in _doc.Elements.ToList())
            {
                if (e.Category == null || !eb.Categories.Contains(e.Category) || (e is ElementType) != typeBinding) continue;
                if (e.LookupParameter(d.Name) != null) continue;
                var p = e.AddParameter(d.Name, null);
                p.GUID = (d as ExternalDefinition)?.GUID ?? System.Guid.Empty;
                ((InternalDefinition)p.Definition).ParameterType = d.ParameterType;
                e.Touch();
            }
            return true;
        }
        public IEnumerator GetEnumerator() => _map.Keys.GetEnumerator();
    }
}
