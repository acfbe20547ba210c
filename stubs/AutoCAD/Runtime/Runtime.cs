// Stand-in for AutoCAD's Autodesk.AutoCAD.Runtime: only the types the project's files use.
// AutoCAD is a host program that cannot be had here; stubs/AutoCADHost plays its part.
using System;

namespace Autodesk.AutoCAD.Runtime
{
    /// <summary>Implemented by an add-in; the host calls Initialize on NETLOAD and Terminate on exit.</summary>
    public interface IExtensionApplication
    {
        void Initialize();
        void Terminate();
    }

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
