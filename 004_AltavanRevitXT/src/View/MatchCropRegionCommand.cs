/*
 * Opens the crop region matching dialog for the active document when its active view is a plan
 * view, inside one transaction named after the command. Any other view type, or an exception,
 * rolls the transaction back and fails the command with a message.
 */
using System;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Altavan.Library;
using Altavan.RevitXT.Library;

namespace Altavan.RevitXT.View
{
  [Regeneration(RegenerationOption.Manual)]
  [Transaction(TransactionMode.Manual)]
  public class MatchCropRegionCommand : IExternalCommand
  {
    #region IExternalCommand  Members

    public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
    {
      // This uses a plain Revit transaction rather than the MyTransaction wrapper that the other
      // commands use.
      using (var transaction = new Transaction(commandData.Application.ActiveUIDocument.Document))
      {
        transaction.Start("MatchCropRegionCommand");

        try
        {
          // The licence check runs after the transaction has started, so this path has to roll the
          // transaction back itself before returning.
          if (!Msg.License)
          {
            transaction.RollBack();
            message = Msg.NoLicenseMsg();
            return Result.Failed;
          }
          var doc = commandData.Application.ActiveUIDocument.Document;

          if (doc.ActiveView.IsPlanView())
          {
            var form = new MatchCropRegionForm(doc);

            var window = ProcessFocus.GetCurrentProcessHandle();
            form.ShowDialog(window);
          } else
          {
            transaction.RollBack();
            message = Locale._T("Command can only be used in PlanView!");
            return Result.Failed;
          }

          transaction.Commit();
          return Result.Succeeded;
        } catch (Exception ex)
        {
          transaction.RollBack();
          message = ex.Message;
          return Result.Failed;
        }
      }
    }
    #endregion
  }
}
