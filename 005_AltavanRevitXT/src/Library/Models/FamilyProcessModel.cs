/*
 * Holds family processing settings as a JSON-serializable model of parameter exports, type value
 * sets, delete and order lists and an OmniClass number. LoadJson rebuilds it from text, and
 * GetJson writes it back as indented JSON through Newtonsoft.
 */
using Altavan.Library.Extensions;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Altavan.RevitXT.Library.Models
{
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    class FamilyProcessModel
    {
        [JsonProperty]
        public List<string> DeleteList { get; set; }

        [JsonProperty]
        public List<ParameterExportModel> ExportList { get; set; }

        [JsonProperty]
        public string OrderDirection { get; set; }

        [JsonProperty]
        public List<string> OrderFirstList { get; set; }

        [JsonProperty]
        public List<string> OrderLastList { get; set; }

        [JsonProperty]
        public List<TypeExportModel> TypeList { get; set; }
        
        [JsonProperty]
        public string OmniClassNumber { get; set; }

        /// <summary>
        /// Starts every list empty, so a fresh model can be filled or serialized without null
        /// checks.
        /// </summary>
        internal FamilyProcessModel()
        {
            ExportList = new List<ParameterExportModel>();
            DeleteList = new List<string>();
            OrderFirstList = new List<string>();
            OrderLastList = new List<string>();
            TypeList = new List<TypeExportModel>();
        }

        public static FamilyProcessModel LoadJson(string settingsJson)
        {
            var f = settingsJson;
            if (f.IsNotEmpty())
            {
                FamilyProcessModel model;
                try
                {
                    model = JsonConvert.DeserializeObject<FamilyProcessModel>(f);
                }
                catch (Exception)
                {
                    // Text that fails to parse as a whole model is read again as a bare array of
                    // parameter exports, so input like [{"ParameterName":"Width"}] yields a model
                    // with one export. An exception from this second parse is not caught.
                    model = new FamilyProcessModel();
                    model.ExportList = JsonConvert.DeserializeObject<List<ParameterExportModel>>(f);
                }
                return model;
            }
            return new FamilyProcessModel();
        }

        public string GetJson()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
    }
}
