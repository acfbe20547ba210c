using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Altavan.RevitXT;
using Altavan.RevitXT.Library;
using Altavan.RevitXT.View;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Xunit;

/// <summary>Behind the licence gate: the category toggles (Toggle.ToggleBIC's work after its licence check) and the toggle form.</summary>
public class ToggleTests
{
    static Result Toggle(UIApplication ui, bool visible, out string message, params BuiltInCategory[] bics)
    {
        var tr = new Transaction(ui.ActiveUIDocument.Document);
        tr.Start("Toggle");
        var args = new object[] { tr, ui.ActiveUIDocument, null, bics, visible };
        var result = (Result)typeof(Startup).Assembly.GetType("Altavan.RevitXT.View.Toggle")
            .GetMethod("ToggleBIC", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, args);
        message = (string)args[2];
        return result;
    }

    static string[] Shown(UIApplication ui)
    {
        var doc = ui.ActiveUIDocument.Document;
        return new FilteredElementCollector(doc, doc.ActiveView.Id).Select(e => e.Category.Name).Distinct().OrderBy(n => n).ToArray();
    }

    [Fact]
    public void Toggle_HidesAndShowsItsCategories_SkippingUnknownOnesAndOnesTheViewCantHide()
    {
        var ui = Model.Open();
        Assert.Equal(Result.Succeeded, Toggle(ui, false, out _, (BuiltInCategory)(-2001392), BuiltInCategory.OST_ProjectInformation, BuiltInCategory.OST_Walls));
        Assert.Equal(new[] { "Doors" }, Shown(ui));
        Assert.Equal(Result.Succeeded, Toggle(ui, true, out _, BuiltInCategory.OST_Walls));
        Assert.Equal(new[] { "Doors", "Walls" }, Shown(ui));
    }

    [Fact]
    public void Toggle_RefusesTemplateDrivenView()
    {
        var ui = Model.Open(Model.Json.Replace("\"FloorPlan\",", "\"FloorPlan\", \"viewTemplateId\": 11,"));
        Assert.Equal(Result.Failed, Toggle(ui, false, out var message, BuiltInCategory.OST_Walls));
        Assert.Equal("Can not toggle category, since active view is driven by View Template.", message);
        Assert.Equal(new[] { "Doors", "Walls" }, Shown(ui));
    }

    [Fact]
    public void ToggleForm_ListsViewOrSelectionCategories_AndItsChecksChangeTheView()
    {
        var ui = Model.Open();
        var doc = ui.ActiveUIDocument.Document;
        using (var t = new MyTransaction(doc))
        using (var form = new CategoryToggleForm(ui, true))
        {
            t.Start("Toggle");
            form.Show();
            Assert.True(CategoryToggleForm.IsShown);
            var list = form.Controls.OfType<CheckedListBox>().Single();
            Assert.Equal(new[] { "Doors", "Walls" }, list.Items.Cast<object>().Select(list.GetItemText));
            list.SetItemChecked(1, false);
            t.Commit();
            form.Close();
        }
        Assert.False(CategoryToggleForm.IsShown);
        Assert.Equal(new[] { "Doors" }, Shown(ui));

        ui.ActiveUIDocument.Selection.SetElementIds(new[] { new ElementId(22) });
        using (var form = new CategoryToggleForm(ui, false))
        {
            var list = form.Controls.OfType<CheckedListBox>().Single();
            Assert.Equal(new[] { "Doors" }, list.Items.Cast<object>().Select(list.GetItemText));
        }
    }
}
