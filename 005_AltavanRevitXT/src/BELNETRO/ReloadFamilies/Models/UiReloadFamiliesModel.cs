/*
 * Holds the reload-families settings and round-trips them through JSON. Only members marked
 * JsonProperty are written, internal ones included. LoadJson builds an instance from stored text
 * and GetJson writes it back.
 */
using System;
using System.Reflection;
using Newtonsoft.Json;

using Altavan.Library.Extensions;

namespace Altavan.RevitXT.BELNETRO.ReloadFamilies.Models
{
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    [JsonObject(MemberSerialization.OptIn)]
    internal class UiReloadFamiliesModel
    {
        private const int VERSION_NUMBER = 1;

        [JsonProperty]
        public string Name { get; set; }

        [JsonProperty]
        internal int Version { get; set; }

        [JsonProperty]
        internal string FamiliesPath { get; set; }

        [JsonProperty]
        internal bool ReadSourcePath { get; set; }

        [JsonProperty]
        public bool OverwriteGraphics { get; set; }

        [JsonProperty]
        public int SelectedOption { get; set; }

        [JsonProperty]
        public int SelectedBIC { get; set; }

        public UiReloadFamiliesModel()
        {
            Version = VERSION_NUMBER;
            // Json.NET runs this constructor before it fills properties, so a SelectedBIC that is
            // absent from the stored JSON stays -1.
            SelectedBIC = -1;
        }

        /// <summary>
        /// Only stamps the current version. No stored field is changed.
        /// </summary>
        public void Upgrade()
        {
            Version = VERSION_NUMBER;
        }

        public static UiReloadFamiliesModel LoadJson(string settingsJson)
        {
            string s = settingsJson;
            // Empty input skips deserialization and yields fresh defaults.
            if (s.IsNotEmpty())
            {
                // The stored Version may be lower than VERSION_NUMBER until Upgrade is called.
                var obj = JsonConvert.DeserializeObject<UiReloadFamiliesModel>(s);
                return obj;
            }

            return new UiReloadFamiliesModel();
        }

        public string GetJson() => JsonConvert.SerializeObject(this);
    }

}
