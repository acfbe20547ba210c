/*
 * Exports the current Revit 3D view to a temporary DWG in the TEMP folder and hands it to AutoCAD
 * for import. Execute wraps DoExport and turns any exception into a message box. DoExport runs in
 * a fixed order: license check, 3D-view check, selection filtering, DWG export, export XML,
 * AutoCAD start-up and initialisation, project/template choice, then the import command. A
 * progress dialog is updated between these steps. NordeRo.ini is read before the project dialog
 * opens and written again after it closes.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;

using Autodesk.AutoCAD.Interop;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using NordeRo.Resource;
using System.Collections.Generic;
using System.IO;

namespace NordeRo.Revit
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.UsingCommandData)]
    public class AcadExport : IExternalCommand
    {
        /// <summary>
        /// Always returns Succeeded, even when the export throws, so Revit reports no failure and
        /// the user sees only the message box. The exception is matched in order: a
        /// MissingMethodException naming AcadApplication, then any message mentioning the AutoCAD
        /// interop assembly, then a missing AutoCAD document, then a generic box with the stack
        /// trace.
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            Result result = Result.Succeeded;
            try
            {
                AcadExport.DoExport(commandData);
            }

            catch (Exception e)
            {
                MissingMethodException methodEx = e as MissingMethodException;
                if (methodEx != null && methodEx.Message.Contains("AcadApplication"))
                {
                    MessageBox.Show("Error: AutoCAD installation not OK:\nCould not find Methods needed.\n"
                      + methodEx.Message,
                      "PriteVo Extensions",
                      MessageBoxButtons.OK,
                      MessageBoxIcon.Error);
                }
                else if (e.Message.Contains("AutoCAD.Interop"))
                {
                    MessageBox.Show("There is none or at least an incorrect version of AutoCAD installed on this system.\nPlease contact your system administrator.",
                      "PriteVo Extensions",
                      MessageBoxButtons.OK,
                      MessageBoxIcon.Error);
                }
                else if (e.Message.Contains("Failed to get the Document object"))
                {
                    MessageBox.Show("No active drawing found. Please open a drawing first.", "NordeRo",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("Error while exporting:\n" + e.Message + "\n\nDebug info:\n\n" + e.StackTrace, "PriteVo Extensions", MessageBoxButtons.OK, MessageBoxIcon.Error);

                }
            }

            return result;
        }

        /// <summary>
        /// Returns early, with nothing exported, when the license check fails, the active view is
        /// not 3D, or no selected element passes the family filter.
        /// </summary>
        public static void DoExport(ExternalCommandData commandData)
        {
            if (Constants.preCommand())
            {

                AttributeTranslate.SetLanguage();

                UIDocument uidoc = commandData.Application.ActiveUIDocument;
                if (commandData.Application.ActiveUIDocument.Document.ActiveView.ViewType != ViewType.ThreeD)
                {
                    new TaskDialog("Error") { MainInstruction = Translate.Select3D }.Show();
                    return;
                }

                //check selection
                List<string> families = Utilities.GetFamilies();
                // AllowedFamilies and SmoothSideFamilyNames must be set before AllowElement is
                // called below, because the filter decides with them.
                PriteVoSelectionFilter selectionFilter = new PriteVoSelectionFilter();
                selectionFilter.AllowedFamilies = families;
                selectionFilter.SmoothSideFamilyNames = Utilities.getSmoothSideFamilyNames();

                string message = "Please select ";
                foreach (string famName in families)
                {
                    message = message + " " + famName + ",";
                }
                // Drops the trailing comma; for families A and B the text "Please select  A, B,"
                // becomes "Please select  A, B". With no families, the trailing space is removed
                // instead.
                message = message.Remove(message.Length - 1);

                bool hasErrors = false;

                //gather up valid selected element ids
                List<Element> elems = new List<Element>();
                // Only the current pre-selection is used; elements that fail the family filter are
                // dropped without any notice.
                foreach (ElementId id in commandData.Application.ActiveUIDocument.Selection.GetElementIds())
                {
                    Element e = commandData.Application.ActiveUIDocument.Document.GetElement(id);
                    if (e != null)
                    {
                        if (selectionFilter.AllowElement(e))
                           elems.Add(e);
                    }
                }

                List<FamilyInstance> smoothSideFamInstances = new List<FamilyInstance>();

                FilteredElementCollector familyCollector = new FilteredElementCollector(uidoc.Document);

                ElementClassFilter filter = new ElementClassFilter(typeof(FamilyInstance));
                familyCollector.WherePasses(filter);

                // Smooth-side instances are gathered from the whole document by exact Name match,
                // not only from the selection, and the same collector is reused for each name.
                foreach (string famName in selectionFilter.SmoothSideFamilyNames)
                {
                    var query = from element in familyCollector where element.Name == famName select element;
                    smoothSideFamInstances.AddRange(query.Cast<FamilyInstance>().ToList());
                }

                // hasErrors is still false here, so an empty filtered selection shows the "Please
                // select" list and stops.
                if (elems == null || elems.Count == 0)
                {
                    if (!hasErrors)
                    {
                        new TaskDialog("Error") { MainInstruction = message }.Show();
                        return;
                    }
                }

                using (ExportInfoProgress dialog = new ExportInfoProgress())
                {
                    List<string> lines = new List<string>();
                    lines.Add(Translate.Exporting);
                    
                    foreach (string family in families)
                    {
                        // Adds one dialog line per family that has selected elements; three
                        // elements of family X give "   3 X", and families with none are left out.
                        int count = (FamilyFilter.getFamilyElements(elems, family)).Count();
                        if (count > 0)
                            lines.Add(string.Format("   {0} {1}", count, family));
                    }
                    lines.Add("");
                    dialog.Lines = lines.ToArray();

                    // get Revit window handle
                    Process[] processes = Process.GetProcessesByName("Revit");
                    WindowHandle parent = null;
                    if (processes.Length > 0)
                        parent = new WindowHandle(processes[0].MainWindowHandle);
                    if (parent != null)
                    {
                        dialog.Show(parent);
                        dialog.Update();
                    }

                    using (Transaction hideTransaction = new Transaction(commandData.Application.ActiveUIDocument.Document))
                    {
                        hideTransaction.Start("Transaction to temporary hide all element except the selected ones");

                        List<ElementId> elementIdList = new List<ElementId>();
                        // Only the active view's id is exported, so the DWG holds what that 3D
                        // view shows.
                        elementIdList.Add(commandData.Application.ActiveUIDocument.Document.ActiveView.Id);

                        // AutoCAD 2007 DWG, ACIS solids, millimetres and no shared coordinates.
                        // The import reads tmpPritevo from TEMP, and each run writes over the
                        // same file name.
                        DWGExportOptions dwgOptions = new DWGExportOptions();
                        dwgOptions.ExportingAreas = false;
                        dwgOptions.ExportOfSolids = SolidGeometry.ACIS;
                        dwgOptions.FileVersion = ACADVersion.R2007;
                        dwgOptions.TargetUnit = ExportUnit.Millimeter;
                        dwgOptions.SharedCoords = false;
                        dwgOptions.PropOverrides = PropOverrideMode.ByEntity;
                        dwgOptions.MergedViews = false;
                        dwgOptions.LineScaling = LineScaling.ModelSpace;

                        // The DWG is written under the fixed name tmpPritevo in the folder named
                        // by the TEMP environment variable. When Export returns false, nothing
                        // further happens and the dialog is disposed.
                        bool ret = commandData.Application.ActiveUIDocument.Document.Export(Environment.GetEnvironmentVariable("TEMP"), "tmpPritevo", elementIdList, dwgOptions);

                        if (ret)
                        {
                            dialog.progressBar.PerformStep();
                            lines.Add(Translate.Examining);
                            dialog.Lines = lines.ToArray();
                            dialog.Update();

                            // Receives the filtered selection, the document-wide smooth-side
                            // instances and the family list, after the DWG has been written.
                            Utilities.saveExportXmlInfo(elems, smoothSideFamInstances, families);

                            dialog.progressBar.PerformStep();
                            lines.Add(Translate.StartingAcad);
                            dialog.Lines = lines.ToArray();
                            dialog.Update();
                            // A null result ends the command quietly, with the progress dialog
                            // disposed by the using block.
                            AcadApplication acApp = Utilities.getAcadApplication();

                            if (acApp != null)
                            {
                                // initialize
                                dialog.progressBar.PerformStep();
                                dialog.Update();
                                // AutoCAD is made ready, with its extensions loaded, before the
                                // progress dialog closes and the project dialog opens.
                                Constants.initAcadApp(acApp);
                                dialog.Close();

                                string AcadTemplate = "";
                                PriteVoUnits exportUnits = PriteVoUnits.Millimeter;
                                //Get AcadTemplate from Nordero.ini
                                melrorio.Settings.Legacy.xx_IniEdit ini = new melrorio.Settings.Legacy.xx_IniEdit(Constants.GetFileName(NordeRo.Constants.NORDEROINI));

                                if (ini.Open())
                                {
                                    AcadTemplate = ini.GetString("AcadTemplate");
                                    // Stores the Revit length display unit as a factor: metres
                                    // give 0.001, centimetres 0.1 and millimetres 1.0. Any other
                                    // unit leaves the existing DialogUnits value unchanged.
                                    switch (commandData.Application.ActiveUIDocument.Document.GetUnits().GetFormatOptions(UnitType.UT_Length).DisplayUnits)
                                    {
                                        case DisplayUnitType.DUT_METERS:
                                            ini.WriteDouble("DialogUnits", 0.001);
                                            break;
                                        case DisplayUnitType.DUT_CENTIMETERS:
                                            ini.WriteDouble("DialogUnits", 0.1);
                                            break;
                                        case DisplayUnitType.DUT_MILLIMETERS:
                                            ini.WriteDouble("DialogUnits", 1.0);
                                            break;
                                        default:
                                            break;
                                    }
                                    // Only a stored integer equal to one of the three PriteVoUnits
                                    // members replaces the millimetre default; a missing or
                                    // unknown value keeps millimetres.
                                    int? intUnits = ini.GetInt("ExportUnits");
                                    if (intUnits.HasValue)
                                    {
                                        switch (intUnits.Value)
                                        {
                                            case (int)PriteVoUnits.Meter:
                                                exportUnits = PriteVoUnits.Meter;
                                                break;
                                            case (int)PriteVoUnits.Centimeter:
                                                exportUnits = PriteVoUnits.Centimeter;
                                                break;
                                            case (int)PriteVoUnits.Millimeter:
                                                exportUnits = PriteVoUnits.Millimeter;
                                                break;
                                            default:
                                                break;
                                        }
                                    }
                                    ini.Close();
                                }
                                // A null template read from the ini is passed to the dialog as an
                                // empty string.
                                ChooseProjectDialog chooseProjectDialog = new ChooseProjectDialog(acApp, string.IsNullOrEmpty(AcadTemplate) ? "" : AcadTemplate);
                                chooseProjectDialog.ExportUnits = exportUnits;
                                DialogResult projectResult = chooseProjectDialog.ShowDialog();
                                AcadTemplate = chooseProjectDialog.AcadTemplate;
                                exportUnits = chooseProjectDialog.ExportUnits;
                                // The units chosen in the dialog are saved before the Cancel
                                // check, so they persist even when the user cancels.
                                ini = new melrorio.Settings.Legacy.xx_IniEdit(Constants.GetFileName(NordeRo.Constants.NORDEROINI));
                                if (ini.Open())
                                {
                                    ini.WriteInt("ExportUnits", (int)exportUnits);
                                    ini.Close();
                                }
                                if (projectResult == DialogResult.Cancel)
                                    return;
                                // A selected template opens a new AutoCAD document. A missing
                                // template file only shows an error, and the import commands below
                                // then run in whatever document is already active.
                                if (chooseProjectDialog.TemplateSelected && !string.IsNullOrEmpty(AcadTemplate))
                                {
                                    if (File.Exists(AcadTemplate))
                                        acApp.Documents.Add(AcadTemplate);
                                    else
                                        new TaskDialog("Error") { MainInstruction = Translate.TemplateNotFound + " " + AcadTemplate }.Show();
                                }
                                else if (!chooseProjectDialog.TemplateSelected && !string.IsNullOrEmpty(chooseProjectDialog.AcadDrawing))
                                {
                                    // Activates the open drawing whose name equals the chosen one;
                                    // if none matches, the active document stays as it was.
                                    foreach (IAcadDocument acDoc in acApp.Documents)
                                    {
                                        if (acDoc.Name == chooseProjectDialog.AcadDrawing)
                                        {
                                            acDoc.Activate();
                                            break;
                                        }
                                    }
                                }
                                // The trailing space in each command string acts as Enter. The
                                // command switches to model space and then runs the import
                                // command.
                                acApp.ActiveDocument.SendCommand("MODEL ");
                                acApp.ActiveDocument.SendCommand("PritevoImport ");
                            }
                            
                        }
                    }
                }
            }
        }
    }
}
