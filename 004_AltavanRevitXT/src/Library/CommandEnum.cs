namespace Altavan.RevitXT.Library
{
    /// <summary>
    /// The command in progress while the document changes.
    /// </summary>
    public enum CommandEnum
    {
        None
    }
}
