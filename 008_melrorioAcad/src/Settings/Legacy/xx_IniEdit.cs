/*
 * Extends the base settings editor for AutoCAD by layering extra data sources on top of the ini
 * file. The constructor takes the ini source built by the base class, derives a per-drawing source
 * and, if possible, a project source read from an .ipr file, and registers both through
 * AddDataSource relative to FirstDataSource. WriteString stores a value at a chosen level, copies
 * it into each parent source that already holds the key, and then saves. The GetVisParam methods
 * turn a string list read from a key into layer, color, linetype and lineweight values.
 */
using System;
using melrorio.Settings;
using melrorio.Acad.Settings;
using Autodesk.AutoCAD.DatabaseServices;
using System.IO;

namespace melrorio.Acad.Settings.Legacy
{
    public class xx_IniEdit : melrorio.Settings.Legacy.xx_IniEdit
    {
        /// <summary>
        /// Uses scramble key 0.
        /// </summary>
        public xx_IniEdit(string iniFile) : this(iniFile, 0)
        {
        }

        /// <summary>
        /// Stays null when the base class produced no ini source, so a LocalDwg write then finds no
        /// source and only saves.
        /// </summary>
        protected xx_AcadDataSource m_localDwgSource = null;
        /// <summary>
        /// Also stays null when the .ipr path is not rooted, so Project writes then only save.
        /// </summary>
        protected xx_DwgIprDataSource m_iprDwgSource = null;

        public xx_IniEdit(string iniFile, int scrambleKey)
            : base(iniFile, scrambleKey)
        {
            if (m_iniSource != null)
            {
                xx_AcadDataSource local = new xx_AcadDataSource(m_iniSource);
                // ChangeExtension swaps the root key's extension. For example, a directory of
                // C:\dwg and a root key of plan.dwg give C:\dwg\plan.ipr.
                string iprFile = Path.Combine(local.GetDwgDirectory(), Path.ChangeExtension(local.RootKey, "ipr"));
                // An empty or relative directory makes the combined path unrooted, and no project
                // source is added.
                if (Path.IsPathRooted(iprFile))
                {
                    m_iprDwgSource = AddDataSource<xx_DwgIprDataSource>(FirstDataSource, new xx_DwgIprDataSource(iprFile));
                }
                m_localDwgSource = AddDataSource<xx_AcadDataSource>(FirstDataSource, local);
            }
        }

        /// <summary>
        /// Included ini files are built as this same type, so they also get the drawing and project
        /// layers.
        /// </summary>
        protected override melrorio.Settings.xx_Settings IncludeSettings(string iniFileName, int scrambleKey)
        {
            melrorio.Settings.xx_Settings st = new xx_IniEdit(iniFileName, scrambleKey);
            return st;
        }

        /// <summary>
        /// Without an explicit level, the value is written at the drawing level.
        /// </summary>
        public void WriteString(string key, string value)
        {
            WriteString(key, value, xx_IniEditMode.LocalDwg);
        }

        /// <summary>
        /// Записывает значение в поле на указанном уровне
        /// </summary>
        public void WriteString(string key, string value, xx_IniEditMode mode)
        {
            xx_DataSource ds = GetDataSource(mode);

            string keyPath = null;
            string keyName = null;

            xx_ParserHelper.ParseQueryLine(key, out keyPath, out keyName);
            // When the chosen level has no source, nothing is stored, but Save still runs.
            if (ds != null)
            {
                ds.Put(keyPath, keyName, value);
                // Walks up the Parent chain and overwrites the value only where a parent already
                // has that key, never adding it, so reads at the higher levels stay in step with
                // the written value.
                while (ds.Parent != null)
                {
                    xx_Value val = ds.Parent.QueryValue(keyPath, keyName);
                    if (val != null)
                    {
                        val.Value = value;
                    }
                    ds = ds.Parent;
                }
            }
            Save();
        }

        /// <summary>
        /// Any mode other than Global, Project or LocalDwg returns null.
        /// </summary>
        private xx_DataSource GetDataSource(xx_IniEditMode mode)
        {
            xx_DataSource ds = null;
            if (mode == xx_IniEditMode.Global)
            {
                ds = m_iniSource;
            }
            else if (mode == xx_IniEditMode.Project)
            {
                ds = m_iprDwgSource;
            }
            else if (mode == xx_IniEditMode.LocalDwg)
            {
                ds = m_localDwgSource;
            }
            return ds;
        }

        /// <summary>
        /// Reads entries by position: an empty list returns null, and missing trailing entries
        /// leave those properties at their defaults. Non-numeric color or lineweight text makes
        /// Convert throw.
        /// </summary>
        internal xx_VisParam GetParametersFromList(string[] list)
        {
            xx_VisParam vi = null;
            if (list.Length > 0)
            {
                vi = new xx_VisParam();
            }
            if (list.Length > 0)
            {
                vi.Layer = list[0];
            }
            if (list.Length > 1)
            {
                vi.Color = Convert.ToUInt16(list[1]);
            }
            if (list.Length > 2)
            {
                vi.Linetype = list[2];
            }
            if (list.Length > 3)
            {
                if (String.Compare(list[3], "DEFAULT", true) == 0
                    || String.Compare(list[3], "BYDEFAULT", true) == 0)
                {
                    vi.LineWeight = LineWeight.ByLineWeightDefault;
                }
                else if (String.Compare(list[3], "BYLAYER", true) == 0)
                {
                    vi.LineWeight = LineWeight.ByLayer;
                }
                else if (String.Compare(list[3], "BYBLOCK", true) == 0)
                {
                    vi.LineWeight = LineWeight.ByBlock;
                }
                else
                {
                    // A lineweight given in millimetres is scaled to hundredths, so "0.25" becomes
                    // 25. The int cast drops any fraction.
                    int lw = (int)(100.0 * Convert.ToDouble(list[3]));
                    vi.LineWeight = (LineWeight)lw;
                }
            }
            return vi;
        }

        public xx_VisParam GetVisParam(string key)
        {
            string[] list;
            xx_VisParam vi = null;
            list = GetStringList(key);
            if (list != null)
            {
                vi = GetParametersFromList(list);
            }
            return vi;
        }

        /// <summary>
        /// Returns true only when the key yields a non-empty list.
        /// </summary>
        public bool GetVisParam(string key, ref xx_VisParam vis)
        {
            vis = GetVisParam(key);
            return (vis != null);
        }

        public xx_TextInfo GetTextInfo(string key)
        {
            string[] list;
            xx_TextInfo ti = null;
            list = GetStringList(key);
            if (list != null)
            {
                ti = GetParametersFromList(list) as xx_TextInfo;
            }
            return ti;
        }

        public bool GetTextInfo(string key, ref xx_TextInfo info)
        {
            info = GetTextInfo(key);
            return (info != null);
        }
    }
}
