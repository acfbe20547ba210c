/*
 * Describes one family parameter for export and import: its name, instance and shared flags, GUID
 * and formula, with its Revit group and type stored as integers. Helpers turn those integers back
 * into Revit enum values.
 */
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using System.Reflection;

namespace Altavan.RevitXT.Library.Models
{
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    class ParameterExportModel
    {
        [JsonProperty]
        public string ParameterName { get; set; }

        [JsonProperty]
        public bool IsInstance { get; set; }

        [JsonProperty]
        public bool IsShared { get; set; }

        [JsonProperty]
        public string Guid { get; set; }

        [JsonProperty]
        public string Formula { get; set; }

        [JsonProperty]
        public int ParameterType { get; set; }

        [JsonProperty]
        public int ParameterDefinitionGroup { get; set; }

        [JsonProperty]
        public int ParameterDefinitionType { get; set; }

        internal ParameterExportModel()
        {
        }

        /// <summary>
        /// Scans every BuiltInParameterGroup member for one whose hash code equals the stored
        /// integer; for these integer-backed enums that is the numeric value. An unknown number
        /// returns INVALID.
        /// </summary>
        public BuiltInParameterGroup GetParameterGroup()
        {
            var h = ParameterDefinitionGroup;
            var values = System.Enum.GetValues(typeof(BuiltInParameterGroup));

            foreach (BuiltInParameterGroup group in values)
            {
                if (group.GetHashCode() == h)
                {
                    return group;
                }
            }
            return BuiltInParameterGroup.INVALID;
        }

        /// <summary>
        /// Reads ParameterDefinitionType, not the ParameterType property, and returns
        /// ParameterType.Invalid when no member matches.
        /// </summary>
        internal Autodesk.Revit.DB.ParameterType GetParameterType()
        {
            var h = ParameterDefinitionType;
            var values = System.Enum.GetValues(typeof(Autodesk.Revit.DB.ParameterType));
            foreach (Autodesk.Revit.DB.ParameterType d in values)
                if (d.GetHashCode() == h)
                    return d;

            return Autodesk.Revit.DB.ParameterType.Invalid;
        }
    }
}
