// Stand-in for the Revit API (Autodesk.Revit.DB): loads families from family files into a document, and the
// library paths of the session.
//
// Family file (.rfa) of the stand-in: an OLE compound file (read and written with the served package OpenMcdf)
// holding two streams:
//   "RevitPreview4.0"  the thumbnail: a PNG image, after a header of any length;
//   "Model"            the family in the model file format (ModelFile.cs): a "Family" element (its category) and
//                      its types ("FamilySymbol" elements with their parameters). The family takes the file's name.
// A type catalog may sit beside it (name.txt, as Revit writes one): a header line ",Width##LENGTH##FEET,..." and a
// line per type, "type name,value,..."; a value that reads as a number is kept as a number, as written.
// A family file holds no nested families here, so OnSharedFamilyFound is never called.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum FamilySource { Family }

    /// <summary>Answers what to do when a family being loaded is already in the document.</summary>
    public interface IFamilyLoadOptions
    {
        bool OnFamilyFound(bool familyInUse, out bool overwriteParameterValues);
        bool OnSharedFamilyFound(Family sharedFamily, bool familyInUse, out FamilySource source, out bool overwriteParameterValues);
    }

    public partial class Document
    {
        /// <summary>Loads the family and all its types. A family already in the document is loaded again only when the
        /// options say so (false otherwise); its types then take the file's values when the options overwrite them.</summary>
        public bool LoadFamily(string filename, IFamilyLoadOptions familyLoadOptions, out Family family) =>
            LoadFamilyFile(filename, null, familyLoadOptions, out family, out _);

        /// <summary>Loads one type of the family: from the family file, or else from its type catalog.</summary>
        public bool LoadFamilySymbol(string filename, string name, IFamilyLoadOptions familyLoadOptions, out FamilySymbol symbol) =>
            LoadFamilyFile(filename, name, familyLoadOptions, out _, out symbol);

        bool LoadFamilyFile(string filename, string typeName, IFamilyLoadOptions options, out Family family, out FamilySymbol symbol)
        {
            CheckModifiable();
            Document source;
            using (var root = OpenMcdf.RootStorage.OpenRead(filename))
            using (var reader = new StreamReader(root.OpenStream("Model")))
                source = ModelFile.Load(Application, filename, reader.ReadToEnd());
            var types = source.Elements.OfType<FamilySymbol>().Select(t => new KeyValuePair<string, List<Parameter>>(t.Name, t._params.Where(p => p.Definition.Name != "Family").ToList())).ToList();
            types.AddRange(TypeCatalog(source, Path.ChangeExtension(filename, ".txt")).Where(c => types.All(t => t.Key != c.Key)));
            if (typeName != null) types = types.Where(t => t.Key == typeName).Take(1).ToList();

            var name = Path.GetFileNameWithoutExtension(filename.Replace('\\', '/'));   // a Windows path as the add-ins write it
            var found = family = Elements.OfType<Family>().FirstOrDefault(f => f.Name == name);
            var symbols = Elements.OfType<FamilySymbol>().Where(s => s.Family != null && s.Family == found).ToList();
            symbol = symbols.FirstOrDefault(s => s.Name == typeName);
            bool overwrite = true;
            if (types.Count == 0 && typeName != null) return false;
            if (family != null && (options == null || !options.OnFamilyFound(Elements.Any(e => symbols.Any(s => s.Id == e.TypeId)), out overwrite)))
                return false;
            if (family == null)
            {
                family = new Family { Name = name, Category = source.Elements.OfType<Family>().FirstOrDefault()?.Category };
                Add(family);
            }
            foreach (var type in types)
            {
                var s = symbols.FirstOrDefault(x => x.Name == type.Key);
                if (s == null)
                {
                    s = new FamilySymbol { Name = type.Key, Category = family.Category };
                    Add(s);
                    s.AddParameter("Family", family.Id);
                }
                else if (!overwrite) continue;
                foreach (var p in type.Value)
                {
                    var old = s.LookupParameter(p.Definition.Name);
                    var oldValue = old?.Raw;
                    s.AddParameter(p.Definition.Name, p.Raw);
                    AddUndo(old == null ? (Action)(() => s._params.RemoveAll(x => x.Definition.Name == p.Definition.Name)) : () => old.SetRaw(oldValue));
                }
                MarkModified(s.Id);
                symbol = symbol ?? s;
            }
            return true;
        }

        /// <summary>The types of the catalog file, when there is one.</summary>
        static IEnumerable<KeyValuePair<string, List<Parameter>>> TypeCatalog(Document source, string path)
        {
            if (!File.Exists(path)) yield break;
            var lines = File.ReadAllLines(path);
            var names = lines[0].Split(',').Select(h => h.Split(new[] { "##" }, StringSplitOptions.None)[0]).ToArray();
            var holder = new FamilySymbol();
            foreach (var line in lines.Skip(1).Where(l => l.Trim().Length > 0))
            {
                var values = line.Split(',');
                var parameters = new List<Parameter>();
                for (int i = 1; i < values.Length && i < names.Length; i++)
                {
                    var p = new Parameter(holder, names[i]);
                    double d;
                    p.SetRaw(double.TryParse(values[i], NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (object)d : values[i]);
                    parameters.Add(p);
                }
                yield return new KeyValuePair<string, List<Parameter>>(values[0].Replace("\"\"", "\""), parameters);
            }
        }
    }
}

namespace Autodesk.Revit.ApplicationServices
{
    public partial class Application
    {
        /// <summary>The named library folders of the session: none is named here.</summary>
        public IDictionary<string, string> GetLibraryPaths() => new Dictionary<string, string>();
    }
}
