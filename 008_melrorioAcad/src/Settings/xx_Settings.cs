/*
 * Builds the AutoCAD-side settings object without any write methods. Once the base constructor has
 * produced the ini source, it adds a per-drawing source. When the drawing's directory gives a
 * rooted path, it also adds a project source read from an .ipr file named after the drawing's root
 * key.
 */
using System.IO;

namespace melrorio.Acad.Settings
{
    public class xx_Settings : melrorio.Settings.xx_Settings
    {

        public xx_Settings(string iniFile) : this(iniFile, 0)
        {
        }

        protected xx_AcadDataSource m_localDwgSource = null;
        protected xx_DwgIprDataSource m_iprDwgSource = null;

        public xx_Settings(string iniFile, int scrambleKey) : base(iniFile, scrambleKey)
        {
            // Without a base ini source, neither extra layer is added and both fields stay null.
            if (m_iniSource != null)
            {
                xx_AcadDataSource local = new xx_AcadDataSource(m_iniSource);
                string iprFile = Path.Combine(local.GetDwgDirectory(), Path.ChangeExtension(local.RootKey, "ipr"));
                if (Path.IsPathRooted(iprFile))
                {
                    m_iprDwgSource = AddDataSource<xx_DwgIprDataSource>(FirstDataSource, new xx_DwgIprDataSource(iprFile));
                }
                m_localDwgSource = AddDataSource<xx_AcadDataSource>(FirstDataSource, local);
            }
        }

        /// <summary>
        /// Included ini files get the same drawing and project layering because they are built as
        /// this type.
        /// </summary>
        protected override melrorio.Settings.xx_Settings IncludeSettings(string iniFileName, int scrambleKey)
        {
            melrorio.Settings.xx_Settings st = new xx_Settings(iniFileName, scrambleKey);
            return st;
        }

    }
}
