namespace melrorio.Settings.Legacy
{
    /// <summary>
    /// How <see cref="xx_IniEdit.WriteString(string, string, xx_IniEditMode)"/> treats a section
    /// that the ini file does not have yet.
    /// </summary>
    public enum xx_IniEditMode
    {
        /// <summary>The value is written only into a section the file has (or outside any section).</summary>
        ExistingSection = 0,
        /// <summary>A missing section is added to the file.</summary>
        CreateNewSection = 1
    }
}
