using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using NordeRo.Revit;
using Xunit;

public class CommandTests
{
    [Fact]
    public void RibbonStartBuildsThePanelWithTheFourCommands()
    {
        Fixture.Ini();
        var uic = new UIControlledApplication(new UIApplication(new Autodesk.Revit.ApplicationServices.Application()));

        Assert.Equal(Result.Succeeded, new Ribbon().OnStartup(uic));

        RibbonPanel panel = Assert.Single(uic.GetRibbonPanels());
        Assert.Equal(new[] { "AcadExport", "AcadUpdate", "StartIniEdit", "About" },
            panel.GetItems().Cast<PushButton>().Select(b => b.ClassName.Substring("NordeRo.Revit.".Length)));
        Assert.Equal("Export to AutoCAD", panel.GetItems()[0].ItemText);
    }

    [Fact]
    public void AboutShowsTheAboutWindow()
    {
        string message = "";
        Result result = Result.Failed;

        var windows = Fixture.Windows(() => result = new About().Execute(Fixture.Open(), ref message, new ElementSet()));

        Assert.Equal(Result.Succeeded, result);
        Assert.Equal(new[] { "About NordeRo.Revit" }, windows);
    }

    [Fact]
    public void IniEditOpensTheEditorOnNordeRoIni()
    {
        var windows = Fixture.Windows(() => new StartIniEdit().ShowIniEdit());

        Assert.Equal(new[] { "Ini editor - " + NordeRo.Constants.GetFileName("NordeRo.ini") }, windows);
    }

    [Theory]
    [InlineData(typeof(AcadExport))]
    [InlineData(typeof(AcadUpdate))]
    public void ExportAndUpdateStopAtTheLicenceCheck(System.Type command)
    {
        Fixture.Ini();
        string temp = Fixture.Temp();
        string message = "";
        Result result = Result.Failed;

        var windows = Fixture.Windows(() => result = ((IExternalCommand)System.Activator.CreateInstance(command)).Execute(Fixture.Open(10, 11, 12), ref message, new ElementSet()));

        Assert.Equal(Result.Succeeded, result);
        Assert.Equal(new[] { "NordeRo: NordeRo software license not valid." }, windows);
        Assert.Empty(Directory.GetFiles(temp));
    }
}
