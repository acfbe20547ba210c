using System.Collections.Generic;
using Newtonsoft.Json;

namespace Altavan.RevitXT.View.Models
{
    /// <summary>
    /// Model for holding settings to persist for the Room Views ui
    /// </summary>
    [System.Reflection.Obfuscation(ApplyToMembers = true, Feature = "renaming")]
    [JsonObject(MemberSerialization.OptIn)]
	class UiRoomViewsSettingsModel
    {
        #region Public Properties

        /// <summary>
        /// Plan view level elevation to set offset value
        /// </summary>
        [JsonProperty]
        internal double PlanOffset { get; set; }

        /// <summary>
        /// True to consider room views placed on the active view only
        /// </summary>
        [JsonProperty]
        public bool ActiveViewRoomViews { get; set; }

        /// <summary>
        /// Selected room parameters
        /// </summary>
        [JsonProperty]
        internal List<ParameterModel> PlanSelectedParameters { get; set; }

        /// <summary>
        /// Model version information
        /// </summary>
        [JsonProperty]
        internal int Version { get; set; }

        /// <summary>
        /// Selected elevation view type
        /// </summary>
        [JsonProperty]
        public int SelectedElevationTypeId { get; set; }

        /// <summary>
        /// True to consider room views placed on the active elevation
        /// </summary>
        [JsonProperty]
        public bool ElevationRoomViews { get; set; } = false;

        /// <summary>
        /// Selected room parameters
        /// </summary>
        [JsonProperty]
        internal List<ParameterModel> ElevationSelectedParameters { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Default class constructor
        /// </summary>
        internal UiRoomViewsSettingsModel()
        {
            // Internal members are still saved because each is marked JsonProperty. The lists
            // start empty rather than null; saved ParameterModel entries keep only Id,
            // ComparisonString and Value.
            Version = 1;
            PlanSelectedParameters = new List<ParameterModel>();
            ElevationSelectedParameters = new List<ParameterModel>();
        }

        #endregion

    }
}
