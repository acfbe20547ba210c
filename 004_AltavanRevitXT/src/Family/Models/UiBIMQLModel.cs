using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Altavan.Library.Extensions;

namespace Altavan.RevitXT.Family.Models
{
    /// <summary>
    /// The BIM query settings kept between sessions: the saved queries.
    /// </summary>
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    [JsonObject(MemberSerialization.OptIn)]
    class UiBIMQLModel
    {
        [JsonProperty]
        public List<PresetModel> Presets { get; set; } = new List<PresetModel>();

        /// <summary>
        /// An empty or null string returns the defaults (no presets).
        /// </summary>
        public static UiBIMQLModel LoadJson(string settingsJson)
        {
            return settingsJson.IsNotEmpty() ? JsonConvert.DeserializeObject<UiBIMQLModel>(settingsJson) : new UiBIMQLModel();
        }

        public string GetJson()
        {
            return JsonConvert.SerializeObject(this);
        }
    }

    /// <summary>
    /// A saved BIM query: its name and its command text.
    /// </summary>
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    [JsonObject(MemberSerialization.OptIn)]
    class PresetModel
    {
        [JsonProperty]
        public string Name { get; set; }

        [JsonProperty]
        public string Command { get; set; }
    }
}
