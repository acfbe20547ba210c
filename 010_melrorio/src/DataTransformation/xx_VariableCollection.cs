using System.Collections.Generic;

namespace melrorio.DataTransformation
{
    /// <summary>
    /// A named value.
    /// </summary>
    public interface xx_IVariable
    {
        string Name { get; }
        object Value { get; set; }
    }

    public class xx_Variable : xx_IVariable
    {
        public xx_Variable(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }
        public object Value { get; set; }
    }

    /// <summary>
    /// Named values in the order they were added; a name stands once.
    /// </summary>
    public class xx_VariableCollection : List<xx_IVariable>
    {
        /// <summary>
        /// Adds a variable. When the name is already there, its value is replaced if
        /// replaceExisting is true and kept otherwise.
        /// </summary>
        public xx_IVariable Add(string name, object value, bool replaceExisting)
        {
            xx_IVariable variable = GetVariable(name);
            if (variable == null)
            {
                variable = new xx_Variable(name, value);
                Add(variable);
            }
            else if (replaceExisting)
            {
                variable.Value = value;
            }
            return variable;
        }

        /// <summary>
        /// The variable of that name, or null.
        /// </summary>
        public xx_IVariable GetVariable(string name)
        {
            return Find(v => v.Name == name);
        }
    }
}
