/*
 * Pairs a Revit element with display values (name, number, level) and the path and file name of
 * the document that holds it. The string constants spell out the property names.
 */
using Autodesk.Revit.DB;
using System.Reflection;
using Newtonsoft.Json;

using System.IO;

namespace Altavan.RevitXT.BELNETRO.ReloadFamilies.Models
{
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    [JsonObject(MemberSerialization.OptIn)]
    internal class ReloadFamiliesModel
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

		/// <summary>
		/// Joins number and name with a space, so Number "101" and Name "Lobby" give "101 Lobby".
		/// </summary>
		public string Description => $"{Number} {Name}";

		public string PathName { get; set; }

		public string FileName { get; set; }

		/// <summary>
		/// The element must not be null, because its document is read at once.
		/// </summary>
		public ReloadFamiliesModel(Element element)
        {
            RvtElement = element;
            PathName = RvtElement.Document.PathName;
            // Keeps only the last path segment, so "C:\Jobs\a.rvt" gives "a.rvt". An empty path
            // gives an empty file name.
            FileName = Path.GetFileName(PathName);
        }

		public ReloadFamiliesModel()
		{
		}
    }
}
