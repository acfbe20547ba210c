/*
 * Pairs a parameter name with a value kept as text; ParameterUtils.ImportParameterValues applies
 * it to matching family types.
 */
using Newtonsoft.Json;
using System.Reflection;

namespace Altavan.RevitXT.Library.Models
{
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    class ParameterValueModel
    {
        [JsonProperty]
        public string ParameterName { get; set; }

        [JsonProperty]
        public string ParameterValue { get; set; }
        internal ParameterValueModel()
        {

        }
    }
}
