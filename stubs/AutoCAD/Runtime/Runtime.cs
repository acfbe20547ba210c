// Stand-in for AutoCAD's Autodesk.AutoCAD.Runtime: only the types the project's files use.
// AutoCAD is a host program that cannot be had here; stubs/AutoCADHost plays its part.
using System;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("NordeRo.Acad")]

namespace Autodesk.AutoCAD.Runtime
{
    /// <summary>Implemented by an add-in; the host calls Initialize on NETLOAD and Terminate on exit.</summary>
    public interface IExtensionApplication
    {
        void Initialize();
        void Terminate();
    }

    /// <summary>
    /// An error the host reports (the stand-in throws plain .NET exceptions). Internal, seen only by
    /// NordeRo.Acad, which names it: files that import this namespace and System and write a bare
    /// Exception would find it ambiguous.
    /// </summary>
    internal class Exception : System.Exception { }

    [Flags]
    public enum CommandFlags { Redraw = 0x4, UsePickSet = 0x8 }

    public enum LispDataType
    {
        Double = 5001,
        Int16 = 5003,
        Text = 5005
    }

    /// <summary>Marks a method as a command the user types at the command line.</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class CommandMethodAttribute : Attribute
    {
        public CommandMethodAttribute(string globalName)
        {
            GlobalName = globalName;
        }

        /// <summary>The flags say how the host runs the command; the host runner runs every command the same way.</summary>
        public CommandMethodAttribute(string globalName, CommandFlags flags) : this(globalName) { }

        public string GlobalName { get; private set; }
    }

    /// <summary>Marks a method as a function callable from AutoLISP.</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class LispFunctionAttribute : Attribute
    {
        public LispFunctionAttribute(string globalName)
        {
            GlobalName = globalName;
        }

        public string GlobalName { get; private set; }
    }
}
