// Stand-in for the AutoCAD host program (not the real AutoCAD): `mono AutoCADHost.exe`
// reads standard input: NETLOAD <dll> loads an assembly and runs Initialize of each
// IExtensionApplication in it; any other word runs the [CommandMethod] or [LispFunction]
// of that name; QUIT runs Terminate of each loaded application and ends.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autodesk.AutoCAD.Runtime;

namespace AutoCADHost
{
    public static class Program
    {
        static readonly List<Assembly> s_assemblies = new List<Assembly>();
        static readonly List<IExtensionApplication> s_applications = new List<IExtensionApplication>();
        static readonly Dictionary<Type, object> s_commandObjects = new Dictionary<Type, object>();

        public static int Main(string[] args)
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0) continue;
                Console.WriteLine("Command: " + line);
                string word = line.Split(' ')[0];
                try
                {
                    if (word.Equals("QUIT", StringComparison.OrdinalIgnoreCase)) break;
                    if (word.Equals("NETLOAD", StringComparison.OrdinalIgnoreCase))
                        NetLoad(line.Substring(word.Length).Trim().Trim('"'));
                    else
                        RunCommand(word);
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

        static void RunCommand(string name)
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
                        object result = method.Invoke(target, new object[method.GetParameters().Length]);
                        Console.WriteLine(name + " done" + (result != null ? ": " + result : ""));
                        return;
                    }
            Console.WriteLine("Unknown command \"" + name + "\".");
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
