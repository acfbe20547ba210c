/*
 * Wraps a Revit room element and copies its name and number, plus the path and file name of the
 * document that holds it, into plain string properties.
 */
using System.Reflection;
using Autodesk.Revit.DB;
using Altavan.RevitXT.Library.Extensions;
using Newtonsoft.Json;
using System.IO;

namespace Altavan.RevitXT.Annotation.Models
{
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    [JsonObject(MemberSerialization.OptIn)]
    class RoomModel
    {
        #region Public Fields

        /// <summary>
        /// These constants spell the names of the properties below.
        /// </summary>
        public const string NAME_PROPERTY = "Name";
        public const string NUMBER_PROPERTY = "Number";
        public const string LEVEL_PROPERTY = "Level";
        public const string DESCRIPTION_PROPERTY = "Description";
        public const string PATH_NAME_PROPERTY = "PathName";
        public const string FILE_NAME_PROPERTY = "FileName";

        #endregion Public Fields

        #region Public Properties

        // Proxy Revit element.
        public Element RvtElement { get; set; }

        public string Name { get; set; }

        public string Number { get; set; }

        public string Level { get; set; }

        /// <summary>
        /// Built on each read from Number and Name joined by one space: number 101 and name Office
        /// give "101 Office".
        /// </summary>
        public string Description => $"{Number} {Name}";

        public string PathName { get; set; }

        public string FileName { get; set; }

        #endregion Public Properties

        #region Public Constructors


        // This is almost just a wrapper for the Revit element.
        public RoomModel(Element element)
        {
            // The element must not be null, since its parameters and document are read
            // immediately.
            RvtElement = element;
            Name = RvtElement.ParseParameter(BuiltInParameter.ROOM_NAME);
            Number = RvtElement.ParseParameter(BuiltInParameter.ROOM_NUMBER);
            PathName = RvtElement.Document.PathName;
            // FileName keeps only the last part of the document path; for example, a\b.rvt gives
            // b.rvt.
            FileName = Path.GetFileName(PathName);
        }

        // For serialization by JSON.NET.
        public RoomModel()
        {
        }

        #endregion Public Constructors
    }
}
