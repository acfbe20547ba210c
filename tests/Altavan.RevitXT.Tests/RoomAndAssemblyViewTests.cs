using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Altavan.RevitXT;
using Altavan.RevitXT.Library;
using Altavan.RevitXT.View;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Xunit;

/// <summary>Behind the licence gate: assembly views and sheets, room views, view depth greyscale (each form as its
/// command opens it, in the command's transaction) and the zoom controller.</summary>
public class RoomAndAssemblyViewTests
{
    /// <summary>A plan with an A1 title block type, an assembly, an elevation type, two rooms (numbers 10 and 2) and
    /// elements at three depths below the plan (floor, wall, roof).</summary>
    const string Json = @"{ ""activeView"": 10, ""elements"": [
      { ""id"": 5, ""class"": ""Level"", ""name"": ""Level 1"", ""category"": ""OST_Levels"" },
      { ""id"": 10, ""class"": ""View"", ""name"": ""Level 1"", ""viewType"": ""FloorPlan"", ""levelId"": 5 },
      { ""id"": 40, ""class"": ""Family"", ""name"": ""A1 metric"", ""category"": ""OST_TitleBlocks"" },
      { ""id"": 41, ""class"": ""FamilySymbol"", ""name"": ""A1"", ""category"": ""OST_TitleBlocks"", ""parameters"": { ""Family"": { ""id"": 40 } }, ""box"": [[0,0,0],[2.76,1.95,0]] },
      { ""id"": 50, ""class"": ""AssemblyInstance"", ""name"": ""Panel P1"", ""category"": ""OST_Assemblies"", ""parameters"": { ""UNIFORMAT_CODE"": ""B2010"" }, ""box"": [[0,0,0],[10,1,8]] },
      { ""id"": 51, ""class"": ""ViewFamilyType"", ""name"": ""Interior Elevation"", ""parameters"": { ""ViewFamily"": ""Elevation"" } },
      { ""id"": 60, ""class"": ""Room"", ""name"": ""Kitchen"", ""category"": ""OST_Rooms"", ""levelId"": 5, ""parameters"": { ""ROOM_NUMBER"": ""10"", ""ROOM_NAME"": ""Kitchen"" }, ""location"": [6,2,0], ""box"": [[4,0,0],[8,4,9]] },
      { ""id"": 61, ""class"": ""Room"", ""name"": ""Office"", ""category"": ""OST_Rooms"", ""levelId"": 5, ""parameters"": { ""ROOM_NUMBER"": ""2"", ""ROOM_NAME"": ""Office"" }, ""location"": [2,2,0], ""box"": [[0,0,0],[4,4,9]] },
      { ""id"": 70, ""class"": ""Floor"", ""category"": ""OST_Floors"", ""box"": [[0,0,-1],[8,4,0]] },
      { ""id"": 71, ""class"": ""Wall"", ""category"": ""OST_Walls"", ""box"": [[0,0,-9],[8,0.2,0]] },
      { ""id"": 72, ""class"": ""RoofBase"", ""category"": ""OST_Roofs"", ""box"": [[0,0,-10],[8,4,-9]] } ] }";

    /// <summary>The form's controls, in the order they were added, inside its panels (not inside other controls).</summary>
    static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(x is Panel ? All(x) : new Control[0]));
    static T Get<T>(Form f, int i = 0) => All(f).OfType<T>().ElementAt(i);
    static void Click(Form f, string text) => All(f).OfType<Button>().Single(b => b.Text == text).PerformClick();
    static void Check(CheckedListBox list, params string[] items)
    {
        for (var i = 0; i < list.Items.Count; i++) list.SetItemChecked(i, items.Contains(list.GetItemText(list.Items[i])));
    }

    /// <summary>Opens the form as its command does, inside the command's transaction, lets the test use it, commits.</summary>
    static void InCommand(Document doc, Form form, System.Action<Form> use)
    {
        using (var t = new MyTransaction(doc))
        using (form)
        {
            t.Start("Command");
            form.Show();
            use(form);
            t.Commit();
        }
    }

    static List<Autodesk.Revit.DB.View> Views(Document doc, System.Func<Autodesk.Revit.DB.View, bool> which) =>
        new FilteredElementCollector(doc).OfType<Autodesk.Revit.DB.View>().Where(which).ToList();

    [Fact]
    public void AssemblyViews_MadeAndPlacedOnSheetByAlignmentAndOffsets()
    {
        var ui = Model.Open(Json);
        var doc = ui.ActiveUIDocument.Document;
        System.Func<int, string, double[]> create = (alignment, offset) =>
        {
            double[] centre = null;
            InCommand(doc, new AssemblyViewCreateForm(ui), f =>
            {
                Get<CheckedListBox>(f).SetItemChecked(0, true);
                Assert.Equal("A1 metric: A1", Get<ComboBox>(f, 1).Text);
                Get<ComboBox>(f, 3).SelectedIndex = alignment;
                Get<TextBox>(f).Text = Get<TextBox>(f, 1).Text = offset;
                // The fifth viewport looks in 3D; the model has none of the layout's view templates.
                Get<ListBox>(f, 1).SelectedIndex = 4;
                Get<ComboBox>(f, 2).SelectedIndex = 1;
                typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Get<ComboBox>(f, 2), new object[] { System.EventArgs.Empty });
                Click(f, "Create");
                var sheet = Views(doc, v => v is ViewSheet).Single();
                var viewports = new FilteredElementCollector(doc, sheet.Id).OfType<Viewport>().ToList();
                Assert.Equal(9, viewports.Count);
                var first = viewports.Single(vp => doc.GetElement(vp.ViewId).Name == "Fasada 1").get_BoundingBox(sheet);
                centre = new[] { (first.Min.X + first.Max.X) / 2, (first.Min.Y + first.Max.Y) / 2 };
            });
            Assert.Equal(10, Views(doc, v => v.AssociatedAssemblyInstanceId == new ElementId(50)).Count);
            return centre;
        };
        // Top left, no offsets: the centre (0.5, 0.35) from the title block's top left corner.
        Assert.Equal(new[] { 0.5, 1.6 }, create(0, "0").Select(d => System.Math.Round(d, 6)));
        // Bottom right, 0.5 ft offsets: from (2.76 - 0.75, 0.75) the same way; the old views and sheet are gone.
        Assert.Equal(new[] { 2.51, 0.4 }, create(3, "152.4").Select(d => System.Math.Round(d, 6)));
    }

    [Fact]
    public void RoomViews_MadeForChosenRooms_NamedPerRoom()
    {
        var ui = Model.Open(Json);
        var doc = ui.ActiveUIDocument.Document;
        List<Element> rooms = null;
        using (var select = new RoomViewsSelectionForm(ui))
        {
            select.Show();
            Assert.Equal(new[] { "2 Office (Level 1)", "10 Kitchen (Level 1)" }, Get<CheckedListBox>(select).Items.Cast<string>());
            Get<CheckedListBox>(select).SetItemChecked(0, true);
            Get<CheckedListBox>(select).SetItemChecked(1, true);
            Click(select, "OK");
            rooms = select.SelectedElements;
        }
        InCommand(doc, new RoomViewsForm(ui, rooms), f =>
        {
            Get<CheckBox>(f).Checked = Get<CheckBox>(f, 1).Checked = true;
            Get<TextBox>(f).Text = "304.8";
            Check(Get<CheckedListBox>(f), "ROOM_NUMBER", "Alphabetical Sequence");
            Check(Get<CheckedListBox>(f, 1), "ROOM_NUMBER", "Direction");
            Assert.Equal("Interior Elevation", Get<ComboBox>(f).Text);
            Click(f, "OK");
        });
        var plans = Views(doc, v => v.ViewType == ViewType.FloorPlan).Skip(1).ToList();
        Assert.Equal(new[] { "2 A", "10 B" }, plans.Select(v => v.Name));
        Assert.Equal(new[] { -1.0, -1, 5, 5 }, new[] { plans[0].CropBox.Min.X, plans[0].CropBox.Min.Y, plans[0].CropBox.Max.X, plans[0].CropBox.Max.Y });
        var elevations = Views(doc, v => v.ViewType == ViewType.Elevation);
        Assert.Equal(new[] { "2 1", "2 2", "2 3", "2 4", "10 1", "10 2", "10 3", "10 4" }, elevations.Select(v => v.Name));
        Assert.Equal(4, elevations[0].CropBox.Max.X - elevations[0].CropBox.Min.X);
    }

    [Fact]
    public void ViewDepth_GreysElementsByTheirDepth_AndResets()
    {
        var ui = Model.Open(Json);
        var doc = ui.ActiveUIDocument.Document;
        System.Func<int, Color> color = id => doc.ActiveView.GetElementOverrides(new ElementId(id)).ProjectionLineColor;
        InCommand(doc, new ViewDepthGrayscaleForm(ui), f =>
        {
            Click(f, "Override");
            // Depths 0.5, 4.5, 9.5: three bands of (0.5 + 9.5) / 3, from black toward white by 255 / 3.
            Assert.Equal(new byte[] { 0, 85, 170 }, new[] { 70, 71, 72 }.Select(id => color(id).Red));
            Assert.Equal(new[] { 7, 3, 1 }, new[] { 70, 71, 72 }.Select(id => doc.ActiveView.GetElementOverrides(new ElementId(id)).CutLineWeight));
            Get<CheckBox>(f, 3).Checked = true;
            Click(f, "Override");
            Assert.Equal(new byte[] { 170, 85, 0 }, new[] { 70, 71, 72 }.Select(id => color(id).Red));
            Click(f, "Reset");
        });
        Assert.False(color(70).IsValid);
    }

    [Fact]
    public void ZoomTo_ListsRoomsInNaturalOrder_AndFindsTheSelectedInTheView()
    {
        var ui = Model.Open(Json);
        var type = typeof(Startup).Assembly.GetType("Altavan.RevitXT.View.Controllers.ZoomToController");
        var zoom = type.GetConstructors(BindingFlags.Instance | BindingFlags.NonPublic)[0].Invoke(new object[] { ui, BuiltInCategory.OST_Rooms });
        System.Func<string, object[], object> call = (m, a) => type.GetMethod(m, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(zoom, a);
        call("ReadData", new object[0]);
        call("FilterData", new object[] { "" });
        var filtered = (System.Collections.IEnumerable)type.GetProperty("FilteredElements").GetValue(zoom);
        Assert.Equal(new[] { "2 Office", "10 Kitchen" }, filtered.Cast<object>().Select(m => m.GetType().GetProperty("Description").GetValue(m)));
        call("CheckedToSelected", new object[] { 1 });
        call("ZoomToSelected", new object[0]);
        Assert.True((bool)type.GetProperty("ElementInActiveView").GetValue(zoom));
    }
}
