using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using Altavan.RevitXT;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Xunit;
using Xunit.Sdk;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>What the tests share: the models they open, the add-in's settings, the host runner.</summary>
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

    /// <summary>Opens the model in a new session, as a user starts one: the add-in's settings at their defaults (not what an
    /// earlier test or run kept), the given elements selected.</summary>
    public static UIApplication Open(string json = Json, params int[] selected)
    {
        DefaultSettings();
        var file = Path.Combine(TempDir(), "model.json");
        File.WriteAllText(file, json);
        var ui = new UIApplication(new Autodesk.Revit.ApplicationServices.Application());
        ui.OpenAndActivateDocument(file).Selection.SetElementIds(selected.Select(i => new ElementId(i)).ToList());
        return ui;
    }

    /// <summary>Names a new shared parameter file in the session, holding the given lines (Revit's text format).</summary>
    public static void SharedParameters(UIApplication ui, params string[] lines)
    {
        var file = Path.Combine(TempDir(), "shared.txt");
        File.WriteAllLines(file, lines);
        ui.Application.SharedParametersFilename = file;
    }

    /// <summary>The add-in's user settings (Properties.Settings).</summary>
    public static ApplicationSettingsBase Settings => SettingsOf("Altavan.RevitXT.Properties.Settings");

    static ApplicationSettingsBase SettingsOf(string type) =>
        (ApplicationSettingsBase)typeof(Startup).Assembly.GetType(type).GetProperty("Default").GetValue(null);

    /// <summary>Every user setting of the add-in (its own and BELNETRO's) back at its default.</summary>
    public static void DefaultSettings()
    {
        foreach (var settings in new[] { Settings, SettingsOf("Altavan.RevitXT.BELNETRO.Properties.Settings") })
            foreach (SettingsProperty p in settings.Properties)
                settings[p.Name] = new SettingsPropertyValue(p).PropertyValue;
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

/// <summary>The modal windows (message boxes, dialogs) that a test's action opens, answered so that none holds the test up.</summary>
static class Dialogs
{
    /// <summary>How long a window may stay open unanswered before the test fails.</summary>
    public static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);

    static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));

    /// <summary>A window's title, labels and text fields (a message box keeps its message in a field).</summary>
    static string Texts(Form f) => string.Join(" ", new[] { f.Text }.Concat(All(f).OfType<Label>().Select(l => l.Text))
        .Concat(f.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(x => x.FieldType == typeof(string)).Select(x => x.GetValue(f) as string)));

    /// <summary>
    /// Runs the action, answering the modal windows it opens in turn: the first with the first step, the next with the
    /// next; a window after the last step is closed. A step that finds its window not built yet (InvalidOperationException)
    /// is tried again at the next tick. Returns each window's texts. A window left unanswered for <see cref="Timeout"/>, a
    /// step that fails, or a step whose window never opened fails the test (the window is hidden, so the action goes on).
    /// </summary>
    public static List<string> Run(Action action, params Action<Form>[] steps)
    {
        var seen = new List<string>();
        var queue = new Queue<Action<Form>>(steps);
        var done = new HashSet<Form>();
        Exception failure = null;
        DateTime? waiting = null;
        var timer = new Timer { Interval = 100 };
        timer.Tick += delegate
        {
            var f = System.Windows.Forms.Application.OpenForms.Cast<Form>().LastOrDefault(x => x.Modal && x.Visible && !done.Contains(x));
            if (f == null) { waiting = null; return; }
            waiting = waiting ?? DateTime.Now;
            var texts = Texts(f);
            try
            {
                if (DateTime.Now - waiting > Timeout) throw new XunitException("Left open for " + Timeout.TotalSeconds + " s: " + texts);
                if (queue.Count == 0) f.Close();
                else
                {
                    try { queue.Peek()(f); }
                    catch (InvalidOperationException) { return; }
                    queue.Dequeue();
                }
            }
            catch (Exception e)
            {
                failure = failure ?? e;
                f.DialogResult = DialogResult.Cancel;
                f.Hide();
            }
            seen.Add(texts);
            done.Add(f);
            waiting = null;
        };
        timer.Start();
        try { action(); }
        finally { timer.Dispose(); }
        if (failure != null) ExceptionDispatchInfo.Capture(failure is TargetInvocationException && failure.InnerException != null ? failure.InnerException : failure).Throw();
        Assert.True(queue.Count == 0, queue.Count + " window(s) to answer never opened; seen: " + string.Join(" | ", seen));
        return seen;
    }
}

/// <summary>The add-in's internal types and private members, reached by name (the tests take them as the add-in's own code does).</summary>
static class Internals
{
    const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

    /// <summary>A new instance of the add-in's type (its name after "Altavan.RevitXT.").</summary>
    public static object New(string type, params object[] args) =>
        Activator.CreateInstance(typeof(Startup).Assembly.GetType("Altavan.RevitXT." + type, true), All, null, args, null);

    /// <summary>The value of the add-in's enum type (its name after "Altavan.RevitXT.").</summary>
    public static object EnumValue(string type, string name) => Enum.Parse(typeof(Startup).Assembly.GetType("Altavan.RevitXT." + type, true), name);

    /// <summary>Calls the method of that name and number of arguments, on the object or (given a type) the static one.</summary>
    public static object Call(object target, string method, params object[] args)
    {
        var type = target as Type ?? target.GetType();
        return type.GetMethods(All).First(m => m.Name == method && m.GetParameters().Length == args.Length).Invoke(target is Type ? null : target, args);
    }

    /// <summary>A property's value, else a field's.</summary>
    public static object Get(object o, string name)
    {
        var property = o.GetType().GetProperty(name, All);
        return property != null ? property.GetValue(o) : o.GetType().GetField(name, All).GetValue(o);
    }

    public static void Set(object o, string property, object value) => o.GetType().GetProperty(property, All).SetValue(o, value);

    public static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, All).GetValue(o);
}
