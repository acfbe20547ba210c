using System;
using System.Collections.Generic;

namespace melrorio.Settings
{
    /// <summary>
    /// A named group of values in a data source. Values outside any section are kept in the
    /// section with the empty name.
    /// </summary>
    public class xx_Section : List<xx_Value>
    {
        internal xx_Section(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        /// <summary>
        /// Names are matched without regard to case.
        /// </summary>
        internal xx_Value Find(string name)
        {
            return Find(v => string.Equals(v.Name, name, StringComparison.OrdinalIgnoreCase));
        }
    }
}
