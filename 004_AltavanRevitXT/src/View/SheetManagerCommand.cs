/*
 * Shows the sheet manager dialog modally over the Revit window after a licence check. It runs
 * inside one transaction on the active document, which commits when the dialog closes and rolls
 * back on an exception, whose text becomes the failure message.
 */
using System;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Altavan.Library;
using Altavan.RevitXT.Library;
using System.Reflection;

namespace Altavan.RevitXT.View
{
  [Regeneration(RegenerationOption.Manual)]
  [Transaction(TransactionMode.Manual)]
  [Obfuscation(ApplyToMembers = false, Feature = "renaming")]
  public class SheetManagerCommand : IExternalCommand
  {
    #region IExternalCommand  Members

    Result IExternalCommand.Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
    {
      if (!Msg.License)
      {
        message = Msg.NoLicenseMsg();
        return Result.Failed;
      }

      var app = commandData.Application;
      var doc = app.ActiveUIDocument.Document;
      var window = ProcessFocus.GetCurrentProcessHandle();

      // Any changes the dialog makes to the document belong to this transaction and are undone
      // together if it rolls back.
      using (var transaction = new MyTransaction(doc))
      {
        transaction.Start(Msg.ProductName + ": Sheet Manager");
        try
        {
          var form = new SheetManagerForm(app);
          form.ShowDialog(window);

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
