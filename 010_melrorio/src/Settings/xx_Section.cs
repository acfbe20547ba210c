using System;
using System.Collections;
using System.Collections.Generic;

namespace melrorio.Settings
{
    /// <summary>
    /// A named group of values in a data source. Values outside any section are kept in the
    /// section with the empty name.
    /// </summary>
    public class xx_Section : IEnumerable<xx_Value>
    {
        private readonly xx_DataSource m_owner;
        private readonly string m_name;
        private readonly List<xx_Value> m_values = new List<xx_Value>();

        internal xx_Section(xx_DataSource owner, string name)
        {
            m_owner = owner;
            m_name = name;
        }

        public string Name
        {
            get { return m_name; }
        }

        internal xx_DataSource Owner
        {
            get { return m_owner; }
        }

        /// <summary>
        /// Names are matched without regard to case.
        /// </summary>
        internal xx_Value Find(string name)
        {
            return m_values.Find(v => string.Equals(v.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        internal xx_Value Add(string name, object value)
        {
            xx_Value val = new xx_Value(this, name, value);
            m_values.Add(val);
            return val;
        }

        public IEnumerator<xx_Value> GetEnumerator()
        {
            return m_values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
