using System;
using System.IO;

namespace melrorio
{
    public static class xx_File
    {
        /// <summary>
        /// Copies the file into a new folder under the user's temporary folder and returns the
        /// copy's path, so the original is never opened or locked. The file name is kept.
        /// </summary>
        public static string CreateLocalCopy(string fileName)
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string copy = Path.Combine(folder, Path.GetFileName(fileName));
            File.Copy(fileName, copy, true);
            return copy;
        }

        /// <summary>
        /// Clears the given attributes of the file, e.g. ReadOnly; other attributes stay.
        /// </summary>
        public static void RemoveAttributes(string fileName, FileAttributes attributes)
        {
            File.SetAttributes(fileName, File.GetAttributes(fileName) & ~attributes);
        }
    }
}
