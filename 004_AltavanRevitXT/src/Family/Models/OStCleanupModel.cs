using System.Reflection;
using Autodesk.Revit.DB;

namespace Altavan.RevitXT.Family.Models
{
    /// <summary>
    /// One subcategory (object style) of a category, as the object style cleanup lists it.
    /// </summary>
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    class OStCleanupModel
    {
        public OStCleanupModel(Category category, Category subCategory)
        {
            CategoryObj = category;
            SubCategoryObj = subCategory;
        }

        public Category CategoryObj { get; }
        public Category SubCategoryObj { get; }
        public string SubCategoryName => SubCategoryObj.Name;
        public string Description => string.Format("{0}: {1}", CategoryObj.Name, SubCategoryObj.Name);
    }
}
