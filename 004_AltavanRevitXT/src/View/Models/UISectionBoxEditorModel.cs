using Altavan.Library.Extensions;
using Newtonsoft.Json;

namespace Altavan.RevitXT.View.Models
{
    /// <summary>
    /// Model for holding settings to persist for the Section Box Editor ui
    /// </summary>
    [System.Reflection.Obfuscation(ApplyToMembers = true, Feature = "renaming")]
    [JsonObject(MemberSerialization.OptIn)]
	class UiSectionBoxEditorModel
    {
        #region Public Properties

        /// <summary>
        /// Step value
        /// </summary>
        [JsonProperty]
        internal double Step { get; set; }

        /// <summary>
        /// Section Box Transparency
        /// </summary>
        [JsonProperty]
        internal int SectionBoxTransparency { get; set; }

        /// <summary>
        /// Index of the last opended tab
        /// </summary>
        [JsonProperty]
        internal int SectionBoxSelectedTab { get; set; }

        /// <summary>
        /// Model version information
        /// </summary>
        [JsonProperty]
        internal int Version { get; set; }

        /// <summary>
        /// Include spaces
        /// </summary>
        [JsonProperty]
        internal bool IncludeSpaces { get; set; }

        /// <summary>
        /// Include links
        /// </summary>
        [JsonProperty]
        internal bool IncludeLinks { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Default class constructor
        /// </summary>
        internal UiSectionBoxEditorModel()
        {
            // Only Version is set; Step, transparency, tab index and the include flags stay at
            // zero or false until loaded. Internal members are saved because each carries
            // JsonProperty.
            Version = 2;
        }

        #endregion

    }
}
