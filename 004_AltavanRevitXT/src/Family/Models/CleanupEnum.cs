namespace Altavan.RevitXT.Family.Models
{
    /// <summary>
    /// What LineCleanupController lists and deletes.
    /// </summary>
    internal enum CleanupEnum
    {
        LinePattern,
        TextNoteType,
        FillPattern,
        LineType
    }
}
