using System;
using System.Linq;
using System.Reflection;
using Altavan.RevitXT;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Xunit;

public class StartedApp
{
    public readonly Autodesk.Revit.ApplicationServices.Application App = new Autodesk.Revit.ApplicationServices.Application();
    public readonly UIApplication Ui;
    public readonly Result Started;

    public StartedApp()
    {
        Ui = new UIApplication(App);
        Started = new Startup().OnStartup(new UIControlledApplication(Ui));
    }

    public static void SetDismissAttachFloor(bool on)
    {
        var settings = typeof(Startup).Assembly.GetType("Altavan.RevitXT.Properties.Settings");
        var def = settings.GetProperty("Default", BindingFlags.Public | BindingFlags.Static).GetValue(null);
        settings.GetProperty("DismissAttachFloorDialog").SetValue(def, on);
    }
}

public class StartupTests : IClassFixture<StartedApp>
{
    readonly StartedApp _s;
    public StartupTests(StartedApp s) { _s = s; }

    static Delegate Handlers(object source, string evt) =>
        (Delegate)source.GetType().GetField(evt, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(source);

    [Fact]
    public void OnStartup_HooksDocumentEventsAndDialogHandler()
    {
        Assert.Equal(Result.Succeeded, _s.Started);
        foreach (var evt in new[] { "DocumentChanged", "DocumentClosed", "DocumentCreated", "DocumentOpened", "DocumentSaving", "DocumentSynchronizingWithCentral" })
            Assert.Contains(Handlers(_s.App, evt).GetInvocationList(), d => d.Target is Startup);
        Assert.Contains(Handlers(_s.Ui, "DialogBoxShowing").GetInvocationList(), d => d.Target is Startup);
    }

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
}
