/*
 * Assigns Mark values by room in a single Revit transaction, using one modal MarkByRoomForm. On OK
 * the controller first reads its data and then executes. Cancelling skips both calls but still
 * commits the transaction. Any exception rolls the transaction back and returns its message with a
 * failed result.
 */
using System;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Altavan.Library;
using Altavan.Library.Extensions;
using Altavan.RevitXT.Annotation.Controllers;
using Altavan.RevitXT.Annotation.Models;
using Altavan.RevitXT.Annotation.UI;
using Altavan.RevitXT.Library;

using Altavan.Library.Extensions.Windows.Forms;
using System.Reflection;

namespace Altavan.RevitXT.Annotation
{
    /// <summary>
    /// Manual transaction mode is needed because the command starts and ends its own transaction.
    /// </summary>
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    [Obfuscation(Feature = "renaming", ApplyToMembers = false)]
    class MarkByRoomCommand : IExternalCommand
    {

        public Autodesk.Revit.UI.Result Execute(ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            // A missing license stops the command here with the message from Msg, before any
            // transaction exists.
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
                t.Start(Msg.ProductName.ConcatWith(": Mark by Room"));

                try
                {
                    var controller = new MarkByRoomController(uiapp);
                    var window = new MarkByRoomForm
                    {
                        Controller = controller
                    };

                    // Unlike the pick commands, the form is shown once and without the process
                    // window handle as owner, so one invocation gives at most one run.
                    if (window.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        // ReadData is called only after the form has closed with OK, and always
                        // before Execute.
                        controller.ReadData();
                        controller.Execute();
                    }

                    t.Commit();
                }
                catch (Exception ex)
                {
                    // Rolling back discards everything done within this transaction before the
                    // failure is reported.
                    t.RollBack();
                    message = ex.Message;
                    return Result.Failed;
                }
            }
            return Result.Succeeded;
        }
    }
}
