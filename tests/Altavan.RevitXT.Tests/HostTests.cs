using System.IO;
using Xunit;

public class HostTests
{
    [Fact]
    public void OnStartup_SucceedsWithRibbonAndLanguageFile()
    {
        var output = Model.Host(Path.Combine(Model.Bin, "Altavan.RevitXT.addin"), "");
        Assert.Contains("OnStartup Altavan.RevitXT.Startup: Succeeded", output);
        Assert.Contains("Tab Altavan XT", output);
        Assert.Contains("Panel View", output);
        Assert.DoesNotContain("[Dialog]", output);
    }

    [Fact]
    public void OnStartup_FailsWithWarning_WhenNoRibbonFile()
    {
        var dir = Model.TempDir();
        foreach (var f in Directory.GetFiles(Model.Bin))
            if (!f.EndsWith(".ribbon")) File.Copy(f, Path.Combine(dir, Path.GetFileName(f)));
        var output = Model.Host(Path.Combine(dir, "Altavan.RevitXT.addin"), "");
        Assert.Contains("[Dialog] Warning: No ribbon file found.", output);
        Assert.Contains("OnStartup Altavan.RevitXT.Startup: Failed", output);
    }

    [Fact]
    public void ModelessFilterCommand_StopsAtLicence()
    {
        var model = Path.Combine(Model.TempDir(), "model.json");
        File.WriteAllText(model, Model.Json);
        var output = Model.Host(Path.Combine(Model.Bin, "Altavan.RevitXT.addin"),
            "open " + model + "\nrun Altavan.RevitXT.WPF.ModelessFilter.ModelessFilterCommand");
        Assert.Contains("Result: Failed", output);
        Assert.Contains("Message: No license for Fabrikam Revit Tools. Please contact your dealer.", output);
    }
}
