using System.Reflection;
using Altavan.Library.Extensions;

namespace Altavan.RevitXT.View.Models
{
    /// <summary>
    /// The transparency (0 to 100) of the QA/QC toggle, kept in the settings as JSON.
    /// </summary>
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    [Newtonsoft.Json.JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
    internal class UiToggleTransparencyModel
    {
        [Newtonsoft.Json.JsonProperty]
        public int Transparency { get; set; } = 50;

        public static UiToggleTransparencyModel LoadJson(string settingsJson)
        {
            if (settingsJson.IsNotEmpty())
            {
                return Newtonsoft.Json.JsonConvert.DeserializeObject<UiToggleTransparencyModel>(settingsJson);
            }
            return new UiToggleTransparencyModel();
        }

        public string GetJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }
    }
}
