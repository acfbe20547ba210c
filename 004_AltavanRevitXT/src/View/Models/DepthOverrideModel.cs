using Autodesk.Revit.DB;
using System;

namespace Altavan.RevitXT.View.Models
{
    /// <summary>
    /// Model for a depth override ui
    /// </summary>
    [System.Reflection.Obfuscation(ApplyToMembers = true, Feature = "renaming")]
    class DepthOverrideModel
    {
        /// <summary>
        /// Wrapped object
        /// </summary>
        public Element RvtElement { get; set; }

        /// <summary>
        /// Distance of validity
        /// </summary>
        public double Distance { get; set; }

        /// <summary>
        /// Depth Override Model
        /// </summary>
        /// <param name="elem">Object to store in the model</param>
        /// <param name="distance">Default distance of validity</param>
        public DepthOverrideModel(Element elem, double distance)
        {
            // Keeps the caller's element reference and distance exactly as given, with no range
            // check.
            RvtElement = elem;
            Distance = distance;
        }
    }
}
