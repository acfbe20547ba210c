/*
 * Revit command that exports the active 3D view to a DWG file in TEMP, writes an XML description
 * of the selected elements beside it, then attaches to or starts AutoCAD and sends it commands.
 * The selection is narrowed by a filter whose family lists come from NordeRo.ini. Instances of the
 * smooth-side families are collected from the whole document so the XML writer can match them to
 * their host elements. A progress window owned by the Revit main window reports each stage. Every
 * return statement yields Succeeded, and problems are reported only through dialogs.
 */
namespace NordeRo.Revit
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Windows.Forms;
    using Autodesk.AutoCAD.Interop;
    using Autodesk.Revit;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using NordeRo.Resource;

    // In order for a class to show up as an external command in the Revit user interface it must implement the Autodesk.Revit.UI.IExternalCommand interface and be identified as
    // a transaction via the Transaction attribute (note that the transaction mode must be set to manual).
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.UsingCommandData)]
    public class AcadUpdate : IExternalCommand
    {
        public Result Execute(
          ExternalCommandData commandData,
          ref string message,
          ElementSet elements
          )
        {
            // When Constants.preCommand() returns false the whole command is skipped and still
            // reports success.
            if (Constants.preCommand())
            {
                NordeRo.Resource.AttributeTranslate.SetLanguage();
                UIDocument uidoc = commandData.Application.ActiveUIDocument;
                // Only a 3D view is accepted; any other view type shows the Select3D message and
                // ends the command before anything is exported.
                if (commandData.Application.ActiveUIDocument.Document.ActiveView.ViewType != Autodesk.Revit.DB.ViewType.ThreeD)
                {
                    TaskDialog rDlg = new TaskDialog("Error");
                    rDlg.MainInstruction = Translate.Select3D;
                    rDlg.Show();
                    return Result.Succeeded;
                }
                List<string> families = Utilities.GetFamilies();
                PriteVoSelectionFilter selFilter = new PriteVoSelectionFilter();
                selFilter.AllowedFamilies = families;
                selFilter.SmoothSideFamilyNames = Utilities.getSmoothSideFamilyNames();
                // Builds the prompt shown when nothing qualifies: families {A, B} give "Please
                // select  A, B," and the last character is removed, leaving "Please select  A, B".
                // With an empty family list the Remove call drops the trailing space instead.
                string famNames = "Please select ";
                foreach (string fam in families)
                {
                    famNames = famNames + " " + fam + ",";
                }
                famNames = famNames.Remove(famNames.Length - 1);
                bool success = false;
                //just collect those elements
                List<Autodesk.Revit.DB.Element> refs = new List<Autodesk.Revit.DB.Element>();
                // Only elements already selected when the command starts are considered; no
                // picking prompt is issued, and elements the filter rejects are silently dropped.
                foreach (ElementId id in commandData.Application.ActiveUIDocument.Selection.GetElementIds())
                {
                    Autodesk.Revit.DB.Element element = commandData.Application.ActiveUIDocument.Document.GetElement(id);
                    if (element != null && selFilter.AllowElement(element))
                        refs.Add(element);
                }
                #region Collect All the Smooth Side elements
                List<Autodesk.Revit.DB.FamilyInstance> smoothSideElements = new List<Autodesk.Revit.DB.FamilyInstance>();
                ElementClassFilter filter = new ElementClassFilter(typeof(Autodesk.Revit.DB.FamilyInstance));
                FilteredElementCollector collector = new FilteredElementCollector(uidoc.Document);
                collector.WherePasses(filter);

                // Scans every FamilyInstance in the document, not just the selection, and keeps
                // those whose Name equals a smooth-side name. A name listed twice adds its
                // instances twice.
                foreach (var famName in selFilter.SmoothSideFamilyNames)
                {
                    smoothSideElements.AddRange(collector.Where(element => element.Name == famName).Cast<Autodesk.Revit.DB.FamilyInstance>());
                }
                #endregion

                // An empty qualifying selection shows the family prompt and ends without exporting
                // anything.
                if (refs == null || refs.Count == 0)
                {
                    if (!success)
                    {
                        TaskDialog rDlg = new TaskDialog("Error");
                        rDlg.MainInstruction = famNames;
                        rDlg.Show();
                    }
                    return Result.Succeeded;
                }

                using (ExportInfoProgress progressForm = new ExportInfoProgress())
                {
                    List<string> lines = new List<string>();
                    lines.Add("Exporting...");
                    foreach (string fam in families)
                    {
                        int iNum = FamilyFilter.getFamilyElements(refs, fam).Count();
                        if (iNum > 0)
                        {
                            lines.Add(String.Format("   {0} {1}", iNum, fam));
                        }
                    }
                    lines.Add("");
                    progressForm.Lines = lines.ToArray<string>();
                    // The first process named Revit supplies the owner window. If none is found
                    // the form is never shown, but the export steps still run and update it.
                    WindowHandle hWndRevit = null;
                    Process[] pRevit = Process.GetProcessesByName("Revit");
                    if (pRevit.Length > 0)
                        hWndRevit = new WindowHandle(pRevit[0].MainWindowHandle);
                    if (hWndRevit != null)
                    {
                        progressForm.Show(hWndRevit);
                        progressForm.Update();
                    }

                    List<ElementId> elementIds = new List<ElementId>();
                    // Only the active view is exported.
                    elementIds.Add(commandData.Application.ActiveUIDocument.Document.ActiveView.Id);
                    DWGExportOptions dwgOptions = new DWGExportOptions();
                    dwgOptions.ExportingAreas = false;
                    dwgOptions.ExportOfSolids = SolidGeometry.ACIS;
                    // Written as R2007 DWG in millimetres with model-space line scaling; the
                    // AutoCAD side reads this file together with tmpPritevo.xml from TEMP.
                    dwgOptions.FileVersion = ACADVersion.R2007;
                    dwgOptions.TargetUnit = ExportUnit.Millimeter;
                    dwgOptions.SharedCoords = false;
                    dwgOptions.PropOverrides = PropOverrideMode.ByEntity;

                    dwgOptions.MergedViews = false;
                    dwgOptions.LineScaling = LineScaling.ModelSpace;

                    // Both output files share the base name tmpPritevo in TEMP and are overwritten
                    // on every run.
                    if (commandData.Application.ActiveUIDocument.Document.Export(Environment.GetEnvironmentVariable("TEMP"), "tmpPritevo", elementIds, dwgOptions))
                    {
                        // Reached only when Export returned true; a false result skips the XML and
                        // AutoCAD steps without any message.
                        progressForm.progressBar.PerformStep();
                        lines.Add(Translate.Examining);
                        progressForm.Lines = lines.ToArray<string>();
                        progressForm.Update();

                        // The XML is written after the DWG and before AutoCAD is started, so both
                        // files are in TEMP when AutoCAD receives its commands.
                        Utilities.saveExportXmlInfo(refs, smoothSideElements, families);
                        progressForm.progressBar.PerformStep();
                        lines.Add(Translate.StartingAcad);
                        progressForm.Lines = lines.ToArray<string>();
                        progressForm.Update();

                        // getAcadApplication shows its own error messages; a null result ends the
                        // command, and the using block disposes the progress form.
                        AcadApplication aApp = Utilities.getAcadApplication();
                        if (aApp != null)
                        {
                            progressForm.progressBar.PerformStep();
                            progressForm.Update();

                            Constants.initAcadApp(aApp);
                            progressForm.Close();

                            // The trailing space in each string acts as Enter on the AutoCAD
                            // command line: MODEL switches to model space, then PritevoUpdate is
                            // issued.
                            aApp.ActiveDocument.SendCommand("MODEL ");
                            aApp.ActiveDocument.SendCommand("PritevoUpdate ");
                           
                        }
                    }
                }
            }
            return Result.Succeeded;
        }
    }
}
