using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Altavan.RevitXT;
using Altavan.RevitXT.Library;
using Autodesk.Revit.UI;
using Xunit;

/// <summary>
/// RibbonService's reading of .ribbon files. Under Mono the buttons themselves are never made (their data is
/// built with WPF images), so the names RibbonService hands out are read from its name list.
/// </summary>
public class RibbonTests
{
    static List<string> Names => (List<string>)typeof(RibbonService).GetField("_names", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

    static UIControlledApplication Load(params (string name, string xml)[] files)
    {
        var dir = Model.TempDir();
        foreach (var f in files) System.IO.File.WriteAllText(Path.Combine(dir, f.name), f.xml);
        var app = new UIControlledApplication(new UIApplication(new Autodesk.Revit.ApplicationServices.Application()));
        bool available = false, suppress = false;
        var panels = new Dictionary<string, RibbonPanel>();
        var pulldowns = new Dictionary<string, PulldownButton>();
        var buttons = new List<RibbonItem>();
        var infos = files.Select(f => new FileInfo(Path.Combine(dir, f.name))).ToArray();
        Assert.True(RibbonService.LoadRibbonFiles(app, ref available, ref dir, infos, false, ref panels, ref pulldowns, ref buttons, ref suppress));
        return app;
    }

    static string Button(string name, string cls, string exclude = "") =>
        $"<button name=\"{name}\" text=\"{name}\" classname=\"{cls}\" exclude=\"{exclude}\" />";

    [Fact]
    public void RepeatedButtonNames_AreMadeUniqueFromTheClassName()
    {
        var tag = "N" + Guid.NewGuid().ToString("N");
        Load(("a.ribbon", $"<revitXTribbon><panel name=\"{tag}\"><stackedbuttons>{Button(tag, "X.Cmd" + tag)}{Button(tag, "X.Cmd" + tag)}{Button(tag, "X.Cmd" + tag)}</stackedbuttons></panel></revitXTribbon>"));
        Assert.Equal(new[] { tag, "X_Cmd" + tag, "X_Cmd" + tag + "_2" }, Names.Where(n => n.Contains(tag)));
    }

    [Fact]
    public void ButtonsExcludedForThisVersion_AreDropped()
    {
        var tag = "E" + Guid.NewGuid().ToString("N");
        Load(("a.ribbon", $"<revitXTribbon><panel name=\"{tag}\"><stackedbuttons>{Button(tag + "Old", "X.A", "2014;2015")}{Button(tag + "New", "X.B", "2019;2020")}</stackedbuttons></panel></revitXTribbon>"));
        Assert.Equal(new[] { tag + "New" }, Names.Where(n => n.Contains(tag)));
    }

    [Fact]
    public void MasterSettingsDisabledList_SkipsFilesAndPanels()
    {
        var settings = Path.Combine(Msg_AssemblyFolder(), "test.master.settings");
        System.IO.File.WriteAllText(settings, "{ \"Disabled\": [ \"off.ribbon\", \"Hidden panel\" ] }");
        try
        {
            var app = Load(("off.ribbon", "<revitXTribbon><panel name=\"From off\" /></revitXTribbon>"),
                ("on.ribbon", "<revitXTribbon><panel name=\"Shown panel\" /><panel name=\"Hidden panel\" /></revitXTribbon>"));
            Assert.Equal(new[] { "Shown panel" }, app.GetRibbonPanels().Select(p => p.Name));
        }
        finally { System.IO.File.Delete(settings); }
    }

    static string Msg_AssemblyFolder() => Path.GetDirectoryName(typeof(Startup).Assembly.Location);

    [Fact]
    public void ShippedRibbon_NamesCommandClasses_AndEveryBuiltCommandHasAButton()
    {
        var xml = new XmlDocument();
        xml.Load(Path.Combine(Model.Bin, "Altavan.RevitTools.ribbon"));
        var classes = xml.SelectNodes("//*[@classname]").Cast<XmlElement>().Select(e => e.GetAttribute("classname")).ToList();
        Assert.Equal(classes.Count, classes.Distinct().Count());
        var built = typeof(Startup).Assembly.GetTypes().Where(t => typeof(IExternalCommand).IsAssignableFrom(t) && !t.IsAbstract).Select(t => t.FullName).ToList();
        Assert.NotEmpty(built);
        Assert.Empty(built.Except(classes));
        foreach (var c in classes)
        {
            var t = typeof(Startup).Assembly.GetType(c);
            if (t != null) Assert.True(typeof(IExternalCommand).IsAssignableFrom(t), c);
        }
    }
}
