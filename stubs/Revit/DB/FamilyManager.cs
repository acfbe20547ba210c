// Stand-in for the Revit API (Autodesk.Revit.DB): family documents and their family manager.
// A model file with "familyParameters" opens as a family document. Its "Family" element is the family being
// edited (OwnerFamily: the category, and the family's own parameters such as OMNICLASS_CODE or FAMILY_SHARED);
// its "FamilySymbol" elements are the family's types: a type's value of a family parameter is the symbol's
// parameter of that name (a number with a point is a double in feet, as everywhere in the model file).
// "familyParameters" lists the family parameters in their order:
//   { "id": 900, "name": "Width", "type": "Length", "group": "PG_GEOMETRY", "instance": true,
//     "guid": "0b9a...",  only for a shared parameter;   "formula": "Depth * 2",   "readOnly": true }
// The family manager changes the document inside a transaction; a rolled back transaction takes the changes back.
// Revit's formula engine is not rebuilt: a formula is kept as its text, and a parameter with one can't be set by hand.
// Values typed as text (SetValueString) and shown as text (AsValueString) of a length are in the document's units.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Document
    {
        FamilyManager _familyManager;
        /// <summary>The family manager of a family document (null in a project).</summary>
        public FamilyManager FamilyManager => IsFamilyDocument ? _familyManager ?? (_familyManager = new FamilyManager(this)) : null;
        /// <summary>The family a family document edits.</summary>
        public Family OwnerFamily => IsFamilyDocument ? Elements.OfType<Family>().FirstOrDefault() : null;

        /// <summary>Writes the document back to its file.</summary>
        public void Save(SaveOptions options) => SaveAs(PathName);
        public void Save() => SaveAs(PathName);

        /// <summary>Closes the document; an active document can't be closed.</summary>
        public bool Close() => Close(false);
        public bool Close(bool saveModified)
        {
            if ((Application.ActiveUIDocument as UI.UIDocument)?.Document == this) throw new InvalidOperationException("The active document can't be closed.");
            if (saveModified) Save();
            Application.Close(this);
            return true;
        }

        /// <summary>Stand-in's own: the family parameters of the model file's "familyParameters".</summary>
        internal void LoadFamily(JArray parameters)
        {
            IsFamilyDocument = true;
            foreach (JObject jp in parameters)
            {
                ParameterType type;
                BuiltInParameterGroup group;
                Enum.TryParse((string)jp["type"] ?? "", out type);
                if (!Enum.TryParse((string)jp["group"] ?? "", out group)) group = BuiltInParameterGroup.INVALID;
                var p = FamilyManager.Create((string)jp["name"], group, type, (bool?)jp["instance"] ?? false, (int?)jp["id"]);
                p.GUID = jp["guid"] == null ? Guid.Empty : Guid.Parse((string)jp["guid"]);
                p.Formula = (string)jp["formula"];
                p.IsReadOnly = (bool?)jp["readOnly"] ?? false;
            }
        }

        internal JArray SaveFamily() => new JArray(FamilyManager._params.Select(p =>
        {
            var jp = new JObject { ["id"] = p.Id.IntegerValue, ["name"] = p.Definition.Name, ["type"] = p.Definition.ParameterType.ToString(),
                ["group"] = p.Definition.ParameterGroup.ToString(), ["instance"] = p.IsInstance };
            if (p.IsShared) jp["guid"] = p.GUID.ToString();
            if (p.Formula != null) jp["formula"] = p.Formula;
            if (p.IsReadOnly) jp["readOnly"] = true;
            return jp;
        }));
    }

    public class SaveOptions
    {
        public bool Compact { get; set; }
        /// <summary>The view whose picture becomes the file's preview (the stand-in keeps none).</summary>
        public ElementId PreviewViewId { get; set; } = ElementId.InvalidElementId;
    }

    /// <summary>A parameter of the family being edited; each type holds a value of it.</summary>
    public class FamilyParameter
    {
        internal FamilyParameter(ElementId id, string name, BuiltInParameterGroup group, ParameterType type, bool isInstance)
        {
            Id = id;
            Definition = new Definition { Name = name, ParameterType = type, ParameterGroup = group };
            IsInstance = isInstance;
        }
        public ElementId Id { get; }
        public Definition Definition { get; }
        public bool IsInstance { get; internal set; }
        public bool IsShared => GUID != Guid.Empty;
        public Guid GUID { get; internal set; }
        /// <summary>The formula, or null when the parameter has none.</summary>
        public string Formula { get; internal set; }
        public bool IsDeterminedByFormula => Formula != null;
        public bool IsReadOnly { get; internal set; }
        public bool IsReporting => false;
        public bool CanAssignFormula => !IsReadOnly;
        public StorageType StorageType => StorageOf(Definition.ParameterType);

        internal static StorageType StorageOf(ParameterType type)
        {
            switch (type)
            {
                case ParameterType.Text: return StorageType.String;
                case ParameterType.Integer: case ParameterType.YesNo: return StorageType.Integer;
                case ParameterType.Number: case ParameterType.Length: case ParameterType.Angle: return StorageType.Double;
                default: return StorageType.ElementId;
            }
        }
    }

    /// <summary>A type of the family being edited: the values of the family parameters.</summary>
    public class FamilyType
    {
        internal readonly FamilySymbol Symbol;
        internal FamilyType(FamilySymbol symbol) { Symbol = symbol; }
        public string Name => Symbol.Name;
        Parameter Value(FamilyParameter p) => Symbol.LookupParameter(p.Definition.Name);
        public bool HasValue(FamilyParameter p) => Value(p)?.HasValue ?? false;
        public string AsString(FamilyParameter p) => Value(p)?.AsString();
        public int? AsInteger(FamilyParameter p) => HasValue(p) ? Value(p).AsInteger() : (int?)null;
        public double? AsDouble(FamilyParameter p) => HasValue(p) ? Value(p).AsDouble() : (double?)null;
        public ElementId AsElementId(FamilyParameter p) => HasValue(p) ? Value(p).AsElementId() : null;
        /// <summary>The value as Revit shows it: a length in the document's units, an element's name.</summary>
        public string AsValueString(FamilyParameter p)
        {
            if (!HasValue(p)) return null;
            if (p.Definition.ParameterType == ParameterType.Length)
                return UnitFormatUtils.Format(Symbol.Document.GetUnits(), UnitType.UT_Length, Value(p).AsDouble(), false, false);
            return Value(p).AsValueString();
        }
    }

    public class FamilyTypeSet : IEnumerable
    {
        internal readonly List<FamilyType> _items = new List<FamilyType>();
        public int Size => _items.Count;
        public IEnumerator GetEnumerator() => _items.GetEnumerator();
    }

    public class FamilyParameterSet : IEnumerable
    {
        internal readonly List<FamilyParameter> _items = new List<FamilyParameter>();
        public IEnumerator GetEnumerator() => _items.GetEnumerator();
    }

    /// <summary>The family parameters, the types and their values of a family document.</summary>
    public class FamilyManager
    {
        readonly Document _doc;
        internal readonly List<FamilyParameter> _params = new List<FamilyParameter>();
        readonly Dictionary<FamilySymbol, FamilyType> _types = new Dictionary<FamilySymbol, FamilyType>();
        FamilySymbol _current;
        internal FamilyManager(Document doc) { _doc = doc; }

        FamilyType TypeOf(FamilySymbol s)
        {
            FamilyType t;
            if (!_types.TryGetValue(s, out t)) _types[s] = t = new FamilyType(s);
            return t;
        }

        public FamilyParameterSet Parameters { get { var s = new FamilyParameterSet(); s._items.AddRange(_params); return s; } }
        public FamilyTypeSet Types { get { var s = new FamilyTypeSet(); s._items.AddRange(_doc.Elements.OfType<FamilySymbol>().Select(TypeOf)); return s; } }

        /// <summary>The type whose values Set changes; the first type when none was chosen.</summary>
        public FamilyType CurrentType
        {
            get
            {
                var s = _current != null && _current.Document == _doc ? _current : _doc.Elements.OfType<FamilySymbol>().FirstOrDefault();
                return s == null ? null : TypeOf(s);
            }
            set
            {
                if (value == null || value.Symbol.Document != _doc) throw new ArgumentException("The type is not a type of this family.");
                _current = value.Symbol;
            }
        }

        public FamilyParameter get_Parameter(string name) => _params.FirstOrDefault(p => p.Definition.Name == name);

        /// <summary>A new type with the current type's values; it becomes the current type.</summary>
        public FamilyType NewType(string typeName)
        {
            if (string.IsNullOrWhiteSpace(typeName) || _doc.Elements.OfType<FamilySymbol>().Any(s => s.Name == typeName))
                throw new ArgumentException("The type name is empty or already in use: " + typeName);
            var from = CurrentType?.Symbol;
            var symbol = new FamilySymbol { Name = typeName, Category = _doc.OwnerFamily?.Category };
            foreach (var p in _params) symbol.AddParameter(p.Definition.Name, from?.LookupParameter(p.Definition.Name)?.Raw);
            _doc.Add(symbol);
            var old = _current;
            _doc.AddUndo(() => _current = old);
            _current = symbol;
            return TypeOf(symbol);
        }

        internal FamilyParameter Create(string name, BuiltInParameterGroup group, ParameterType type, bool isInstance, int? id = null)
        {
            if (string.IsNullOrWhiteSpace(name) || get_Parameter(name) != null) throw new ArgumentException("The parameter name is empty or already in use: " + name);
            var p = new FamilyParameter(new ElementId(id ?? NextId()), name, group, type, isInstance);
            Insert(p, _params.Count);
            return p;
        }

        int NextId() => Math.Max(_doc._elements.Keys.DefaultIfEmpty(0).Max(), _params.Select(p => p.Id.IntegerValue).DefaultIfEmpty(0).Max()) + 1;

        void Insert(FamilyParameter p, int index)
        {
            _params.Insert(index, p);
            var symbols = _doc.Elements.OfType<FamilySymbol>().Where(s => s.LookupParameter(p.Definition.Name) == null).ToList();
            foreach (var s in symbols) s.AddParameter(p.Definition.Name, null);
            _doc.AddUndo(() =>
            {
                _params.Remove(p);
                foreach (var s in symbols) s._params.RemoveAll(x => x.Definition.Name == p.Definition.Name);
            });
            Touch();
        }

        void Touch() { _doc.CheckModifiable(); _doc.MarkModified(_doc.OwnerFamily?.Id ?? ElementId.InvalidElementId); }

        public FamilyParameter AddParameter(string parameterName, BuiltInParameterGroup parameterGroup, ParameterType parameterType, bool isInstance)
        {
            _doc.CheckModifiable();
            if (parameterType == ParameterType.Invalid) throw new ArgumentException("The parameter type is invalid.");
            return Create(parameterName, parameterGroup, parameterType, isInstance);
        }

        /// <summary>Adds a shared parameter of the shared parameter file.</summary>
        public FamilyParameter AddParameter(ExternalDefinition familyDefinition, BuiltInParameterGroup parameterGroup, bool isInstance)
        {
            _doc.CheckModifiable();
            if (_params.Any(p => p.GUID == familyDefinition.GUID)) throw new ArgumentException("The shared parameter is already in the family: " + familyDefinition.Name);
            var p = Create(familyDefinition.Name, parameterGroup, familyDefinition.ParameterType, isInstance);
            p.GUID = familyDefinition.GUID;
            return p;
        }

        public void RemoveParameter(FamilyParameter familyParameter)
        {
            _doc.CheckModifiable();
            int index = _params.IndexOf(familyParameter);
            if (index < 0) throw new ArgumentException("The parameter is not a parameter of this family.");
            _params.RemoveAt(index);
            var removed = _doc.Elements.OfType<FamilySymbol>().Select(s => new { s, p = s.LookupParameter(familyParameter.Definition.Name) }).Where(x => x.p != null).ToList();
            foreach (var x in removed) x.s._params.Remove(x.p);
            _doc.AddUndo(() =>
            {
                _params.Insert(index, familyParameter);
                foreach (var x in removed) x.s._params.Add(x.p);
            });
            Touch();
        }

        /// <summary>Replaces a shared parameter by a family parameter of the name, with its values.</summary>
        public FamilyParameter ReplaceParameter(FamilyParameter currentParameter, string parameterName, BuiltInParameterGroup parameterGroup, bool isInstance)
        {
            _doc.CheckModifiable();
            if (!currentParameter.IsShared) throw new ArgumentException("Only a shared parameter can be replaced.");
            var values = _doc.Elements.OfType<FamilySymbol>().ToDictionary(s => s, s => s.LookupParameter(currentParameter.Definition.Name)?.Raw);
            int index = _params.IndexOf(currentParameter);
            RemoveParameter(currentParameter);
            var p = new FamilyParameter(currentParameter.Id, parameterName, parameterGroup, currentParameter.Definition.ParameterType, isInstance) { Formula = currentParameter.Formula };
            Insert(p, index);
            foreach (var kv in values) kv.Key.LookupParameter(parameterName).SetRaw(kv.Value);
            return p;
        }

        public void RenameParameter(FamilyParameter familyParameter, string name)
        {
            _doc.CheckModifiable();
            if (familyParameter.IsShared) throw new InvalidOperationException("A shared parameter can't be renamed.");
            if (get_Parameter(name) != null) throw new ArgumentException("The parameter name is already in use: " + name);
            var old = familyParameter.Definition.Name;
            var values = _doc.Elements.OfType<FamilySymbol>().Select(s => s.LookupParameter(old)).Where(p => p != null).ToList();
            foreach (var p in values.Select(v => v.Definition).Append(familyParameter.Definition)) p.Name = name;
            _doc.AddUndo(() => { foreach (var p in values.Select(v => v.Definition).Append(familyParameter.Definition)) p.Name = old; });
            Touch();
        }

        public void MakeInstance(FamilyParameter familyParameter) => SetInstance(familyParameter, true);
        public void MakeType(FamilyParameter familyParameter) => SetInstance(familyParameter, false);
        void SetInstance(FamilyParameter p, bool instance)
        {
            _doc.CheckModifiable();
            if (p.IsInstance == instance) throw new InvalidOperationException("The parameter is already " + (instance ? "an instance" : "a type") + " parameter.");
            p.IsInstance = instance;
            _doc.AddUndo(() => p.IsInstance = !instance);
            Touch();
        }

        /// <summary>Sets the formula (null or empty removes it); a family needs a type for that.</summary>
        public void SetFormula(FamilyParameter familyParameter, string formula)
        {
            _doc.CheckModifiable();
            if (_doc.Elements.OfType<FamilySymbol>().FirstOrDefault() == null) throw new InvalidOperationException("There is no type in the family.");
            var old = familyParameter.Formula;
            familyParameter.Formula = string.IsNullOrEmpty(formula) ? null : formula;
            _doc.AddUndo(() => familyParameter.Formula = old);
            Touch();
        }

        /// <summary>Gives the parameters this order; the list holds every parameter of the family once.</summary>
        public void ReorderParameters(IList<FamilyParameter> parametersInNewOrder)
        {
            _doc.CheckModifiable();
            if (parametersInNewOrder.Count != _params.Count || parametersInNewOrder.Distinct().Count() != _params.Count || parametersInNewOrder.Any(p => !_params.Contains(p)))
                throw new ArgumentException("The list must hold every parameter of the family once.");
            var old = _params.ToList();
            _params.Clear();
            _params.AddRange(parametersInNewOrder);
            _doc.AddUndo(() => { _params.Clear(); _params.AddRange(old); });
            Touch();
        }

        // Values of the current type.
        public void Set(FamilyParameter familyParameter, string value) => Put(familyParameter, value, StorageType.String);
        public void Set(FamilyParameter familyParameter, int value) => Put(familyParameter, value, StorageType.Integer);
        public void Set(FamilyParameter familyParameter, double value) => Put(familyParameter, value, StorageType.Double);
        public void Set(FamilyParameter familyParameter, ElementId value) => Put(familyParameter, value, StorageType.ElementId);

        /// <summary>A value typed as Revit shows it: a length in the document's units (or ending in mm, cm or m),
        /// a number with a point, an element's name.</summary>
        public void SetValueString(FamilyParameter familyParameter, string value)
        {
            double d; int i;
            var text = (value ?? "").Trim();
            switch (familyParameter.Definition.ParameterType)
            {
                case ParameterType.Length:
                    if (!UnitFormatUtils.TryParse(_doc.GetUnits(), UnitType.UT_Length, text, out d)) throw new ArgumentException("Invalid value string: " + value);
                    Set(familyParameter, d);
                    break;
                case ParameterType.Text: Set(familyParameter, value); break;
                default:
                    if (familyParameter.StorageType == StorageType.Double && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) Set(familyParameter, d);
                    else if (familyParameter.StorageType == StorageType.Integer && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) Set(familyParameter, i);
                    else if (familyParameter.StorageType == StorageType.ElementId && _doc.Elements.FirstOrDefault(e => e.Name == text) is Element e) Set(familyParameter, e.Id);
                    else throw new ArgumentException("Invalid value string: " + value);
                    break;
            }
        }

        void Put(FamilyParameter p, object value, StorageType type)
        {
            _doc.CheckModifiable();
            var t = CurrentType ?? throw new InvalidOperationException("There is no type in the family.");
            if (!_params.Contains(p)) throw new ArgumentException("The parameter is not a parameter of this family.");
            if (p.IsDeterminedByFormula) throw new InvalidOperationException("The value of " + p.Definition.Name + " is determined by its formula.");
            if (p.StorageType != type) throw new ArgumentException("The parameter does not store this kind of value: " + p.Definition.Name);
            var v = t.Symbol.LookupParameter(p.Definition.Name);
            if (v == null) { t.Symbol.AddParameter(p.Definition.Name, null); v = t.Symbol.LookupParameter(p.Definition.Name); }
            var old = v.Raw;
            v.SetRaw(value);
            _doc.AddUndo(() => v.SetRaw(old));
            t.Symbol.Touch();
        }
    }
}
