/*
 * Three edit modes for Ini settings, numbered from zero upward.
 */
namespace melrorio.Acad.Settings.Legacy
{
    public enum xx_IniEditMode
    {
        Global = 0,
        Project = 1,
        LocalDwg = 2
    }
}
