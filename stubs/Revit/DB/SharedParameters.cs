// Stand-in for the Revit API (Autodesk.Revit.DB): shared parameter definitions and their bindings to categories.
// The session names no shared parameter file (Application.OpenSharedParameterFile), so no definition is made here.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class ExternalDefinitionCreationOptions
    {
        public ExternalDefinitionCreationOptions(string name, ParameterType type) { Name = name; }
        internal readonly string Name;
    }
    public class Definitions
    {
        readonly List<Definition> _items = new List<Definition>();
        public Definition get_Item(string name) => _items.FirstOrDefault(d => d.Name == name);
        public Definition Create(ExternalDefinitionCreationOptions o)
        {
            var d = new Definition { Name = o.Name };
            _items.Add(d);
            return d;
        }
    }
    public class DefinitionGroup
    {
        public Definitions Definitions { get; } = new Definitions();
    }
    public class DefinitionGroups
    {
        readonly Dictionary<string, DefinitionGroup> _items = new Dictionary<string, DefinitionGroup>();
        public DefinitionGroup get_Item(string name) { DefinitionGroup g; return _items.TryGetValue(name, out g) ? g : null; }
        public DefinitionGroup Create(string name) => _items[name] = new DefinitionGroup();
    }
    public class DefinitionFile
    {
        public DefinitionGroups Groups { get; } = new DefinitionGroups();
    }

    public abstract class Binding
    {
        internal CategorySet Categories;
    }
    public class InstanceBinding : Binding { public InstanceBinding(CategorySet c) { Categories = c; } }
    public class TypeBinding : Binding { public TypeBinding(CategorySet c) { Categories = c; } }

    /// <summary>Inserting a binding gives every element of its categories (types for a type binding) the parameter, without a value.</summary>
    public class BindingMap
    {
        readonly Document _doc;
        readonly HashSet<string> _names = new HashSet<string>();
        internal BindingMap(Document doc) { _doc = doc; }
        public bool Contains(Definition d) => _names.Contains(d.Name);
        public bool Insert(Definition d, Binding b, BuiltInParameterGroup group)
        {
            _doc.CheckModifiable();
            if (!_names.Add(d.Name)) return false;
            foreach (var e in _doc.Elements.ToList())
            {
                if (e.Category == null || !b.Categories.Contains(e.Category) || (e is ElementType) != b is TypeBinding || e.LookupParameter(d.Name) != null) continue;
                e.AddParameter(d.Name, null);
                e.Touch();
            }
            return true;
        }
    }
}
