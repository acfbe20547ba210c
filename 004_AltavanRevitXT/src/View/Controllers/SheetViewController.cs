/*
 * Sets up a controller for sheet views that only passes the Revit application on to RvtController
 * and adds no members of its own.
 */
namespace Altavan.RevitXT.View.Controllers
{
	using Autodesk.Revit.DB;
	using Autodesk.Revit.DB.Structure;
	using Autodesk.Revit.UI;

	using Altavan.RevitXT.Library.Controllers;
	using Altavan.RevitXT.Library.Extensions;
	using Altavan.RevitXT.Properties;
	using Altavan.RevitXT.View.Models;

	using DevComponents.DotNetBar;

	using Newtonsoft.Json;

	internal class SheetViewController : RvtController
	{
		public SheetViewController(UIApplication uiapp) : base(uiapp)
		{
		}
	}
}
