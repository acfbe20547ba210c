using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Altavan.RevitXT;
using Altavan.RevitXT.Geometry;
using ProjectUnitData = Altavan.RevitXT.Library.ProjectUnitData;
using Altavan.RevitXT.Library.Data;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Xunit;
using static Internals;

/// <summary>Behind the licence gate: the object style cleanup form, the cleanup controllers, the project cleanup
/// store, rooms to floors, the selection controllers and the selection filter form.</summary>
public class CleanupSelectTests
{
    /// <summary>Two overlapping rooms (A: 0..10, B: 5..15) and an unplaced one (C); a wall along A's top edge with two doors
    /// opening from A; line styles, door and imported DWG subcategories; a used and an unused text type; a door schedule.</summary>
    const string Json = @"{ ""title"": ""Part6"", ""activeView"": 10, ""elements"": [
      { ""id"": 5, ""class"": ""Level"", ""name"": ""Level 1"", ""category"": ""OST_Levels"", ""parameters"": { ""Elevation"": 0.0 } },
      { ""id"": 10, ""class"": ""View"", ""name"": ""Level 1"", ""viewType"": ""FloorPlan"", ""levelId"": 5 },
      { ""id"": 30, ""class"": ""WallType"", ""name"": ""Basic 500"", ""category"": ""OST_Walls"", ""layers"": [ { ""width"": 0.5, ""material"": -1 } ] },
      { ""id"": 33, ""class"": ""FloorType"", ""name"": ""Generic 300"", ""category"": ""OST_Floors"" },
      { ""id"": 34, ""class"": ""FloorType"", ""name"": ""Foundation"", ""category"": ""OST_Floors"", ""parameters"": { ""IsFoundationSlab"": 1 } },
      { ""id"": 31, ""class"": ""FamilySymbol"", ""name"": ""0915 x 2134"", ""category"": ""OST_Doors"", ""parameters"": { ""Family"": { ""id"": 32 }, ""DOOR_WIDTH"": 3.0 } },
      { ""id"": 32, ""class"": ""Family"", ""name"": ""Single-Flush"" },
      { ""id"": 20, ""class"": ""Wall"", ""category"": ""OST_Walls"", ""name"": ""Basic 500"", ""typeId"": 30, ""levelId"": 5, ""parameters"": { ""Mark"": ""W1"" }, ""box"": [[0,9.75,0],[10,10.25,3]] },
      { ""id"": 22, ""class"": ""FamilyInstance"", ""category"": ""OST_Doors"", ""name"": ""0915 x 2134"", ""typeId"": 31, ""levelId"": 5, ""location"": [2,10,0],
        ""parameters"": { ""Host"": { ""id"": 20 }, ""Mark"": ""D1"" }, ""box"": [[0.5,9.75,0],[3.5,10.25,2]] },
      { ""id"": 23, ""class"": ""FamilyInstance"", ""category"": ""OST_Doors"", ""name"": ""0915 x 2134"", ""typeId"": 31, ""levelId"": 5, ""location"": [7,10,0],
        ""parameters"": { ""Host"": { ""id"": 20 }, ""Mark"": ""D2"" }, ""box"": [[5.5,9.75,0],[8.5,10.25,2]] },
      { ""id"": 40, ""class"": ""Room"", ""category"": ""OST_Rooms"", ""levelId"": 5, ""parameters"": { ""ROOM_NUMBER"": ""1"", ""ROOM_NAME"": ""A"" }, ""box"": [[0,0,0],[10,10,3]] },
      { ""id"": 41, ""class"": ""Room"", ""category"": ""OST_Rooms"", ""levelId"": 5, ""parameters"": { ""ROOM_NUMBER"": ""2"", ""ROOM_NAME"": ""B"" }, ""box"": [[5,5,0],[15,15,3]] },
      { ""id"": 42, ""class"": ""Room"", ""category"": ""OST_Rooms"", ""levelId"": 5, ""parameters"": { ""ROOM_NUMBER"": ""3"", ""ROOM_NAME"": ""C"" } },
      { ""id"": 50, ""class"": ""TextNoteType"", ""name"": ""2.5mm"", ""category"": ""OST_TextNotes"" },
      { ""id"": 52, ""class"": ""TextNoteType"", ""name"": ""5mm"", ""category"": ""OST_TextNotes"" },
      { ""id"": 51, ""class"": ""TextNote"", ""category"": ""OST_TextNotes"", ""typeId"": 50, ""ownerViewId"": 10 },
      { ""id"": 70, ""class"": ""Dimension"", ""category"": ""OST_Dimensions"", ""ownerViewId"": 10, ""parameters"": { ""Value"": 3.5, ""ValueOverride"": ""about 1m"", ""DIM_EQ_DISPLAY_FORMULA"": 0 } },
      { ""id"": 71, ""class"": ""Dimension"", ""category"": ""OST_Dimensions"", ""ownerViewId"": 10, ""parameters"": { ""Value"": 2.0, ""ValueOverride"": ""approx"", ""DIM_EQ_DISPLAY_FORMULA"": 0 } },
      { ""id"": 72, ""class"": ""Dimension"", ""category"": ""OST_Dimensions"", ""ownerViewId"": 10, ""parameters"": { ""Value"": 1.0, ""DIM_EQ_DISPLAY_FORMULA"": 0 } },
      { ""id"": 60, ""class"": ""ViewSchedule"", ""name"": ""Door Schedule"", ""parameters"": { ""ScheduleCategory"": ""OST_Doors"", ""ScheduleFields"": ""Name,Mark"" } } ],
      ""categories"": [ { ""id"": -2019101, ""name"": ""Thin Lines"", ""parent"": ""OST_Lines"" }, { ""id"": 900, ""name"": ""Red dashed"", ""parent"": ""OST_Lines"" },
        { ""id"": -2019102, ""name"": ""Panel"", ""parent"": ""OST_Doors"" }, { ""id"": 901, ""name"": ""Glass"", ""parent"": ""OST_Doors"" }, { ""id"": 902, ""name"": ""Frame"", ""parent"": ""OST_Doors"" },
        { ""id"": 910, ""name"": ""plan.dwg"" }, { ""id"": 911, ""name"": ""A-WALL"", ""parent"": 910 }, { ""id"": 912, ""name"": ""A-DOOR"", ""parent"": 910 } ] }";

    const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
    static string[] Names(object list, string property) => ((System.Collections.IEnumerable)list).Cast<object>().Select(x => (string)Get(x, property)).ToArray();

    static (UIApplication, Document, Transaction) Open(params int[] selected) => Open(Json, selected);
    static (UIApplication, Document, Transaction) Open(string json, params int[] selected)
    {
        var ui = Model.Open(json, selected);
        var doc = ui.ActiveUIDocument.Document;
        var t = new Transaction(doc);
        t.Start("Cleanup");
        return (ui, doc, t);
    }
    static int[] Selected(UIApplication ui) => ui.ActiveUIDocument.Selection.GetElementIds().Select(i => i.IntegerValue).OrderBy(i => i).ToArray();
    static string[] Subcategories(Document doc, Category c) => c.SubCategories.Cast<Category>().Select(s => s.Name).ToArray();

    [Fact]
    public void OStCleanupForm_ListsSubcategoriesOfCheckedCategories_AndDeletesTheChosenOnes()
    {
        var (ui, doc, t) = Open();
        var form = (Form)New("Family.OStCleanupForm");
        Set(form, "Controller", New("Family.Controllers.OStCleanupController", ui));
        form.Show();
        var lists = form.Controls.OfType<CheckedListBox>().ToList();
        var categories = lists.Single(l => l.DisplayMember == "CategoryNameProperty");
        var subcategories = lists.Single(l => l.DisplayMember == "Description");
        var names = categories.Items.Cast<CategoryData2>().Select(c => c.CategoryNameProperty).ToList();
        Assert.Contains("FireAlarmDeviceTags", names);
        categories.SetItemChecked(names.IndexOf("Doors"), true);
        categories.SetItemChecked(names.IndexOf("DWG files"), true);
        Assert.Equal(new[] { "plan.dwg: A-DOOR", "plan.dwg: A-WALL", "Doors: Frame", "Doors: Glass" }, subcategories.Items.Cast<object>().Select(subcategories.GetItemText));
        subcategories.SetItemChecked(1, true);
        subcategories.SetItemChecked(3, true);
        form.Controls.OfType<FlowLayoutPanel>().Single().Controls.OfType<Button>().Single(b => b.Text == "Delete").PerformClick();
        Assert.Equal(2, subcategories.Items.Count);
        form.Close();
        t.Commit();
        Assert.Equal(new[] { "Panel", "Frame" }, Subcategories(doc, doc.Settings.Categories.get_Item(BuiltInCategory.OST_Doors)));
        Assert.Equal(new[] { "A-DOOR" }, Subcategories(doc, doc.Settings.Categories.Cast<Category>().Single(c => c.Name == "plan.dwg")));
    }

    [Fact]
    public void LineCleanup_OffersUnusedTextTypesAndDeletableLineStyles_AndPurgesTheChecked()
    {
        var (ui, doc, t) = Open();
        var enumType = typeof(Startup).Assembly.GetType("Altavan.RevitXT.Family.Models.CleanupEnum");
        var texts = New("Family.Controllers.LineCleanupController", ui, Enum.Parse(enumType, "TextNoteType"));
        Call(texts, "ReadData");
        Assert.Equal(new[] { "5mm" }, Names(Get(texts, "ModelElements"), "Name"));

        var lines = New("Family.Controllers.LineCleanupController", ui, Enum.Parse(enumType, "LineType"));
        Call(lines, "ReadData");
        Call(lines, "FilterData", "");
        Assert.Equal(new[] { "Red dashed" }, Names(Get(lines, "FilteredElements"), "Name"));
        Call(lines, "CheckedToSelected", 0);
        Call(lines, "Execute");
        t.Commit();
        Assert.Equal(new[] { "Thin Lines" }, Subcategories(doc, doc.Settings.Categories.get_Item(BuiltInCategory.OST_Lines)));
    }

    [Fact]
    public void RoomCleanup_FindsUnplacedRooms_AndDeletesTheChecked()
    {
        var (ui, doc, t) = Open();
        var rooms = New("Family.Controllers.RoomCleanupController", ui, BuiltInCategory.OST_Rooms);
        Call(rooms, "ReadData");
        Call(rooms, "FilterData", "");
        Assert.Equal(new[] { "3 C" }, Names(Get(rooms, "FilteredElements"), "Description"));
        Call(rooms, "CheckedToSelected", 0);
        Call(rooms, "Execute");
        t.Commit();
        Assert.Null(doc.GetElement(new ElementId(42)));
        Assert.NotNull(doc.GetElement(new ElementId(41)));
    }

    [Fact]
    public void ExportSchedules_WritesEachScheduleAsCsv()
    {
        var (ui, doc, t) = Open();
        var export = New("Family.Controllers.ExportSchedulesController", ui);
        var dir = Model.TempDir();
        Set(export, "ExportDirectory", dir);
        Call(export, "ReadData");
        Call(export, "Execute");
        Assert.Equal(new[] { "\"Door Schedule\"", "\"Name\",\"Mark\"", "\"0915 x 2134\",\"D1\"", "\"0915 x 2134\",\"D2\"" },
            File.ReadAllLines(Path.Combine(dir, "Door Schedule.csv")));
    }

    [Fact]
    public void DimensionCleanup_ExportsTheOverriddenDimensions_OneRowEach()
    {
        var (ui, doc, t) = Open();
        var dims = New("Family.Controllers.DimensionCleanupController", ui);
        Set(Get(dims, "UiModel"), "OverrideText", true);
        Call(dims, "ReadData");
        Call(dims, "FilterData", "");
        var file = Path.Combine(Model.TempDir(), "dims.csv");
        Call(dims, "ExecuteTxtExport", file);
        Assert.Equal(new[] { "70,about 1m,,,,,3.5,about 1m,Level 1,,,0", "71,approx,,,,,2,approx,Level 1,,,0" }, File.ReadAllLines(file).Skip(1));
    }

    [Fact]
    public void ProjectCleanupStore_KeepsNamedViewListsInItsFile()
    {
        var file = Path.Combine(Model.TempDir(), "cleanup.db4o");
        object Data(string name, params string[] views) => New("Family.Business.ViewConfgurationData", name, views.ToList());
        var store = New("Family.Business.ProjectCleanupModel", file);
        Call(store, "Add", Data("A", "Level 1"));
        Call(store, "Add", Data("B", "Level 2"));
        Call(store, "Update", "A", new List<string> { "Level 3" });
        Call(store, "Delete", Data("B"));
        var all = (System.Collections.IEnumerable)Call(New("Family.Business.ProjectCleanupModel", file), "GetAll");
        Assert.Equal(new[] { "A: Level 3" }, all.Cast<object>().Select(d => Get(d, "ConfigurationNameProperty") + ": " + string.Join(",", (List<string>)Get(d, "ViewNamesProperty"))));
    }

    static double Area(Floor f)
    {
        var face = (Face)f.GetGeometryObjectFromReference(HostObjectUtils.GetTopFaces(f).Single());
        return face.GetEdgesAsCurveLoops().Sum(loop => loop.Sum(c => c.GetEndPoint(0).X * c.GetEndPoint(1).Y - c.GetEndPoint(1).X * c.GetEndPoint(0).Y) / 2);
    }

    static object RoomsToFloors(UIApplication ui, bool join, bool doors)
    {
        var c = New("Geometry.Controllers.RoomToInstanceController", ui);
        Set(c, "SelectedLevel", ((List<Level>)Get(c, "RvtLevels"))[0]);
        Set(c, "SelectedFloorType", ((List<FloorType>)Get(c, "RvtFloorTypes")).Single());
        Set(c, "BoundaryLocation", Call(c, "GetLabelFor", SpatialElementBoundaryLocation.Finish));
        Set(c, "JoinSelectedFloors", join);
        Set(c, "TakeDoorIntoAccount", doors);
        Call(c, "Execute");
        return c;
    }

    [Fact]
    public void RoomToInstance_MakesOneFloorFromTheJoinedRoomOutlines_WithoutDoorsUnlessAsked()
    {
        var (ui, doc, t) = Open(40, 41, 42);
        RoomsToFloors(ui, true, false);
        t.Commit();
        var floor = new FilteredElementCollector(doc).OfClass(typeof(Floor)).Cast<Floor>().Single();
        Assert.Equal(175, Area(floor), 6);
        Assert.Equal("Generic 300", floor.FloorType.Name);
        Assert.Equal(5, floor.get_Parameter(BuiltInParameter.LEVEL_PARAM).AsElementId().IntegerValue);
    }

    [Fact]
    public void RoomToInstance_FloorReachesIntoTheDoorOpenings_AndRoomsApartStaySeparate()
    {
        var (ui, doc, t) = Open(40);
        RoomsToFloors(ui, false, true);
        Assert.Equal(100 + 2 * 3 * 0.25, Area(new FilteredElementCollector(doc).OfClass(typeof(Floor)).Cast<Floor>().Single()), 6);
        t.RollBack();

        (ui, doc, t) = Open(Json.Replace("[[5,5,0],[15,15,3]]", "[[20,20,0],[25,25,3]]"), 40, 41);
        RoomsToFloors(ui, true, false);
        Assert.Equal(new[] { 25.0, 100.0 }, new FilteredElementCollector(doc).OfClass(typeof(Floor)).Cast<Floor>().Select(f => Math.Round(Area(f), 6)).OrderBy(a => a));
    }

    [Fact]
    public void Select_HostsHostedAndSimilar()
    {
        var (ui, doc, t) = Open(22);
        Call(New("Geometry.Controllers.SelectHost", ui), "Execute");
        Assert.Equal(new[] { 20 }, Selected(ui));
        Call(New("Geometry.Controllers.SelectHosted", ui), "Execute");
        Assert.Equal(new[] { 22, 23 }, Selected(ui));

        ui.ActiveUIDocument.Selection.SetElementIds(new[] { new ElementId(23), new ElementId(40) });
        Dialogs.Run(() => Call(New("Geometry.Controllers.SelectSimilarCategory", ui), "Execute"),
            popup => Assert.IsType<Altavan.Library.Popups.ProjectOrView>(popup).Controls.OfType<Button>().Single(b => b.Text == "Project").PerformClick());
        Assert.Equal(new[] { 22, 23, 40, 41, 42 }, Selected(ui));
    }

    [Fact]
    public void SelectionFilterForm_SelectsTheCheckedElementsWhoseParameterMatches()
    {
        var (ui, doc, t) = Open(20, 22, 23);
        using (var form = new SelectionFilterForm(ui))
        {
            T Field<T>(string name) => (T)typeof(SelectionFilterForm).GetField(name, All).GetValue(form);
            var grouping = Field<Telerik.WinControls.UI.RadDropDownList>("cmbSelection");
            grouping.SelectedIndex = grouping.Items.Count - 1;
            Field<CheckBox>("chkShowCommon").Checked = true; // the two doors share one leaf: Mark is on all three elements
            var names = Field<Altavan.Library.Components.TelerikGroupedComboBox>("cmbName1");
            names.SelectedIndex = names.Items.Select(i => i.Text).ToList().IndexOf("Mark []");
            Assert.Equal(new[] { "D1", "D2", "W1" }, Field<Telerik.WinControls.UI.RadDropDownList>("cmbValue1").Items.Select(i => i.Text));
            Field<Telerik.WinControls.UI.RadDropDownList>("cmbOperator1").SelectedIndex = 4;
            Field<Telerik.WinControls.UI.RadDropDownList>("cmbValue1").Text = "d";
            Call(form, "btnOK_Click", null, EventArgs.Empty);
        }
        Assert.Equal(new[] { 22, 23 }, Selected(ui));
    }

    [Fact]
    public void SelectionFilterMatch_ComparesNumbersByValueAndTextsIgnoringCase()
    {
        var (ui, doc, t) = Open();
        var door = doc.GetElement(new ElementId(22));
        var pud = new ProjectUnitData(doc.GetUnits());
        bool Match(int compare, string name, string value, bool instance = true) =>
            new ValueCompareData("", compare).CheckProperties(door.LookupParameter("Mark") ?? door.LookupParameter(name), door, value, pud, instance);
        Assert.True(Match(1, "Mark", "d1"));
        Assert.False(Match(2, "Mark", "D1"));
        var width = ((FamilyInstance)door).Symbol.get_Parameter(BuiltInParameter.DOOR_WIDTH);
        Assert.True(new ValueCompareData("", 3).CheckProperties(width, door, "2.5", pud, false));
        Assert.False(new ValueCompareData("", 5).CheckProperties(width, door, "2.5", pud, false));
        Assert.False(new ValueCompareData("", 3).CheckProperties(width, door, "2.5", pud, true));
    }
}
