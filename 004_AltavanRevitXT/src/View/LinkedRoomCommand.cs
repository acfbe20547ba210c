/*
 * For each Revit link type in the active document, finds each document in the application's
 * document set whose title equals the link type's name. It appends a suffix to the name of every
 * room in that document and shows the room numbers and new names in a task dialog. Edits to the
 * active document go through the outer transaction, and any other document gets a transaction of
 * its own, committed before the outer one.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Altavan.Library.Extensions;
using Altavan.RevitXT.Library;

namespace Altavan.RevitXT.View
{
  using Altavan.Library;

  [Regeneration(RegenerationOption.Manual)]
  [Transaction(TransactionMode.Manual)]
  [Obfuscation(ApplyToMembers = false, Feature = "renaming")]
  internal class LinkedRoomCommand : IExternalCommand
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

      ProcessFocus.GetCurrentProcessHandle();

      using (var transaction = new MyTransaction(doc))
      {
        transaction.Start(Msg.ProductName + ": Linked Room");
        try
        {
          var collector = new FilteredElementCollector(doc);
          foreach (var element in collector.OfCategory(BuiltInCategory.OST_RvtLinks)
            .OfClass(typeof(RevitLinkType)).ToElements())
          {
            var linkType = element as RevitLinkType;
            var dispMsg = string.Empty;
            // dispMsg is reset per link type but not per document, so when two documents share the
            // link's title, the second dialog also lists the rooms of the first.
            foreach (Document document in app.Application.Documents)
            {
              if (document.Title.Equals(linkType.Name))
              {
                var elementCollector = new FilteredElementCollector(document);
                var roomFilter = new ElementCategoryFilter(BuiltInCategory.OST_Rooms);
                // No separate transaction is opened for the active document, because it is already
                // inside the outer one; the using statement accepts the null.
                using (var linkTransaction = document.Equals(doc) ? null : new Transaction(document, Msg.ProductName + ": Linked Room"))
                {
                  if (linkTransaction != null)
                    linkTransaction.Start();
                  foreach (var elemet in elementCollector.WherePasses(roomFilter).ToElements())
                  {
                    var room = elemet as Room;
                    room.Name = room.Name + " lnked";
                    dispMsg = dispMsg + "\n" + room.Number + " :: " + room.Name;
                  }
                  if (linkTransaction != null)
                    linkTransaction.Commit();
                }
                TaskDialog.Show("Wall Level", document.PathName + " : " + dispMsg);
              }
            }
          }

          // The renames are made inside documents reached through the application, not only the
          // active document; each other document gets its own transaction, committed above.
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
