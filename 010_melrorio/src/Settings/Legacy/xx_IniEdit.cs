using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;

namespace melrorio.Settings.Legacy
{
    /// <summary>
    /// Reads and writes an ini file by keys of the form "[section]key" ("key" alone for values
    /// outside any section). Writes go to the ini file and are saved at once.
    /// </summary>
    public class xx_IniEdit : xx_Settings
    {
        public xx_IniEdit(string iniFile) : this(iniFile, 0)
        {
        }

        public xx_IniEdit(string iniFile, int scrambleKey) : base(iniFile, scrambleKey)
        {
        }

        /// <summary>
        /// Returns false when the ini file does not exist; else reads the settings again.
        /// </summary>
        public bool Open()
        {
            if (m_iniSource == null || !File.Exists(m_iniSource.FileName))
                return false;
            Reload();
            return true;
        }

        /// <summary>
        /// Saves what is not saved yet.
        /// </summary>
        public void Close()
        {
            Save();
        }

        /// <summary>
        /// Reads everything from the files again.
        /// </summary>
        public void FlushBuffer()
        {
            Reload();
        }

        private xx_Value Find(string key, bool warning)
        {
            xx_Value val = Find(key);
            if (val == null && warning)
                Trace.TraceWarning("Key '{0}' not found in {1}", key, m_iniSource == null ? null : m_iniSource.FileName);
            return val;
        }

        public string GetString(string key)
        {
            return GetString(key, false);
        }

        /// <summary>
        /// Returns the value, or "" when the key is missing; <paramref name="warning"/> traces a
        /// warning for a missing key.
        /// </summary>
        public string GetString(string key, bool warning)
        {
            xx_Value val = Find(key, warning);
            return val == null ? string.Empty : val.As<string>(string.Empty);
        }

        /// <summary>
        /// Sets <paramref name="value"/> when the key is found; otherwise it keeps its value and false is returned.
        /// </summary>
        public bool GetString(string key, ref string value)
        {
            xx_Value val = Find(key, false);
            if (val == null)
                return false;
            value = val.As<string>(value);
            return true;
        }

        /// <summary>
        /// Null when the key is missing; a value that is not a boolean reads as false.
        /// </summary>
        public bool? GetBool(string key)
        {
            return GetBool(key, false);
        }

        /// <summary>
        /// As GetBool(key); <paramref name="warning"/> traces a warning for a missing key.
        /// </summary>
        public bool? GetBool(string key, bool warning)
        {
            xx_Value val = Find(key, warning);
            return val == null ? null : val.As<bool?>(false);
        }

        /// <summary>
        /// Null when the key is missing or not a whole number.
        /// </summary>
        public int? GetInt(string key)
        {
            xx_Value val = Find(key, false);
            return val == null ? null : val.As<int?>(null);
        }

        /// <summary>
        /// Null when the key is missing or not a number (with '.' as decimal point).
        /// </summary>
        public double? GetDouble(string key)
        {
            xx_Value val = Find(key, false);
            return val == null ? null : val.As<double?>(null);
        }

        /// <summary>
        /// Returns all values whose "[section]key" matches <paramref name="pattern"/>, where '*'
        /// stands for any text and '?' for one character, keyed by "[section]key", in file order.
        /// </summary>
        public Dictionary<string, string> GetWcString(string pattern, bool warning)
        {
            string path, name;
            xx_ParserHelper.ParseQueryLine(pattern, out path, out name);
            Dictionary<string, string> result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (xx_DataSource ds in DataSources)
            {
                foreach (xx_Section section in ds.Sections)
                {
                    if (!xx_String.WildcardMatch(section.Name, path))
                        continue;
                    foreach (xx_Value val in section)
                    {
                        string key = section.Name.Length == 0 ? val.Name : "[" + section.Name + "]" + val.Name;
                        if (xx_String.WildcardMatch(val.Name, name) && !result.ContainsKey(key))
                            result.Add(key, val.As<string>(string.Empty));
                    }
                }
            }
            if (result.Count == 0 && warning)
                Trace.TraceWarning("No key matches '{0}' in {1}", pattern, m_iniSource == null ? null : m_iniSource.FileName);
            return result;
        }

        public bool WriteString(string key, string value)
        {
            return WriteString(key, value, xx_IniEditMode.ExistingSection);
        }

        /// <summary>
        /// Writes the value into the ini file and saves it. Returns false when the file cannot
        /// take it: its section is missing and <paramref name="mode"/> does not create it.
        /// </summary>
        public bool WriteString(string key, string value, xx_IniEditMode mode)
        {
            string path, name;
            xx_ParserHelper.ParseQueryLine(key, out path, out name);
            if (m_iniSource == null || name.Length == 0
                || (mode != xx_IniEditMode.CreateNewSection && path.Length > 0 && m_iniSource.FindSection(path) == null))
                return false;
            m_iniSource.Put(path, name, value);
            Save();
            return true;
        }

        public bool WriteInt(string key, int value)
        {
            return WriteString(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public bool WriteDouble(string key, double value)
        {
            return WriteString(key, value.ToString("R", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Shows the ini editor window, where the values of the ini file can be changed and saved,
        /// and returns when it is closed. Changes not saved are dropped.
        /// </summary>
        public void Start()
        {
            if (m_iniSource == null)
                return;
            using (xx_IniEditForm form = new xx_IniEditForm(m_iniSource))
            {
                form.ShowDialog();
            }
            Reload();
        }
    }
}
