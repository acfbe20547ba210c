/*
 * Revit external command that opens a modeless filter window through one shared Startup instance,
 * created on first use. Without a license it fails with a message, and any exception while showing
 * the window becomes the failure message.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;


namespace Altavan.RevitXT.WPF.ModelessFilter
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class ModelessFilterCommand : IExternalCommand
    {
        public virtual Result Execute(ExternalCommandData commandData,
                    ref string message, ElementSet elements)
        {
            if (!Msg.License)
            {
                message = Msg.NoLicenseMsg();
                return Result.Failed;
            }

            Document doc = commandData.Application.ActiveUIDocument.Document;
            try
            {
                // The instance lives in a static field, so later runs of the command reuse it.
                if (Startup._thisApp == null)
                    Startup._thisApp = new Startup();

                Startup._thisApp.ShowFilterForm(commandData.Application);

                return Result.Succeeded;

            }
            catch (System.Exception ex)
            {
                message = ex.Message;
                return Result.Failed;
            }
        }
    }
}
