using Autodesk.Revit.DB;
using Altavan.Library.Extensions;
using Newtonsoft.Json;

namespace Altavan.RevitXT.View.Models
{
    /// <summary>
    /// Assembly view direction model
    /// </summary>
    [System.Reflection.Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    [JsonObject(MemberSerialization.OptIn)]
    public class AssemblyViewDirectionModel
    {
        [JsonProperty]
        public const string ORIENTATION_NAME_PROPERTY = "OrientationName";

        /// <summary>
        /// Orientation of view
        /// </summary>
        [JsonProperty]
        public AssemblyDetailViewOrientation Orientation
        {
            // Both properties are marked JsonProperty, so opt-in serialization writes the
            // orientation data for this model.
            get;
            set;
        }

        /// <summary>
        /// Orientation name of view
        /// </summary>
        [JsonProperty]
        public string OrientationName
        {
            get;
            set;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="orientation">Orientation of assembly view</param>
        /// <param name="empty">Empty value</param>
        /// <param name="customOrientation">Custom orientation</param>
        public AssemblyViewDirectionModel(AssemblyDetailViewOrientation orientation, bool empty, string customOrientation)
        {
            Orientation = orientation;
            // When empty is true, customOrientation is used as given. Otherwise the label comes
            // from the enum member name.
            if (empty)
            {
                OrientationName = customOrientation;
            }
            else
            {
                OrientationName = Orientation.ToString().CamelCaseToString();
            }
        }
    }
}
