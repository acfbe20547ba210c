/*
 * Loads this program's companion assemblies when AutoCAD loads this one, and exposes two drawing
 * commands. At load time, findXXFile locates each companion file and Initialize queues a NETLOAD
 * command for each one it finds, with FILEDIA switched off during the loads. Both commands first
 * pass the license check in Constants.preCommand and then read a fixed drawing, tmpPritevo.dwg,
 * from the TEMP folder. Import opens a dialog on that drawing. Update also reads tmpPritevo.xml,
 * matches its elements against ids already in the current drawing, copies the matching solids into
 * a scratch database and redraws each view or section that already exists.
 */
using System; 
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using IAcadApplication = Autodesk.AutoCAD.Interop.AcadApplication;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using System.IO;
using melrorio.Settings.Legacy;
using NordeRo.Resource;
using Autodesk.AutoCAD.Geometry;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using ExportXMLInfo;
using melrorio;
using melrorio.Acad;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Internal;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using Region = Autodesk.AutoCAD.DatabaseServices.Region;
using Solid = Autodesk.AutoCAD.DatabaseServices.Solid;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.GraphicsInterface;

namespace NordeRo.Acad
{
  #region AcadApplication

  /// <summary>
  ///   Template app which allows loading .NET assemblies into AutoCAD.
  /// </summary>
  public class AcadApplication : IExtensionApplication
  {
    /// <summary>
    ///  Tries to locate another file in the same directory as this assembly, then through AutoCAD, the Path and the common files folder.
    /// </summary>
    /// <param name="xxFile">Name of the file to look for.</param>
    /// <param name="fullFileName">Path to the file if found, empty string otherwise.</param>
    /// <returns>true if the file was found; false otherwise.</returns>
    public bool findXXFile(string xxFile, out string fullFileName)
    {
      // The search order is: this assembly's folder, then AutoCAD's search path, then the Path
      // folders, then a fixed common folder. The first hit wins.
      bool bFileFound = false;
      fullFileName = "";
      string path = "";
      // A file lying next to this assembly always takes precedence over any installed copy.
      path = Path.Combine(Path.GetDirectoryName(typeof(AcadApplication).Assembly.Location), xxFile);
      if (File.Exists(path))
        bFileFound = true;
      else
      {
        // Locate the installed version
        try
        {
          // HostApplicationServices.FindFile throws when the file is not found, so the Path search
          // in the catch is the usual fallback. If FindFile instead returns an empty string
          // without throwing, the Path search is skipped and the fixed folder is tried next.
          path = HostApplicationServices.Current.FindFile(xxFile, null, FindFileHint.Default);
          bFileFound = !string.IsNullOrEmpty(path);
        }
        catch (System.Exception)
        {
          // try finding it in the Path.
          bFileFound = false;
          // Each ';'-separated entry of Path is combined with the file name, and the loop stops at
          // the first one that exists.
          foreach (string dir in Environment.GetEnvironmentVariable("Path").Split(';'))
          {
            path = Path.Combine(dir, xxFile);
            if (File.Exists(path))
            {
              bFileFound = true;
              break;
            }
          }
        }
      }
      if (!bFileFound)
      {
        // This is the last resort, and it runs only when every earlier search failed. It prefers
        // the first folder whenever that folder exists, even if the file is only in the second.
        path = Path.Combine(Directory.Exists("C:/iTs/melreTia/") ? "C:/iTs/melreTia/" : "C:/Ts/melreTia/", xxFile);
        if (File.Exists(path))
          bFileFound = true;
      }
      // On failure fullFileName keeps the empty string assigned at the start, so callers must
      // check the return value and not the path.
      if (bFileFound)
        fullFileName = path;
      return bFileFound;
    }

    /// <summary>
    ///   External application initialisation function.
    /// </summary>
    public void Initialize()
    {
      // Without a COM application object nothing is loaded, and no error is shown.
      IAcadApplication acApp = (IAcadApplication)Autodesk.AutoCAD.ApplicationServices.Application.AcadApplication;
      if (acApp != null)
      {
        bool bFoundmelrorio = true;
        bool bFoundmelrorio_acad = true;
        bool bFoundmelrorio_acad_hlr = true;

        string assResolveFile = "";
        string actual_melrorio_acad = "";
        string actual_melrorio_dll = "";
        string actual_melrorio_acad_hlr = "";
        // Every lookup runs independently. A missing file only skips its own NETLOAD, and the
        // others are still sent.
        bool bFoundxx_acadassemblyresolve = findXXFile("xx_acadassemblyresolve.dll", out assResolveFile);
        bFoundmelrorio = findXXFile("melrorio.dll", out actual_melrorio_dll);
        bFoundmelrorio_acad_hlr = findXXFile("melrorio_acad_hlr.dll", out actual_melrorio_acad_hlr);
        bFoundmelrorio_acad = findXXFile("melrorio_acad.dll", out actual_melrorio_acad);

        // FILEDIA is read before it is changed so that the user's value can be put back at the
        // end.
        object result = acApp.ActiveDocument.GetVariable("FILEDIA");
        // With FILEDIA at 0, NETLOAD takes the quoted path from the command line instead of
        // opening a file dialog.
        acApp.ActiveDocument.SetVariable("FILEDIA", 0);
        // NETLOAD dll
        string cmd = string.Format("_.NETLOAD \"{0}\"{1}", assResolveFile, '\n');
        // The assembly-resolve library is queued first, so it is loaded before the three libraries
        // queued after it.
        if (bFoundxx_acadassemblyresolve)
          acApp.ActiveDocument.SendCommand(cmd);

        cmd = string.Format("_.NETLOAD \"{0}\"{1}", actual_melrorio_dll, '\n');
        if (bFoundmelrorio)
          acApp.ActiveDocument.SendCommand(cmd);

        cmd = string.Format("_.NETLOAD \"{0}\"{1}", actual_melrorio_acad, '\n');
        if (bFoundmelrorio_acad)
          acApp.ActiveDocument.SendCommand(cmd);
        cmd = string.Format("_.NETLOAD \"{0}\"{1}", actual_melrorio_acad_hlr, '\n');
        if (bFoundmelrorio_acad_hlr)
          acApp.ActiveDocument.SendCommand(cmd);

        // FILEDIA is restored through SendCommand rather than SetVariable, so the restore follows
        // the queued NETLOAD commands in order. If the original value could not be read, FILEDIA
        // stays at 0.
        if (result != null)
        {
          string cmd2 = string.Format("FILEDIA {0}{1}", result, '\n');
          acApp.ActiveDocument.SendCommand(cmd2);
        }
      }
    }

    /// <summary>
    ///   External application termination function.
    /// </summary>
    public void Terminate()
    {

    }
  }

  #endregion

  #region WindowHandle

  /// <summary>
  ///   IWindow wrapper to pass the main window handle.
  /// </summary>
  public class WindowHandle : IWin32Window
  {
    /// <summary>
    /// This is the raw handle of a window, which may belong to another process, used as the owner
    /// of a modal dialog.
    /// </summary>
    private IntPtr _hwnd;

    /// <summary>
    ///   Constructor.
    /// </summary>
    /// <param name="h">Main handle.</param>
    public WindowHandle(IntPtr h) { _hwnd = h; }

    /// <summary>
    ///   Main property.
    /// </summary>
    public IntPtr Handle
    {
      get { return _hwnd; }
    }
  }
  #endregion

  #region Commands

  /// <summary>
  ///   Implements all the selectable functions of the component by exposing them as AutoCAD commands.
  /// </summary>
  public class Commands
  {
    /// <summary>
    ///   Imports a drawing previously exported from Revit (or any other host BIM system).
    /// </summary>
    [CommandMethod("PriteVoImport", CommandFlags.UsePickSet | CommandFlags.Redraw)]
    public void Import()
    {
      // Nothing runs unless the license check succeeds. That check shows its own messages on
      // failure.
      if (Constants.preCommand())
      {
        AttributeTranslate.SetLanguage();

        // The command only works if another process has already written this fixed temp drawing.
        // If the file is absent, the command ends silently.
        string fileName = System.IO.Path.Combine(System.Environment.GetEnvironmentVariable("TEMP"), "tmpPritevo.dwg");

        if (File.Exists(fileName))
        {
          try
          {
            ImportDialog importDialog = new ImportDialog();
            importDialog.Text = Translate.ViewGenerator;

            importDialog.DwgFileName = fileName;
            WindowHandle acadHandle = null;

            // When a process with this name is running, the main window of the first match owns
            // the dialog. Otherwise the dialog has no explicit owner.
            Process[] RevitProcess = Process.GetProcessesByName("Revit");
            if (RevitProcess.Length > 0)
              acadHandle = new WindowHandle(RevitProcess[0].MainWindowHandle);

            if (acadHandle != null)
              importDialog.ShowDialog(acadHandle);
            else
              importDialog.ShowDialog();
          }
          catch (System.Exception e)
          {
            // Any failure while building or showing the dialog is reported as a full exception
            // text, and the command does not rethrow.
            MessageBox.Show(e.ToString());
          }
        }
      }
    }

    /// <summary>
    ///   Updates the current drawing with data (views, sections) from a host BIM system.
    /// </summary>
    [CommandMethod("PriteVoUpdate", CommandFlags.UsePickSet | CommandFlags.Redraw)]
    public void Update()
    {
      if (Constants.preCommand())
      {
        AttributeTranslate.SetLanguage();

        string TmpFolder = System.Environment.GetEnvironmentVariable("TEMP");
        string fileName = System.IO.Path.Combine(TmpFolder, "tmpPritevo.dwg");

        if (File.Exists(fileName))
        {
          // The XML describing the exported elements must sit beside the temp drawing. A null
          // result, missing solids or an empty array ends the command without a message.
          ExportXMLInfo.RevitElements m = ExportXMLInfo.test.Load(Path.Combine(TmpFolder, "tmpPritevo.xml"));
          if (m != null)
          {
            if (m.Solids != null)
            {
              if (m.Solids.Length > 0)
              {
                List<string> entityIds = new List<string>();
                // Every entity in the working database is scanned, and its element id string is
                // collected once, so the list has no duplicates. Entities without an id string are
                // ignored.
                ObjectIdCollection entColl = xx_EntityBase.AllEntities<IAcadEntity>();
                Transaction trans = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction();
                try
                {
                  foreach (ObjectId id in entColl)
                  {
                    Entity entity = trans.GetObject(id, OpenMode.ForRead) as Entity;
                    if (entity != null)
                    {
                      string entityIdString = Utilities.GetEntityIdString(entity);
                      if (!string.IsNullOrEmpty(entityIdString))
                      {
                        if (!entityIds.Contains(entityIdString))
                          entityIds.Add(entityIdString);
                      }
                    }
                  }
                  // The transaction is committed even though it only read data. The finally block
                  // below disposes it whether or not an error occurred.
                  trans.Commit();
                }
                catch (System.Exception E)
                {
                  // After an error the command goes on with whatever ids were collected before the
                  // failure.
                  MessageBox.Show(string.Format("Error while iterating current database: {0}", E.Message));
                }
                finally
                {
                  trans.Dispose();
                }

                // Default exporting factor.
                double exportFactor = 1.0;
                // miliMeters -> 1  
                // centiMeters -> 2
                // meters      -> 3
                Nullable<int> exportUnits = 3;
                // The ExportUnits key in NordeRo.ini sets the scale used for clip-box offsets and
                // generated views.
                xx_IniEdit iniBim = new xx_IniEdit(Constants.GetFileName("NordeRo.ini"));
                if (iniBim.Open())
                {
                  iniBim.FlushBuffer();
                  exportUnits = iniBim.GetInt("ExportUnits");
                  iniBim.Close();
                }
                // If the key is missing, or holds a value other than 1, 2 or 3, the factor stays
                // 1.0. For example, 2 gives 0.1 and 1 gives 0.001.
                if (exportUnits != null)
                {
                  switch (exportUnits.Value)
                  {
                    case 1:
                      exportFactor = 0.001;
                      break;
                    case 2:
                      exportFactor = 0.1;
                      break;
                    case 3:
                      exportFactor = 1.0;
                      break;
                  }
                }

                // Each inner list holds the element's own id first, followed by its sub-component
                // ids. Only elements already present in the current drawing are included.
                List<List<int>> resultsIndices = new List<List<int>>();
                foreach (RevitElementsSolid solid in m.Solids)
                {
                  if (entityIds.Contains(solid.RevitId.ToString()))
                  {
                    List<int> revitIds = new List<int>();
                    revitIds.Add(solid.RevitId);
                    if (solid.SubComponents != null)
                    {
                      foreach (RevitElementsSolidSubComponent elt in solid.SubComponents)
                      {
                        revitIds.Add(elt.RevitId);
                      }
                    }

                    resultsIndices.Add(revitIds);
                  }
                }

                // If no exported element is found in the drawing, no database is created and
                // nothing changes.
                if (resultsIndices.Count > 0)
                {
                  // Retreive all solids from temp file.
                  Database destDb = new Database();
                  // The source database is created empty, without default objects or a document,
                  // and is then filled by reading the temp drawing with read sharing.
                  Database sourceDb = new Database(false, true);
                  sourceDb.ReadDwgFile(fileName, System.IO.FileShare.Read, false, string.Empty);
                  // Each returned group holds the copied objects of one element, now in destDb,
                  // together with the views and sections to regenerate for it.
                  List<ViewedObjects> Solids = Utilities.CopySolids(resultsIndices, sourceDb, destDb);
                  if (Solids.Count > 0)
                  {
                    Utilities.RotateSolids(m, destDb);
                    foreach (ViewedObjects S in Solids)
                    {
                      DBObjectCollection solidObjCollection = new DBObjectCollection();
                      // The first object of each group carries the element id used to find its
                      // existing views; it is read while the transaction is open.
                      string entityIdString = "";
                      // The group's objects are collected while its transaction is open. The first
                      // one supplies the element id used to look up that element's existing views.
                      Transaction trans2 = destDb.TransactionManager.StartTransaction();
                      try
                      {
                        foreach (ObjectId id in S.ObjectIds)
                        {
                          Entity entity = trans2.GetObject(id, OpenMode.ForRead) as Entity;
                          if (entity != null)
                            solidObjCollection.Add(entity);
                        }
                        if (solidObjCollection.Count > 0)
                          entityIdString = Utilities.GetEntityIdString((Entity)solidObjCollection[0]);
                        trans2.Commit();
                      }
                      catch (System.Exception E)
                      {
                        MessageBox.Show(string.Format("Error while getting solids: {0}", E.Message));
                      }
                      finally
                      {
                        trans2.Dispose();
                      }

                      {
                        if (solidObjCollection.Count > 0)
                        {
                          if (entityIdString != "")
                          {
                            double ClipBoxFactor = 0;
                            bool notUsed = false;
                            // The lookup returns a map from view string to the ids already drawn
                            // for that view, and it fills ClipBoxFactor by reference.
                            Dictionary<string, ObjectIdCollection> entityGeneratedOfViewType = Utilities.GetViewStringObjectIdsFromRevitId(Convert.ToInt32(entityIdString), HostApplicationServices.WorkingDatabase, ref ClipBoxFactor, ref notUsed);
                            foreach (KeyValuePair<string, ObjectIdCollection> V in entityGeneratedOfViewType)
                            {
                              string viewString = V.Key;
                              // One section view is created for every view string that already
                              // exists, so views not yet in the drawing are not added.
                              S.CreateSectionViews(viewString, ClipBoxFactor);
                            }
                            foreach (SectionView SV in S.ViewsAndSections)
                            {
                              Point2d curCorner = Point2d.Origin;
                              ObjectIdCollection objectIds = null;
                              // Only views whose string was found in the current drawing are
                              // rebuilt.
                              if (entityGeneratedOfViewType.TryGetValue(SV.ViewString, out objectIds))
                              {
                                {
                                  // Texts and block references belonging to the old view are
                                  // erased first and removed from the set, so the extents below
                                  // come from the remaining geometry only.
                                  ObjectIdCollection textCollToBeDeleted = xx_EntityBase.AllEntities<IAcadText>();
                                  ObjectIdCollection blockCollToBeDeleted = xx_EntityBase.AllEntities<IAcadBlockReference>();
                                  foreach (ObjectId objectIdTxt in textCollToBeDeleted)
                                  {
                                    if (objectIds.Contains(objectIdTxt))
                                    {
                                      xx_Database.EraseDBObject(objectIdTxt);
                                      objectIds.Remove(objectIdTxt);
                                    }
                                  }
                                  foreach (ObjectId objectIdBlk in blockCollToBeDeleted)
                                  {
                                    if (objectIds.Contains(objectIdBlk))
                                    {
                                      xx_Database.EraseDBObject(objectIdBlk);
                                      objectIds.Remove(objectIdBlk);
                                    }
                                  }

                                  {
                                    // If no extents are found, the corner stays at the origin.
                                    Extents3d? extent = Utilities.GetEntityExtents(objectIds);
                                    if (extent.HasValue)
                                      curCorner = new Point2d(extent.Value.MinPoint.X, extent.Value.MinPoint.Y);

                                    // The corner is moved down and left by the clip offset. For
                                    // example, a minimum point of (100, 40) with ClipBoxFactor 5
                                    // and factor 0.1 becomes (99.5, 39.5).
                                    if (!ClipBoxFactor.Equals(0))
                                      curCorner = curCorner.TransformBy(Matrix2d.Displacement(new Vector2d(-ClipBoxFactor * exportFactor, -ClipBoxFactor * exportFactor)));

                                    // The rest of the old view is erased, so the new view replaces
                                    // it at the same place.
                                    foreach (var item in objectIds)
                                    {
                                      xx_Database.EraseDBObject((ObjectId)item);
                                    }
                                  }
                                }
                                Point3d lowerLeftCorner = new Point3d(curCorner.X, curCorner.Y, 0);
                                // The new view is generated at Z = 0 from this corner. The corner
                                // is passed by reference, so the called method may move it.
                                Utilities.GenerateViewSection(ref lowerLeftCorner, exportFactor, S.ObjectIds, S.ObjectsNearbyIds, SV, S.ViewsAndSections, destDb, S.ShowSmoothSide);

                                // Each rebuilt view or section is reported on the command line.
                                xx_Editor.WriteMessage(string.Format("\n{0} {1} updated successfully", SV.IsView ? Translate.View : Translate.Section, SV.Name));
                              }
                            }
                          }
                        }
                      }
                    }
                    // The footer text is refreshed once after all groups have been processed, and
                    // only if at least one solid was copied.
                    Utilities.UpdateFooterText(m, exportFactor);
                  }
                  // The input file is closed before the database is disposed. Both databases are
                  // disposed even when no solids were copied.
                  sourceDb.CloseInput(true);
                  sourceDb.Dispose();
                  destDb.Dispose();
                }
              }
            }
          }
        }
      }
    }
  }

  #endregion

}
