/*
 * Groups the parameter values for one family type; TypeName and FamilyName each accept * to match
 * any type or family during value import.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Reflection;

namespace Altavan.RevitXT.Library.Models
{
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    class TypeExportModel
    {
        [JsonProperty]
        public string TypeName { get; set; }

        [JsonProperty]
        public List<ParameterValueModel> ParameterValues { get; set; }

        [JsonProperty]
        public string FamilyName { get; set; }

        internal TypeExportModel()
        {
        }
    }
}
