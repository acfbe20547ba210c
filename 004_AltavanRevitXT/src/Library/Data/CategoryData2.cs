using System.Reflection;
using Autodesk.Revit.DB;

namespace Altavan.RevitXT.Library.Data
{
    /// <summary>
    /// A category as the lists show it: its name, the group it is listed under and that group's place in
    /// the list. Made from a document category, or from a name alone for the entries that are no category
    /// (materials, worksets, the current selection), or from a file type for the object styles of imported
    /// files of that type.
    /// </summary>
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public class CategoryData2
    {
        public CategoryData2(Category category)
        {
            CategoryObj = category;
            CategoryNameProperty = category.Name;
        }

        public CategoryData2(string name)
        {
            CategoryNameProperty = name;
        }

        public CategoryData2(string fileType, string name)
        {
            FileType = fileType;
            CategoryNameProperty = name;
        }

        public Category CategoryObj { get; }
        public string CategoryNameProperty { get; set; }
        public string CategoryTypeProperty { get; set; }
        public int CategorySortingIndexProperty { get; set; }

        /// <summary>
        /// The file extension (".dwg") whose imported object styles the entry stands for.
        /// </summary>
        public string FileType { get; }

        /// <summary>
        /// False for the entries that stand for no category of the document.
        /// </summary>
        public bool IsBuiltinCategory { get; set; } = true;

        public bool IsAssembly { get; set; }

        /// <summary>
        /// Whether the views of the category are listed without the view templates (the default).
        /// </summary>
        public bool SkipViewTemplates { get; set; } = true;
    }
}
