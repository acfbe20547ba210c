using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Altavan.RevitXT;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Xunit;
using static Internals;
using PickSelection = Autodesk.Revit.UI.Selection.Selection;

/// <summary>Behind the licence gate: rebar display, renumbering by pick, mark by room and upper case, as their commands run them.</summary>
public class MarkRebarTextTests : IDisposable
{
    const string Json = @"{ ""activeView"": 10, ""elements"": [
      { ""id"": 10, ""class"": ""View"", ""name"": ""Level 1"" }, { ""id"": 12, ""class"": ""View3D"", ""name"": ""3D"" },
      { ""id"": 20, ""class"": ""Wall"", ""category"": ""OST_Walls"", ""parameters"": { ""ALL_MODEL_MARK"": ""W1"" } },
      { ""id"": 30, ""class"": ""Room"", ""category"": ""OST_Rooms"", ""parameters"": { ""ROOM_NUMBER"": ""101"" }, ""box"": [[0,-10,0],[10,0,3]] },
      { ""id"": 31, ""class"": ""Room"", ""category"": ""OST_Rooms"", ""parameters"": { ""ROOM_NUMBER"": ""102"" }, ""box"": [[0,0,0],[10,10,3]] },
      { ""id"": 40, ""class"": ""FamilyInstance"", ""category"": ""OST_Doors"", ""location"": [6,0,0], ""parameters"": { ""ALL_MODEL_MARK"": """" } },
      { ""id"": 41, ""class"": ""FamilyInstance"", ""category"": ""OST_Doors"", ""location"": [2,0,0], ""parameters"": { ""ALL_MODEL_MARK"": """" } },
      { ""id"": 42, ""class"": ""FamilyInstance"", ""category"": ""OST_Doors"", ""location"": [4,0,0], ""parameters"": { ""ALL_MODEL_MARK"": """", ""Reverse Mark"": true } },
      { ""id"": 50, ""class"": ""Grid"", ""category"": ""OST_Grids"", ""parameters"": { ""DATUM_TEXT"": ""A"" } },
      { ""id"": 51, ""class"": ""Grid"", ""category"": ""OST_Grids"", ""parameters"": { ""DATUM_TEXT"": ""B"" } },
      { ""id"": 52, ""class"": ""Grid"", ""category"": ""OST_Grids"", ""parameters"": { ""DATUM_TEXT"": ""C"" } },
      { ""id"": 60, ""class"": ""Rebar"", ""category"": ""OST_Rebar"" }, { ""id"": 61, ""class"": ""Rebar"", ""category"": ""OST_Rebar"" },
      { ""id"": 70, ""class"": ""TextNote"", ""category"": ""OST_TextNotes"", ""parameters"": { ""Text"": ""Beam 200x300mm, load 2 kg"" } } ] }";

    readonly UIApplication _ui;
    readonly Document _doc;
    readonly Transaction _t;

    public MarkRebarTextTests()
    {
        _ui = Model.Open(Json);
        _doc = _ui.ActiveUIDocument.Document;
        _t = new Transaction(_doc);
        _t.Start("Test");
    }

    public void Dispose() => PickSelection.PickInput = null;

    string Param(int id, BuiltInParameter bip) => _doc.GetElement(new ElementId(id)).get_Parameter(bip).AsString();
    void Select(params int[] ids) => _ui.ActiveUIDocument.Selection.SetElementIds(ids.Select(i => new ElementId(i)).ToList());
    static void Picks(params string[] answers) { var q = new Queue<string>(answers); PickSelection.PickInput = prompt => q.Count > 0 ? q.Dequeue() : null; }

    /// <summary>The form as the command shows it: its fields are set, then OK hands them to the controller.</summary>
    static bool Ok(Form form, Action<Func<string, Control>> fill)
    {
        form.Show();
        fill(name => (Control)Get(form, name));
        Call(form, "BtnOK_Click", null, EventArgs.Empty);
        var ok = form.DialogResult == DialogResult.OK;
        form.Close();
        return ok;
    }

    static void Rebar(UIApplication ui, string method)
    {
        var controller = New("Structure.Controllers.RebarVisibilityController", ui);
        Set(controller, "Method", EnumValue("Structure.Controllers.VisibilityMethod", method));
        Call(controller, "Execute");
    }

    [Fact]
    public void RebarVisibility_SelectedRebarOrAllInView_SolidOnlyIn3D()
    {
        Select(61);
        Rebar(_ui, "MakeUnobscured");
        Select();
        Rebar(_ui, "MakeSolid");
        Rebar rebar60 = (Rebar)_doc.GetElement(new ElementId(60)), rebar61 = (Rebar)_doc.GetElement(new ElementId(61));
        Assert.Equal(new[] { false, true, false }, new[] { rebar60.IsUnobscuredInView(_doc.ActiveView), rebar61.IsUnobscuredInView(_doc.ActiveView), rebar60.IsSolidInView((View3D)_doc.GetElement(new ElementId(12))) });

        var in3D = Model.Open(Json.Replace("\"activeView\": 10", "\"activeView\": 12"));
        var doc3D = in3D.ActiveUIDocument.Document;
        using (var t = new Transaction(doc3D)) { t.Start("Test"); Rebar(in3D, "MakeSolid"); t.Commit(); }
        Assert.True(((Rebar)doc3D.GetElement(new ElementId(60))).IsSolidInView((View3D)doc3D.ActiveView));
    }

    [Fact]
    public void MarkByPick_FormThenPicksInOrder_NumbersFromThePrefixedStart()
    {
        var controller = New("Annotation.Controllers.MarkByPickController", _ui, EnumValue("Annotation.Models.RenumberMethodT", "Mark"));
        var form = (Form)New("Annotation.MarkByPickForm");
        Set(form, "Controller", controller);
        Assert.True(Ok(form, c => { c("txtPrefix").Text = "D-"; c("txtStart").Text = "9"; ((CheckBox)c("chkNumeric")).Checked = true; c("txtSuffix").Text = ""; }));
        Picks("40", "20", "41", "Escape");
        Call(controller, "Execute");
        Assert.Equal(new[] { "D-9", "D-10", "W1" }, new[] { 40, 41, 20 }.Select(i => Param(i, BuiltInParameter.ALL_MODEL_MARK)));
        Assert.Equal("11", Get(Get(controller, "UiModel"), "InitialIndex"));
    }

    [Fact]
    public void NumberGridByPick_LettersStayUnique_AndSwapWithTheHolder()
    {
        var controller = New("Annotation.Controllers.MarkByPickController", _ui, EnumValue("Annotation.Models.RenumberMethodT", "Grid"));
        var model = Get(controller, "UiModel");
        Set(model, "Prefix", ""); Set(model, "Suffix", ""); Set(model, "NumericSequence", false); Set(model, "Increment", 1); Set(model, "SwapMark", true);
        Set(model, "InitialIndex", "A");
        Picks("40", "51", "50", "Escape");
        Call(controller, "Execute");
        Assert.Equal(new[] { "B", "A", "C" }, new[] { 50, 51, 52 }.Select(i => Param(i, BuiltInParameter.DATUM_TEXT)));

        Set(model, "InitialIndex", "A");
        Picks("52");
        Call(controller, "Execute");
        Assert.Equal(new[] { "B", "C", "A" }, new[] { 50, 51, 52 }.Select(i => Param(i, BuiltInParameter.DATUM_TEXT)));
    }

    [Fact]
    public void MarkByRoom_DoorsTakeTheRoomTheyOpenInto_ReverseMarkTheOther()
    {
        var controller = New("Annotation.Controllers.MarkByRoomController", _ui);
        var form = (Form)New("Annotation.UI.MarkByRoomForm");
        Set(form, "Controller", controller);
        Assert.True(Ok(form, c =>
        {
            ((ComboBox)c("cmbCategory")).SelectedIndex = 0;
            c("txtSeparator").Text = "-";
            ((CheckBox)c("chkNumeric")).Checked = ((CheckBox)c("chkActiveView")).Checked = ((CheckBox)c("chkOmitIfSingle")).Checked = false;
            ((ComboBox)c("cmbRoom")).SelectedIndex = 0;
            ((ComboBox)c("cmbSort")).SelectedIndex = 1;
        }));
        Call(controller, "ReadData");
        Call(controller, "Execute");
        Assert.Equal(new[] { "102-B", "102-A", "101-A" }, new[] { 40, 41, 42 }.Select(i => Param(i, BuiltInParameter.ALL_MODEL_MARK)));
    }

    [Fact]
    public void ToUpperCase_SelectedTextNotes_KeepingUnitsAndSizes()
    {
        Select(70, 20);
        var controller = New("Annotation.Controllers.ToUpperCaseController", _ui);
        Set(controller, "Method", EnumValue("Annotation.Controllers.TextCaseE", "UpperCase"));
        Call(controller, "Execute");
        Assert.Equal("BEAM 200x300mm, LOAD 2 kg", ((TextNote)_doc.GetElement(new ElementId(70))).Text);
    }
}
