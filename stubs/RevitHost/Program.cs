// Stand-in for the Revit host program: `mono RevitHost.exe <file.addin>` loads the add-ins of the manifest, calls OnStartup,
// prints the ribbon they built, then reads lines from standard input:
//   open <model.json>           open a model file and make it the active document
//   select <id> ...             set the active document's selection (no ids: clear it)
//   run <button|class>          run a command by button name, button text or full class name; prints Result and message
//   idle [n]                    raise the Idling event n times (default 1), letting open windows work in between
//   dialog <id> <message>       show a host task dialog: prints what the add-ins' DialogBoxShowing handlers answered
//   sync                        raise DocumentSynchronizingWithCentral for the active document
//   save <model.json>           save the active document to a model file
//   quit                        call OnShutdown and exit
// While a command runs, each pick (Selection.PickObject) takes the next line: an element id (for a face, the id and top, bottom,
// north, south, east or west), or Escape (or an empty line) to cancel it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;

namespace RevitHost
{
    public static class Program
    {
        static readonly List<IExternalApplication> Apps = new List<IExternalApplication>();
        static readonly Dictionary<string, string> Commands = new Dictionary<string, string>(); // command class -> assembly path
        static UIApplication _ui;
        static UIControlledApplication _uic;
        static bool _gui;
        static readonly List<string> AddInFolders = new List<string>();

        /// <summary>An assembly asked for by name alone is looked for in the add-ins' folders, whatever its version.</summary>
        static Assembly Resolve(object sender, ResolveEventArgs e)
        {
            var name = new AssemblyName(e.Name).Name;
            var loaded = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name);
            if (loaded != null) return loaded;
            foreach (var dir in AddInFolders)
            {
                var file = Path.Combine(dir, name + ".dll");
                if (File.Exists(file)) return Assembly.LoadFrom(file);
            }
            return null;
        }

        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length < 1) { Console.WriteLine("usage: RevitHost.exe <file.addin>"); return 2; }
            try { System.Windows.Forms.Application.EnableVisualStyles(); _gui = true; StartDialogWatch(); }
            catch (Exception) { Console.WriteLine("No display: windows cannot be shown (run under xvfb-run)."); }
            AppDomain.CurrentDomain.AssemblyResolve += Resolve;
            _ui = new UIApplication(new Autodesk.Revit.ApplicationServices.Application());
            _uic = new UIControlledApplication(_ui);
            Autodesk.Revit.UI.Selection.Selection.PickInput = prompt =>
            {
                Console.WriteLine("Pick: " + prompt);
                var answer = Console.ReadLine();
                Console.WriteLine("> " + answer);
                return answer;
            };
            LoadManifest(Path.GetFullPath(args[0]));
            PrintRibbon();

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                Console.WriteLine("> " + line);
                var sp = line.IndexOf(' ');
                var verb = (sp < 0 ? line : line.Substring(0, sp)).ToLowerInvariant();
                var rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
                try
                {
                    if (verb == "quit") break;
                    Do(verb, rest);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error: " + (ex.InnerException ?? ex).Message);
                }
                DoEvents();
            }
            foreach (var app in Apps)
                Console.WriteLine("OnShutdown " + app.GetType().FullName + ": " + app.OnShutdown(_uic));
            return 0;
        }

        static void Do(string verb, string rest)
        {
            var doc = _ui.ActiveUIDocument?.Document;
            switch (verb)
            {
                case "open":
                    doc = _ui.OpenAndActivateDocument(rest).Document;
                    Console.WriteLine("Opened " + doc.Title + ": " + new FilteredElementCollector(doc).GetElementCount() + " elements, active view " + (doc.ActiveView?.Name ?? "none"));
                    break;
                case "select":
                    var ids = rest.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => new ElementId(int.Parse(s))).ToList();
                    _ui.ActiveUIDocument.Selection.SetElementIds(ids);
                    Console.WriteLine("Selected " + ids.Count);
                    break;
                case "run":
                    Run(rest);
                    Idle(1);
                    break;
                case "idle":
                    Idle(rest.Length > 0 ? int.Parse(rest) : 1);
                    break;
                case "dialog":
                    var sp = rest.IndexOf(' ');
                    var e = new TaskDialogShowingEventArgs(sp < 0 ? rest : rest.Substring(0, sp), sp < 0 ? "" : rest.Substring(sp + 1));
                    var answer = _ui.RaiseDialogBoxShowing(e);
                    Console.WriteLine("Dialog " + e.DialogId + ": " + (answer == 0 ? "shown to the user" : "answered " + (TaskDialogResult)answer));
                    break;
                case "sync":
                    _ui.Application.RaiseSynchronizing(doc);
                    Console.WriteLine("Synchronized " + doc.Title);
                    break;
                case "save":
                    doc.SaveAs(rest);
                    Console.WriteLine("Saved " + doc.PathName);
                    break;
                default:
                    Console.WriteLine("Unknown: " + verb);
                    break;
            }
        }

        static void Idle(int n)
        {
            for (int i = 0; i < n; i++)
            {
                _ui.RaiseIdling();
                DoEvents();
            }
        }

        /// <summary>
        /// Stands in for the user at modal dialogs: each one is printed (title and message) and closed with OK.
        /// </summary>
        static void StartDialogWatch()
        {
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (System.Windows.Forms.Form f in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().ToList())
                {
                    if (!f.Modal || !f.Visible) continue;
                    var text = f.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(x => x.FieldType == typeof(string))
                        .Select(x => x.GetValue(f) as string).FirstOrDefault(x => !string.IsNullOrEmpty(x) && x != f.Text)
                        ?? string.Join(" ", f.Controls.OfType<System.Windows.Forms.Label>().Select(l => l.Text));
                    Console.WriteLine("[Dialog] " + f.Text + ": " + text + " -> OK");
                    f.DialogResult = System.Windows.Forms.DialogResult.OK;
                }
            };
            timer.Start();
        }

        static void DoEvents() { if (_gui) System.Windows.Forms.Application.DoEvents(); }

        static void LoadManifest(string path)
        {
            var xml = new XmlDocument();
            xml.Load(path);
            var dir = Path.GetDirectoryName(path);
            foreach (XmlElement addIn in xml.SelectNodes("/RevitAddIns/AddIn"))
            {
                var asmPath = addIn["Assembly"]?.InnerText.Trim() ?? "";
                asmPath = Path.GetFullPath(Path.Combine(dir, asmPath.Replace('\\', Path.DirectorySeparatorChar)));
                var cls = addIn["FullClassName"]?.InnerText.Trim() ?? "";
                var kind = addIn.GetAttribute("Type");
                try
                {
                    if (!AddInFolders.Contains(Path.GetDirectoryName(asmPath))) AddInFolders.Add(Path.GetDirectoryName(asmPath));
                    var asm = Assembly.LoadFrom(asmPath);
                    if (kind == "Command") { Commands[cls] = asmPath; Console.WriteLine("Command " + cls); continue; }
                    var app = (IExternalApplication)Activator.CreateInstance(asm.GetType(cls, true));
                    Apps.Add(app);
                    Result r;
                    try { r = app.OnStartup(_uic); }
                    catch (Exception ex) { Console.WriteLine("OnStartup threw: " + ex.Message); r = Result.Failed; }
                    Console.WriteLine("OnStartup " + cls + ": " + r);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Cannot load " + cls + " from " + asmPath + ": " + ex.Message);
                }
            }
        }

        static IEnumerable<PushButton> Buttons()
        {
            foreach (var p in _uic.GetRibbonPanels())
                foreach (var i in p.GetItems())
                {
                    if (i is PushButton pb) yield return pb;
                    if (i is PulldownButton pd) foreach (PushButton c in pd.GetItems()) yield return c;
                    if (i is RadioButtonGroup rg) foreach (var c in rg.GetItems()) yield return c;
                }
        }

        static void PrintRibbon()
        {
            foreach (var t in Autodesk.Windows.ComponentManager.Ribbon.Tabs) Console.WriteLine("Tab " + t.Title);
            foreach (var p in _uic.GetRibbonPanels())
            {
                Console.WriteLine("Panel " + p.Name);
                var items = p.GetItems();
                for (int n = 0; n < items.Count; n++)
                {
                    if (n == p.SlideOutStart) Console.WriteLine("  (slide-out)");
                    PrintItem(items[n], "  ");
                }
            }
        }

        static void PrintItem(RibbonItem i, string indent)
        {
            var text = (i.ItemText ?? "").Replace("\r", " ").Replace("\n", " ");
            Console.WriteLine(indent + i.ItemType + " " + i.Name + " \"" + text + "\"" + (i is PushButton pb ? " -> " + pb.ClassName : ""));
            if (i is PulldownButton pd) foreach (var c in pd.GetItems()) PrintItem(c, indent + "  ");
            if (i is RadioButtonGroup rg) foreach (var c in rg.GetItems()) PrintItem(c, indent + "  ");
        }

        static void Run(string what)
        {
            var b = Buttons().FirstOrDefault(x => x.Name == what || (x.ItemText ?? "").Replace("\r", " ") == what || x.ClassName == what);
            string cls = b?.ClassName ?? what, asmPath = b?.AssemblyName;
            if (asmPath == null) Commands.TryGetValue(cls, out asmPath);
            Type type = null;
            if (!string.IsNullOrEmpty(asmPath) && File.Exists(asmPath)) type = Assembly.LoadFrom(asmPath).GetType(cls);
            if (type == null) type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(cls)).FirstOrDefault(t => t != null);
            if (type == null || !typeof(IExternalCommand).IsAssignableFrom(type)) { Console.WriteLine("No command " + what); return; }
            var cmd = (IExternalCommand)Activator.CreateInstance(type);
            string message = "";
            var elements = new ElementSet();
            Result r;
            try { r = cmd.Execute(new ExternalCommandData(_ui), ref message, elements); }
            catch (Exception ex) { r = Result.Failed; message = ex.GetType().Name + ": " + ex.Message; }
            Console.WriteLine("Result: " + r);
            if (!string.IsNullOrEmpty(message)) Console.WriteLine("Message: " + message);
        }
    }
}
