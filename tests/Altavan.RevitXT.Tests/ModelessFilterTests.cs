using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Altavan.Library.Components;
using Altavan.RevitXT;
using Altavan.RevitXT.WPF.ModelessFilter;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DevComponents.AdvTree;
using Xunit;

/// <summary>Behind the licence gate: the form as Startup.ShowFilterForm opens it, driven by the host's idle events.</summary>
public class ModelessFilterTests : IDisposable
{
    readonly UIApplication _ui = Model.Open();
    readonly ModelessForm _form;

    public ModelessFilterTests()
    {
        var startup = new Startup();
        startup.ShowFilterForm(_ui);
        _form = (ModelessForm)Field(startup, "_filterForm");
        _ui.RaiseIdling();
    }

    public void Dispose() => _form.Close();

    static object Field(object o, string name) => o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
    void Click(string handler) => typeof(ModelessForm).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(_form, new object[] { null, EventArgs.Empty });
    AdvTree Tree => ((TreeViewToolbar)Field(_form, "tree")).TreeView;
    static string[] Texts(NodeCollection nodes) => nodes.Select(n => n.Text).ToArray();

    [Fact]
    public void FilterForm_ListsViewElementsByChosenGrouping()
    {
        Assert.Equal(new[] { "Doors", "Walls" }, Texts(Tree.Nodes));
        var walls = Tree.Nodes[1].Nodes.Single();
        Assert.Equal("Basic Wall", walls.Text);
        Assert.Equal(new[] { "Basic Wall: Basic 200", "Basic Wall: Basic 200" }, Texts(walls.Nodes[0].Nodes));

        ((ComboBox)Field(_form, "cmbGrouping")).SelectedIndex = 3;
        Assert.Equal(new[] { "Level 1", "Level 2" }, Texts(Tree.Nodes));
        Assert.Equal(new[] { "Doors", "Walls" }, Texts(Tree.Nodes[0].Nodes));
    }

    [Fact]
    public void FilterForm_SelectsIsolatesAndPaintsThroughRequestHandler()
    {
        var doc = _ui.ActiveUIDocument.Document;
        var door = Tree.Nodes[0].Nodes[0].Nodes[0].Nodes[0];
        door.Checked = true;
        _ui.RaiseIdling();
        Assert.Equal(new[] { 22 }, _ui.ActiveUIDocument.Selection.GetElementIds().Select(i => i.IntegerValue));

        Click("btnIsolate_Click");
        _ui.RaiseIdling();
        Assert.Equal(new[] { 22 }, new FilteredElementCollector(doc, doc.ActiveView.Id).Select(e => e.Id.IntegerValue));

        ((Telerik.WinControls.UI.RadColorBox)Field(_form, "clrBox")).Value = System.Drawing.Color.Red;
        Click("btnPaint_Click");
        _ui.RaiseIdling();
        var file = System.IO.Path.Combine(Model.TempDir(), "painted.json");
        doc.SaveAs(file);
        var view = Newtonsoft.Json.Linq.JObject.Parse(System.IO.File.ReadAllText(file))["elements"].Single(e => (int)e["id"] == 10);
        Assert.Equal("{\"22\":[255,0,0]}", view["overrides"].ToString(Newtonsoft.Json.Formatting.None));

        // After isolate and paint, unchecking the door takes it out of the selection.
        door.Checked = false;
        _ui.RaiseIdling();
        Assert.Empty(_ui.ActiveUIDocument.Selection.GetElementIds());
    }
}
