using System;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Altavan.RevitXT.Library;

namespace Altavan.RevitXT.View
{
  /// <summary>
  /// Sheet/View Set Editor.
  /// </summary>
  [Transaction(TransactionMode.Manual)]
  [Regeneration(RegenerationOption.Manual)]
  [System.Reflection.Obfuscation(Feature = "renaming", ApplyToMembers = false)]
  class SheetViewSetEditorCommand : IExternalCommand
  {
    public Result Execute(
      ExternalCommandData commandData,
      ref string message,
      ElementSet elements)
    {
      // Checked before any transaction is opened, so an unlicensed run leaves nothing to roll
      // back.
      if (!Msg.License)
      {
        message = Msg.NoLicenseMsg();
        return Result.Failed;
      }

      #region Set Focus
      Document doc = commandData.Application.ActiveUIDocument.Document;
      // The handle is fetched but not used further here.
      IntPtr handle = Altavan.Library.ProcessFocus.GetCurrentProcessHandle();
      #endregion

      using (MyTransaction tr = new MyTransaction(doc))
      {
        // The undo name is prefixed with the product name.
        tr.Start(string.Format("{0}: Sheet/View Set Editor", Msg.ProductName));

        try
        {
          #region Commit
          // The transaction holds no changes here, so committing only closes it.
          tr.Commit();
          #endregion
        }
        catch (Exception ex)
        {
          #region RollBack
          tr.RollBack();
          #endregion

          // The exception text becomes the message Revit shows for the failed command.
          message = ex.Message;
          // Result as Failed = Revit does not checkpoint the document and 
          // returns to the state right after the last successful 
          // Commit within the transaction.
          return Result.Failed;
        }
      }
      return Result.Succeeded;
    }
  }
}
