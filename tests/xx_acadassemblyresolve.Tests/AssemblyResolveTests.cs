using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using Autodesk.AutoCAD.Runtime;
using Xunit;

public class AssemblyResolveTests
{
    static void MakeAssembly(string dir, string name, string version)
    {
        var an = new AssemblyName(name) { Version = new Version(version) };
        var ab = AppDomain.CurrentDomain.DefineDynamicAssembly(an, AssemblyBuilderAccess.Save, dir);
        ab.DefineDynamicModule(name, name + ".dll");
        ab.Save(name + ".dll");
    }

    [Fact]
    public void Initialize_HooksResolver_AnswersRedirect_DeclinesOthers_TerminateUnhooks()
    {
        // The plug-in's folder, as NETLOAD sees it: the dll, its app.config and a newer melrorio.dll.
        string dir = Path.Combine(Path.GetTempPath(), "xxresolve" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        foreach (string f in new[] { "xx_acadassemblyresolve.dll", "app.config" })
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, f), Path.Combine(dir, f));
        MakeAssembly(dir, "melrorio", "3.9.0.0");
        MakeAssembly(dir, "xx_probe", "1.0.0.0");
        MakeAssembly(dir, "xx_late", "1.0.0.0");

        Assembly plugin = Assembly.LoadFrom(Path.Combine(dir, "xx_acadassemblyresolve.dll"));
        var app = (IExtensionApplication)Activator.CreateInstance(plugin.GetType("xx_AcadAssemblyResolve.xx_AssemblyResolve"));
        app.Initialize();
        try
        {
            // 3.7 is redirected to the 3.9 found beside the plug-in.
            Assembly melrorio = Assembly.Load("melrorio, Version=3.7.0.0, Culture=neutral, PublicKeyToken=null");
            Assert.Equal(new Version(3, 9, 0, 0), melrorio.GetName().Version);
            Assert.Equal(Path.Combine(dir, "melrorio.dll"), melrorio.Location);
            // A request for a newer version than the one found is declined.
            Assert.ThrowsAny<Exception>(() => Assembly.Load("xx_probe, Version=2.0.0.0, Culture=neutral, PublicKeyToken=null"));
            // A name outside the pattern is declined.
            Assert.ThrowsAny<Exception>(() => Assembly.Load("other_probe, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null"));
        }
        finally
        {
            app.Terminate();
        }
        // Unhooked: the exact version beside the plug-in is no longer found.
        Assert.ThrowsAny<Exception>(() => Assembly.Load("xx_late, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null"));
    }
}
