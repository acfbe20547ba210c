using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace melrorio.Settings
{
    /// <summary>
    /// Settings read from an ini file and the data sources chained before it. A value is taken
    /// from the first source in the chain that has it.
    /// An ini file may name another ini file in its key "Include" (outside any section, relative
    /// to its own folder); the included settings answer what the file itself does not hold.
    /// </summary>
    public class xx_Settings
    {
        [ThreadStatic]
        private static List<string> s_including;

        protected xx_IniDataSource m_iniSource;
        private xx_DataSource m_first;

        public xx_Settings(string iniFile) : this(iniFile, 0)
        {
        }

        /// <summary>
        /// The scramble key is handed on to included files; the contents are read as stored.
        /// </summary>
        public xx_Settings(string iniFile, int scrambleKey)
        {
            if (string.IsNullOrEmpty(iniFile))
                return;
            m_iniSource = new xx_IniDataSource(iniFile);
            m_first = m_iniSource;
            m_iniSource.Load();

            xx_Value include = m_iniSource.QueryValue(string.Empty, "Include");
            string includeFile = include == null ? string.Empty : include.As<string>(string.Empty);
            if (includeFile.Length == 0)
                return;
            string ownFile = Path.GetFullPath(iniFile);
            includeFile = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(ownFile), includeFile));
            if (s_including == null)
                s_including = new List<string>();
            // A file that includes itself, directly or through others, is not read again.
            if (s_including.Contains(includeFile, StringComparer.OrdinalIgnoreCase)
                || string.Equals(includeFile, ownFile, StringComparison.OrdinalIgnoreCase))
                return;
            s_including.Add(ownFile);
            try
            {
                m_iniSource.Parent = IncludeSettings(includeFile, scrambleKey).FirstDataSource;
            }
            finally
            {
                s_including.Remove(ownFile);
            }
        }

        /// <summary>
        /// Creates the settings of an included ini file.
        /// </summary>
        protected virtual xx_Settings IncludeSettings(string iniFileName, int scrambleKey)
        {
            return new xx_Settings(iniFileName, scrambleKey);
        }

        /// <summary>
        /// The source asked first.
        /// </summary>
        protected xx_DataSource FirstDataSource
        {
            get { return m_first; }
        }

        /// <summary>
        /// Reads <paramref name="dataSource"/> and puts it into the chain just before
        /// <paramref name="parent"/>, so it is asked before the parent.
        /// </summary>
        protected T AddDataSource<T>(xx_DataSource parent, T dataSource) where T : xx_DataSource
        {
            xx_DataSource child = DataSources.FirstOrDefault(ds => ds.Parent == parent);
            if (child != null && child != dataSource)
                child.Parent = dataSource;
            else if (parent == m_first)
                m_first = dataSource;
            dataSource.Parent = parent;
            dataSource.Load();
            return dataSource;
        }

        /// <summary>
        /// All sources in the order they are asked.
        /// </summary>
        internal IEnumerable<xx_DataSource> DataSources
        {
            get
            {
                for (xx_DataSource ds = m_first; ds != null; ds = ds.Parent)
                    yield return ds;
            }
        }

        /// <summary>
        /// Saves every modified source that may be written.
        /// </summary>
        public void Save()
        {
            foreach (xx_DataSource ds in DataSources)
                ds.SaveModified();
        }

        /// <summary>
        /// Reads all sources again from their stores.
        /// </summary>
        internal void Reload()
        {
            foreach (xx_DataSource ds in DataSources)
                ds.Load();
        }

        /// <summary>
        /// Returns the value for "[section]name" (or "name" outside any section) or null.
        /// </summary>
        internal xx_Value Find(string key)
        {
            string path, name;
            xx_ParserHelper.ParseQueryLine(key, out path, out name);
            return Find(path, name);
        }

        internal xx_Value Find(string path, string name)
        {
            foreach (xx_DataSource ds in DataSources)
            {
                xx_Value val = ds.QueryValue(path ?? string.Empty, name);
                if (val != null)
                    return val;
            }
            return null;
        }

        public T QueryValue<T>(string key, T defaultValue)
        {
            xx_Value val = Find(key);
            return val == null ? defaultValue : val.As<T>(defaultValue);
        }

        public T QueryValue<T>(string path, string name, T defaultValue)
        {
            xx_Value val = Find(path, name);
            return val == null ? defaultValue : val.As<T>(defaultValue);
        }

        /// <summary>
        /// Returns the comma-separated parts of the value, trimmed, or null when the key is missing.
        /// </summary>
        protected string[] GetStringList(string key)
        {
            xx_Value val = Find(key);
            if (val == null)
                return null;
            return val.As<string>(string.Empty).Split(',').Select(s => s.Trim()).ToArray();
        }
    }
}
