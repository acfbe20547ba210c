namespace melrorio.Settings
{
    /// <summary>
    /// Project settings: an ipr file in the ini format, consulted before the ini file it belongs to.
    /// </summary>
    public class xx_IprDataSource : xx_IniDataSource
    {
        public xx_IprDataSource(string iprFileName) : base(iprFileName)
        {
        }

        public xx_IprDataSource(xx_IniDataSource parent, string fileName) : base(fileName)
        {
            Parent = parent;
        }
    }
}
