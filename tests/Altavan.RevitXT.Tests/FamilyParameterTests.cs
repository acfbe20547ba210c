using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Altavan.Library;
using Altavan.RevitXT;
using Altavan.RevitXT.Library.Data;
using Altavan.RevitXT.Library.Extensions;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Xunit;
using static Internals;

/// <summary>Family parameters in family documents, the family category update and calculated parameters.</summary>
public class FamilyParameterTests
{
    /// <summary>A chair family: two types; Width (type, length), Material Name (instance, text), Depth (a formula).</summary>
    const string Family = @"{ ""title"": ""Chair"", ""activeView"": 4, ""elements"": [
      { ""id"": 1, ""class"": ""Family"", ""name"": ""Chair"", ""category"": ""OST_GenericModel"", ""parameters"": { ""OMNICLASS_CODE"": """", ""FAMILY_SHARED"": 0 } },
      { ""id"": 2, ""class"": ""FamilySymbol"", ""name"": ""Small"", ""parameters"": { ""Width"": 1.0, ""Material Name"": ""Oak"" } },
      { ""id"": 3, ""class"": ""FamilySymbol"", ""name"": ""Large"", ""parameters"": { ""Width"": 2.0, ""Material Name"": ""Oak"" } },
      { ""id"": 4, ""class"": ""View3D"", ""name"": ""View 1"" } ],
      ""familyParameters"": [ { ""id"": 900, ""name"": ""Width"", ""type"": ""Length"", ""group"": ""PG_GEOMETRY"" },
        { ""id"": 901, ""name"": ""Material Name"", ""type"": ""Text"", ""group"": ""PG_DATA"", ""instance"": true },
        { ""id"": 902, ""name"": ""Depth"", ""type"": ""Length"", ""group"": ""PG_GEOMETRY"", ""formula"": ""Width * 2"" } ] }";

    /// <summary>The family model saved as a family file of the stand-in.</summary>
    static void Rfa(string path, string json) => Model.Open(json).ActiveUIDocument.Document.SaveAs(path);

    static string[] Names(Document doc) => doc.FamilyManager.Parameters.Cast<FamilyParameter>().Select(p => p.Definition.Name).ToArray();

    static object Value(Document doc, string type, string parameter) =>
        doc.FamilyManager.Types.Cast<FamilyType>().First(t => t.Name == type).ParseParameter(doc.FamilyManager.get_Parameter(parameter));

    [Fact]
    public void UpdateFamilyCategory_SetsCategoryOmniClassAndTheJsonDefinition_InEveryFamilyOfTheFolder()
    {
        var dir = Model.TempDir();
        Rfa(Path.Combine(dir, "Chair.rfa"), Family);
        Rfa(Path.Combine(dir, "Stool.rfa"), string.Join("\n", Family.Split('\n').Where(l => !l.Contains("FamilySymbol"))));
        Rfa(Path.Combine(dir, "Chair.0001.rfa"), Family);
        var json = Path.Combine(dir, "definition.json");
        File.WriteAllText(json, @"{ ""ExportList"": [ { ""ParameterName"": ""Height"", ""IsInstance"": false, ""ParameterDefinitionType"": 3, ""ParameterDefinitionGroup"": 3 } ],
            ""DeleteList"": [ ""Material Name"" ], ""OrderDirection"": ""asc"", ""OrderFirstList"": [ ""Width"" ], ""OrderLastList"": [],
            ""TypeList"": [ { ""FamilyName"": ""*"", ""TypeName"": ""Large"", ""ParameterValues"": [ { ""ParameterName"": ""Height"", ""ParameterValue"": ""600 mm"" } ] } ] }");

        var ui = Model.Open();
        var controller = New("BELNETRO.Controllers.UpdateFamilyCategoryController", ui);
        var model = controller.GetType().GetProperty("UiModel").GetValue(controller);
        Set(model, "FamilyPath", dir);
        Set(model, "UpdateOmniClassNumber", true);
        Set(model, "OmniClassNumber", "23.30.20");
        Set(model, "JsonDefinitionFile", json);
        var categories = (List<CategoryData2>)controller.GetType().GetProperty("ModelElements").GetValue(controller);
        Set(controller, "SelectedCategory", categories.First(c => c.CategoryNameProperty == "Furniture"));
        Call(controller, "Execute");

        var app = new Autodesk.Revit.ApplicationServices.Application();
        var chair = new UIApplication(app).OpenAndActivateDocument(Path.Combine(dir, "Chair.rfa")).Document;
        Assert.Equal("Furniture", chair.OwnerFamily.FamilyCategory.Name);
        Assert.Equal("23.30.20", chair.OwnerFamily.get_Parameter(BuiltInParameter.OMNICLASS_CODE).AsString());
        Assert.Equal(new[] { "Width", "Depth", "Height" }, Names(chair));
        Assert.Equal(ParameterType.Length, chair.FamilyManager.get_Parameter("Height").Definition.ParameterType);
        Assert.Equal(600 / 304.8, (double)Value(chair, "Large", "Height"), 9);
        Assert.Equal(0.0, Value(chair, "Small", "Height"));
        var stool = new UIApplication(app).OpenAndActivateDocument(Path.Combine(dir, "Stool.rfa")).Document;
        Assert.Equal(new[] { "Type 1" }, stool.FamilyManager.Types.Cast<FamilyType>().Select(t => t.Name));
        Assert.Equal("GenericModel", new UIApplication(app).OpenAndActivateDocument(Path.Combine(dir, "Chair.0001.rfa")).Document.OwnerFamily.FamilyCategory.Name);
    }

    /// <summary>A shared parameter file of the session with Fire Rating (text) and Thickness (length) in group Walls.</summary>
    static void SharedFile(UIApplication ui) => Model.SharedParameters(ui, "*GROUP\tID\tNAME", "GROUP\t1\tWalls", "*PARAM\tGUID\tNAME\tDATATYPE\tDATACATEGORY\tGROUP\tVISIBLE",
        "PARAM\t" + Guid.NewGuid() + "\tFire Rating\tTEXT\t\t1\t1", "PARAM\t" + Guid.NewGuid() + "\tThickness\tLENGTH\t\t1\t1");

    [Fact]
    public void DocumentParameters_BindTheCheckedSharedParametersToTheCheckedCategories()
    {
        var ui = Model.Open();
        SharedFile(ui);
        var doc = ui.ActiveUIDocument.Document;
        var controller = New("BELNETRO.Controllers.DocumentParametersController", ui);
        Call(controller, "FilterCategories", "walls");
        var categories = (List<CategoryData2>)controller.GetType().GetProperty("FilteredCategoryElements").GetValue(controller);
        Call(controller, "CheckedCategoryToSelected", categories.FindIndex(c => c.CategoryNameProperty == "Walls"));
        Call(controller, "FilterSharedParameters", "");
        Call(controller, "CheckedParameterToSelected", 1);
        Set(controller, "IsInstanceParameter", true);
        using (var t = new Transaction(doc)) { t.Start("Parameters"); Call(controller, "Execute"); t.Commit(); }
        Assert.NotNull(doc.GetElement(new ElementId(20)).LookupParameter("Thickness"));
        Assert.Null(doc.GetElement(new ElementId(20)).LookupParameter("Fire Rating"));
        Assert.Null(doc.GetElement(new ElementId(30)).LookupParameter("Thickness"));
    }

    [Fact]
    public void ParameterType_FromItsName_OrItsNumberInADefinition_InvalidOnesLogged()
    {
        Assert.Equal(ParameterType.Length, "LENGTH".GetParameterType());
        Assert.Equal(ParameterType.Text, "Colour".GetParameterType());

        var doc = Model.Open(Family).ActiveUIDocument.Document;
        var logs = new List<LogModel>();
        var args = new object[] { doc, doc.FamilyManager, FamilyProcess(@"[ { ""ParameterName"": ""Height"", ""ParameterDefinitionType"": 3, ""ParameterDefinitionGroup"": 3 },
            { ""ParameterName"": ""Flag"", ""ParameterDefinitionType"": 99 }, { ""ParameterName"": ""Width"", ""ParameterDefinitionType"": 0 } ]"),
            ParameterData.GetListOfParameters(doc, true), logs, null, "" };
        using (var t = new Transaction(doc)) { t.Start("Import"); Call(typeof(Altavan.RevitXT.Library.ParameterUtils), "ImportJsonDefinition", args); t.Commit(); }
        var height = doc.FamilyManager.get_Parameter("Height");
        Assert.Equal(ParameterType.Length, height.Definition.ParameterType);
        Assert.Equal(BuiltInParameterGroup.PG_GEOMETRY, height.Definition.ParameterGroup);
        Assert.Null(doc.FamilyManager.get_Parameter("Flag"));
        Assert.Equal(new[] { LogLevel.Information, LogLevel.Error, LogLevel.Warning }, ((List<LogModel>)args[4]).Select(l => l.Level).ToArray());
    }

    static object FamilyProcess(string exportList)
    {
        var model = Call(typeof(Startup).Assembly.GetType("Altavan.RevitXT.Library.Models.FamilyProcessModel"), "LoadJson", exportList);
        return model.GetType().GetProperty("ExportList").GetValue(model);
    }

    /// <summary>A wall with two doors of one type in a room, a floor below them, levels and the project information.</summary>
    const string Project = @"{ ""activeView"": 10, ""elements"": [
      { ""id"": 5, ""class"": ""Level"", ""name"": ""Level 1"", ""parameters"": { ""Elevation"": 0.0 } },
      { ""id"": 6, ""class"": ""Level"", ""name"": ""Level 2"", ""parameters"": { ""Elevation"": 30.0 } },
      { ""id"": 10, ""class"": ""View"", ""name"": ""Level 1"" },
      { ""id"": 20, ""class"": ""Wall"", ""category"": ""OST_Walls"", ""parameters"": { ""Fire Rating"": ""EI 60"", ""Comments"": """" }, ""box"": [[0,0,0],[10,1,10]] },
      { ""id"": 30, ""class"": ""Room"", ""category"": ""OST_Rooms"", ""parameters"": { ""Name"": ""Office"" }, ""box"": [[0,0,0],[10,10,20]] },
      { ""id"": 31, ""class"": ""FamilySymbol"", ""name"": ""0915 x 2134"", ""category"": ""OST_Doors"", ""parameters"": { ""Family"": { ""id"": 32 }, ""Width"": 3.0 } },
      { ""id"": 32, ""class"": ""Family"", ""name"": ""Single-Flush"", ""category"": ""OST_Doors"" },
      { ""id"": 40, ""class"": ""FamilyInstance"", ""category"": ""OST_Doors"", ""typeId"": 31, ""location"": [1,0,13], ""box"": [[0,0,13],[1,1,20]],
        ""parameters"": { ""Host"": { ""id"": 20 }, ""Width"": 2.5, ""Height"": 7.0, ""Mark"": ""D1"", ""Comments"": """", ""Total"": 0.0 } },
      { ""id"": 41, ""class"": ""FamilyInstance"", ""category"": ""OST_Doors"", ""typeId"": 31, ""location"": [3,0,13], ""box"": [[2,0,13],[3,1,20]],
        ""parameters"": { ""Host"": { ""id"": 20 }, ""Width"": 2.5, ""Height"": 7.0, ""Mark"": ""D2"", ""Comments"": """", ""Total"": 0.0 } },
      { ""id"": 50, ""class"": ""Floor"", ""category"": ""OST_Floors"", ""box"": [[-5,-5,9],[15,15,10]] },
      { ""id"": 60, ""class"": ""ParameterFilterElement"", ""name"": ""First door"", ""parameters"": { ""Categories"": ""OST_Doors"", ""Rules"": ""Mark=D1;Total=0"" } } ] }";

    static readonly Type Calculated = typeof(Startup).Assembly.GetType("Altavan.RevitXT.BELNETRO.Models.CalculatedParameterModel");

    /// <summary>Evaluates {target: formula} on the elements, as one run; returns the target's text on the first.</summary>
    static string Calc(UIApplication ui, string target, string formula, params int[] ids)
    {
        var doc = ui.ActiveUIDocument.Document;
        Run(ui, new Newtonsoft.Json.Linq.JObject { [target] = formula }.ToString(), ids.Select(i => doc.GetElement(new ElementId(i))).ToList());
        return doc.GetElement(new ElementId(ids[0])).LookupParameter(target).AsValueString();
    }

    static void Run(UIApplication ui, string json, List<Element> elements)
    {
        Call(Calculated, "InitializeLogs");
        Call(Calculated, "ClearSumCountParameters");
        using (var t = new Transaction(ui.ActiveUIDocument.Document))
        {
            t.Start("Calculate");
            Call(Calculated, "Update", ui, elements, json);
            t.Commit();
        }
    }

    static object Static(string property) => Calculated.GetProperty(property).GetValue(null);

    [Fact]
    public void CalculatedParameter_FormulaOfTheChosenElements_IsEvaluatedAndWrittenToEach()
    {
        var ui = Model.Open(Project);
        var definition = New("BELNETRO.Models.UiCalculatedParameterDefinitionModel");
        Set(definition, "Parameter", "Comments");
        Set(definition, "Formula", "Host([Fire Rating]) + ' ' + ToUpperCase([Mark])");
        Run(ui, (string)Call(definition, "GetJsonFormula"), (List<Element>)Call(definition, "Select", ui.ActiveUIDocument, BuiltInCategory.OST_Doors, "", ""));
        var doc = ui.ActiveUIDocument.Document;
        Assert.Equal(new[] { "EI 60 D1", "EI 60 D2" }, new[] { 40, 41 }.Select(i => doc.GetElement(new ElementId(i)).LookupParameter("Comments").AsString()));

        // A view filter chooses the elements that pass all its rules.
        Set(definition, "SelectionOption", EnumValue("Library.UI.PropertySelectT", "ParameterFilter"));
        var chosen = (List<Element>)Call(definition, "Select", ui.ActiveUIDocument, BuiltInCategory.OST_Doors, "First door", "");
        Assert.Equal(new[] { 40 }, chosen.Select(e => e.Id.IntegerValue));
    }

    [Fact]
    public void CalculatedParameter_Functions_AndParameterLookup_LengthsInTheProjectsUnits()
    {
        var ui = Model.Open(Project);
        Assert.Equal("2.5", Calc(ui, "Comments", "[Width]", 40));
        Assert.Equal("Nothing", Calc(ui, "Comments", "[Nothing]", 40));
        Assert.Equal("wide", Calc(ui, "Comments", "if([Width] > 2, 'wide', 'narrow')", 40));
        Assert.Equal("Single-Flush: 0915 x 2134", Calc(ui, "Comments", "FamilyName() + ': ' + TypeName()", 40));
        Assert.Equal("Office", Calc(ui, "Comments", "Room([Name])", 40));
        Assert.Equal("Door 1", Calc(ui, "Comments", "Replace([Mark], 'D', 'Door ')", 40));
        Assert.Equal("3", Calc(ui, "Comments", "RoundUp(2.1)", 40));
        Calc(ui, "Total", "sumparams([Width], [Height])", 40, 41);
        Assert.Equal(19.0, (double)Static("SumParameterValue"));
        Calc(ui, "Comments", "Count('Host')", 40, 41);
        Assert.Equal(2, ((System.Collections.IList)Static("CountElements")).Cast<object>().Select(c => (int)c.GetType().GetProperty("Count").GetValue(c)).Single());
        Assert.Equal("3048", Calc(ui, "Comments", "ProjectElevation(10)", 20));
        ui.ActiveUIDocument.Selection.SetElementIds(new List<ElementId> { new ElementId(50) });
        Assert.Equal("914", Calc(ui, "Comments", "EleaFloorBelow()", 40));
        Calc(ui, "Comments", "Width(", 40);
        Assert.Equal(LogLevel.Warning, ((List<LogModel>)Static("Logs")).Single().Level);
    }

    /// <summary>Answers an InputBox with the text, another dialog with its accept button.</summary>
    static Action<Form> Accept(string text = "") => f =>
    {
        if (f is InputBox box)
        {
            ((TextBox)box.Controls["txtInput"]).Text = text;
            ((Button)box.Controls["btnOK"]).PerformClick();
        }
        else ((Button)f.AcceptButton).PerformClick();
    };

    static DevComponents.AdvTree.AdvTree Tree(Form form, string field) =>
        ((Altavan.Library.Components.TreeViewToolbar)form.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form)).TreeView;

    static string[] Leaves(DevComponents.AdvTree.AdvTree tree) => tree.Nodes.Cast<DevComponents.AdvTree.Node>()
        .SelectMany(g => g.Nodes.Cast<DevComponents.AdvTree.Node>().Select(n => g.Text + ": " + n.Text)).ToArray();

    /// <summary>Checks the node, clicks the button and answers the dialogs it opens with the steps.</summary>
    static void Click(Form form, string button, DevComponents.AdvTree.AdvTree tree, string check, params Action<Form>[] dialogs)
    {
        tree.Nodes.Cast<DevComponents.AdvTree.Node>().SelectMany(g => g.Nodes.Cast<DevComponents.AdvTree.Node>()).First(n => n.Text == check).Checked = true;
        Dialogs.Run(() => form.GetType().GetMethod(button, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { null, EventArgs.Empty }), dialogs);
    }

    [Fact]
    public void FamilyParameterForm_ListsAddsAndSetsTheFamilysParameters()
    {
        var ui = Model.Open(Family);
        SharedFile(ui);
        var doc = ui.ActiveUIDocument.Document;
        var fm = doc.FamilyManager;
        using (var t = new Transaction(doc))
        using (var form = (Form)New("BELNETRO.FamilyParameterForm", ui))
        {
            t.Start("Parameters");
            form.Show();
            Assert.Equal(new[] { "Data: Material Name", "Geometry: Depth", "Geometry: Width" }, Leaves(Tree(form, "tvt")));
            Assert.Equal(new[] { "Walls: Fire Rating", "Walls: Thickness" }, Leaves(Tree(form, "tvt3")));

            Click(form, "btnImport_Click", Tree(form, "tvt3"), "Thickness", Accept());
            Assert.True(fm.get_Parameter("Thickness").IsShared);
            Click(form, "btnInstance_Click", Tree(form, "tvt"), "Width");
            Assert.True(fm.get_Parameter("Width").IsInstance);
            Click(form, "butUpgrade_Click", Tree(form, "tvt"), "Width", Accept("Chairs"));
            var width = fm.get_Parameter("Width");
            Assert.True(width.IsShared && width.IsInstance);
            Assert.Equal(new object[] { 1.0, 2.0 }, fm.Types.Cast<FamilyType>().Select(ty => ty.ParseParameter(width)));
            Assert.Contains("Identity Data: Thickness", Leaves(Tree(form, "tvt")));
            // Remove with nothing checked: the names typed are regular expressions of the whole name.
            Dialogs.Run(() => form.GetType().GetMethod("btnRemove_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { null, EventArgs.Empty }), Accept("dep.*"));
            Assert.Equal(new[] { "Material Name", "Thickness", "Width" }, Names(doc).OrderBy(n => n));
            t.Commit();
        }
    }
}
