/*
 * Stores the index of the selected item together with a version stamp. The constructor and Upgrade
 * both set the version to 1, so Upgrade only restamps loaded settings.
 */
using Newtonsoft.Json;
using System;
using System.Reflection;

namespace Altavan.RevitXT.BELNETRO.Models
{
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    [JsonObject(MemberSerialization.OptIn)]
    public class UiCalculatedParameterSettingsModel
    {
        private const int VERSION_NUMBER = 1;

        [JsonProperty]
        internal int Version { get; set; }
        [JsonProperty]
        public int SelectedItem { get; set; }

        public UiCalculatedParameterSettingsModel()
        {
            Version = VERSION_NUMBER;
        }

        public void Upgrade()
        {
            Version = VERSION_NUMBER;
        }
    }
}
