using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Altavan.RevitXT.Library
{
    using View = Autodesk.Revit.DB.View;

    /// <summary>
    /// The materials of a document or of the elements a view shows, by name.
    /// </summary>
    public static class Material
    {
        public static Dictionary<string, Autodesk.Revit.DB.Material> GetAllMaterialsFromDocument(Document doc)
        {
            return ByName(new FilteredElementCollector(doc).OfClass(typeof(Autodesk.Revit.DB.Material)).Cast<Autodesk.Revit.DB.Material>());
        }

        /// <summary>
        /// The materials that the elements shown in the view or their types name: in a parameter, or in a layer of
        /// the type's compound structure.
        /// </summary>
        public static Dictionary<string, Autodesk.Revit.DB.Material> GetMaterialsFromView(Document doc, View view)
        {
            var ids = new List<ElementId>();
            foreach (var element in new FilteredElementCollector(doc, view.Id))
            {
                var type = doc.GetElement(element.GetTypeId());
                foreach (var e in new[] { element, type }.Where(x => x != null))
                {
                    ids.AddRange(e.Parameters.Cast<Parameter>().Where(p => p.StorageType == StorageType.ElementId).Select(p => p.AsElementId()));
                }
                var structure = (type as HostObjAttributes)?.GetCompoundStructure();
                if (structure != null)
                {
                    ids.AddRange(structure.GetLayers().Select(l => l.MaterialId));
                }
            }
            return ByName(ids.Distinct().Select(doc.GetElement).OfType<Autodesk.Revit.DB.Material>());
        }

        private static Dictionary<string, Autodesk.Revit.DB.Material> ByName(IEnumerable<Autodesk.Revit.DB.Material> materials)
        {
            var result = new Dictionary<string, Autodesk.Revit.DB.Material>();
            foreach (var material in materials)
            {
                result[material.Name] = material;
            }
            return result;
        }
    }
}
