/*
 * Revit external command that builds an xx_About dialog from the assembly holding this code and
 * shows it modally, so Execute returns only after the dialog is closed.
 */
namespace NordeRo.Revit
{
    using System.Reflection;
    using Autodesk.Revit;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using melrorio;

    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    [Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual)]
    [Autodesk.Revit.Attributes.Journaling(Autodesk.Revit.Attributes.JournalingMode.UsingCommandData)]
    public class About : Autodesk.Revit.UI.IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            // When no executing assembly is found the dialog is skipped, and the command still
            // reports success.
            if (executingAssembly != null)
            {
                xx_About aboutbox = new xx_About(executingAssembly);
                aboutbox.ShowDialog();
            }

            return Result.Succeeded;
        }
    }
}
