/*
 * Shows, in the active view, every category whose enum name contains "Tag", collecting them at run
 * time and passing them to Toggle with visible set to true.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Altavan.RevitXT.Library.Extensions;
using System.Collections.Generic;
using Autodesk.Revit.Attributes;
using Altavan.RevitXT.Library;

namespace Altavan.RevitXT.View
{
  /// <summary>
  /// Turn tag visible on active view.
  /// </summary>
  [Transaction(TransactionMode.Manual)]
  [Regeneration(RegenerationOption.Manual)]
  class TagOnCommand : IExternalCommand
  {
    public Result Execute(
      ExternalCommandData commandData,
      ref string message,
      ElementSet elements)
    {
      List<BuiltInCategory> bics = new List<BuiltInCategory>();

      foreach (BuiltInCategory bic in Enum.GetValues(typeof(BuiltInCategory)))
      {
        // An enum value with no matching category in the document still gets collected here, but
        // Toggle's null check skips it, so extra matches only cost a lookup.
        if (bic.ToString().Contains("Tag"))
        {
          bics.Add(bic);
        }
      }

      return Toggle.ToggleBIC(commandData, ref message, elements,
        bics.ToArray(), true);
    }
  }
}
