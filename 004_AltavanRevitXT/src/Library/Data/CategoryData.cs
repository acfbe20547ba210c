using Autodesk.Revit.DB;

namespace Altavan.RevitXT.Library.Data
{
    /// <summary>
    /// A built-in category of the document, for the lists that offer categories to choose from.
    /// </summary>
    public class CategoryData : CategoryData2
    {
        public CategoryData(Document doc, BuiltInCategory bic) : base(doc.Settings.Categories.get_Item(bic))
        {
        }
    }
}
