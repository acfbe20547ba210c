/*
 * Holds a flat set of options. The opt-in attribute makes every property here part of the JSON,
 * the internal Version included, and the class has no load or save methods of its own.
 */
using Newtonsoft.Json;
using System.Reflection;

namespace Altavan.RevitXT.Annotation.Models
{
    [Obfuscation(ApplyToMembers = true, Feature = "renaming")]
    [JsonObject(MemberSerialization.OptIn)]
    internal class UiMarkByRoomModel
    {
        [JsonProperty] public string SelectedCategory { get; set; }

        [JsonProperty] public string Separator { get; set; }

        [JsonProperty] public bool Numeric { get; set; }

        [JsonProperty] public bool ActiveView { get; set; }

        [JsonProperty] public int NumberParameter { get; set; }

        [JsonProperty] internal int Version { get; set; }

        [JsonProperty] public bool OmitIfSingle { get; set; }

        [JsonProperty] public int SortMethod { get; set; }

        [JsonProperty] public bool IgnorRenumber { get; set; }

        [JsonProperty] public bool ReverseMark { get; set; }

        /// <summary>
        /// Version starts at 1; everything else, including IgnorRenumber, starts false, zero or
        /// null.
        /// </summary>
        public UiMarkByRoomModel()
        {
            Version = 1;
            IgnorRenumber = false;
        }
    }
}
