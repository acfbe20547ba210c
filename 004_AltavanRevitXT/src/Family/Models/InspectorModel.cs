/*
 * Wraps one Revit element together with the path and file name of the document that owns it. The
 * element constructor stores the element and derives FileName from the document path. The
 * parameterless constructor leaves every member unset. Name, Number and Level are plain settable
 * strings that Description combines.
 */
using System.Linq.Expressions;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.IO;
using Newtonsoft.Json;
using System.Reflection;

namespace Altavan.RevitXT.Family.Models
{
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    [JsonObject(MemberSerialization.OptIn)]
    class InspectorModel
    {
        /// <summary>
        /// 
        /// Getter & Setter
        /// 
        /// </summary>

        public Element RvtElement { get; set; }
        /// <summary>
        /// 
        /// Constants
        /// 
        /// </summary>

        public const string NAME_PROPERTY = "Name";
        public const string NUMBER_PROPERTY = "Number";
        public const string LEVEL_PROPERTY = "Level";
        public const string DESCRIPTION_PROPERTY = "Description";
        public const string PATH_NAME_PROPERTY = "PathName";
        public const string FILE_NAME_PROPERTY = "FileName";
        /// <summary>
        /// 
        /// Property
        /// 
        /// </summary>

        public string Name { get; set; }
        public string Number { get; set; }
        public string Level { get; set; }
        public string Description
        {
            get
            {
                // For example, Number "101" and Name "Lobby" give "101 Lobby".
                return string.Format("{0} {1}", this.Number, this.Name);
            }
        }
        public string PathName { get; set; }
        public string FileName { get; set; }
        /// <summary>
        /// 
        /// Constructor
        /// 
        /// </summary>
            
        public InspectorModel(Element element)
        {
            this.RvtElement = element;
            this.PathName = this.RvtElement.Document.PathName;
            // Path.GetFileName keeps only the last path segment, and returns an empty string when
            // PathName is empty.
            this.FileName = Path.GetFileName(this.PathName);
        }
        /// <summary>
        /// 
        /// Empty Constructor
        /// used for Serialization
        /// 
        /// </summary>

        public InspectorModel() { }
    }
}
