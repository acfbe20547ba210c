using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace melrorio.Settings
{
    /// <summary>
    /// Settings kept in an ini file: "[section]" lines start a section, "key=value" lines give
    /// values, lines starting with ';' or '#' are comments. Keys before the first section have no
    /// section. Saving keeps the file's comments, order and encoding.
    /// </summary>
    public class xx_IniDataSource : xx_DataSource
    {
        public xx_IniDataSource(string fileName)
        {
            FileName = fileName;
        }

        public string FileName { get; private set; }

        public override bool ReadOnly
        {
            get { return File.Exists(FileName) && (File.GetAttributes(FileName) & FileAttributes.ReadOnly) != 0; }
        }

        /// <summary>
        /// A key that stands twice in one section keeps its first value. A missing file gives no values.
        /// </summary>
        public override void ReadData()
        {
            if (!File.Exists(FileName))
                return;
            Encoding encoding;
            string section = string.Empty;
            foreach (string line in ReadLines(out encoding))
            {
                string name, value;
                if (IsSectionLine(line, out name))
                {
                    section = name;
                    CreateSection(name);
                }
                else if (IsValueLine(line, out name, out value) && QueryValue(section, name) == null)
                {
                    Put(section, name, value);
                }
            }
        }

        /// <summary>
        /// Changed values are written in their own lines, new values after the last value of
        /// their section, new sections at the end of the file.
        /// </summary>
        public override void Save()
        {
            Encoding encoding = new UTF8Encoding(false);
            List<string> lines = File.Exists(FileName) ? ReadLines(out encoding) : new List<string>();
            var written = new HashSet<xx_Value>();
            var insertAfter = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase) { { string.Empty, -1 } };
            string section = string.Empty;
            for (int i = 0; i < lines.Count; i++)
            {
                string name, value;
                if (IsSectionLine(lines[i], out name))
                {
                    section = name;
                    if (!insertAfter.ContainsKey(name))
                        insertAfter[name] = i;
                }
                else if (IsValueLine(lines[i], out name, out value))
                {
                    insertAfter[section] = i;
                    xx_Value val = QueryValue(section, name);
                    if (val != null)
                    {
                        string text = val.As<string>(string.Empty);
                        if (text != value)
                            lines[i] = name + "=" + text;
                        written.Add(val);
                    }
                }
            }

            var inserts = new List<KeyValuePair<int, string[]>>();
            var appended = new List<string>();
            foreach (xx_Section sec in Sections)
            {
                string[] added = sec.Where(v => !written.Contains(v)).Select(v => v.Name + "=" + v.As<string>(string.Empty)).ToArray();
                int at;
                if (insertAfter.TryGetValue(sec.Name, out at))
                {
                    if (added.Length > 0)
                        inserts.Add(new KeyValuePair<int, string[]>(at, added));
                }
                else
                {
                    if (lines.Count + appended.Count > 0)
                        appended.Add(string.Empty);
                    appended.Add("[" + sec.Name + "]");
                    appended.AddRange(added);
                }
            }
            foreach (var insert in inserts.OrderByDescending(p => p.Key))
                lines.InsertRange(insert.Key + 1, insert.Value);
            lines.AddRange(appended);
            File.WriteAllLines(FileName, lines, encoding);
        }

        private List<string> ReadLines(out Encoding encoding)
        {
            using (StreamReader reader = new StreamReader(FileName, Encoding.Default, true))
            {
                List<string> lines = new List<string>();
                string line;
                while ((line = reader.ReadLine()) != null)
                    lines.Add(line);
                encoding = reader.CurrentEncoding;
                return lines;
            }
        }

        private static bool IsSectionLine(string line, out string name)
        {
            name = null;
            line = line.Trim();
            if (line.StartsWith("[") && line.EndsWith("]"))
                name = line.Substring(1, line.Length - 2).Trim();
            return name != null;
        }

        private static bool IsValueLine(string line, out string name, out string value)
        {
            name = value = null;
            line = line.Trim();
            int eq = line.IndexOf('=');
            if (eq <= 0 || line.StartsWith(";") || line.StartsWith("#"))
                return false;
            name = line.Substring(0, eq).Trim();
            value = line.Substring(eq + 1).Trim();
            return true;
        }
    }
}
