using System;
using System.Collections.Generic;
using System.Drawing;

namespace melrorio.Settings
{
    /// <summary>
    /// One place that settings are read from and saved to (an ini file, a project file, a drawing).
    /// Data sources form a chain: a value not found in a source is looked up in its
    /// <see cref="Parent"/>.
    /// </summary>
    public abstract class xx_DataSource
    {
        private readonly List<xx_Section> m_sections = new List<xx_Section>();

        /// <summary>
        /// CacheId, ReadCacheTime, DisplayName and Image are overridden by the AutoCAD sources (008);
        /// nothing here reads them: sources are read from their store on every load.
        /// </summary>
        public virtual string CacheId { get { return null; } }
        protected virtual DateTime ReadCacheTime() { return DateTime.MinValue; }
        public virtual string DisplayName { get { return null; } }
        public virtual Image Image { get { return null; } }

        public abstract bool ReadOnly { get; }

        /// <summary>
        /// Reads the stored settings into this source through <see cref="CreateSection"/> and <see cref="Put"/>.
        /// </summary>
        public abstract void ReadData();

        /// <summary>
        /// Writes the sections and values of this source to its store.
        /// </summary>
        public abstract void Save();

        public xx_DataSource Parent { get; set; }

        public IEnumerable<xx_Section> Sections
        {
            get { return m_sections; }
        }

        /// <summary>
        /// True when values were put or changed since the source was read or saved.
        /// </summary>
        internal bool Modified { get; set; }

        internal xx_Section FindSection(string name)
        {
            name = name ?? string.Empty;
            return m_sections.Find(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Returns the section, adding it when this source does not have it yet.
        /// </summary>
        public xx_Section CreateSection(string name)
        {
            xx_Section section = FindSection(name);
            if (section == null)
            {
                section = new xx_Section((name ?? string.Empty).Trim());
                m_sections.Add(section);
                Modified = true;
            }
            return section;
        }

        /// <summary>
        /// Sets the value, adding the section and the value where they are missing.
        /// </summary>
        public void Put(string section, string key, object value)
        {
            xx_Section sec = CreateSection(section);
            xx_Value val = sec.Find(key);
            if (val == null)
            {
                sec.Add(new xx_Value(this, key, value));
                Modified = true;
            }
            else
            {
                val.Value = value;
            }
        }

        /// <summary>
        /// Returns the value of this source only (parents are not searched), or null.
        /// </summary>
        public xx_Value QueryValue(string section, string key)
        {
            xx_Section sec = FindSection(section);
            return sec == null ? null : sec.Find(key);
        }

        /// <summary>
        /// Reads the source again from its store. Changes not saved are dropped.
        /// </summary>
        internal void Load()
        {
            m_sections.Clear();
            ReadData();
            Modified = false;
        }

        /// <summary>
        /// Saves the source when it is modified and may be written.
        /// </summary>
        internal void SaveModified()
        {
            if (Modified && !ReadOnly)
            {
                Save();
                Modified = false;
            }
        }
    }
}
