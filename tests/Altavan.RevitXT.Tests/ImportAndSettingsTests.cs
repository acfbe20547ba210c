using System;
using System.Configuration;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Altavan.Library.Components;
using Altavan.RevitXT;
using Altavan.RevitXT.Family;
using Altavan.RevitXT.Loader;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DevComponents.AdvTree;
using Xunit;
using static Internals;
using Color = System.Drawing.Color;

/// <summary>The family import form and the settings form (no command opens them: built and opened as they are).</summary>
public class ImportAndSettingsTests
{
    static ApplicationSettingsBase Settings => Model.Settings;

    /// <summary>A family file of the Revit stand-in: its model and a red thumbnail after a header, in a compound file.</summary>
    static void Rfa(string path, string types)
    {
        using (var root = OpenMcdf.RootStorage.Create(path))
        {
            using (var s = root.CreateStream("Model"))
            {
                var json = Encoding.UTF8.GetBytes("{ \"elements\": [ { \"id\": 1, \"class\": \"Family\", \"category\": \"OST_Doors\" }" + types + " ] }");
                s.Write(json, 0, json.Length);
            }
            using (var s = root.CreateStream("RevitPreview4.0"))
            using (var bmp = new Bitmap(8, 8))
            {
                using (var g = Graphics.FromImage(bmp)) g.Clear(Color.Red);
                s.Write(new byte[20], 0, 20);
                bmp.Save(s, ImageFormat.Png);
            }
        }
    }

    /// <summary>dir/Doors/Door.rfa (type "900" of width 0.9), its backup Door.0001.rfa, and panel.rfa with a type catalog.</summary>
    static string Library()
    {
        var dir = Model.TempDir();
        Directory.CreateDirectory(Path.Combine(dir, "Doors"));
        var door = ", { \"id\": 2, \"class\": \"FamilySymbol\", \"name\": \"900\", \"parameters\": { \"Width\": 0.9 } }";
        Rfa(Path.Combine(dir, "Doors", "Door.rfa"), door);
        Rfa(Path.Combine(dir, "Doors", "Door.0001.rfa"), door);
        Rfa(Path.Combine(dir, "panel.rfa"), "");
        File.WriteAllText(Path.Combine(dir, "panel.txt"), ",Width##LENGTH##FEET\nP1,1.5\nP2,2.5\n");
        return dir;
    }

    /// <summary>Opens the import form on the folder inside a transaction, lets the test act, then clicks Import, answering
    /// the dialogs it opens with the steps.</summary>
    static void Import(Document doc, UIApplication ui, string dir, Action<ImportForm, AdvTree> act, params Action<Form>[] dialogs)
    {
        Settings["LastSelectedPath"] = dir;
        Settings["ShowBackupFiles"] = false;
        Settings["ThumbnailSize"] = 128;
        using (var t = new Transaction(doc, "Import"))
        using (var form = new ImportForm(doc, ui))
        {
            t.Start();
            form.Show();
            act(form, Field<TreeViewToolbar>(form, "treeViewToolbar1").TreeView);
            Dialogs.Run(() => Field<Button>(form, "btnOK").PerformClick(), dialogs);
            Assert.Equal(DialogResult.OK, form.DialogResult);
            t.Commit();
        }
    }

    static string[] Texts(NodeCollection nodes) => nodes.Select(n => n.Text).ToArray();
    static string[] Symbols(Document doc) => new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>()
        .Select(s => s.Family.Name + ": " + s.Name).ToArray();

    [Fact]
    public void ImportForm_ShowsFamilyFilesWithPreviews_AndLoadsTheChosenOnes()
    {
        var ui = Model.Open();
        var doc = ui.ActiveUIDocument.Document;
        Import(doc, ui, Library(), (form, tree) =>
        {
            var root = tree.Nodes.Single();
            Assert.Equal(new[] { "Doors", "panel.rfa" }, Texts(root.Nodes));
            tree.SelectedNode = root.Nodes[0];
            var list = Field<ListView>(form, "listView1");
            Assert.Equal("Door", list.Items.Cast<ListViewItem>().Single().Text);
            Assert.Equal(Color.Red.ToArgb(), ((Bitmap)list.LargeImageList.Images[0]).GetPixel(100, 100).ToArgb());
            list.Items[0].Checked = true;
            Assert.True(root.Nodes[0].Nodes[0].Checked);
            root.Nodes[1].Checked = true;
        }, symbolForm =>
        {
            var types = Field<CheckedListBox>(Assert.IsType<ImportSymbolForm>(symbolForm), "lstTypes");
            Assert.Equal(new[] { "panel : P1", "panel : P2" }, types.Items.Cast<string>());
            types.SetItemChecked(1, true);
            Field<Button>(symbolForm, "btnOK").PerformClick();
        });
        Assert.Equal(new[] { "Single-Flush: 0915 x 2134", "panel: P2", "Door: 900" }, Symbols(doc));
        Assert.Equal(2.5, new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)).Single(s => s.Name == "P2").LookupParameter("Width").AsDouble());
    }

    [Fact]
    public void ImportForm_HidesBackupFilesUnlessAsked()
    {
        var ui = Model.Open();
        Import(ui.ActiveUIDocument.Document, ui, Library(), (form, tree) =>
        {
            Assert.Equal(new[] { "Door.rfa" }, Texts(tree.Nodes[0].Nodes[0].Nodes));
            Field<CheckBox>(form, "chkShowBackupFiles").Checked = true;
            Assert.Equal(new[] { "Door.0001.rfa", "Door.rfa" }, Texts(tree.Nodes[0].Nodes[0].Nodes).OrderBy(n => n));
            tree.Nodes[0].Nodes[0].Nodes.First(n => n.Text == "Door.rfa").Checked = true;
        });
    }

    [Fact]
    public void ImportForm_PassesTheOverwriteChoiceOnToTheLoad()
    {
        var ui = Model.Open();
        var doc = ui.ActiveUIDocument.Document;
        var dir = Library();
        Func<bool, double> importAgain = overwriteParameters =>
        {
            Import(doc, ui, dir, (form, tree) =>
            {
                Field<RadioButton>(form, overwriteParameters ? "rbOverwriteParameters" : "rbOverwriteGraphics").Checked = true;
                tree.Nodes[0].Nodes[0].Nodes[0].Checked = true;
            });
            return new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)).Last().LookupParameter("Width").AsDouble();
        };
        Assert.Equal(0.9, importAgain(false));
        using (var t = new Transaction(doc, "Edit"))
        {
            t.Start();
            new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)).Last().LookupParameter("Width").Set(1.2);
            t.Commit();
        }
        Assert.Equal(1.2, importAgain(false));
        Assert.Equal(0.9, importAgain(true));
        Assert.Equal(2, Symbols(doc).Length);
    }

    [Fact]
    public void SettingsForm_ShowsTheSettings_AndSavesAChangeThatIsReadBack()
    {
        Model.DefaultSettings();
        Settings.Save();
        using (var form = new SettingsForm())
        {
            form.Show();
            Assert.False(Field<CheckBox>(form, "chkOnSave").Checked);
            Assert.Equal(50, Field<NumericUpDown>(form, "txtTransparency").Value);
            Assert.Equal(24, Field<ListBox>(form, "lstUpperCaseExceptions").Items.Count);
            Field<CheckBox>(form, "chkOnSave").Checked = true;
            Field<NumericUpDown>(form, "txtTransparency").Value = 30;
            Field<Button>(form, "btnOK").PerformClick();
        }
        Settings.Reload();
        using (var form = new SettingsForm())
        {
            Assert.True(Field<CheckBox>(form, "chkOnSave").Checked);
            Assert.Equal(30, Field<NumericUpDown>(form, "txtTransparency").Value);
        }
        Model.DefaultSettings();
        Settings.Save();
    }
}
