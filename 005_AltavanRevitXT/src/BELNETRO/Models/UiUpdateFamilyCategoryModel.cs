/*
 * Holds the options for updating family categories, and only the members marked JsonProperty are
 * saved to JSON. These options cover which category and folder to use, which family and OmniClass
 * properties to change, the shared-parameter and JSON definition files, parameter ordering and
 * file compaction. MaterialsModel pairs a Material with a display name.
 */
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using System;
using System.Reflection;

namespace Altavan.RevitXT.BELNETRO.Models
{
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    [JsonObject(MemberSerialization.OptIn)]
    class UiUpdateFamilyCategoryModel
    {
        public const string CATEGORY_ID_PROPERTY = "CategoryId";
        public const string FAMILY_PATH_PROPERTY = "FamilyPath";
        [JsonProperty]
        public int CategoryId { get; set; }
        [JsonProperty]
        public string FamilyPath { get; set; }
        [JsonProperty]
        internal int Version { get; set; }
        [JsonProperty]
        public bool ProcessFamilyParameters { get; set; }
        [JsonProperty]
        public bool ProcessSubfolders { get; set; }
        [JsonProperty]
        public bool RoomCalculationPoint { get; set; }
        [JsonProperty]
        public bool CutWithVoidsWhenLoaded { get; set; }
        [JsonProperty]
        public bool Shared { get; set; }
        [JsonProperty]
        public bool UpdateOmniClassNumber { get; set; }
        [JsonProperty]
        public string OmniClassNumber { get; set; }
        [JsonProperty]
        public string SharedParameterFile { get; set; }
        [JsonProperty]
        public string JsonDefinitionFile { get; set; }
        [JsonProperty]
        public bool CompactFiles { get; set; }
        [JsonProperty]
        public int ParameterOrderOption { get; set; }
        [JsonProperty]
        public bool ReorderParameters { get; set; }

        /// <summary>
        /// CategoryId starts at -1 and Version at 2. A JSON value for either property replaces
        /// these defaults when the record is loaded.
        /// </summary>
        public UiUpdateFamilyCategoryModel()
        {
            CategoryId = -1;
            Version = 2;
        }
    }

    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    class MaterialsModel
    {
        Material _material;
        public string Name { get; set; }

        /// <summary>
        /// Stores the material but leaves Name unset, so Name must be assigned separately.
        /// </summary>
        internal MaterialsModel(Material material)
        {
            _material = material;
        }

        internal MaterialsModel()
        {
        }
    }
}
