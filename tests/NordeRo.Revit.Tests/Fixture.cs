using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Xunit;

// The tests share NordeRo.ini beside the add-in and the TEMP folder.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Fixture
{
    static readonly string IniPath = NordeRo.Constants.GetFileName(NordeRo.Constants.NORDEROINI);
    static readonly string ShippedIni = File.ReadAllText(Path.Combine(Path.GetDirectoryName(IniPath), "shipped", "NordeRo.ini"));

    /// <summary>NordeRo.ini as shipped, with the given "key=value" lines in place of its own.</summary>
    public static void Ini(params string[] lines)
    {
        var keys = lines.Select(l => l.Substring(0, l.IndexOf('=') + 1)).ToList();
        var kept = ShippedIni.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Where(l => !keys.Any(l.StartsWith));
        File.WriteAllLines(IniPath, kept.Concat(lines));
    }

    /// <summary>A fresh TEMP folder, where the export writes its files.</summary>
    public static string Temp()
    {
        string dir = Path.Combine(Path.GetTempPath(), "nordero-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("TEMP", dir);
        return dir;
    }

    public static ExternalCommandData Open(params int[] selected)
    {
        var ui = new UIApplication(new Autodesk.Revit.ApplicationServices.Application());
        UIDocument uidoc = ui.OpenAndActivateDocument(Path.Combine(Path.GetDirectoryName(typeof(Fixture).Assembly.Location), "model.json"));
        uidoc.Selection.SetElementIds(selected.Select(i => new ElementId(i)).ToList());
        return new ExternalCommandData(ui);
    }

    /// <summary>How long a window may stay open before the test fails.</summary>
    static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);

    /// <summary>Runs the action, closing each window it opens; returns "title: message" of each. A window that does not
    /// close within <see cref="Timeout"/> is hidden (so the action goes on) and fails the test.</summary>
    public static List<string> Windows(Action action)
    {
        var seen = new List<string>();
        var closed = new Dictionary<Form, DateTime>();
        string stuck = null;
        var timer = new Timer { Interval = 100 };
        timer.Tick += delegate
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
            {
                if (closed.TryGetValue(f, out DateTime since))
                {
                    if (DateTime.Now - since < Timeout) continue;
                    stuck = stuck ?? f.Text;
                    f.DialogResult = DialogResult.Cancel;
                    f.Hide();
                    continue;
                }
                closed[f] = DateTime.Now;
                object text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(f);
                seen.Add(f.Text + (text == null ? "" : ": " + text));
                f.Close();
            }
        };
        timer.Start();
        try { action(); }
        finally { timer.Dispose(); }
        Assert.True(stuck == null, "Window left open for " + Timeout.TotalSeconds + " s: " + stuck);
        return seen;
    }
}
