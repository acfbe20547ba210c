/*
 * Runs a licensed external command inside one manual transaction. It shows a cleanup dialog wired
 * to a controller, then runs the controller's cleanup and commits. Any exception rolls the
 * transaction back and hands its message to Revit as a failure.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using System.Reflection;
using Altavan.Library.Extensions;
using Altavan.RevitXT.Family.Controllers;

namespace Altavan.RevitXT.Family
{
	[Transaction(TransactionMode.Manual)]
	[Regeneration(RegenerationOption.Manual)]
	[Obfuscation(Feature = "renaming", ApplyToMembers = false)]
    class OStCleanupCommand : IExternalCommand
	{
	  public Result Execute
	  (
		ExternalCommandData commandData,
		ref string message,
		ElementSet elements)
	  {
            #region Check License
            // Without a license the command fails before any transaction opens, so the document is
            // untouched.
            if (!Msg.License) { message = Msg.NoLicenseMsg(); return Result.Failed;}
            #endregion

            UIApplication uiapp = commandData.Application;
            Document doc = uiapp.ActiveUIDocument.Document;

            var hWndRevit = Altavan.Library.ProcessFocus.GetCurrentProcessHandle();

            using (Transaction trans = new Transaction(doc))
            {
                trans.Start(Msg.ProductName.ConcatWith(": Empty Command"));

                try
                {
                    OStCleanupController controller = new OStCleanupController(uiapp);

                    OStCleanupForm form = new OStCleanupForm() { Controller = controller };
                    // The dialog is modal and owned by the Revit window, and its result is not
                    // read, so Cleanup runs however the form closes.
                    form.ShowDialog(hWndRevit);

                    controller.Cleanup();

                    trans.Commit();
                }
                catch (Exception ex)
                {
                    trans.RollBack();
                    message = ex.Message;
                    return Result.Failed;
                }
            }

            return Result.Succeeded;
        }
    }
}
