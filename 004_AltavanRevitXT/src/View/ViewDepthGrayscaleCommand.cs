/*
 * Shows the view depth grayscale dialog modally over the Revit window after a licence check. The
 * dialog runs inside one transaction named View Depth Override, committed when the dialog closes
 * normally. An exception rolls the transaction back and fails the command with the exception text
 * as its message.
 */
using System;
using System.Reflection;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Altavan.Library;
using Altavan.Library.Extensions;
using Altavan.RevitXT.Library;
using Altavan.RevitXT.Library.Extensions;

namespace Altavan.RevitXT.View
{
  [Regeneration(RegenerationOption.Manual)]
  [Transaction(TransactionMode.Manual)]
  [Obfuscation(ApplyToMembers = false, Feature = "renaming")]
  internal class ViewDepthGrayscaleCommand : IExternalCommand
  {
    #region IExternalCommand  Members

    public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
    {
      // Returns before the document or window is touched when no licence is present.
      if (!Msg.License)
      {
        message = Msg.NoLicenseMsg();
        return Result.Failed;
      }

      var app = commandData.Application;
      var doc = app.ActiveUIDocument.Document;
      var view = doc.ActiveView;

      var window = ProcessFocus.GetCurrentProcessHandle();

      using (var transaction = new MyTransaction(doc))
      {
        transaction.Start(Msg.ProductName + ": View Depth Override");
        try
        {
          var form = new ViewDepthGrayscaleForm(app);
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
