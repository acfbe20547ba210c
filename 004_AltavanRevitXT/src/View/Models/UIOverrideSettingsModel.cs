using Altavan.Library.Extensions;
using Newtonsoft.Json;
using System.Drawing;
using System.Linq;

namespace Altavan.RevitXT.View.Models
{
    /// <summary>
    /// Model for holding settings to persist for the UI Override ui
    /// </summary>
    [System.Reflection.Obfuscation(ApplyToMembers = true, Feature = "renaming")]
    [JsonObject(MemberSerialization.OptIn)]
    class UiOverrideSettingsModel
    {
        #region Public Properties

        /// <summary>
        /// Number of divisions to split the color across
        /// </summary>
        [JsonProperty]
        public int NumberOfDivisions { get; set; }

        /// <summary>
        /// True to override the color
        /// </summary>
        [JsonProperty]
        public bool OverrideColor { get; set; }

        /// <summary>
        /// True to override the 3D transparency
        /// </summary>
        [JsonProperty]
        public bool Override3DTransparency { get; set; }

        /// <summary>
        /// True to override the hatch pattern
        /// </summary>
        [JsonProperty]
        public bool OverrideHatchPattern { get; set; }

        /// <summary>
        /// True to interpolate downward from the shaded color
        /// </summary>
        [JsonProperty]
        public bool Invert { get; set; }

        /// <summary>
        /// Model version information
        /// </summary>
        [JsonProperty]
        internal int Version { get; set; }

        /// <summary>
        /// Color to start from
        /// </summary>
        [JsonProperty]
        public Color Color { get; set; }

        /// <summary>
        /// True to override the projection line weights
        /// </summary>
        [JsonProperty]
        public bool ProjectionLineWeight { get; set; }

        /// <summary>
        /// True to override the cut line weights
        /// </summary>
        [JsonProperty]
        public bool CutLineWeight { get; set; }

        /// <summary>
        /// Line weights as a string object
        /// </summary>
        /// <example>
        /// Settings as: 11;12;13;14;15
        /// </example>
        [JsonProperty]
        public string LineWeights { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Default class constructor
        /// </summary>
        internal UiOverrideSettingsModel()
        {
            // New settings start with colour and cut line weight overrides on and three weights;
            // other flags start false and NumberOfDivisions starts at 0.
            Version = 1;
            OverrideColor = true;
            CutLineWeight = true;
            // Semicolon separated list where the first entry serves index 1.
            LineWeights = "7;3;1";
        }

        #endregion

        #region Internal Class Methods

        /// <summary>
        /// Get the line weight from the configured line weights parameter
        /// Defaults to line weight of 1 when not found
        /// </summary>
        /// <param name="n">Count</param>
        /// <param name="i">Index</param>
        /// <returns>Corresponding line weight value</returns>
        internal int GetLineWeight(int n, int i)
        {
            // i is 1-based. With "7;3;1", i=2 gives 3 and i=4 gives 1; an entry of "20" or "x"
            // also gives 1.
            var weight = 1;

            // safe check here so that we don't throw an exception
            var index = i - 1;
            var parsedWeights = LineWeights.Split(';');
            if (parsedWeights != null)
            {
                // An i of 0 or less makes a negative index; the exception it raises is swallowed
                // and the weight stays 1.
                try
                {
                    var value = 0;
                    if (parsedWeights.Count() > index)
                    {
                        int.TryParse(parsedWeights[index], out value);
                        // Only values from 1 to 16 are taken; anything else, including a failed
                        // parse that leaves 0, keeps the default of 1.
                        if (value > 0 && value <= 16)
                        {
                            weight = value;
                        }
                    }
                }
                catch { /* noop */ }
            }

            return weight;
        }

        #endregion

    }
}
