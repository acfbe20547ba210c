// Stand-in for the AutoCAD host program (not the real AutoCAD): `mono AutoCADHost.exe [drawing.json]`
// opens the drawing (the JSON shape of stubs/AutoCAD/DatabaseServices/Database.cs; a new empty
// drawing without it), then reads standard input, after the commands the add-ins send to the command
// line (AcadDocument.SendCommand; a system variable name sets it): NETLOAD <dll> loads an assembly and runs
// Initialize of each IExtensionApplication in it; any other word runs the [CommandMethod] or
// [LispFunction] of that name (a LISP function gets the rest of the line as its arguments: numbers
// as Int16/Double, other words or "quoted text" as Text); the Editor's prompts read their answers
// from the next input lines; QUIT runs Terminate of each loaded application and ends.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Globalization;
using System.Text.RegularExpressions;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

namespace AutoCADHost
{
    public static class Program
    {
        static readonly List<Assembly> s_assemblies = new List<Assembly>();
        static readonly List<IExtensionApplication> s_applications = new List<IExtensionApplication>();
        static readonly Dictionary<Type, object> s_commandObjects = new Dictionary<Type, object>();

        [STAThread]
        public static int Main(string[] args)
        {
            try { WatchModalDialogs(); }
            catch (System.Exception) { Console.WriteLine("No display: windows cannot be shown (run under xvfb-run)."); }
            if (args.Length > 0)
            {
                Application.DocumentManager.Open(args[0]);
                Console.WriteLine("Opened " + Application.DocumentManager.MdiActiveDocument.Name);
            }
            else
                Application.DocumentManager.Add(null);
            string line;
            var sent = Autodesk.AutoCAD.Interop.AcadDocument.SentCommands;
            while ((line = sent.Count > 0 ? sent.Dequeue() : Console.ReadLine()) != null)
            {
                line = line.Trim().TrimStart('_', '.');
                if (line.Length == 0) continue;
                Console.WriteLine("Command: " + line);
                string word = line.Split(' ')[0];
                try
                {
                    if (word.Equals("QUIT", StringComparison.OrdinalIgnoreCase)) break;
                    if (word.Equals("NETLOAD", StringComparison.OrdinalIgnoreCase))
                        NetLoad(line.Substring(word.Length).Trim().Trim('"'));
                    else if (!SetVariable(word, line.Substring(word.Length).Trim()))
                        RunCommand(word, line.Substring(word.Length).Trim());
                }
                catch (System.Exception ex)
                {
                    Console.WriteLine("Exception: " + (ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex));
                }
            }
            Quit();
            return 0;
        }

        static void NetLoad(string path)
        {
            Assembly assembly = Assembly.LoadFrom(System.IO.Path.GetFullPath(path));
            s_assemblies.Add(assembly);
            Console.WriteLine("Loaded " + assembly.FullName);
            foreach (Type type in assembly.GetTypes().Where(t => typeof(IExtensionApplication).IsAssignableFrom(t) && !t.IsAbstract))
            {
                var app = (IExtensionApplication)Activator.CreateInstance(type);
                Console.WriteLine("Initialize " + type.FullName);
                app.Initialize();
                s_applications.Add(app);
            }
        }

        /// <summary>A system variable of the active drawing's automation object takes the value typed after its name.</summary>
        static bool SetVariable(string name, string value)
        {
            var document = ((Autodesk.AutoCAD.Interop.AcadApplication)Autodesk.AutoCAD.ApplicationServices.Application.AcadApplication).ActiveDocument;
            try { document.GetVariable(name); }
            catch (ArgumentException) { return false; }
            document.SetVariable(name, value);
            Console.WriteLine(name + " = " + value);
            return true;
        }

        /// <summary>Stands in for the user at modal dialogs: each is printed (title and texts) and closed with OK.</summary>
        static void WatchModalDialogs()
        {
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += delegate
            {
                foreach (var form in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Where(f => f.Modal && f.Visible).ToList())
                {
                    var texts = form.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(x => x.FieldType == typeof(string)).Select(x => x.GetValue(form) as string)
                        .Concat(form.Controls.Cast<System.Windows.Forms.Control>().SelectMany(c => new[] { c }.Concat(c.Controls.Cast<System.Windows.Forms.Control>())).OfType<System.Windows.Forms.Label>().Select(l => l.Text));
                    Console.WriteLine("[Dialog] " + form.Text + ": " + texts.FirstOrDefault(t => !string.IsNullOrEmpty(t) && t != form.Text) + " -> OK");
                    form.DialogResult = System.Windows.Forms.DialogResult.OK;
                }
            };
            timer.Start();
        }

        static void RunCommand(string name, string arguments)
        {
            foreach (Assembly assembly in s_assemblies)
                foreach (Type type in assembly.GetTypes())
                    foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static))
                    {
                        bool match = method.GetCustomAttributes<CommandMethodAttribute>().Any(a => a.GlobalName.Equals(name, StringComparison.OrdinalIgnoreCase))
                            || method.GetCustomAttributes<LispFunctionAttribute>().Any(a => a.GlobalName.Equals(name, StringComparison.OrdinalIgnoreCase));
                        if (!match) continue;
                        object target = null;
                        if (!method.IsStatic && !s_commandObjects.TryGetValue(type, out target))
                            s_commandObjects[type] = target = s_applications.FirstOrDefault(a => a.GetType() == type) ?? Activator.CreateInstance(type);
                        var parameters = new object[method.GetParameters().Length];
                        if (parameters.Length == 1 && method.GetParameters()[0].ParameterType == typeof(ResultBuffer))
                            parameters[0] = LispArguments(arguments);
                        object result = method.Invoke(target, parameters);
                        Console.WriteLine(name + " done" + (result != null ? ": " + result : ""));
                        return;
                    }
            Console.WriteLine("Unknown command \"" + name + "\".");
        }

        /// <summary>Numbers as Int16 (or Double), everything else as Text; "..." keeps spaces.</summary>
        static ResultBuffer LispArguments(string arguments)
        {
            if (arguments.Length == 0) return null;
            var rb = new ResultBuffer();
            foreach (Match m in Regex.Matches(arguments, "\"([^\"]*)\"|(\\S+)"))
            {
                string a = m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value;
                short i;
                double d;
                if (!m.Groups[1].Success && short.TryParse(a, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
                    rb.Add(new TypedValue((int)LispDataType.Int16, i));
                else if (!m.Groups[1].Success && double.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                    rb.Add(new TypedValue((int)LispDataType.Double, d));
                else
                    rb.Add(new TypedValue((int)LispDataType.Text, a));
            }
            return rb;
        }

        static void Quit()
        {
            foreach (IExtensionApplication app in s_applications)
            {
                Console.WriteLine("Terminate " + app.GetType().FullName);
                app.Terminate();
            }
        }
    }
}
