using System.Reflection;
using Altavan.Library.Extensions;
using Newtonsoft.Json;

namespace Altavan.RevitXT.View.Models
{
    /// <summary>
    /// The assembly sheet dialog's settings that are kept between sessions: where the views are aligned on
    /// the sheet (an index into the controller's Alignments), the offsets from that corner (feet, on the
    /// sheet) and the chosen title block type ("Family: Type").
    /// </summary>
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    [JsonObject(MemberSerialization.OptIn)]
    internal class UiAssemblyViewCreateModel
    {
        private const int VERSION_NUMBER = 1;

        [JsonProperty]
        public int Alignment { get; set; }

        [JsonProperty]
        public double HorizontalOffset { get; set; }

        [JsonProperty]
        public double VerticalOffset { get; set; }

        [JsonProperty]
        public string TitleBlock { get; set; }

        [JsonProperty]
        internal int Version { get; set; }

        public UiAssemblyViewCreateModel()
        {
            Version = VERSION_NUMBER;
        }

        public static UiAssemblyViewCreateModel LoadJson(string settingsJson)
        {
            if (settingsJson.IsNotEmpty())
            {
                return JsonConvert.DeserializeObject<UiAssemblyViewCreateModel>(settingsJson) ?? new UiAssemblyViewCreateModel();
            }

            return new UiAssemblyViewCreateModel();
        }

        public string GetJson()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
