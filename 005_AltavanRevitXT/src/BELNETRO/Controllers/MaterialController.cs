/*
 * Keeps one shared list of material wrappers for a Revit document. The single instance is created
 * on first access. Its constructor's collection step does nothing because no document is set yet,
 * so the list stays null until Doc is assigned. Each assignment then rebuilds the list from the
 * model's materials category.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Altavan.RevitXT.BELNETRO.Models;
using Altavan.RevitXT.Library;

namespace Altavan.RevitXT.BELNETRO.Controllers
{
    using Material = Autodesk.Revit.DB.Material;

    internal class MaterialController
    {
        private static MaterialController _instance = null;

        public List<MaterialsModel> Materials { get; set; }

        private Document _doc;

        internal Document Doc
        {
            get { return _doc; }
            set
            {
                _doc = value;
                // Setting Doc to null skips the rebuild and leaves the previous list in place.
                CollectMaterials();
            }
        }

        internal static MaterialController Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new MaterialController();
                }
                return _instance;
            }
        }

        private MaterialController()
        {
            CollectMaterials();
        }

        private void CollectMaterials()
        {
            if (Doc != null)
            {
                // A fresh list replaces the old one, so reassigning the same document does not
                // duplicate entries.
                Materials = new List<MaterialsModel>();
                var materialsCollection =
                    Selection.GetFromModel(Doc, new BuiltInCategory[] { BuiltInCategory.OST_Materials });
                foreach (Element m in materialsCollection)
                {
                    // Collected elements that are not Material are skipped.
                    var material = m as Material;
                    if (material != null)
                    {
                        Materials.Add(new MaterialsModel(material));
                    }
                }
            }
        }
    }
}
