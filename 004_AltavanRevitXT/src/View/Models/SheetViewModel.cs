/*
 * Model opted in to JSON serialization but with no members, so it serializes with no properties.
 */
using Autodesk.Revit.DB;
using Altavan.Library.Extensions;
using Altavan.RevitXT.Library.Extensions;
using Newtonsoft.Json;

namespace Altavan.RevitXT.View.Models
{
    [System.Reflection.Obfuscation(ApplyToMembers = true, Feature = "renaming")]
    [JsonObject(MemberSerialization.OptIn)]
    class SheetViewModel
    {
        public SheetViewModel()
        {
        }
    }
}
