/*
 * Holds a room's name, number and document path for listing; the values are read once at
 * construction and do not follow later edits to the room. Description joins number and name, so
 * Number "101" and Name "Office" give "101 Office". Level is never set here, and the parameterless
 * constructor leaves every property null.
 */
using Autodesk.Revit.DB;
using Altavan.RevitXT.Library.Extensions;
using System.Reflection;

namespace Altavan.RevitXT.Annotation.Models
{
    /// <summary>
    /// Store settings for UI, which then can be dumped to Json in StringExtension
    /// Please refer to http://www.newtonsoft.com/json/help/html/T_Newtonsoft_Json_JsonObjectAttribute.htm
    /// </summary>
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    [Newtonsoft.Json.JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
    internal class RoomModel
    {
        public const string NAME_PROPERTY = "Name";
        public const string NUMBER_PROPERTY = "Number";
        public const string LEVEL_PROPERTY = "Level";

        public const string DESCRIPTION_PROPERTY = "Description";

        public const string PATH_NAME_PROPERTY = "PathName";
        public const string FILE_NAME_PROPERTY = "FileName";

        public Element RvtElement { get; set; }

        public string Name { get; set; }

        public string Number { get; set; }

        public string Level { get; set; }

        public string Description { get { return string.Format("{0} {1}", Number, Name); } }

        public string PathName { get; set; }

        public string FileName { get; set; }

        public RoomModel(Element element)
        {
            RvtElement = element;

            Name = RvtElement.ParseParameter(BuiltInParameter.ROOM_NAME);
            Number = RvtElement.ParseParameter(BuiltInParameter.ROOM_NUMBER);

            PathName = RvtElement.Document.PathName;
            FileName = System.IO.Path.GetFileName(PathName);
        }

        public RoomModel()
        {
            
        }
    }
}
