using System.Reflection;

namespace Altavan.RevitXT.Library.Data
{
    /// <summary>
    /// An element type among those the selection filter's checked elements have.
    /// </summary>
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public class ElementTypeData
    {
    }
}
