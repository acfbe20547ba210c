using Autodesk.Revit.DB;

namespace Altavan.RevitXT.Library
{
    /// <summary>
    /// A parameter the add-in reads or writes: a built-in one, one found by name, or a shared parameter
    /// of the add-in with its group in the shared parameter file, type, category, parameter group and
    /// visibility.
    /// </summary>
    public class ALTAVAN_Parameter
    {
        public ALTAVAN_Parameter(string name)
        {
            Name = name;
        }

        public ALTAVAN_Parameter(BuiltInParameter builtIn)
        {
            Name = builtIn.ToString();
            BuiltIn = builtIn;
        }

        public ALTAVAN_Parameter(string name, string group, ParameterType type, BuiltInCategory category, BuiltInParameterGroup parameterGroup, bool visible = false)
        {
            Name = name;
            Group = group;
            Type = type;
            Category = category;
            ParameterGroup = parameterGroup;
            Visible = visible;
        }

        public string Name { get; }
        public BuiltInParameter BuiltIn { get; } = BuiltInParameter.INVALID;
        public string Group { get; }
        public ParameterType Type { get; }
        public BuiltInCategory Category { get; }
        public BuiltInParameterGroup ParameterGroup { get; }
        /// <summary>
        /// Whether the user sees the shared parameter (it is made so in the shared parameter file).
        /// </summary>
        public bool Visible { get; }
    }
}
