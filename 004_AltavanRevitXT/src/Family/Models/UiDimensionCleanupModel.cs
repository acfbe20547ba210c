/*
 * Holds the filter options chosen in the dimension cleanup form and converts them to and from
 * JSON. Because serialization is opt-in, only members marked JsonProperty are written, including
 * the internal Version. LoadJson turns empty input into a default instance.
 */
using System;
using System.Linq.Expressions;
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using Altavan.Library.Extensions;
using System.Reflection;
using System.Drawing;
using Color = System.Drawing.Color;

namespace Altavan.RevitXT.Family.Models
{
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    [JsonObject(MemberSerialization.OptIn)]
	class UiDimensionCleanupModel
    {
        [JsonProperty]
        public string Name { get; set; }
        [JsonProperty]
        internal int Version { get; set; }
        [JsonProperty]
        public bool Model { get; set; }
        [JsonProperty]
        public bool OverrideText { get; set; }
        [JsonProperty]
        public bool Prefix { get; set; }
        [JsonProperty]
        public bool Suffix { get; set; }
        [JsonProperty]
        public bool Above { get; set; }
        [JsonProperty]
        public bool Below { get; set; }
        [JsonProperty]
        public bool Equal { get; set; }

        [JsonProperty]
        public Color Color { get; set; }

        public UiDimensionCleanupModel()
        {
            // Json.NET builds the object with this constructor before applying the stored values,
            // so a property missing from older JSON keeps its default here.
            this.Version = 2;
            this.Color = Color.Red;
        }
        
		public static UiDimensionCleanupModel LoadJson(string settingsJson)
        {
            var jsonData = settingsJson;
            // Empty settings text produces a new default instance instead of being deserialized.
            if (jsonData.IsNotEmpty())
            {
                return JsonConvert.DeserializeObject<UiDimensionCleanupModel>(jsonData);
            }
            else
            {
                //empty settings, use model defaults
                return new UiDimensionCleanupModel();
            }

        }

        public string GetJson() 
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
