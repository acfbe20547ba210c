/*
 * Wraps one Revit element for the rebar visibility commands, holding it both as an Element and as
 * a Rebar, together with the path and file name of its document.
 */
namespace Altavan.RevitXT.Structure.Models
{
	using System.IO;
	using System.Reflection;

	using Autodesk.Revit.DB;
	using Autodesk.Revit.DB.Structure;
	using Altavan.RevitXT.Library.Extensions;

	using Newtonsoft.Json;

	[Obfuscation(Feature = "renaming", ApplyToMembers = true)]
	[JsonObject(MemberSerialization.OptIn)]
	internal class RebarVisibilityModel
	{
		public const string NAME_PROPERTY = "Name";

		public const string NUMBER_PROPERTY = "Number";

		public const string LEVEL_PROPERTY = "Level";

		public const string DESCRIPTION_PROPERTY = "Description";

		public const string PATH_NAME_PROPERTY = "PathName";

		public const string FILE_NAME_PROPERTY = "FileName";

		public Element RvtElement { get; set; }

		public Rebar RvtRebar { get; set; }

		public string Name { get; set; }

		public string Number { get; set; }

		public string Level { get; set; }

		/// <summary>
		/// Joins Number and Name with a space, e.g. Number "5" and Name "B1" give "5 B1".
		/// </summary>
		public string Description => $"{this.Number} {this.Name}";

		public string PathName { get; set; }

		public string FileName { get; set; }

		public RebarVisibilityModel(Element element)
		{
			this.RvtElement = element;
			// RvtRebar is null when the element is not a Rebar.
			this.RvtRebar = this.RvtElement as Rebar;
			this.PathName = this.RvtElement.Document.PathName;
			this.FileName = Path.GetFileName(this.PathName);
		}

		/// <summary>
		/// Leaves every property unset, including the element and its rebar.
		/// </summary>
		public RebarVisibilityModel()
		{
		}
	}
}
