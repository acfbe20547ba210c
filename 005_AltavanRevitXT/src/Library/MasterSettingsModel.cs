/*
 * Holds the master settings: a name, a list of disabled entries, an update-check flag and a format
 * version. They round-trip through JSON: LoadJson parses a string or returns defaults, and GetJson
 * writes the object back. Because of OptIn, only members marked JsonProperty are serialized,
 * including the internal Version.
 */
using System.Collections.Generic;
using System.Reflection;
using Altavan.Library.Extensions;
using Newtonsoft.Json;

namespace Altavan.RevitXT.Library
{
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    [JsonObject(MemberSerialization.OptIn)]
    internal class MasterSettingsModel
    {
        private const int VERSION_NUMBER = 1;

        [JsonProperty]
        public string Name { get; set; }

        [JsonProperty]
        internal int Version { get; set; }

        [JsonProperty]
        public List<string> Disabled { get; set; }

        [JsonProperty]
        public bool SuppressUpdateCheck { get; set; }

        public MasterSettingsModel()
        {
            Disabled = new List<string>();
            Version = VERSION_NUMBER;
        }

        public void Upgrade()
        {
            switch (Version)
            {
                // Every stored version falls to the default branch, which only stamps the current
                // version number.
                default:
                    Version = VERSION_NUMBER;
                    break;
            }
        }

        public static MasterSettingsModel LoadJson(string settingsJson)
        {
            var jsonData = settingsJson;

            // Any string that IsNotEmpty rejects yields a fresh default model with an empty
            // Disabled list and the current Version.
            if(jsonData.IsNotEmpty())
            {
                return JsonConvert.DeserializeObject<MasterSettingsModel>(jsonData);
            }

            return new MasterSettingsModel();
        }

        public string GetJson()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
