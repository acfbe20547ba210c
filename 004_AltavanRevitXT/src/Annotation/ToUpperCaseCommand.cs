/*
 * Converts text to upper case without any dialog, inside one Revit transaction. After a license
 * check it sets the controller method to UpperCase, executes it, saves settings, cleans up and
 * commits in that order. Any exception rolls back the transaction and returns its message as a
 * failure.
 */
using System;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;

using Altavan.Library;
using Altavan.Library.Extensions;
using Altavan.RevitXT.Annotation.Controllers;
using Altavan.RevitXT.Library;
using System.Reflection;

namespace Altavan.RevitXT.Annotation
{
    /// <summary>
    /// Manual transaction mode lets the command commit or roll back explicitly.
    /// </summary>
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    [Obfuscation(Feature = "renaming", ApplyToMembers = false)]
    class ToUpperCaseCommand : IExternalCommand
    {

        public Autodesk.Revit.UI.Result Execute(ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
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
                t.Start(Msg.ProductName.ConcatWith(": Empty Command"));

                try
                {
                    // The initializer sets Method before Execute runs, so the case is fixed for
                    // this call.
                    var controller = new ToUpperCaseController(uiapp) { Method = TextCaseE.UpperCase };

                    controller.Execute();
                    // Settings are saved only if Execute returned without throwing.
                    controller.SaveSettings();

                    // Cleanup runs before Commit, so its work is part of the same transaction, and
                    // a failure in any earlier step skips it.
                    controller.Cleanup();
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
