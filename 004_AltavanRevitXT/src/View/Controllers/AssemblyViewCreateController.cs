/*
 * Creates Revit assembly sheets. The constructor fills the choice lists (assemblies, view
 * directions, sheet corners, titleblock types) and loads the saved UI options.
 * ExecuteCreateAssemblyView then takes one assembly and one sheet definition. It can first delete
 * the assembly's existing views, then creates a sheet and picks an anchor corner from the
 * titleblock's bounding box. AddView creates one view and viewport per viewport definition, placed
 * relative to that anchor. Definitions must be filled, for example by CreateNewSheetDefinition,
 * before the indexes passed to ExecuteCreateAssemblyView can be valid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Altavan.Library.Extensions;
using Altavan.RevitXT.Library;
using Altavan.RevitXT.Library.Controllers;
using Altavan.RevitXT.Library.Extensions;
using Altavan.RevitXT.Properties;
using Altavan.RevitXT.View.Models;

namespace Altavan.RevitXT.View.Controllers
{
  using Family = Autodesk.Revit.DB.Family; // the namespace Altavan.RevitXT.Family would be found first

  internal class AssemblyViewCreateController : RvtController
  {
    /// <summary>
    /// One model per distinct assembly name, sorted by category and then name;
    /// ExecuteCreateAssemblyView reads it by bindingIndex.
    /// </summary>
    public List<AssemblyModel> Assemblies { get; set; }

    /// <summary>
    /// Orientation1 to Orientation4 get the same entries in ReadData: a blank entry, a "3D" entry,
    /// then one entry per AssemblyDetailViewOrientation value.
    /// </summary>
    public List<AssemblyViewDirectionModel> Orientation1 { get; set; }

    public List<AssemblyViewDirectionModel> Orientation2 { get; set; }

    public List<AssemblyViewDirectionModel> Orientation3 { get; set; }

    public List<AssemblyViewDirectionModel> Orientation4 { get; set; }

    /// <summary>
    /// Index order matches UiModel.Alignment in ExecuteCreateAssemblyView: 0 top left, 1 bottom
    /// left, 2 top right, 3 bottom right.
    /// </summary>
    public List<string> Alignments { get; set; }

    public List<FamilySymbolModel> Titleblocks { get; set; }

    public UiAssemblyViewCreateModel UiModel { get; set; }

    /// <summary>
    /// Sheet definitions, read by definitionIndex in ExecuteCreateAssemblyView.
    /// </summary>
    public List<AssemblySheetModel> Definitions { get; set; }

    /// <summary>
    /// CreateNewSheetDefinition searches these templates by name, so they are loaded in the
    /// constructor.
    /// </summary>
    public List<Autodesk.Revit.DB.View> ViewTemplates { get; set; }


    public AssemblyViewCreateController(UIApplication uiapp) : base(uiapp)
    {
      Assemblies = new List<AssemblyModel>();
      Orientation1 = new List<AssemblyViewDirectionModel>();
      Orientation2 = new List<AssemblyViewDirectionModel>();
      Orientation3 = new List<AssemblyViewDirectionModel>();
      Orientation4 = new List<AssemblyViewDirectionModel>();
      Definitions = new List<AssemblySheetModel>();
      ViewTemplates = Views.GetAllViewTemplates(Doc);
      Alignments = new List<string>();
      Titleblocks = new List<FamilySymbolModel>();

      // The lists are created first because ReadData only adds to them.
      LoadSettings();
      ReadData();
    }

    public override void LoadSettings()
    {
      var json = RevitXT.Properties.Settings.Default.UiAssemblyViewCreateModel;
      // UiModel is rebuilt from the JSON string kept in the user settings; SaveSettings writes it
      // back.
      UiModel = UiAssemblyViewCreateModel.LoadJson(json);
    }

    public override void SaveSettings()
    {
      RevitXT.Properties.Settings.Default.UiAssemblyViewCreateModel = UiModel.GetJson();
      RevitXT.Properties.Settings.Default.Save();
    }

    /// <summary>
    /// Does nothing when UiModel.TitleBlock is null, but the sheet itself uses the definition's
    /// TitleBlockSymbol. An index outside Assemblies or Definitions throws from the list indexer.
    /// </summary>
    public void ExecuteCreateAssemblyView(int bindingIndex, int definitionIndex)
    {
      if (UiModel.TitleBlock != null)
      {
        var agmDef = Definitions[definitionIndex];
        var agm = Assemblies[bindingIndex];

        // The sub-transaction is committed even when DeleteExisting is false; in that case it does
        // nothing.
        using (var t = new MySubTransaction(Doc))
        {
          t.Start("Delete Existing Views");
          if (agmDef.DeleteExisting)
          {
            agm.DeleteExisting(Doc);
          }
          t.Commit();
        }
        // CReate sheet
        var sheet = AssemblyViewUtils.CreateSheet(Doc, agm.RvtElement.Id, agmDef.TitleBlockSymbol.SymbolObj.Id);
        var hOffset = UiModel.HorizontalOffset;
        var vOffset = UiModel.VerticalOffset;
        var qXYZ = XYZ.Zero;
        // Find Titleblock
        var sheetElems = Selection.GetFromView(Doc, sheet, BuiltInCategory.OST_TitleBlocks);
        // If the new sheet shows no titleblock, the sheet is kept but gets no viewports.
        if (sheetElems.Count > 0)
        {
          // Only the first titleblock found is used, and its box is taken in sheet coordinates.
          var bb = sheetElems[0].get_BoundingBox(sheet);

          // The anchor sits half an offset in from the near edges and 1.5 offsets in from the far
          // edges. Bottom right with Max.X 3, Min.Y 0 and both offsets 0.2 gives (2.7, 0.3).
          switch (UiModel.Alignment)
          {
            case 1:
              qXYZ = new XYZ(bb.Min.X + hOffset / 2, bb.Min.Y + vOffset * 3 / 2, 0);
              break;
            case 2:
              qXYZ = new XYZ(bb.Max.X - hOffset * 3 / 2, bb.Max.Y - vOffset / 2, 0);
              break;
            case 3:
              qXYZ = new XYZ(bb.Max.X - hOffset * 3 / 2, bb.Min.Y + vOffset * 3 / 2, 0);
              break;
            default:
              qXYZ = new XYZ(bb.Min.X + hOffset / 2, bb.Max.Y - vOffset / 2, 0);
              break;
          }
          foreach (var agmSheetVpModel in agmDef.Viewports)
          {
            // Viewport centres are measured from the aligned point above, with CenterY running
            // downward, in sheet units (feet). Top Left without offsets, with Min.X 0 and Max.Y 2,
            // centre (0.5, 0.35) lands at (0.5, 1.65).
            var vpXYZ = new XYZ(qXYZ.X + agmSheetVpModel.CenterX, qXYZ.Y - agmSheetVpModel.CenterY, 0);
            // One view and one viewport is made per viewport definition, in list order.
            AddView(sheet, agm, agmSheetVpModel, vpXYZ);
          }
        }
      }
    }

    public override void ReadData()
    {
      var assemblies = Selection.GetFromModel(Doc, BuiltInCategory.OST_Assemblies);
      var existingAgmViews = Views.GetAllViews(Doc).Where(v => v.AssociatedAssemblyInstanceId != ElementId.InvalidElementId).ToList();
      var existingAssemblies = new List<string>();
      foreach (var agm in assemblies)
      {
        var agmTmp = new AssemblyModel(agm);
        // Assemblies sharing a name are kept once, and the first one found wins.
        if (!existingAssemblies.Contains(agmTmp.AssemblyName))
        {
          Assemblies.Add(agmTmp);
          existingAssemblies.Add(agmTmp.AssemblyName);
        }
      }
      // Sorting happens after the de-duplication, so the Assemblies indexes refer to this sorted
      // order.
      Assemblies = Assemblies.OrderBy(a => a.AssemblyCategory).ThenBy(a => a.AssemblyName).ToList();

      // Build list of directions
      Orientation1.Add(new AssemblyViewDirectionModel(AssemblyDetailViewOrientation.ElevationTop, true, string.Empty));
      // The blank entry has no orientation name, so AddView skips any viewport that uses it.
      Orientation2.Add(new AssemblyViewDirectionModel(AssemblyDetailViewOrientation.ElevationTop, true, string.Empty));
      Orientation3.Add(new AssemblyViewDirectionModel(AssemblyDetailViewOrientation.ElevationTop, true, string.Empty));
      Orientation4.Add(new AssemblyViewDirectionModel(AssemblyDetailViewOrientation.ElevationTop, true, string.Empty));

      // Its name is the "3D" text AddView tests for, so picking it gives a 3D orthographic view
      // instead of a detail section.
      Orientation1.Add(new AssemblyViewDirectionModel(AssemblyDetailViewOrientation.ElevationTop, true, "3D"));
      Orientation2.Add(new AssemblyViewDirectionModel(AssemblyDetailViewOrientation.ElevationTop, true, "3D"));
      Orientation3.Add(new AssemblyViewDirectionModel(AssemblyDetailViewOrientation.ElevationTop, true, "3D"));
      Orientation4.Add(new AssemblyViewDirectionModel(AssemblyDetailViewOrientation.ElevationTop, true, "3D"));

      // Enum entries come after the two special entries, in enum order.
      foreach (AssemblyDetailViewOrientation item in Enum.GetValues(typeof(AssemblyDetailViewOrientation)))
      {
        Orientation1.Add(new AssemblyViewDirectionModel(item, false, string.Empty));
        Orientation2.Add(new AssemblyViewDirectionModel(item, false, string.Empty));
        Orientation3.Add(new AssemblyViewDirectionModel(item, false, string.Empty));
        Orientation4.Add(new AssemblyViewDirectionModel(item, false, string.Empty));
      }
      // Build list of alignments
      Alignments.Add(Altavan.Library.Locale._T("Top Left"));
      Alignments.Add(Altavan.Library.Locale._T("Bottom Left"));
      Alignments.Add(Altavan.Library.Locale._T("Top Right"));
      Alignments.Add(Altavan.Library.Locale._T("Bottom Right"));

      var titleblocks = Selection.GetFamilies(Doc, BuiltInCategory.OST_TitleBlocks);
      foreach (var tb in titleblocks)
      {
        // Results that are not Family objects are skipped.
        var tbf = tb as Family;
        if (tbf != null)
        {
          var symbols = tbf.GetFamilySymbols();
          foreach (var symbol in symbols)
          {
            // Each type of a titleblock family becomes its own choice.
            Titleblocks.Add(new FamilySymbolModel(symbol));
          }
        }
      }
    }

    /// <summary>
    /// Skipped when the viewport has no direction or the direction's name is empty. Otherwise it
    /// creates the view, names it, applies the first listed template if there is one, and places it
    /// on the sheet.
    /// </summary>
    private void AddView(ViewSheet sh, AssemblyModel ad,
      AssemblyViewportModel asvm, XYZ location)
    {

      var asvdm = asvm.ViewDirection;
      if (asvdm != null && asvdm.OrientationName.Length > 0)
      {
        if (asvdm.OrientationName.IsEqualTo("3D"))
        {
          var view3d = AssemblyViewUtils.Create3DOrthographic(Doc, ad.RvtElement.Id);
          view3d.Name = asvm.Name;
          // Only the first template in the list is applied; an empty list leaves the view's own
          // settings.
          if (asvm.ViewTemplate.FirstOrDefault() != null)
          {
            view3d.ApplyViewTemplateParameters(asvm.ViewTemplate[0]);
          }
          view3d.UpdateGraphics(Doc);

          if (view3d != null)
          {
            // The views and the sheet are refreshed before the viewport is added, and the viewport
            // is refreshed before its box is read.
            Views.RefreshViews(UiApp);
            sh.UpdateGraphics(Doc);
            // Create new viewport
            var vp = sh.CreateViewport(view3d, XYZ.Zero);
            if (vp != null)
            {
              vp.UpdateGraphics(Doc);
              // Move viewports to specified point
              var qXYZ = location;
              var bb = vp.get_BoundingBox(sh);
              var mper = bb.GetMidPoint();
              // With location (0.5, 1.65) and box midpoint (0.1, 0.2), the viewport moves by (0.4,
              // 1.45), which puts its centre on the location.
              vp.MoveElement(Doc, qXYZ - mper);
            }
          }
        }
        else
        {
          // Any direction other than "3D" becomes a detail section along that orientation, then
          // goes through the same naming, template and placement steps.
          var elevation = AssemblyViewUtils.CreateDetailSection(Doc, ad.RvtElement.Id,
            asvdm.Orientation);
          elevation.Name = asvm.Name;
          if (asvm.ViewTemplate.FirstOrDefault() != null)
          {
            elevation.ApplyViewTemplateParameters(asvm.ViewTemplate[0]);
          }
          elevation.UpdateGraphics(Doc);

          if (elevation != null)
          {
            Views.RefreshViews(UiApp);
            sh.UpdateGraphics(Doc);
            // Create new viewport
            var vp = sh.CreateViewport(elevation, XYZ.Zero);
            if (vp != null)
            {
              vp.UpdateGraphics(Doc);
              // Move viewports to specified point
              var qXYZ = location;
              var bb = vp.get_BoundingBox(sh);
              var mper = bb.GetMidPoint();
              vp.MoveElement(Doc, qXYZ - mper);
            }
          }
        }
      }
    }

    /// <summary>
    /// Builds one fixed definition and adds it to Definitions. Titleblocks.First() throws if the
    /// document has no titleblock types.
    /// </summary>
    internal void CreateNewSheetDefinition()
    {
      var sh1 = new AssemblySheetModel()
      {
        Name = "REM",
        TitleBlockSymbol = Titleblocks.First(),
        DeleteExisting = true
      };
      var vp1 = new AssemblyViewportModel();
      // Centres are in feet from the sheet anchor, with Y measured downward. The first row sits at
      // Y 0.35, at X 0.5, 1 and 1.5.
      vp1.CenterX = 0.5;
      vp1.CenterY = 0.35;
      vp1.Name = "Fasada 1";
      // For Front, Back, Left and Right, the blank and "3D" entries (both ElevationTop) never
      // match, so the entry from the enum loop is the one chosen.
      vp1.ViewDirection = Orientation1.Where(o => o.Orientation == AssemblyDetailViewOrientation.ElevationFront).FirstOrDefault();
      var view = ViewTemplates.Where(t => t.Name.IsEqualTo("_PLOŠČE 1_40 brez okvirja, predelnih, elektrike")).FirstOrDefault();
      // A template is added only if the document has one with exactly this name; otherwise the
      // view keeps its own settings.
      if (view != null)
      {
        vp1.ViewTemplate.Add(view);
      }
      sh1.Viewports.Add(vp1);
      vp1 = new AssemblyViewportModel();
      vp1.CenterX = 1;
      vp1.CenterY = 0.35;
      vp1.Name = "Fasada 2";
      vp1.ViewDirection = Orientation1.Where(o => o.Orientation == AssemblyDetailViewOrientation.ElevationBack).FirstOrDefault();
      view = ViewTemplates.Where(t => t.Name.IsEqualTo("_PLOŠČE 1_40 brez okvirja, predelnih, elektrike")).FirstOrDefault();
      if (view != null)
      {
        vp1.ViewTemplate.Add(view);
      }
      sh1.Viewports.Add(vp1);

      vp1 = new AssemblyViewportModel();
      vp1.CenterX = 1.5;
      vp1.CenterY = 0.35;
      vp1.Name = "Fasada 3";
      vp1.ViewDirection = Orientation1.Where(o => o.Orientation == AssemblyDetailViewOrientation.ElevationLeft).FirstOrDefault();
      view = ViewTemplates.Where(t => t.Name.IsEqualTo("_PLOŠČE 1_40 brez okvirja, predelnih, elektrike")).FirstOrDefault();
      if (view != null)
      {
        vp1.ViewTemplate.Add(view);
      }
      sh1.Viewports.Add(vp1);

      vp1 = new AssemblyViewportModel();
      vp1.CenterX = 1.5;
      vp1.CenterY = 0.7;
      vp1.Name = "Fasada 4";
      vp1.ViewDirection = Orientation1.Where(o => o.Orientation == AssemblyDetailViewOrientation.ElevationRight).FirstOrDefault();
      view = ViewTemplates.Where(t => t.Name.IsEqualTo("_PLOŠČE 1_40 brez okvirja, predelnih, elektrike")).FirstOrDefault();
      if (view != null)
      {
        vp1.ViewTemplate.Add(view);
      }
      sh1.Viewports.Add(vp1);

      vp1 = new AssemblyViewportModel();
      vp1.CenterX = 1.5;
      vp1.CenterY = 0.7;
      vp1.Name = "Tloris";
      vp1.ViewDirection = Orientation1.Where(o => o.Orientation == AssemblyDetailViewOrientation.ElevationRight).FirstOrDefault();
      // This viewport uses a different named template from the facade viewports above.
      view = ViewTemplates.Where(t => t.Name.IsEqualTo("_TLORIS CTN 1_50")).FirstOrDefault();
      if (view != null)
      {
        vp1.ViewTemplate.Add(view);
      }
      sh1.Viewports.Add(vp1);

      vp1 = new AssemblyViewportModel();
      vp1.CenterX = 1.5;
      vp1.CenterY = 1.05;
      vp1.Name = "Kontejner 1";
      vp1.ViewDirection = Orientation1.Where(o => o.Orientation == AssemblyDetailViewOrientation.ElevationFront).FirstOrDefault();
      // The last four viewports share this template and sit in two columns (X 1.5 and 2.5) and two
      // rows (Y 1.05 and 1.4).
      view = ViewTemplates.Where(t => t.Name.IsEqualTo("_FASADE 1_50 z okni, vrati")).FirstOrDefault();
      if (view != null)
      {
        vp1.ViewTemplate.Add(view);
      }
      sh1.Viewports.Add(vp1);

      vp1 = new AssemblyViewportModel();
      vp1.CenterX = 1.5;
      vp1.CenterY = 1.4;
      vp1.Name = "Kontejner 2";
      vp1.ViewDirection = Orientation1.Where(o => o.Orientation == AssemblyDetailViewOrientation.ElevationBack).FirstOrDefault();
      view = ViewTemplates.Where(t => t.Name.IsEqualTo("_FASADE 1_50 z okni, vrati")).FirstOrDefault();
      if (view != null)
      {
        vp1.ViewTemplate.Add(view);
      }
      sh1.Viewports.Add(vp1);

      vp1 = new AssemblyViewportModel();
      vp1.CenterX = 2.5;
      vp1.CenterY = 1.05;
      vp1.Name = "Kontejner 3";
      vp1.ViewDirection = Orientation1.Where(o => o.Orientation == AssemblyDetailViewOrientation.ElevationLeft).FirstOrDefault();
      view = ViewTemplates.Where(t => t.Name.IsEqualTo("_FASADE 1_50 z okni, vrati")).FirstOrDefault();
      if (view != null)
      {
        vp1.ViewTemplate.Add(view);
      }
      sh1.Viewports.Add(vp1);

      vp1 = new AssemblyViewportModel();
      vp1.CenterX = 2.5;
      vp1.CenterY = 1.4;
      vp1.Name = "Kontejner 4";
      vp1.ViewDirection = Orientation1.Where(o => o.Orientation == AssemblyDetailViewOrientation.ElevationRight).FirstOrDefault();
      view = ViewTemplates.Where(t => t.Name.IsEqualTo("_FASADE 1_50 z okni, vrati")).FirstOrDefault();
      if (view != null)
      {
        vp1.ViewTemplate.Add(view);
      }
      sh1.Viewports.Add(vp1);
      // The new definition is the last one, so its definitionIndex is Definitions.Count - 1.
      Definitions.Add(sh1);
    }
  }
}
