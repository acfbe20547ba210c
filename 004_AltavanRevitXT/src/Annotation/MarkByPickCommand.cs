/*
 * Renumbers the Mark parameter by repeated picking, all inside one Revit transaction. After a
 * license check, a MarkByPickController in Mark mode is driven through MarkByPickForm. Each OK
 * runs the controller and reopens the dialog, and any other dialog result ends the loop and
 * commits. An exception rolls back every change made so far and reports its message.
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
    /// Manual transaction mode lets the command open, commit and roll back its own transaction.
    /// </summary>
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    [Obfuscation(Feature = "renaming", ApplyToMembers = false)]
    class MarkByPickCommand: IExternalCommand
    {

        public Autodesk.Revit.UI.Result Execute(ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            // Without a license the command fails before it reads or changes the document.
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
                t.Start(Msg.ProductName.ConcatWith(": Renumber Mark Parameter"));

                try
                {
                    var controller = new MarkByPickController(uiapp, RenumberMethodT.Mark);
                    var window = new MarkByPickForm
                    {
                        Text = Locale._T("Renumber Mark Parameter"),
                        Controller = controller
                    };

                    // The dialog is owned by the current process window, and every pass through
                    // this loop writes into the single transaction started above, so all picks are
                    // committed or rolled back together.
                    while (window.ShowDialog(hwnd) == System.Windows.Forms.DialogResult.OK)
                    {
                        controller.Execute();
                    }

                    t.Commit();
                }
                catch (Exception ex)
                {
                    t.RollBack();
                    message = ex.Message;
                    return Result.Failed;
                }
            }

            return Result.Succeeded;
        }
    }
}
