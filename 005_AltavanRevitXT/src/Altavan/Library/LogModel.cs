namespace Altavan.Library
{
    public enum LogLevel
    {
        Information,
        Warning,
        Error,
        Exception
    }

    /// <summary>
    /// One line of the log a command keeps of what it did, with the file it was about when there is one.
    /// </summary>
    public class LogModel
    {
        public LogModel(string message, LogLevel level)
        {
            Message = message;
            Level = level;
        }

        public string Message { get; }
        public LogLevel Level { get; }
        public string FileName { get; set; }
    }
}
