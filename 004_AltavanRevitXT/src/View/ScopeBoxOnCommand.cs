/*
 * Shows the OST_VolumeOfInterest category in the active view again by passing it to the shared
 * Toggle helper with visible set to true.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Altavan.RevitXT.Library.Extensions;
using Autodesk.Revit.Attributes;
using Altavan.RevitXT.Library;

namespace Altavan.RevitXT.View
{
  /// <summary>
  /// Turn scope box visible on active view.
  /// </summary>
  [Transaction(TransactionMode.Manual)]
  [Regeneration(RegenerationOption.Manual)]
  class ScopeBoxOnCommand : IExternalCommand
  {
    public Result Execute(
      ExternalCommandData commandData,
      ref string message,
      ElementSet elements)
    {
      // Any failure comes back through message with Result.Failed and leaves the view as it was.
      return Toggle.ToggleBIC(commandData, ref message, elements,
        new BuiltInCategory[] {
              BuiltInCategory.OST_VolumeOfInterest},
        true);
    }
  }
}
