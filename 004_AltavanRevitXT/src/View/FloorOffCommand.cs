/*
 * Hides the floor category in the active view by handing it to the shared Toggle helper with
 * visible set to false.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Altavan.RevitXT.Library.Extensions;
using Autodesk.Revit.Attributes;
using Altavan.RevitXT.Library;

namespace Altavan.RevitXT.View
{
	/// <summary>
	/// Turn floor off on active view.
	/// </summary>
	[Transaction(TransactionMode.Manual)]
	[Regeneration(RegenerationOption.Manual)]
	class FloorOffCommand : IExternalCommand
	{
		public Result Execute(
		  ExternalCommandData commandData,
		  ref string message,
		  ElementSet elements)
		{
			// Toggle handles the licence check, the view-template refusal and rollback.
			return Toggle.ToggleBIC(commandData, ref message, elements,
			  new BuiltInCategory[] {
							  BuiltInCategory.OST_Floors },
			  false);
		}
	}
}
