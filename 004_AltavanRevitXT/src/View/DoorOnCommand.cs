/*
 * Shows the door category in the active view again by handing it to the shared Toggle helper with
 * visible set to true.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Altavan.RevitXT.Library.Extensions;
using Autodesk.Revit.Attributes;
using Altavan.RevitXT.Library;

namespace Altavan.RevitXT.View
{
  /// <summary>
  /// Turn door visible on active view.
  /// </summary>
  [Transaction(TransactionMode.Manual)]
  [Regeneration(RegenerationOption.Manual)]
  class DoorOnCommand : IExternalCommand
  {
    public Result Execute(
      ExternalCommandData commandData,
      ref string message,
      ElementSet elements)
    {
      // Any failure comes back through message with Result.Failed and leaves the view unchanged.
      return Toggle.ToggleBIC(commandData, ref message, elements,
        new BuiltInCategory[] {
              BuiltInCategory.OST_Doors},
        true);
    }
  }
}
