using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Altavan.RevitXT;
using Altavan.RevitXT.Library;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Xunit;
using static Internals;
using PickSelection = Autodesk.Revit.UI.Selection.Selection;

/// <summary>Called from code as nothing opens them: dimensions by line and their edit, aligning texts, the material legend,
/// the room lighting report, the rooms form and the analysis values written on save.</summary>
public class AnnotationAnalysisTests
{
    /// <summary>A plan with three parallel walls (x = 0, 5, 8) of a two-layer type, a 3D view, a legend view with a filled region,
    /// two text notes, two rooms with three windows facing out of them, a floor and a column.</summary>
    const string Json = @"{ ""activeView"": 10, ""elements"": [
      { ""id"": 5, ""class"": ""Level"", ""name"": ""Level 1"", ""category"": ""OST_Levels"", ""parameters"": { ""Elevation"": 0.0 } },
      { ""id"": 6, ""class"": ""Level"", ""name"": ""Level 2"", ""category"": ""OST_Levels"", ""parameters"": { ""Elevation"": 10.0 } },
      { ""id"": 10, ""class"": ""View"", ""name"": ""Level 1"", ""viewType"": ""FloorPlan"", ""levelId"": 5 },
      { ""id"": 11, ""class"": ""View3D"", ""name"": ""{3D}"" },
      { ""id"": 12, ""class"": ""View"", ""name"": ""Legend 1"", ""viewType"": ""Legend"", ""parameters"": { ""Scale"": 50 } },
      { ""id"": 30, ""class"": ""WallType"", ""name"": ""Basic 200"", ""layers"": [ { ""width"": 0.1, ""material"": 40 }, { ""width"": 0.1, ""material"": 41 } ] },
      { ""id"": 31, ""class"": ""FloorType"", ""name"": ""Slab 300"", ""layers"": [ { ""width"": 0.25, ""material"": 40 }, { ""width"": 0.5, ""material"": 40 } ] },
      { ""id"": 20, ""class"": ""Wall"", ""category"": ""OST_Walls"", ""typeId"": 30, ""levelId"": 5, ""parameters"": { ""Total Thickness"": 0.0 }, ""location"": [[0,0,0],[0,10,0]], ""box"": [[-0.1,0,0],[0.1,10,3]] },
      { ""id"": 21, ""class"": ""Wall"", ""category"": ""OST_Walls"", ""typeId"": 30, ""levelId"": 5, ""location"": [[5,0,0],[5,10,0]], ""box"": [[4.9,0,0],[5.1,10,3]] },
      { ""id"": 22, ""class"": ""Wall"", ""category"": ""OST_Walls"", ""typeId"": 30, ""levelId"": 5, ""location"": [[8,0,0],[8,10,0]], ""box"": [[7.9,0,0],[8.1,10,3]] },
      { ""id"": 23, ""class"": ""Floor"", ""category"": ""OST_Floors"", ""typeId"": 31, ""levelId"": 6, ""parameters"": { ""FLOOR_HEIGHTABOVELEVEL_PARAM"": 1.0, ""Total Thickness"": 0.0 }, ""box"": [[0,0,10.25],[8,10,11]] },
      { ""id"": 40, ""class"": ""Material"", ""name"": ""Concrete"", ""parameters"": { ""CutPatternId"": { ""id"": 50 }, ""CutPatternColor"": 8421504, ""ALL_MODEL_DESCRIPTION"": ""Cast concrete"" } },
      { ""id"": 41, ""class"": ""Material"", ""name"": ""Plaster"", ""parameters"": { ""SurfacePatternId"": { ""id"": 51 } } },
      { ""id"": 42, ""class"": ""Material"", ""name"": ""Glass"" },
      { ""id"": 50, ""class"": ""FillPatternElement"", ""name"": ""Diagonal"" },
      { ""id"": 51, ""class"": ""FillPatternElement"", ""name"": ""Crosshatch"" },
      { ""id"": 60, ""class"": ""TextNoteType"", ""name"": ""2.5mm Arial"", ""parameters"": { ""TEXT_SIZE"": 0.0082, ""TEXT_FONT"": ""Arial"" } },
      { ""id"": 61, ""class"": ""FilledRegionType"", ""name"": ""Solid fill"", ""parameters"": { ""ANY_PATTERN_ID_PARAM_NO_NO"": { ""id"": 51 } } },
      { ""id"": 62, ""class"": ""FilledRegion"", ""typeId"": 61, ""ownerViewId"": 12, ""box"": [[0,0,0],[1,0.5,0]] },
      { ""id"": 70, ""class"": ""TextNote"", ""category"": ""OST_TextNotes"", ""typeId"": 60, ""ownerViewId"": 10, ""location"": [1,1.5,0], ""box"": [[1,1,0],[3,1.5,0]], ""parameters"": { ""Text"": ""North"" } },
      { ""id"": 71, ""class"": ""TextNote"", ""category"": ""OST_TextNotes"", ""typeId"": 60, ""ownerViewId"": 10, ""location"": [2,4.5,0], ""box"": [[2,4,0],[5,4.5,0]], ""parameters"": { ""Text"": ""South"" } },
      { ""id"": 80, ""class"": ""Room"", ""category"": ""OST_Rooms"", ""levelId"": 5, ""box"": [[0,0,0],[5,10,3]], ""parameters"": { ""ROOM_NAME"": ""Office"", ""ROOM_NUMBER"": ""101"" } },
      { ""id"": 81, ""class"": ""Room"", ""category"": ""OST_Rooms"", ""levelId"": 5, ""box"": [[5,0,0],[8,10,3]], ""parameters"": { ""ROOM_NAME"": ""Store"", ""ROOM_NUMBER"": ""102"" } },
      { ""id"": 90, ""class"": ""Family"", ""name"": ""Casement"", ""category"": ""OST_Windows"" },
      { ""id"": 91, ""class"": ""FamilySymbol"", ""name"": ""1500 x 2000"", ""category"": ""OST_Windows"", ""parameters"": { ""Family"": { ""id"": 90 }, ""WINDOW_HEIGHT"": 1.5, ""WINDOW_WIDTH"": 2.0 } },
      { ""id"": 92, ""class"": ""FamilyInstance"", ""category"": ""OST_Windows"", ""typeId"": 91, ""location"": [2,10,1] },
      { ""id"": 93, ""class"": ""FamilyInstance"", ""category"": ""OST_Windows"", ""typeId"": 91, ""location"": [3,10,1] },
      { ""id"": 94, ""class"": ""FamilyInstance"", ""category"": ""OST_Windows"", ""typeId"": 91, ""location"": [6,10,1] },
      { ""id"": 95, ""class"": ""FamilyInstance"", ""category"": ""OST_StructuralFraming"", ""parameters"": { ""STRUCTURAL_CURVE_LENGTH"": 6.0, ""Real Length"": 0.0 } },
      { ""id"": 96, ""class"": ""FamilyInstance"", ""category"": ""OST_Columns"", ""location"": [1,1,0], ""parameters"": { ""FAMILY_BASE_LEVEL_PARAM"": { ""id"": 5 },
        ""FAMILY_BASE_LEVEL_OFFSET_PARAM"": 0.0, ""FAMILY_TOP_LEVEL_PARAM"": { ""id"": 6 }, ""FAMILY_TOP_LEVEL_OFFSET_PARAM"": 0.0,
        ""Real Length"": 0.0, ""X coordinate"": 0.0, ""Z coordinate"": 0.0, ""Z Top Coordinate"": 0.0 } } ] }";

    static Assembly Addin => typeof(Startup).Assembly;

    /// <summary>Runs the action in a transaction with the user's picks answered in turn.</summary>
    static void Picking(Document doc, Action action, params string[] picks)
    {
        var queue = new Queue<string>(picks);
        PickSelection.PickInput = prompt => queue.Count > 0 ? queue.Dequeue() : null;
        try
        {
            using (var t = new MyTransaction(doc)) { t.Start("Picks"); action(); t.Commit(); }
        }
        finally { PickSelection.PickInput = null; }
    }

    /// <summary>The model, opened in a session with a shared parameter file (for the parameters the jobs add).</summary>
    static UIApplication Open(string json = Json)
    {
        var ui = Model.Open(json);
        Model.SharedParameters(ui);
        return ui;
    }

    static void ByLine(UIApplication ui, params string[] picks) =>
        Picking(ui.ActiveUIDocument.Document, () => { var c = New("Annotation.Controllers.DimensionByLineController", ui); Call(c, "ReadData"); Call(c, "Execute"); }, picks);

    static Dimension[] Dimensions(Document doc) => new FilteredElementCollector(doc).OfClass(typeof(Dimension)).Cast<Dimension>().ToArray();
    static int[] Ids(Dimension d) => d.References.Cast<Reference>().Select(r => r.ElementId.IntegerValue).ToArray();

    [Fact]
    public void DimensionByLine_SelectedWalls_AndWallsARayCrosses()
    {
        var ui = Open(Json);
        var doc = ui.ActiveUIDocument.Document;
        ui.ActiveUIDocument.Selection.SetElementIds(new[] { new ElementId(20), new ElementId(21) });
        ByLine(ui, "2,15");
        var dim = Dimensions(doc).Single();
        Assert.Equal(new[] { 20, 21 }, Ids(dim));
        Assert.Equal(10, dim.OwnerViewId.IntegerValue);
        Assert.Equal(new[] { 2.0, 15, -1, 0 }, new[] { dim.Curve.GetEndPoint(0).X, dim.Curve.GetEndPoint(0).Y, ((Line)dim.Curve).Direction.X, ((Line)dim.Curve).Direction.Y });

        ui.ActiveUIDocument.Selection.SetElementIds(new ElementId[0]);
        ByLine(ui, "-1,5", "6,5", "2,12");
        Assert.Equal(new[] { 20, 21 }, Ids(Dimensions(doc)[1]));
    }

    [Fact]
    public void DimensionEdit_PickedWallsAddedOrTakenOff_ReferencesInOrderAlongTheLine()
    {
        var ui = Open(Json);
        var doc = ui.ActiveUIDocument.Document;
        ui.ActiveUIDocument.Selection.SetElementIds(new[] { new ElementId(21), new ElementId(20) });
        ByLine(ui, "2,15");
        Assert.Equal(new[] { 21, 20 }, Ids(Dimensions(doc).Single()));

        // The line runs towards -x from x = 2: wall 22 (x = 8) comes first, wall 20 (x = 0) last.
        ui.ActiveUIDocument.Selection.SetElementIds(new[] { Dimensions(doc).Single().Id });
        Picking(doc, () => Call(New("Annotation.Controllers.DimensionEditController", ui), "Execute"), "22", "Escape");
        Assert.Equal(new[] { 22, 21, 20 }, Ids(Dimensions(doc).Single()));

        ui.ActiveUIDocument.Selection.SetElementIds(new ElementId[0]);
        Picking(doc, () => Call(New("Annotation.Controllers.DimensionEditController", ui), "Execute"), Dimensions(doc).Single().Id.ToString(), "21", "");
        Assert.Equal(new[] { 22, 20 }, Ids(Dimensions(doc).Single()));
    }

    [Fact]
    public void InteractiveAndSimpleAlign_MoveTextsToAnEdge()
    {
        var ui = Open(Json);
        var doc = ui.ActiveUIDocument.Document;
        var controller = New("Annotation.Controllers.InteractiveAlignController", ui);
        var left = Enum.Parse(Addin.GetType("Altavan.RevitXT.Annotation.Controllers.InteractiveAlignController+AlignmentTypeT"), "Left");
        Picking(doc, () => Assert.True((bool)Call(controller, "DoAlign", left)), "70", "71");
        Assert.Equal(1, doc.GetElement(new ElementId(71)).get_BoundingBox(null).Min.X, 6);

        ui.ActiveUIDocument.Selection.SetElementIds(new[] { new ElementId(70), new ElementId(71) });
        using (var form = new Altavan.RevitXT.Annotation.SimpleAlignForm(ui, doc, doc.GetElement(new ElementId(70)), ui.ActiveUIDocument.Selection, XYZ.Zero, new XYZ(10, 10, 0)))
        {
            form.Show();
            var box = Field<TextBox>(form, "txtOffsetLeft");
            box.Focus();
            box.Text = "abc";
            Assert.StartsWith("Enter a value.", Assert.Single(Dialogs.Run(() => form.ValidateChildren())));
            Assert.Equal("0", box.Text);
            Field<TextBox>(form, "txtOffsetTop").Text = "300";
            Picking(doc, () => Field<Button>(form, "btnTop").PerformClick());
        }
        Assert.Equal(10 - 300 / 304.8, doc.GetElement(new ElementId(70)).get_BoundingBox(null).Max.Y, 9);
        Assert.Equal(10 - 300 / 304.8, doc.GetElement(new ElementId(71)).get_BoundingBox(null).Max.Y, 9);

        // A room tag and an independent tag are of different kinds: nothing moves, and both keep their leaders.
        var tags = Open(Json.Replace(@"""elements"": [", @"""elements"": [
      { ""id"": 72, ""class"": ""RoomTag"", ""category"": ""OST_RoomTags"", ""ownerViewId"": 10, ""box"": [[1,6,0],[2,6.5,0]], ""parameters"": { ""Leader"": 1 } },
      { ""id"": 73, ""class"": ""IndependentTag"", ""category"": ""OST_DoorTags"", ""ownerViewId"": 10, ""box"": [[3,7,0],[4,7.5,0]], ""parameters"": { ""Leader"": 1 } },"));
        doc = tags.ActiveUIDocument.Document;
        Picking(doc, () => Assert.True((bool)Call(New("Annotation.Controllers.InteractiveAlignController", tags), "DoAlign", left)), "72", "73");
        Assert.True(((Autodesk.Revit.DB.Architecture.RoomTag)doc.GetElement(new ElementId(72))).HasLeader);
        Assert.True(((IndependentTag)doc.GetElement(new ElementId(73))).HasLeader);
    }

    [Fact]
    public void MaterialLegend_DrawsASwatchAndLabelPerMaterialInTheLegendView()
    {
        var ui = Open(Json.Replace(@"""activeView"": 10", @"""activeView"": 12"));
        Model.Settings["MaterialLegendIncludeSurfacePattern"] = false;
        Model.Settings["IncludeUnplacedMaterials"] = false;
        var doc = ui.ActiveUIDocument.Document;
        using (var form = new Altavan.RevitXT.Annotation.MaterialLegendForm(ui, doc))
        {
            form.Show();
            Assert.Equal("1 : 50", form.cmbScale.Text);
            var legend = Field<ListBox>(form, "lstLegend");
            Assert.Equal(new[] { "Cast concrete" }, legend.Items.Cast<object>().Select(i => i.ToString()));
            Picking(doc, () => Field<Button>(form, "btnOK").PerformClick());
        }
        var inLegend = new FilteredElementCollector(doc, new ElementId(12)).ToList();
        Assert.Equal(new[] { "Level 1: Material Legend", "Cast concrete" }, inLegend.OfType<TextNote>().Select(t => t.Text));
        var swatch = inLegend.OfType<FilledRegion>().Single();
        var type = (FilledRegionType)doc.GetElement(swatch.GetTypeId());
        Assert.Equal("Concrete_cut", type.Name);
        Assert.Equal(50, type.get_Parameter(BuiltInParameter.ANY_PATTERN_ID_PARAM_NO_NO).AsElementId().IntegerValue);
        Assert.Equal(128, type.Color.Red);
    }

    [Fact]
    public void RoomLightingReport_WindowToFloorRatioPerRoom()
    {
        var ui = Open(Json);
        using (var form = (Form)New("Analysis.RoomLightingReportForm", ui, new List<int> { 0, 0, 200, 200 }))
        {
            form.Show();
            var rows = form.Controls.Find("grid", true).Single().Controls.OfType<DataGridView>().Single().Rows.Cast<DataGridViewRow>()
                .Select(r => r.Cells.Cast<DataGridViewCell>().Select(c => c.FormattedValue.ToString()).ToArray()).ToList();
            Assert.Equal(new[] { "Office", "101", "4.65", "2", "0.56", "0.12" }, rows[0].Take(6));
            Assert.Equal(new[] { "Store", "102", "2.79", "1", "0.28", "0.1" }, rows[1].Take(6));
        }
    }

    [Fact]
    public void RoomsForm_EditsNameAndHeatingCategory_Saved()
    {
        var ui = Open(Json);
        var doc = ui.ActiveUIDocument.Document;
        var categories = (System.Collections.IDictionary)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(typeof(string), Addin.GetType("Altavan.RevitXT.Analysis.CategoryCoefficient")));
        foreach (var c in new[] { "Living", "Storage" }) categories.Add(c, New("Analysis.CategoryCoefficient"));
        var rooms = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(Addin.GetType("Altavan.RevitXT.Analysis.RoomData")));
        foreach (var id in new[] { 80, 81 }) rooms.Add(New("Analysis.RoomData", doc.GetElement(new ElementId(id))));
        Picking(doc, () =>
        {
            using (var form = (Form)New("Analysis.RoomsDataForm", rooms, categories))
            {
                form.Show();
                var tree = ((Altavan.Library.Components.TreeViewToolbar)form.Controls.Find("treeViewCtrl", true).Single()).TreeView;
                var store = tree.Nodes[0].Nodes[1];
                tree.EditCell(store.Cells[2], DevComponents.AdvTree.eTreeAction.Mouse);
                var combo = tree.Controls.OfType<ComboBox>().Single();
                combo.SelectedItem = "Storage";
                tree.EditCell(store.Cells[0], DevComponents.AdvTree.eTreeAction.Mouse);
                tree.Controls.OfType<TextBox>().Single().Text = "Archive";
                Assert.True(tree.EndCellEditing(DevComponents.AdvTree.eTreeAction.Keyboard));
                Field<Button>(form, "btnOK").PerformClick();
            }
        });
        var room = doc.GetElement(new ElementId(81));
        Assert.Equal("Archive", room.get_Parameter(BuiltInParameter.ROOM_NAME).AsString());
        Assert.Equal("Storage", room.LookupParameter("ALTAVAN_HeatingCategory").AsString());
    }

    [Fact]
    public void AnalysisOnSave_WritesThicknessElevationsAndLength()
    {
        var ui = Open(Json);
        Model.Settings["UpdateValuesOnSave"] = true;
        new Startup().OnStartup(new UIControlledApplication(ui));
        var doc = ui.ActiveUIDocument.Document;
        doc.SaveAs(System.IO.Path.Combine(Model.TempDir(), "saved.json"));
        Assert.Equal(0.2, doc.GetElement(new ElementId(20)).LookupParameter("Total Thickness").AsDouble(), 9);
        Assert.False(doc.GetElement(new ElementId(21)).LookupParameter("Total Thickness").HasValue);
        var floor = doc.GetElement(new ElementId(23));
        Assert.Equal(new[] { 0.75, 11, 10.25 }, new[] { "Total Thickness", "Top Elevation", "Bottom Elevation" }.Select(n => floor.LookupParameter(n).AsDouble()));
        Assert.Equal(6.0, doc.GetElement(new ElementId(95)).LookupParameter("Real Length").AsDouble());
        // A column from level 1 (0) to level 2 (10): its insertion point is at its base, its length positive.
        var column = doc.GetElement(new ElementId(96));
        Assert.Equal(new[] { 10.0, 0, 10 }, new[] { "Real Length", "Z coordinate", "Z Top Coordinate" }.Select(n => column.LookupParameter(n).AsDouble()));
    }
}
