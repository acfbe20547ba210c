/*
 * Hides dimensions and spot elevations together in the active view, in one Toggle call with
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
  /// Turn Dimension off on active view.
  /// </summary>
  [Transaction(TransactionMode.Manual)]
  [Regeneration(RegenerationOption.Manual)]
  class DimensionOffCommand : IExternalCommand
  {
    public Result Execute(
      ExternalCommandData commandData,
      ref string message,
      ElementSet elements)
    {
      // Both categories change in the same transaction, and a category the document lacks is
      // skipped rather than failing the call.
      return Toggle.ToggleBIC(commandData, ref message, elements,
        new BuiltInCategory[] {
              BuiltInCategory.OST_Dimensions ,
              BuiltInCategory.OST_SpotElevations,
            },
        false);
    }
  }
}
