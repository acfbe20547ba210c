using System;
using System.Diagnostics;
using System.IO;
using Autodesk.Revit.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Model
{
    public static string Bin => AppDomain.CurrentDomain.BaseDirectory;

    /// <summary>A floor plan with a level, two walls of one type and a door (of a door family), in the stand-in's model format.</summary>
    public const string Json = @"{ ""title"": ""Demo"", ""activeView"": 10, ""elements"": [
      { ""id"": 5, ""class"": ""Level"", ""name"": ""Level 1"", ""category"": ""OST_Levels"", ""parameters"": { ""Elevation"": 0.0 } },
      { ""id"": 6, ""class"": ""Level"", ""name"": ""Level 2"", ""category"": ""OST_Levels"", ""parameters"": { ""Elevation"": 3.0 } },
      { ""id"": 10, ""class"": ""View"", ""name"": ""Level 1"", ""viewType"": ""FloorPlan"", ""levelId"": 5 },
      { ""id"": 30, ""class"": ""WallType"", ""name"": ""Basic 200"", ""category"": ""OST_Walls"", ""parameters"": { ""Family Name"": ""Basic Wall"" } },
      { ""id"": 31, ""class"": ""FamilySymbol"", ""name"": ""0915 x 2134"", ""category"": ""OST_Doors"", ""parameters"": { ""Family"": { ""id"": 32 } } },
      { ""id"": 32, ""class"": ""Family"", ""name"": ""Single-Flush"", ""category"": ""OST_Doors"" },
      { ""id"": 20, ""class"": ""Wall"", ""category"": ""OST_Walls"", ""name"": ""Basic 200"", ""typeId"": 30, ""levelId"": 5 },
      { ""id"": 21, ""class"": ""Wall"", ""category"": ""OST_Walls"", ""name"": ""Basic 200"", ""typeId"": 30, ""levelId"": 6 },
      { ""id"": 22, ""class"": ""FamilyInstance"", ""category"": ""OST_Doors"", ""name"": ""0915 x 2134"", ""typeId"": 31, ""levelId"": 5, ""location"": [1,0,0] } ] }";

    public static string TempDir()
    {
        var dir = Path.Combine(Path.GetTempPath(), "altavan" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    public static UIApplication Open(string json = Json)
    {
        var file = Path.Combine(TempDir(), "model.json");
        File.WriteAllText(file, json);
        var ui = new UIApplication(new Autodesk.Revit.ApplicationServices.Application());
        ui.OpenAndActivateDocument(file);
        return ui;
    }

    /// <summary>Runs the host runner on a manifest with the given standard input; returns what it printed.</summary>
    public static string Host(string addin, string input)
    {
        var psi = new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, "RevitHost.exe") + "\" \"" + addin + "\"")
        {
            UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
        };
        using (var p = Process.Start(psi))
        {
            p.StandardInput.Write(input + "\nquit\n");
            p.StandardInput.Close();
            var output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
            Assert.True(p.WaitForExit(60000), output);
            return output;
        }
    }
}
