using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Altavan.RevitXT;
using Altavan.RevitXT.Library;
using Altavan.RevitXT.View;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Xunit;
using View = Autodesk.Revit.DB.View;
using File = System.IO.File;

/// <summary>Behind the licence gate, on views.json: viewports aligned on a sheet, crop regions, the sheet manager,
/// the section box editor and the view turned to a picked face.</summary>
public class ViewSheetTests
{
    static readonly string Views = File.ReadAllText(Path.Combine(Model.Bin, "views.json"));
    const double Mm = 1 / 304.8;

    static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));
    static T Find<T>(Control c, Func<T, bool> f = null) where T : Control => All(c).OfType<T>().First(x => f == null || f(x));
    static BoundingBoxXYZ Box(Document doc, int id) => doc.GetElement(new ElementId(id)).get_BoundingBox(null);

    /// <summary>Shows the form in an open transaction, runs the steps and commits; returns the message boxes shown meanwhile.</summary>
    static List<string> Use(UIApplication ui, Func<Form> make, Action<Form> steps)
    {
        using (var t = new MyTransaction(ui.ActiveUIDocument.Document))
        {
            t.Start("Try");
            var form = make();
            form.Show();
            var seen = Dialogs.Run(() => steps(form));
            form.Close();
            t.Commit();
            return seen;
        }
    }

    static UIApplication Open(int activeView, params int[] selected) =>
        Model.Open(Views.Replace("\"activeView\": 50", "\"activeView\": " + activeView), selected);

    [Fact]
    public void AlignViewports_MovesTheSelectionToTheSheetEdge_KeepingTheirOffset()
    {
        var ui = Open(50, 60, 61);
        var doc = ui.ActiveUIDocument.Document;
        Use(ui, () => new AlignViewPortOnSheetForm(ui), f =>
        {
            Find<TextBox>(f, t => t.Name == "txtOffsetLeft").Text = "30";
            Find<Button>(f, b => b.Name == "btnLeft").PerformClick();
            Find<TextBox>(f, t => t.Name == "txtOffsetTop").Text = "0";
            Find<Button>(f, b => b.Name == "btnTop").PerformClick();
        });
        Assert.Equal(30 * Mm, Box(doc, 60).Min.X, 9);
        Assert.Equal(1.95, Box(doc, 61).Max.Y, 9);
        Assert.Equal(0.9, Box(doc, 61).Min.X - Box(doc, 60).Min.X, 9);
        Assert.Equal(0.2, Box(doc, 61).Min.Y - Box(doc, 60).Min.Y, 9);
    }

    [Fact]
    public void BoundingBoxCrop_IsTheSelectionsBoxWidenedByTheOffset()
    {
        var ui = Open(10, 20, 21);
        var view = ui.ActiveUIDocument.Document.ActiveView;
        Use(ui, () => new BoundingBoxCropRegionForm(ui), f => { Find<TextBox>(f).Text = "100"; f.AcceptButton.PerformClick(); });
        Assert.True(view.CropBoxActive);
        Assert.Equal(new[] { 2 - 100 * Mm, 3 - 100 * Mm, 12.5 + 100 * Mm, 9 + 100 * Mm }, new[] { view.CropBox.Min.X, view.CropBox.Min.Y, view.CropBox.Max.X, view.CropBox.Max.Y }, new Tolerance());
    }

    [Fact]
    public void CropRegion_From2DSize_AnotherView_AndCameraAspect()
    {
        var ui = Open(10);
        var doc = ui.ActiveUIDocument.Document;
        var view = doc.ActiveView;
        var seen = Use(ui, () => new DefineCropRegion2DForm(ui), f =>
        {
            var size = All(f).OfType<TextBox>().ToList();
            size[0].Text = "0";
            f.AcceptButton.PerformClick();
            size[0].Text = "3000";
            size[1].Text = "2000";
            f.AcceptButton.PerformClick();
            Assert.Equal(DialogResult.OK, f.DialogResult);
            ((DefineCropRegion2DForm)f).Execute();
        });
        Assert.Single(seen, m => m.Contains("Width and height must be greater than zero."));
        Assert.Equal(new[] { 15 - 1500 * Mm, 10 - 1000 * Mm, 15 + 1500 * Mm, 10 + 1000 * Mm }, new[] { view.CropBox.Min.X, view.CropBox.Min.Y, view.CropBox.Max.X, view.CropBox.Max.Y }, new Tolerance());

        seen = Use(ui, () => new MatchCropRegionForm(doc), f =>
        {
            f.AcceptButton.PerformClick();
            Find<ComboBox>(f).SelectedIndex = 0;
            f.AcceptButton.PerformClick();
        });
        Assert.Single(seen, m => m.Contains("Choose the view whose crop region to match."));
        Assert.Equal(new[] { 5.0, 5, 15, 12 }, new[] { view.CropBox.Min.X, view.CropBox.Min.Y, view.CropBox.Max.X, view.CropBox.Max.Y });

        var camera = (View)doc.GetElement(new ElementId(13));
        Use(ui, () => new DefineCropRegion3DForm(doc), f =>
        {
            var boxes = All(f).OfType<ComboBox>().ToList();
            boxes[0].SelectedItem = camera;
            boxes[1].SelectedItem = "16:9";
            Find<RadioButton>(f, r => r.Name == "rbtnHRZ").Checked = true;
            f.AcceptButton.PerformClick();
        });
        Assert.Equal(new[] { 0, -0.5, 16, 8.5 }, new[] { camera.CropBox.Min.X, camera.CropBox.Min.Y, camera.CropBox.Max.X, camera.CropBox.Max.Y });
        var availability = (IExternalCommandAvailability)Activator.CreateInstance(typeof(Startup).Assembly.GetType("Altavan.RevitXT.View.DefineCropRegion3DCommand"));
        Assert.False(availability.IsCommandAvailable(ui, new CategorySet()));
        ui.ActiveUIDocument.ActiveView = camera;
        Assert.True(availability.IsCommandAvailable(ui, new CategorySet()));
    }

    [Fact]
    public void SheetManager_ListsAndRenamesSheets_AndWarnsOfATakenNumber()
    {
        var ui = Open(50);
        var doc = ui.ActiveUIDocument.Document;
        Func<Form, DataGridView> sheets = f => All(f).OfType<DataGridView>().First();
        Func<DataGridView, int, string, DataGridViewCell> cell = (g, row, property) => g.Rows[row].Cells.Cast<DataGridViewCell>().First(c => c.OwningColumn.DataPropertyName == property);
        Use(ui, () => new SheetManagerForm(ui), f =>
        {
            var g = sheets(f);
            Assert.Equal(new[] { "A101 Plans", "A102 Details" }, g.Rows.Cast<DataGridViewRow>().Select(r => cell(g, r.Index, "SheetNumber").Value + " " + cell(g, r.Index, "SheetName").Value));
            var viewports = All(f).OfType<DataGridView>().Last();
            Assert.Equal(new[] { "Level 1 152 274", "Level 1 Detail 427 396" }, viewports.Rows.Cast<DataGridViewRow>().Select(r => string.Join(" ", r.Cells.Cast<DataGridViewCell>().Select(c => c.Value))));
            cell(g, 1, "SheetName").Value = "Sections";
            cell(g, 1, "SheetNumber").Value = "A201";
            f.AcceptButton.PerformClick();
        });
        Assert.Equal("Sections", doc.GetElement(new ElementId(51)).Name);
        Assert.Equal("A201", doc.GetElement(new ElementId(51)).get_Parameter(BuiltInParameter.SHEET_NUMBER).AsString());

        var seen = Use(ui, () => new SheetManagerForm(ui), f => { cell(sheets(f), 1, "SheetNumber").Value = "A101"; f.AcceptButton.PerformClick(); });
        Assert.Single(seen, m => m.Contains("Error while saving data") && m.Contains("is already in use"));
        Assert.Equal("A201", doc.GetElement(new ElementId(51)).get_Parameter(BuiltInParameter.SHEET_NUMBER).AsString());
    }

    [Fact]
    public void SectionBoxEditor_MovesFacesByTheStep_AndFitsToARoom()
    {
        var ui = Open(12);
        var doc = ui.ActiveUIDocument.Document;
        var view = (View3D)doc.ActiveView;
        var seen = Use(ui, () => new SectionBoxEditorForm(view, ui, doc, 14), f =>
        {
            var tabs = Find<TabControl>(f);
            tabs.SelectedIndex = 0;
            var step = All(f).OfType<TextBox>().First();
            var plus = All(f).OfType<Button>().Where(b => b.Text == "+").ToList();
            var minus = All(f).OfType<Button>().Where(b => b.Text == "-").ToList();
            step.Text = "0";
            plus[0].PerformClick();
            step.Text = "1000";
            plus[0].PerformClick();
            minus[5].PerformClick();
            step.Text = "10000";
            minus[3].PerformClick();
            Assert.Equal(new[] { 1000 * Mm, 0, 0, 30, 20, 10 + 1000 * Mm }, new[] { view.GetSectionBox().Min.X, view.GetSectionBox().Min.Y, view.GetSectionBox().Min.Z, view.GetSectionBox().Max.X, view.GetSectionBox().Max.Y, view.GetSectionBox().Max.Z }, new Tolerance());
            Assert.True(view.IsSectionBoxActive);

            tabs.SelectedIndex = 1;
            var rooms = All(f).OfType<ListBox>().First();
            Find<CheckBox>(f, c => c.Text == "Include spaces").Checked = true;
            Assert.Equal(new[] { "101 Office", "S1 Plant" }, rooms.Items.Cast<object>().Select(o => o.ToString()));
            rooms.SelectedIndex = 1;
            Find<Button>(f, b => b.Text == "Fit to room").PerformClick();
        });
        Assert.Equal(2, seen.Count);
        Assert.Contains("Enter a step greater than zero.", seen[0]);
        Assert.Contains("The section box is not that big.", seen[1]);
        Assert.Equal(new[] { 12.5, 3, 0, 20, 9, 9 }, new[] { view.GetSectionBox().Min.X, view.GetSectionBox().Min.Y, view.GetSectionBox().Min.Z, view.GetSectionBox().Max.X, view.GetSectionBox().Max.Y, view.GetSectionBox().Max.Z });
    }

    [Fact]
    public void OrientViewToFace_LooksIntoThePickedFace()
    {
        var ui = Open(12);
        var view = (View3D)ui.ActiveUIDocument.Document.ActiveView;
        Autodesk.Revit.UI.Selection.Selection.PickInput = prompt => "20 north";
        var args = new object[] { ui, null };
        object result;
        try { result = typeof(Startup).Assembly.GetType("Altavan.RevitXT.View.OrientViewToFaceCommand").GetMethod("Orient", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, args); }
        finally { Autodesk.Revit.UI.Selection.Selection.PickInput = null; }
        Assert.Equal(Result.Succeeded, result);
        var o = view.GetOrientation();
        Assert.Equal(new[] { 2.0, 3, 0, 0, -1, 0, 0, 0, 1 }, new[] { o.EyePosition, o.ForwardDirection, o.UpDirection }.SelectMany(p => new[] { p.X, p.Y, p.Z }), new Tolerance());
        Assert.Equal(1.0, view.SketchPlane.GetPlane().Normal.Y);
    }

    class Tolerance : IEqualityComparer<double>
    {
        public bool Equals(double a, double b) => System.Math.Abs(a - b) < 1e-9;
        public int GetHashCode(double d) => 0;
    }
}
