using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Altavan.Library.Components;
using Altavan.RevitXT;
using Altavan.RevitXT.Family;
using Altavan.RevitXT.Library;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DevComponents.AdvTree;
using SpreadsheetGear;
using SpreadsheetGear.Windows.Forms;
using Telerik.WinControls;
using Xunit;

/// <summary>The BIM query form, which no command opens, in a transaction as a command would run it.</summary>
public class BIMQLTests : IDisposable
{
    /// <summary>Two walls of a type with a material, two materials; a wall's Length is read-only.</summary>
    const string Json = @"{ ""title"": ""Q"", ""activeView"": 10, ""elements"": [
      { ""id"": 5, ""class"": ""Level"", ""name"": ""Level 1"", ""category"": ""OST_Levels"" },
      { ""id"": 10, ""class"": ""View"", ""name"": ""Level 1"", ""viewType"": ""FloorPlan"", ""levelId"": 5 },
      { ""id"": 40, ""class"": ""Material"", ""name"": ""Concrete"", ""category"": ""OST_Materials"", ""parameters"": { ""Cost"": 12.5 } },
      { ""id"": 41, ""class"": ""Material"", ""name"": ""Brick"", ""category"": ""OST_Materials"", ""parameters"": { ""Cost"": 3.0 } },
      { ""id"": 30, ""class"": ""WallType"", ""name"": ""Basic 200"", ""category"": ""OST_Walls"",
        ""parameters"": { ""Family Name"": ""Basic Wall"", ""Type Mark"": ""T1"", ""Structural Material"": { ""id"": 40 } } },
      { ""id"": 20, ""class"": ""Wall"", ""category"": ""OST_Walls"", ""name"": ""Basic 200"", ""typeId"": 30, ""readOnly"": [""Length""],
        ""parameters"": { ""Comments"": ""first"", ""Length"": 4.5, ""Room Bounding"": true, ""Base Constraint"": { ""id"": 5 }, ""Owner View"": { ""id"": 10 } } },
      { ""id"": 21, ""class"": ""Wall"", ""category"": ""OST_Walls"", ""name"": ""Basic 200"", ""typeId"": 30, ""readOnly"": [""Length""],
        ""parameters"": { ""Comments"": ""second"", ""Length"": 2.0, ""Room Bounding"": false, ""Base Constraint"": { ""id"": 5 }, ""Owner View"": { ""id"": 10 } } } ] }";

    readonly UIApplication _ui = Model.Open(Json);
    readonly Transaction _t;
    BIMQLForm _form;

    public BIMQLTests()
    {
        // Mono's file dialogs start in the desktop folder and stop with a message when it is missing.
        Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
        _t = new Transaction(Doc, "BIM Query");
        _t.Start();
        _form = Open();
    }

    public void Dispose() { _form.Close(); _t.Dispose(); }

    Document Doc => _ui.ActiveUIDocument.Document;
    BIMQLForm Open() { var f = new BIMQLForm(_ui); f.Show(); return f; }
    T Field<T>(string name) => Internals.Field<T>(_form, name);
    void Click(string item) => Field<RadItem>(item).PerformClick();
    IWorkbook Book => Field<WorkbookView>("xlsInst").ActiveWorkbook;
    IWorksheet Sheet(string name) => Book.Worksheets.Cast<IWorksheet>().Single(s => s.Name == name);
    string[] SheetNames => Book.Sheets.Cast<IWorksheet>().Select(s => s.Name).ToArray();
    static string[] Row(IWorksheet ws, int row) => Enumerable.Range(0, ws.UsedRange.Columns.Count).Select(c => ws.Cells[row, c].Value?.ToString() ?? "").ToArray();
    string Param(int id, string name) => Doc.GetElement(new ElementId(id)).LookupParameter(name).AsValueString();

    void Query(string query)
    {
        Field<TextBox>("txtBIMQL").Text = query;
        Click("radBtnRefresh");
    }

    static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(k => new[] { k }.Concat(All(k)));
    static void Press(Form f, string button) => All(f).OfType<Button>().First(b => b.Text == button).PerformClick();

    /// <summary>Types the text into a window's text box (a file dialog's file name) and presses the button.</summary>
    static Action<Form> Enter(string text, string button) => f =>
    {
        All(f).First(c => c is TextBox || (c.GetType() == typeof(ComboBox) && ((ComboBox)c).DropDownStyle == ComboBoxStyle.DropDown)).Text = text;
        Press(f, button);
    };

    [Fact]
    public void Query_ExportsElementsTypesAndTheirParametersToSheets()
    {
        Query("SELECT * FROM Walls");
        Assert.Equal(new[] { "Walls", "Walls Types", "Materials" }, SheetNames);
        var walls = Sheet("Walls");
        Assert.Equal(new[] { "Other", "Other", "Other", "Other" }, Row(walls, 1).Skip(3));
        Assert.Equal(new[] { "ID", "Family", "Type", "Base Constraint", "Comments", "Length", "Room Bounding" }, Row(walls, 2));
        Assert.Equal(new[] { "20", "Basic Wall", "Basic 200", "Level 1", "first", "4.5", "1" }, Row(walls, 3));
        Assert.Equal(new[] { "ID", "Family", "Type", "Family Name", "Structural Material", "Type Mark" }, Row(Sheet("Walls Types"), 2));
        Assert.Equal(new[] { "30", "Basic Wall", "Basic 200", "Basic Wall", "Concrete", "T1" }, Row(Sheet("Walls Types"), 3));
        Assert.Equal(new[] { "41", "Brick", "3" }, Row(Sheet("Materials"), 3));
    }

    [Fact]
    public void Query_ExportsTheChosenInstanceAndTypeParametersOnly()
    {
        Query("SELECT Walls.Instance.Comments, Walls.Type.* FROM Walls");
        Assert.Equal(new[] { "ID", "Family", "Type", "Comments" }, Row(Sheet("Walls"), 2));
        Assert.Equal(new[] { "ID", "Family", "Type", "Family Name", "Structural Material", "Type Mark" }, Row(Sheet("Walls Types"), 2));

        Query("SELECT Walls.Type.Type Mark FROM Walls");
        Assert.Equal(new[] { "ID", "Family", "Type" }, Row(Sheet("Walls"), 2));
        Assert.Equal(new[] { "ID", "Family", "Type", "Type Mark" }, Row(Sheet("Walls Types"), 2));
    }

    [Fact]
    public void Apply_WritesEditedCellsBack_ButNoReadOnlyParameter()
    {
        Query("SELECT * FROM Walls");
        var walls = Sheet("Walls");
        walls.Cells[3, 4].Value = "changed";
        walls.Cells[3, 5].Value = "9";
        Sheet("Walls Types").Cells[3, 4].Value = "Brick";
        Sheet("Walls Types").Cells[3, 5].Value = "T2";
        Click("mnuApply");

        Assert.Equal("changed", Param(20, "Comments"));
        Assert.Equal("second", Param(21, "Comments"));
        Assert.Equal("4.5", Param(20, "Length"));
        Assert.Equal("Brick", Param(30, "Structural Material"));
        Assert.Equal("T2", Param(30, "Type Mark"));
        Assert.True(walls.Cells[3, 4].Font.Bold);
        Assert.False(walls.Cells[3, 5].Font.Bold);
    }

    [Fact]
    public void Preset_IsSavedAndRunAgain_ThenDeleted()
    {
        Field<TextBox>("txtBIMQL").Text = "SELECT Walls.Instance.Comments FROM Walls";
        Dialogs.Run(() => Click("mnuSavePreset"), Enter("Comments", "Save"));

        _form.Close();
        _form = Open();
        var presets = Field<Telerik.WinControls.UI.RadDropDownButtonElement>("radBtnPresets");
        Assert.Equal("Comments", presets.Items[5].Text);
        presets.Items[5].PerformClick();
        Assert.Equal(new[] { "ID", "Family", "Type", "Comments" }, Row(Sheet("Walls"), 2));

        Dialogs.Run(() => Click("mnuDeletePresets"),
            f => { ((CheckedListBox)All(f).Single(c => c is CheckedListBox)).SetItemChecked(0, true); Press(f, "OK"); }, f => Press(f, "Yes"));
        Assert.Equal(5, presets.Items.Count);
        Assert.Equal("{\"Presets\":[]}", ResourceMgr.UiBIMQLModel);
    }

    [Fact]
    public void Workbook_SavesToXlsxAndOpensAgain()
    {
        var file = Path.Combine(Model.TempDir(), "walls.xlsx");
        Query("SELECT * FROM Walls");
        Sheet("Walls").Cells[3, 4].Value = "edited";
        Dialogs.Run(() => Click("radBtnSave"), Enter(file, "Save"));

        Query("SELECT * FROM Doors");
        Dialogs.Run(() => Click("radBtnOpen"), Enter(file, "Open"));
        Assert.Equal(new[] { "Walls", "Walls Types", "Materials" }, SheetNames);
        Assert.Equal(new[] { "20", "Basic Wall", "Basic 200", "Level 1", "edited", "4.5", "1" }, Row(Sheet("Walls"), 3));
        Assert.True(Sheet("Walls").Cells[2, 4].Font.Bold);
    }

    [Fact]
    public void CategoryForm_ChoosesCategoriesAndTheirParameters()
    {
        Node walls = null;
        var state = CheckState.Unchecked;
        Dialogs.Run(() => Click("radBtnCategory"), f =>
        {
            var tree = ((TreeViewToolbar)All(f).Single(c => c is TreeViewToolbar)).TreeView;
            walls = tree.Nodes.SelectMany(g => g.Nodes).Single(n => n.Text == "Walls");
            walls.Checked = true;
            walls.Nodes.First(n => n.Text == "Instance Parameter").Nodes[0].Nodes.Single(n => n.Text == "Comments").Checked = true;
            state = walls.CheckState;
            Press(f, "OK");
        });
        Assert.Equal(CheckState.Indeterminate, state);
        Assert.Equal("SELECT Walls.Instance.Comments FROM Walls", Field<TextBox>("txtBIMQL").Text);
        Assert.Equal(new[] { "ID", "Family", "Type", "Comments" }, Row(Sheet("Walls"), 2));

        Dialogs.Run(() => Click("radBtnCategory"), f => { walls.Checked = false; walls.Checked = true; Press(f, "OK"); });
        Assert.Equal("SELECT Walls.* FROM Walls", Field<TextBox>("txtBIMQL").Text);
    }
}
