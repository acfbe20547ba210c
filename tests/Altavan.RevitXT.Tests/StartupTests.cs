using Altavan.RevitXT;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Xunit;

public class StartupTests
{
    [Fact]
    public void AttachToFloorDialog_AnsweredNo_WhenSettingOn_OtherDialogsLeftToUser()
    {
        Model.DefaultSettings();
        var ui = new UIApplication(new Autodesk.Revit.ApplicationServices.Application());
        new Startup().OnStartup(new UIControlledApplication(ui));
        System.Func<TaskDialogShowingEventArgs> attach = () => new TaskDialogShowingEventArgs("TaskDialog_Attach", "Do you want the wall to attach to its bottom?");

        Assert.Equal((int)TaskDialogResult.No, ui.RaiseDialogBoxShowing(attach()));
        Assert.Equal(0, ui.RaiseDialogBoxShowing(new TaskDialogShowingEventArgs("TaskDialog_Other", "Delete the selected elements?")));
        Model.Settings["DismissAttachFloorDialog"] = false;
        Assert.Equal(0, ui.RaiseDialogBoxShowing(attach()));
    }
}
