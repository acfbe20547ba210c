using melrorio.Settings;
using melrorio;
using System.Drawing;

namespace melrorio.Acad.Settings
{
    /// <summary>
    /// Project settings source for an ipr file taken from a drawing; it differs from the base only
    /// in its icon and display name.
    /// </summary>
    public class xx_DwgIprDataSource : xx_IprDataSource
    {
        #region Constructos
        /// <summary>
        /// Constructor of xx_DwgIprDataSource
        /// </summary>
        /// <param name="iprFileName">fileName of a project settings, typically from a dwg file</param>
        public xx_DwgIprDataSource(string iprFileName) : base(iprFileName) { }
        /// <summary>
        /// Constructor of xx_DwgIprDataSource with a parent data source
        /// </summary>
        /// <param name="parent">The parent xx_IniDataSource</param>
        /// <param name="fileName">fileName of the project settings</param>
        public xx_DwgIprDataSource(xx_IniDataSource parent, string fileName) : base(parent, fileName) { }
        #endregion

        #region Overrides of xx_DataSource
        public override Image Image { get { return xx_Translate.Images.BulletRed16x16; } }
        /// <summary>
        /// This fixed label is the same for every instance, whatever file it was built from.
        /// </summary>
        public override string DisplayName  { get { return "Drawing Project settings (ipr)"; } }
        #endregion
    }
}
