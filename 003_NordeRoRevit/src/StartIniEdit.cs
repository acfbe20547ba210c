/*
 * Revit command that opens an xx_IniEdit editor on NordeRo.ini on a separate thread. Execute
 * returns at once, so the editor runs while Revit stays usable.
 */
namespace NordeRo.Revit
{
    using Autodesk.Revit;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using melrorio.Settings.Legacy;

    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.ReadOnly)]
    [Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual)]
    [Autodesk.Revit.Attributes.Journaling(Autodesk.Revit.Attributes.JournalingMode.UsingCommandData)]
    public class StartIniEdit : Autodesk.Revit.UI.IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // The thread is started without waiting. It is a foreground thread by default, so it
            // keeps running after Execute has already reported success.
            System.Threading.Thread thread = new System.Threading.Thread(new System.Threading.ThreadStart(ShowIniEdit));
            thread.Start();

            return Result.Succeeded;
        }

        public void ShowIniEdit()
        {
            melrorio.Settings.Legacy.xx_IniEdit iniM = new melrorio.Settings.Legacy.xx_IniEdit(Constants.GetFileName("NordeRo.ini"));
            iniM.Start();
        }
    }
}
