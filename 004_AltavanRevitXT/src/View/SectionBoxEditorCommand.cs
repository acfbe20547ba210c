/*
 * Opens the section box editor for the active 3D view, positioned relative to the host window. A
 * first, throwaway transaction switches the section box on and reads the id of the section box
 * element in that view. That transaction is rolled back, and only the id's integer value is kept
 * and passed to the editor. The editor then runs in a second transaction, which is committed when
 * the editor closes.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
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
  public class SectionBoxEditorCommand : IExternalCommand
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
      var uidoc = app.ActiveUIDocument;
      var doc = uidoc.Document;
      var view = doc.ActiveView;
      var view3d = uidoc.ActiveView as View3D;
      // The selection is captured before the probe transaction and restored once the second
      // transaction begins.
      var elements2 = uidoc.Selection.GetElements(doc);
      if (!view.Is3DView())
      {
        message = Locale._T("Active view is not 3D view!");
        return Result.Failed;
      }

      var counter = 0;

      using (var transInit = new MyTransaction(doc))
      {
        transInit.Start("Get Section Box");

        view3d.IsSectionBoxActive = true;
        var collector = new FilteredElementCollector(doc);
        foreach (var element in collector.OfCategory(BuiltInCategory.OST_SectionBox))
        {
          // Graphics are updated and the views refreshed before the view-scoped collector below
          // runs.
          element.UpdateGraphics(doc);
        }

        app.RefreshViews();
        var collector2 = new FilteredElementCollector(doc, view3d.Id);
        var sectionBox = collector2.OfCategory(BuiltInCategory.OST_SectionBox);
        if (sectionBox.Count() > 0)
        {
          // counter stays 0 when the view has no section box element.
          counter = sectionBox.ToElementIds().FirstOrDefault().IntegerValue;
        }

        transInit.RollBack();
      }

      using (var transaction = new MyTransaction(doc))
      {
        transaction.Start(Msg.ProductName + ": Section Box Editor");
        try
        {
          uidoc.Selection.ClearSelection();
          // new selection
          uidoc.Selection.Add(elements2);

          var window = ProcessFocus.GetCurrentProcessHandle();

          var form = new SectionBoxEditorForm(view3d, commandData.Application, doc, counter);
          var rect = ProcessFocus.GetRectangle(window.Handle);
          form.Left = rect[0] + 120;
          form.Top = rect[1] + 120;
          // A manual start position makes the form keep the Left and Top set above; each is 120
          // pixels past the first two values of the window rectangle.
          form.StartPosition = FormStartPosition.Manual;
          form.ShowDialog(window);

          transaction.Commit();
        }
        catch (System.Exception ex)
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
