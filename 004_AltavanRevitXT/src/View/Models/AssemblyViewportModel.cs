using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

using Altavan.RevitXT.View.Controllers;
using Autodesk.Revit.DB.Architecture;
using static Altavan.RevitXT.Library.Selection;
using static Altavan.RevitXT.Library.Geometry;
using Newtonsoft.Json;

namespace Altavan.RevitXT.View.Models
{
    /// <summary>
    /// Only members marked JsonProperty are saved. The ViewTemplate list of Revit views is not
    /// saved, but the ViewTemplateNames string is.
    /// </summary>
    [System.Reflection.Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    [JsonObject(MemberSerialization.OptIn)]
    internal class AssemblyViewportModel
    {
        #region Property names
        //general
        [JsonProperty]
        [System.ComponentModel.Category("General")]
        public const string NAME_PROPERTY = "Name";
        #endregion

        /// <summary>
        /// Name of viewport
        /// </summary>
        [JsonProperty]
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// X position of a view
        /// </summary>
        [JsonProperty]
        [System.ComponentModel.Category("Graphics")]
        [System.ComponentModel.Description("X position of a view.")]
        [DevComponents.DotNetBar.PropertyDoubleEditor]
        public double CenterX
        {
            // CenterX and CenterY are edited as doubles in the property grid and saved as they
            // are.
            get;
            set;
        }

        /// <summary>
        /// Y position of a view
        /// </summary>
        [JsonProperty]
        [System.ComponentModel.Category("Graphics")]
        [System.ComponentModel.Description("Y position of a view")]
        [DevComponents.DotNetBar.PropertyDoubleEditor]
        public double CenterY
        {
            get;
            set;
        }

        /// <summary>
        /// View templates
        /// </summary>
        [JsonProperty]
        [System.ComponentModel.Browsable(false)]
        public string ViewTemplateNames { get; set; }

        /// <summary>
        /// View templates
        /// </summary>
        [System.ComponentModel.Category("Graphics")]
        public List<Autodesk.Revit.DB.View> ViewTemplate { get; set; }

        /// <summary>
        /// View view directions
        /// </summary>
        [JsonProperty]
        [System.ComponentModel.Category("Graphics")]
        public AssemblyViewDirectionModel ViewDirection { get; set; }

        /// <summary>
        /// Non-public members marked JsonProperty are still serialized. A stored value replaces the
        /// one the constructor sets.
        /// </summary>
        [JsonProperty]
        internal int Version
        {
            get;
            set;
        }


        public AssemblyViewportModel()
        {
            // ViewTemplate is never deserialized, so after loading it stays as this empty list.
            ViewTemplate = new List<Autodesk.Revit.DB.View>();
            Version = 1;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
