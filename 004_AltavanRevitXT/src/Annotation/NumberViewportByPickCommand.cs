/*
 * Renumbers views placed on sheets by picking, inside one Revit transaction. It drives the shared
 * MarkByPickController in Viewport mode through MarkByPickForm under the title "Renumber Views on
 * Sheets". Every OK executes one pass and reopens the dialog, and closing it any other way commits
 * all passes together. Any exception rolls everything back and fails the command.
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
    /// Manual transaction mode is required for the command to manage its own transaction.
    /// </summary>
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    [Obfuscation(Feature = "renaming", ApplyToMembers = false)]
    class NumberViewportByPickCommand : IExternalCommand
    {
        public Autodesk.Revit.UI.Result Execute(ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            // Licensing is checked before any Revit data is touched.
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
                t.Start(Msg.ProductName.ConcatWith(": Renumber Viewport"));

                try
                {
                    // Viewport mode selects which elements the pick controller renumbers; the form
                    // is the same one the Mark and grid commands use.
                    var controller = new MarkByPickController(uiapp, RenumberMethodT.Viewport);
                    var window = new MarkByPickForm
                    {
                        Text = Locale._T("Renumber Views on Sheets"),
                        Controller = controller
                    };

                    // The dialog returns to the user after each pass, parented to the current
                    // process window, until it closes with a result other than OK.
                    while (window.ShowDialog(hwnd) == System.Windows.Forms.DialogResult.OK)
                    {
                        controller.Execute();
                    }

                    t.Commit();
                }
                catch (Exception ex)
                {
                    // All passes are discarded together if any one of them throws.
                    t.RollBack();
                    message = ex.Message;
                    return Result.Failed;
                }
            }
            return Result.Succeeded;
        }
    }
}
