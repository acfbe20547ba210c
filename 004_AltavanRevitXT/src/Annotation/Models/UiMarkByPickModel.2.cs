/*
 * Holds a set of marking options and moves them to and from JSON. LoadJson either deserializes a
 * stored string or falls back to a default instance, and GetJson writes back only the properties
 * marked for serialization.
 */
using Altavan.Library.Extensions;
using Newtonsoft.Json;
using System.Reflection;


namespace Altavan.RevitXT.Annotation.Models
{
    [Obfuscation(ApplyToMembers = true, Feature = "renaming")]
    [JsonObject(MemberSerialization.OptIn)]
    internal class UiMarkByPickModel
    {
        [JsonProperty] public string Name { get; set; }

        [JsonProperty] public string Prefix { get; set; }

        [JsonProperty] internal int Version { get; set; }

        [JsonProperty] public bool NumericSequence { get; set; }

        [JsonProperty] public string InitialIndex { get; set; }

        [JsonProperty] public int Increment { get; set; }

        [JsonProperty] public string Suffix { get; set; }

        [JsonProperty] public bool SwapMark { get; set; }

        [JsonProperty] public string Format { get; set; }

        /// <summary>
        /// Json.NET calls this before reading, so properties absent from JSON keep these values: an
        /// empty InitialIndex, an Increment of 1 and Version 1. The other strings stay null.
        /// </summary>
        public UiMarkByPickModel()
        {
            InitialIndex = string.Empty;
            Increment = 1;
            Version = 1;
        }

        public static UiMarkByPickModel LoadJson(string settingsJson)
        {
            if (settingsJson.IsNotEmpty())
            {
                return JsonConvert.DeserializeObject<UiMarkByPickModel>(settingsJson);
            }
            else
            {
                return new UiMarkByPickModel();
            }
        }

        public string GetJson()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
