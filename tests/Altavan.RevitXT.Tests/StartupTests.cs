using System.Reflection;
using Altavan.RevitXT;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Xunit;

public class StartedApp
{
    public readonly UIApplication Ui;

    public StartedApp()
    {
        Ui = new UIApplication(new Autodesk.Revit.ApplicationServices.Application());
        new Startup().OnStartup(new UIControlledApplication(Ui));
    }

    public static void SetDismissAttachFloor(bool on) => Set("DismissAttachFloorDialog", on);

    public static void Set(string setting, bool on)
    {
        var settings = typeof(Startup).Assembly.GetType("Altavan.RevitXT.Properties.Settings");
        var def = settings.GetProperty("Default", BindingFlags.Public | BindingFlags.Static).GetValue(null);
        settings.GetProperty(setting).SetValue(def, on);
    }
}

public class StartupTests : IClassFixture<StartedApp>
{
    readonly StartedApp _s;
    public StartupTests(StartedApp s) { _s = s; }

    [Fact]
    public void AttachToFloorDialog_AnsweredNo_WhenSettingOn()
    {
        StartedApp.SetDismissAttachFloor(true);
        var answer = _s.Ui.RaiseDialogBoxShowing(new TaskDialogShowingEventArgs("TaskDialog_Attach", "Do you want the wall to attach to its bottom?"));
        Assert.Equal((int)TaskDialogResult.No, answer);
    }

    [Fact]
    public void DialogsLeftToUser_ForOtherMessagesOrSettingOff()
    {
        StartedApp.SetDismissAttachFloor(true);
        Assert.Equal(0, _s.Ui.RaiseDialogBoxShowing(new TaskDialogShowingEventArgs("TaskDialog_Other", "Delete the selected elements?")));
        StartedApp.SetDismissAttachFloor(false);
        try
        {
            Assert.Equal(0, _s.Ui.RaiseDialogBoxShowing(new TaskDialogShowingEventArgs("TaskDialog_Attach", "Do you want the wall to attach to its bottom?")));
        }
        finally { StartedApp.SetDismissAttachFloor(true); }
    }

    [Fact]
    public void Saving_UpdatesAnalysisValues_WhenSettingOn()
    {
        var dir = Model.TempDir();
        System.IO.File.WriteAllText(System.IO.Path.Combine(dir, "m.json"), @"{ ""activeView"": 10, ""elements"": [
          { ""id"": 10, ""class"": ""View"", ""name"": ""L1"" },
          { ""id"": 30, ""class"": ""WallType"", ""name"": ""Basic 250"", ""category"": ""OST_Walls"", ""layers"": [ { ""width"": 0.1 }, { ""width"": 0.15 } ] },
          { ""id"": 20, ""class"": ""Wall"", ""category"": ""OST_Walls"", ""typeId"": 30, ""parameters"": { ""Total Thickness"": 0.5 } },
          { ""id"": 21, ""class"": ""Wall"", ""category"": ""OST_Walls"", ""typeId"": 30 } ] }");
        var doc = _s.Ui.OpenAndActivateDocument(System.IO.Path.Combine(dir, "m.json")).Document;
        StartedApp.Set("UpdateValuesOnSave", true);
        try { doc.SaveAs(System.IO.Path.Combine(dir, "saved.json")); }
        finally { StartedApp.Set("UpdateValuesOnSave", false); }
        Assert.Equal(0.25, doc.GetElement(new Autodesk.Revit.DB.ElementId(20)).LookupParameter("Total Thickness").AsDouble(), 9);
        Assert.Null(doc.GetElement(new Autodesk.Revit.DB.ElementId(21)).LookupParameter("Total Thickness"));
    }
}
