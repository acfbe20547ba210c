using System.IO;
using System.Linq;
using System.Xml.Linq;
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

    /// <summary>Every command of the shipped ribbon, run in the host runner, stops at its licence check (Msg.License).</summary>
    [Fact]
    public void Commands_StopAtLicence()
    {
        var commands = XDocument.Load(Path.Combine(Model.Bin, "Altavan.RevitTools.ribbon")).Descendants()
            .Select(e => (string)e.Attribute("classname")).Where(c => c != null).Distinct().ToList();
        var output = Model.Host(Path.Combine(Model.Bin, "Altavan.RevitXT.addin"), "open " + Path.Combine(Model.Bin, "views.json")
            + string.Concat(commands.Select(c => "\nrun " + c)));
        var results = output.Split('\n').Where(l => l.StartsWith("Result: ") || l.StartsWith("Message: ")).ToList();
        Assert.Equal(Enumerable.Repeat(new[] { "Result: Failed", "Message: No license for Fabrikam Revit Tools. Please contact your dealer." }, commands.Count).SelectMany(r => r),
            results.Select(l => l.TrimEnd('\r')));
    }
}
