using System.Reflection;
using Autodesk.Revit.DB;

namespace Altavan.RevitXT.Library.Data
{
    /// <summary>
    /// An element type among those the selection filter's checked elements have.
    /// </summary>
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public class ElementTypeData
    {
        public ElementTypeData(ElementType type)
        {
            TypeObj = type;
        }

        public ElementType TypeObj { get; }
        public string TypeNameProperty => TypeObj.Name;
    }
}
