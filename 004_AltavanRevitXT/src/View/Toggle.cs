/*
 * Hides or shows whole categories in the active view within one undoable transaction, for every
 * On/Off command here. The public overload opens the transaction and checks the licence, and the
 * internal overload does the work and ends the transaction itself on every path.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Altavan.RevitXT.Library.Extensions;

namespace Altavan.RevitXT.View
{
  class Toggle
  {
    public static Result ToggleBIC(ExternalCommandData commandData, ref string message, ElementSet elements, BuiltInCategory[] bics, bool visible)
    {
      using (Transaction tr = new Transaction(
        commandData.Application.ActiveUIDocument.Document))
      {
        tr.Start("Toggle");
        // The licence check runs after Start, so a refusal must roll back the open transaction
        // before it returns.
        if (!Msg.License)
        {
          tr.RollBack();
          message = Msg.NoLicenseMsg();
          return Result.Failed;
        }
        return ToggleBIC(tr, commandData.Application.ActiveUIDocument, ref message, bics, visible);
      }
    }

    /// <summary>
    /// The work behind the licence check, in the started transaction, which it commits, or rolls back when
    /// it refuses or fails.
    /// </summary>
    internal static Result ToggleBIC(Transaction tr, UIDocument uidoc, ref string message, BuiltInCategory[] bics, bool visible)
    {
      try
      {
        Document doc = uidoc.Document;

        // A view that has a template gets its category visibility from that template, so the
        // toggle is refused here.
        if (doc.ActiveView.ViewTemplateId != ElementId.InvalidElementId)
        {
          tr.RollBack();
          message = "Can not toggle category, since active view is driven by View Template.";
          return Result.Failed;
        }

        foreach (BuiltInCategory bic in bics)
        {
          Category cat = doc.Settings.Categories.get_Item(bic);
          // A category the document lacks comes back null and is skipped, and an empty array just
          // commits an empty transaction.
          if (null != cat)
          {
            doc.ActiveView.ToggleCategory(uidoc, new Library.Data.CategoryData2(cat), visible);
          }
        }

        tr.Commit();
      }
      catch (Exception ex)
      {
        tr.RollBack();
        message = ex.Message;
        return Result.Failed;
      }
      return Result.Succeeded;
    }
  }
}
