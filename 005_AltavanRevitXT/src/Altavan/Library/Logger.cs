using System;
using System.IO;
using System.Text;

namespace Altavan.Library
{
    /// <summary>
    /// Appends time-stamped lines to a log file. Lines that cannot be written yet (folder missing, file
    /// locked) stay pending and go out with the next Log or Save.
    /// </summary>
    public class Logger
    {
        readonly string _file;
        readonly StringBuilder _pending = new StringBuilder();

        public Logger(string filePath)
        {
            _file = filePath;
        }

        public void Log(string msg)
        {
            lock (_pending)
            {
                _pending.AppendFormat("{0:yyyy-MM-dd HH:mm:ss} {1}", DateTime.Now, msg).AppendLine();
            }
            Save();
        }

        public void Save()
        {
            lock (_pending)
            {
                if (_pending.Length == 0 || string.IsNullOrEmpty(_file)) return;
                try
                {
                    var dir = Path.GetDirectoryName(_file);
                    if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
                    System.IO.File.AppendAllText(_file, _pending.ToString());
                    _pending.Clear();
                }
                catch (IOException) { }
                catch (UnauthorizedAccessException) { }
            }
        }
    }
}
