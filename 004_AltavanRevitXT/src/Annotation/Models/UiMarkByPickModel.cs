/*
 * Stores the mark-by-pick options (name, prefix, suffix, numeric sequence flag, start index,
 * increment, swap flag and format) as JSON. LoadJson returns a default model for empty text and
 * otherwise deserializes without any upgrade step.
 */
using System.Reflection;
using Altavan.Library.Extensions;
using Newtonsoft.Json;

namespace Altavan.RevitXT.Annotation.Models
{ 
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    [JsonObject(MemberSerialization.OptIn)]
    class UiMarkByPickModel
    {
        #region Public Properties
        [JsonProperty]
        public string Name { get; set; }

        [JsonProperty]
        public string Prefix { get; set; }

        /// <summary>
        /// Internal, yet written to JSON because it carries JsonProperty, which Json.NET honours on
        /// non-public members.
        /// </summary>
        [JsonProperty]
        // Private can not be used for JSON because of the Obfuscation module.
        internal int Version { get; set; }

        [JsonProperty]
        public bool NumericSequence { get; set; }

        [JsonProperty]
        public string InitialIndex { get; set; }

        [JsonProperty]
        public int Increment { get; set; }

        [JsonProperty]
        public string Suffix { get; set; }

        [JsonProperty]
        public bool SwapMark { get; set; }

        [JsonProperty]
        public string Format { get; set; }

        #endregion Public Properties

        #region Public Constructors

        /// <summary>
        /// Defaults are an empty start index, a step of 1 and version 1. JSON that omits a field
        /// keeps these values, because deserialization starts from this constructor.
        /// </summary>
        public UiMarkByPickModel()
        {
            InitialIndex = string.Empty;
            Increment = 1;
            Version = 1;
        }

        #endregion Public Constructors

        #region Static Methods

        public static UiMarkByPickModel LoadJson(string settingsJson)
        {
            if (!settingsJson.IsNotEmpty())
                return new UiMarkByPickModel();

            var model = JsonConvert.DeserializeObject<UiMarkByPickModel>(settingsJson);
            return model;
        }

        #endregion Static Methods

        #region Public Methods

        public string GetJson()
        {
            return JsonConvert.SerializeObject(this);
        }

        #endregion Public Methods
    }
}
