/*
 * Captures a door, window or other element's Mark, room links and insertion point, and writes a
 * new Mark back with SetMark. The constructor reads two optional Yes/No parameters by name. When
 * "Reverse Mark" is on, the to-room and from-room are swapped before they are stored, so
 * CompareByBic, which matches the element against a room id by category, sees the flipped sides.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Altavan.Library.Extensions;
using Altavan.RevitXT.Library;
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
    internal class DoorModel
    {
        public const string NAME_PROPERTY = "Name";
        public const string Mark_PROPERTY = "Mark";
        public const string LEVEL_PROPERTY = "Level";

        public const string DESCRIPTION_PROPERTY = "Description";

        public const string PATH_NAME_PROPERTY = "PathName";
        public const string FILE_NAME_PROPERTY = "FileName";

        public Element RvtElement { get; set; }

        public string Name { get; set; }

        public string Mark { get; set; }

        public string Level { get; set; }

        /// <summary>
        /// Each of the three room ids stays null when the matching room lookup in the constructor
        /// returns null; CompareByBic checks for null before comparing.
        /// </summary>
        public ElementId RvtToRoomId { get; set; }

        public ElementId RvtFromRoomId { get; set; }

        public ElementId RvtRoomId { get; set; }

        public string Description { get { return string.Format("{0} {1}", Mark, Name); } }

        public string PathName { get; set; }

        public string FileName { get; set; }

        public bool IgnoreRenumber { get; set; }

        public bool ReverseMark { get; set; }

        /// <summary>
        /// Set to XYZ.Zero for elements that are not point-based, so it is never null after the
        /// element constructor.
        /// </summary>
        public XYZ Insertion { get; set; }

        public DoorModel(Element element)
        {
            RvtElement = element;

            Mark = RvtElement.ParseParameter(BuiltInParameter.ALL_MODEL_MARK, string.Empty);

            var newRoom = element.GetToRoom();
            if (newRoom != null)
            {
                RvtToRoomId = newRoom.Id;
            }

            newRoom = element.GetFromRoom();
            if (newRoom != null)
            {
                RvtFromRoomId = newRoom.Id;
            }

            newRoom = element.GetRoom();
            if (newRoom != null)
            {
                RvtRoomId = newRoom.Id;
            }

            PathName = RvtElement.Document.PathName;
            FileName = System.IO.Path.GetFileName(PathName);

            var locPoint = element.Location as LocationPoint;
            if (locPoint != null)
            {
                Insertion = locPoint.Point;
            }
            else
            {
                Insertion = XYZ.Zero;
            }

            // A parameter with this name counts only when it is of Yes/No type; otherwise
            // IgnoreRenumber keeps its default of false.
            var parameter = element.GetParameterByName("Ignore Renumber");
            if (parameter != null)
            {
                if (parameter.Definition.ParameterType == ParameterType.YesNo)
                {
                    this.IgnoreRenumber = parameter.AsInteger().ToBool();
                }
            }

            parameter = element.GetParameterByName("Reverse Mark");
            if (parameter != null)
            {
                if (parameter.Definition.ParameterType == ParameterType.YesNo)
                {
                    this.ReverseMark = parameter.AsInteger().ToBool();

                    // The swap happens once, at construction; a later change to ReverseMark does
                    // not flip the ids back.
                    if (ReverseMark == true)
                    {
                        //flip rooms
                        var id = RvtFromRoomId;
                        RvtFromRoomId = RvtToRoomId;
                        RvtToRoomId = id;
                    }
                }
            }
        }

        public DoorModel()
        {

        }

        /// <summary>
        /// Writes only to the element; the Mark property keeps the value read at construction.
        /// </summary>
        public void SetMark(string mark)
        {
            RvtElement.SetParameter(BuiltInParameter.ALL_MODEL_MARK, mark);
        }

        /// <summary>
        /// Windows match when either side is the given room. Doors use the to-room when toRoom is
        /// set and fall back to the from-room when the to-room is null, and the other way round
        /// otherwise. All other categories use RvtRoomId. For example, a door with no to-room and
        /// from-room 5, asked with toRoom true and roomId 5, returns true. roomId is dereferenced,
        /// so it must not be null.
        /// </summary>
        internal bool CompareByBic(BuiltInCategory bic, ElementId roomId, bool toRoom)
        {
            switch (bic)
            {
                case BuiltInCategory.OST_Windows:
                    return (RvtFromRoomId != null && RvtFromRoomId.IntegerValue == roomId.IntegerValue) ||
                        (RvtToRoomId != null && RvtToRoomId.IntegerValue == roomId.IntegerValue);
                case BuiltInCategory.OST_Doors:
                    if (toRoom == true)
                    {
                        if (RvtToRoomId == null)
                        {
                            return RvtFromRoomId != null && RvtFromRoomId.IntegerValue == roomId.IntegerValue;
                        }
                        else
                        {
                            return RvtToRoomId != null && RvtToRoomId.IntegerValue == roomId.IntegerValue;
                        }
                    }
                    else
                    {
                        if (RvtFromRoomId == null)
                        {
                            return RvtToRoomId != null && RvtToRoomId.IntegerValue == roomId.IntegerValue;
                        }
                        else
                        {
                            if (RvtFromRoomId != null)
                            {
                                return RvtFromRoomId.IntegerValue == roomId.IntegerValue;
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }

                default:
                    return RvtRoomId != null && RvtRoomId.IntegerValue == roomId.IntegerValue;
            }
        }
    }
}
