using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace melrorio.Settings
{
    /// <summary>
    /// One place that settings are read from and saved to (an ini file, a project file, a drawing).
    /// Data sources form a chain: a value not found in a source is looked up in its
    /// <see cref="Parent"/>.
    /// Sources with a <see cref="CacheId"/> keep what they read in a buffer shared by all
    /// instances; the buffer is read again when <see cref="ReadCacheTime"/> changes or when it is
    /// flushed.
    /// </summary>
    public abstract class xx_DataSource
    {
        private class BufferEntry
        {
            public DateTime Time;
            public List<KeyValuePair<string, KeyValuePair<string, object>[]>> Sections;
        }

        private static readonly Dictionary<string, BufferEntry> s_buffer =
            new Dictionary<string, BufferEntry>(StringComparer.OrdinalIgnoreCase);

        private readonly List<xx_Section> m_sections = new List<xx_Section>();
        private xx_DataSource m_parent;

        /// <summary>
        /// The key of this source in the shared buffer; null or empty when it is not buffered.
        /// </summary>
        public abstract string CacheId { get; }
        public abstract string DisplayName { get; }
        public abstract Image Image { get; }
        public abstract bool ReadOnly { get; }

        /// <summary>
        /// Reads the stored settings into this source through <see cref="CreateSection"/> and <see cref="Put"/>.
        /// </summary>
        public abstract void ReadData();

        /// <summary>
        /// Writes the sections and values of this source to its store.
        /// </summary>
        public abstract void Save();

        /// <summary>
        /// The time the store was last changed; a buffered copy read at another time is read again.
        /// </summary>
        protected abstract DateTime ReadCacheTime();

        public xx_DataSource Parent
        {
            get { return m_parent; }
            set { m_parent = value; }
        }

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
                section = new xx_Section(this, (name ?? string.Empty).Trim());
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
                sec.Add(key, value);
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
        /// Fills the source from the buffer when the buffered copy is current, else from its store.
        /// Changes not saved are dropped.
        /// </summary>
        internal void Load()
        {
            m_sections.Clear();
            string id = CacheId;
            DateTime time = ReadCacheTime();
            BufferEntry entry = null;
            lock (s_buffer)
            {
                if (!string.IsNullOrEmpty(id) && s_buffer.TryGetValue(id, out entry) && entry.Time != time)
                    entry = null;
            }
            if (entry != null)
            {
                foreach (var section in entry.Sections)
                {
                    xx_Section sec = CreateSection(section.Key);
                    foreach (var value in section.Value)
                        sec.Add(value.Key, value.Value);
                }
            }
            else
            {
                ReadData();
                Buffer(time);
            }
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
                Buffer(ReadCacheTime());
            }
        }

        /// <summary>
        /// Drops the buffered copy of this source.
        /// </summary>
        internal void Flush()
        {
            string id = CacheId;
            if (!string.IsNullOrEmpty(id))
            {
                lock (s_buffer)
                    s_buffer.Remove(id);
            }
        }

        private void Buffer(DateTime time)
        {
            string id = CacheId;
            if (string.IsNullOrEmpty(id))
                return;
            BufferEntry entry = new BufferEntry
            {
                Time = time,
                Sections = m_sections.Select(s => new KeyValuePair<string, KeyValuePair<string, object>[]>(
                    s.Name, s.Select(v => new KeyValuePair<string, object>(v.Name, v.Value)).ToArray())).ToList()
            };
            lock (s_buffer)
                s_buffer[id] = entry;
        }
    }
}
