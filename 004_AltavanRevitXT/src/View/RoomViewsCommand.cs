/*
 * Creates views for rooms and MEP spaces. The rooms come from the current selection, or from a
 * selection dialog when none are selected, and the room views dialog then opens with a controller
 * built from them. Family documents and a missing licence are refused before any transaction
 * starts. The views dialog's work is committed as one transaction.
 */
using System;
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.UI.Selection;
using Altavan.Library;
using Altavan.RevitXT.Library;
using Altavan.RevitXT.View.Controllers;

namespace Altavan.RevitXT.View
{
  using Altavan.Library.Extensions;

  [Regeneration(RegenerationOption.Manual)]
  [Transaction(TransactionMode.Manual)]
  internal class RoomViewsCommand : IExternalCommand
  {
    #region IExternalCommand  Members

    Result IExternalCommand.Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
    {
      var app = commandData.Application;
      var uidoc = app.ActiveUIDocument;
      var doc = uidoc.Document;
      var activeView = uidoc.ActiveView;
      var selection = uidoc.Selection;

      if (!Msg.License)
      {
        message = Msg.NoLicenseMsg();
        return Result.Failed;
      }

      if (doc.IsFamilyDocument)
      {
        message = Msg.NotWorkingInFamilyDocument();
        return Result.Failed;
      }

      using (var transaction = new MyTransaction(doc))
      {
        transaction.Start(Msg.ProductName + ": Room Views");
        try
        {
          // The predicate receives an integer and matches the values of the room and space
          // categories; an enum's GetHashCode returns its underlying value.
          Func<int, bool> isSelected = (x => x == BuiltInCategory.OST_Rooms.GetHashCode() ||
                                             x == BuiltInCategory.OST_MEPSpaces.GetHashCode());
          var elements2 = selection.FilterSelectionSet(isSelected, doc);
          if (elements2.Count == 0)
          {
            var form = new RoomViewsSelectionForm(app);
            if (form.ShowDialog() == DialogResult.OK)
            {
              elements2 = form.SelectedElements;
            } else
            {
              // Cancelling the selection dialog ends the command as a success without calling
              // Commit.
              return Result.Succeeded;
            }
          }

          // This is reached when the selection dialog closed with OK but nothing was chosen.
          if (elements2.Count == 0)
          {
            message = Locale._T("Please select at least one room.");
            return Result.Failed;
          }

          var controller = new RoomViewsController(app, elements2);
          // This only shows an information message; the views dialog still opens when the active
          // view is the project browser.
          if (controller.ActiveView.ViewType == ViewType.ProjectBrowser)
          {
            Messages.ShowInfo(Locale._T("Active View"),
                              Locale._T("Please activate Plan View, 3D or RCP view to create room views."));
          }

          var form2 = new RoomViewsForm(app, elements2) { Controller = controller };
          form2.ShowDialog();
          transaction.Commit();
        } catch (Exception ex)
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
