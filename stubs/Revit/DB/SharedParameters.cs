// Stand-in for the Revit API (Autodesk.Revit.DB): shared parameter definitions and their bindings to categories.
// The shared parameter file is Revit's tab-separated text: "GROUP id name" and "PARAM guid name DATATYPE category
// group-id visible ..." lines after "*GROUP" / "*PARAM" headers. A file is read when the session names it
// (Application.SharedParametersFilename); new groups and definitions are written to it at once.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class ExternalDefinitionCreationOptions
    {
        public ExternalDefinitionCreationOptions(string name, ParameterType type) { Name = name; Type = type; }
        internal readonly string Name;
        internal readonly ParameterType Type;
        public bool Visible { get; set; } = true;
    }
    public class ExternalDefinition : Definition
    {
        public Guid GUID { get; internal set; }
        public bool Visible { get; internal set; }
        internal DefinitionGroup Group;
        public DefinitionGroup OwnerGroup => Group;
    }
    public class Definitions : IEnumerable
    {
        internal readonly List<ExternalDefinition> _items = new List<ExternalDefinition>();
        readonly DefinitionGroup _group;
        internal Definitions(DefinitionGroup group) { _group = group; }
        public Definition get_Item(string name) => _items.FirstOrDefault(d => d.Name == name);
        public Definition Create(ExternalDefinitionCreationOptions o)
        {
            var d = new ExternalDefinition { Name = o.Name, ParameterType = o.Type, GUID = Guid.NewGuid(), Visible = o.Visible, Group = _group };
            _items.Add(d);
            _group.File?.Save();
            return d;
        }
        public IEnumerator GetEnumerator() => _items.GetEnumerator();
    }
    public class DefinitionGroup
    {
        internal DefinitionGroup(DefinitionFile file, string name) { File = file; Name = name; Definitions = new Definitions(this); }
        internal readonly DefinitionFile File;
        public string Name { get; }
        public Definitions Definitions { get; }
    }
    public class DefinitionGroups : IEnumerable
    {
        internal readonly List<DefinitionGroup> _items = new List<DefinitionGroup>();
        readonly DefinitionFile _file;
        internal DefinitionGroups(DefinitionFile file) { _file = file; }
        public DefinitionGroup get_Item(string name) => _items.FirstOrDefault(g => g.Name == name);
        public DefinitionGroup Create(string name)
        {
            var g = new DefinitionGroup(_file, name);
            _items.Add(g);
            _file?.Save();
            return g;
        }
        public IEnumerator GetEnumerator() => _items.GetEnumerator();
    }
    public class DefinitionFile
    {
        readonly string _path;
        internal DefinitionFile(string path)
        {
            _path = path;
            Groups = new DefinitionGroups(this);
            var ids = new Dictionary<string, DefinitionGroup>();
            foreach (var f in File.ReadAllLines(path).Select(l => l.Split('\t')))
            {
                ParameterType type;
                if (f[0] == "GROUP" && f.Length > 2) Groups._items.Add(ids[f[1]] = new DefinitionGroup(this, f[2]));
                else if (f[0] == "PARAM" && f.Length > 6 && ids.ContainsKey(f[5]))
                    ids[f[5]].Definitions._items.Add(new ExternalDefinition
                    {
                        GUID = Guid.Parse(f[1]), Name = f[2], Visible = f[6] == "1", Group = ids[f[5]],
                        ParameterType = Enum.TryParse(f[3].Replace("_", ""), true, out type) ? type : ParameterType.Text,
                    });
            }
        }
        public DefinitionGroups Groups { get; }
        internal void Save()
        {
            var lines = new List<string> { "# This is a Revit shared parameter file.", "# Do not edit manually.", "*META\tVERSION\tMINVERSION", "META\t2\t1", "*GROUP\tID\tNAME" };
            lines.AddRange(Groups._items.Select((g, i) => "GROUP\t" + (i + 1) + "\t" + g.Name));
            lines.Add("*PARAM\tGUID\tNAME\tDATATYPE\tDATACATEGORY\tGROUP\tVISIBLE\tDESCRIPTION\tUSERMODIFIABLE");
            lines.AddRange(Groups._items.SelectMany((g, i) => g.Definitions._items.Select(d =>
                string.Join("\t", "PARAM", d.GUID.ToString(), d.Name, d.ParameterType.ToString().ToUpperInvariant(), "", (i + 1).ToString(), d.Visible ? "1" : "0", "", "1"))));
            File.WriteAllLines(_path, lines);
        }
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
                var p = e.LookupParameter(d.Name);
                p.Of(d.ParameterType);
                p.IsShared = d is ExternalDefinition;
                if (p.IsShared) p.GUID = ((ExternalDefinition)d).GUID;
                p.Definition.ParameterGroup = group;
                e.Touch();
            }
            return true;
        }
    }
}
