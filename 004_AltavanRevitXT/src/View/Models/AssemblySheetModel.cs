/*
 * Describes a Revit assembly sheet: its name, title block symbol, viewport models and a flag for
 * deleting views already assigned to the sheet. Opt-in JSON serialization writes only members
 * marked JsonProperty, so the sheet and its viewports can be saved and loaded as one object graph.
 */
using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;

using Altavan.Library.Extensions;
using Newtonsoft.Json;
using System.Reflection;

namespace Altavan.RevitXT.View.Models
{
    /// <summary>
    /// Opt-in serialization saves only members marked JsonProperty.
    /// </summary>
    [System.Reflection.Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    [JsonObject(MemberSerialization.OptIn)]
    internal class AssemblySheetModel
    {
        #region Property Names
        //general
        [JsonProperty]
        [System.ComponentModel.Category("General")]
        public const string NAME_PROPERTY = "Name";

        #endregion 

        /// <summary>
        /// Name of viewsheet
        /// </summary>
        [JsonProperty]
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Titleblock Type
        /// </summary>
        [JsonProperty]
        [System.ComponentModel.Category("General")]
        public FamilySymbolModel TitleBlockSymbol
        {
            get;
            set;
        }

        /// <summary>
        /// Views on sheet
        /// </summary>
        [JsonProperty]
        [System.ComponentModel.Category("Viewports")]
        public List<AssemblyViewportModel> Viewports
        {
            get;
            set;
        }
      
        /// <summary>
        /// Delete existing views assigned to sheet
        /// </summary>
        [JsonProperty]
        [System.ComponentModel.Category("Viewports")]
        public bool DeleteExisting { get; set; }

        /// <summary>
        /// Although internal, JsonProperty makes Newtonsoft.Json read and write it, so the stored
        /// version number round-trips with the sheet data.
        /// </summary>
        [JsonProperty]
        internal int Version
        {
            get;
            set;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public AssemblySheetModel()
        {
            // Newtonsoft.Json runs this constructor before filling values, so JSON without a
            // Version keeps 1 and JSON without Viewports leaves an empty list rather than null.
            Version = 1;
            Viewports = new List<AssemblyViewportModel>();
        }

        public override string ToString()
        {
            // Returns null while Name is unset.
            return Name;
        }

    }
}
