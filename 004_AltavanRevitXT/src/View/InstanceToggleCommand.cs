/*
 * Opens the category toggle dialog as a modal window over the Revit process window, after a
 * licence check, and wraps everything the dialog does in one transaction. A normal close commits
 * it, while an exception rolls it back and returns the exception text as the failure message.
 */
using System;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.DB;
using Altavan.RevitXT.Library;
using System.Windows.Forms;
using Altavan.Library;

namespace Altavan.RevitXT.View
{
  using Altavan.Library.Extensions;

  [Regeneration(RegenerationOption.Manual)]
  [Transaction(TransactionMode.Manual)]
  internal class InstanceToggleCommand : IExternalCommand
  {
    #region IExternalCommand  Members

    public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
    {
      if (!Msg.License)
      {
        message = Msg.NoLicenseMsg();
        return Result.Failed;
      }

      var app = commandData.Application;
      var doc = app.ActiveUIDocument.Document;
      var window = app.ActiveUIDocument;

      // Returns before any transaction starts when the dialog is already open, so a second
      // invocation opens no second copy and does not report a failure.
      if (CategoryToggleForm.IsShown) return Result.Succeeded;
      using (var transaction = new MyTransaction(doc))
      {
        transaction.Start(Msg.ProductName + ": Toggle");
        try
        {
          var thisWindow = ProcessFocus.GetCurrentProcessHandle();

          var form = new CategoryToggleForm(commandData.Application, false);
          form.ShowDialog(thisWindow);

          transaction.Commit();
        }
        catch (Exception ex)
        {
          transaction.RollBack();
          message = ex.Message;

          return Result.Failed;
        }
      }
      return Result.Succeeded;
    }

    #endregion
  }
}
