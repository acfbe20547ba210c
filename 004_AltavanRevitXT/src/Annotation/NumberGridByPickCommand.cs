/*
 * Renumbers grids by picking within one Revit transaction. It reuses the Mark pick controller and
 * form, switching only the method to Grid and the window title. Each OK from the dialog runs one
 * renumbering pass and shows the dialog again until another result closes it. The transaction then
 * commits, or rolls back if anything throws.
 */
using System;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Altavan.Library;
using Altavan.Library.Extensions;
using Altavan.RevitXT.Annotation.Controllers;
using Altavan.RevitXT.Annotation.Models;
using Altavan.RevitXT.Library;
using System.Reflection;

namespace Altavan.RevitXT.Annotation
{
    /// <summary>
    /// Manual transaction mode allows the explicit Start, Commit and RollBack below.
    /// </summary>
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    [Obfuscation(Feature = "renaming", ApplyToMembers = false)]
    class NumberGridByPickCommand : IExternalCommand
    {

        public Autodesk.Revit.UI.Result Execute(ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            // The license check runs first, so an unlicensed call leaves the document untouched.
            if (!Msg.License)
            {
                message = Msg.NoLicenseMsg();
                return Autodesk.Revit.UI.Result.Failed;
            }

            var uiapp = commandData.Application;
            var doc = uiapp.ActiveUIDocument.Document;
            var hwnd = ProcessFocus.GetCurrentProcessHandle();

            using (var t = new MyTransaction(doc))
            {
                t.Start(Msg.ProductName.ConcatWith(": Renumber Grid"));

                try
                {
                    // RenumberMethodT.Grid is the only setting separating this controller from the
                    // Mark and viewport commands.
                    var controller = new MarkByPickController(uiapp, RenumberMethodT.Grid);
                    var window = new MarkByPickForm
                    {
                        Text = Locale._T("Renumber Grid"),
                        Controller = controller
                    };

                    // Looping on OK lets the user renumber several groups without restarting the
                    // command, with all passes sharing one transaction.
                    while (window.ShowDialog(hwnd) == System.Windows.Forms.DialogResult.OK)
                    {
                        controller.Execute();
                    }

                    t.Commit();
                }
                catch (Exception ex)
                {
                    // A failure in any pass undoes all passes, including earlier successful ones.
                    t.RollBack();
                    message = ex.Message;
                    return Result.Failed;
                }
            }
            return Result.Succeeded;
        }
    }
}
