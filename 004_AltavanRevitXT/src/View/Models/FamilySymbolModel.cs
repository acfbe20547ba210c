using Autodesk.Revit.DB;
using Newtonsoft.Json;

namespace Altavan.RevitXT.View.Models
{
    /// <summary>
    /// A family type (a title block type of the assembly sheets), shown as "Family: Type". Only its name is saved.
    /// </summary>
    [System.Reflection.Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    [JsonObject(MemberSerialization.OptIn)]
    public class FamilySymbolModel
    {
        public FamilySymbol SymbolObj { get; set; }

        [JsonProperty]
        public string Name { get; set; }

        public FamilySymbolModel(FamilySymbol symbol)
        {
            SymbolObj = symbol;
            Name = symbol.Family.Name + ": " + symbol.Name;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
