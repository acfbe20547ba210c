/*
 * Holds the mark-by-room options, with every property opted into JSON through JsonProperty; no
 * load or save methods are defined here.
 */
using System.Reflection;
using Newtonsoft.Json;

namespace Altavan.RevitXT.Annotation.Models
{ 
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    [JsonObject(MemberSerialization.OptIn)]
    class UiMarkByRoomModel
    {

        #region Public Properties

        [JsonProperty]
        public string SelectedCategory { get; set; }

        [JsonProperty]
        public string Separator { get; set; }

        [JsonProperty]
        public bool Numeric { get; set; }

        [JsonProperty]
        public bool ActiveView { get; set; }

        [JsonProperty]
        public int NumberParameter { get; set; }

        [JsonProperty]
        // Private can not be used for JSON because of the Obfuscation module.
        internal int Version { get; set; }

        [JsonProperty]
        public bool OmitIfSingle { get; set; }

        [JsonProperty]
        public int SortMethod { get; set; }


        [JsonProperty]
        public bool IgnorRenumber { get; set; }

        [JsonProperty]
        public bool ReverseMark { get; set; }
        #endregion Public Properties


        #region Public Constructors

        /// <summary>
        /// A new model is version 1 with IgnorRenumber off, which is also the bool default; other
        /// values stay at their type defaults until they are set or deserialized.
        /// </summary>
        public UiMarkByRoomModel()
        {
            Version = 1;
            IgnorRenumber = false;
        }

        #endregion Public Constructors

    }
}
