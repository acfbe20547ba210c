using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Altavan.RevitXT.Library
{
    public static class File
    {
        /// <summary>
        /// The first file in the folder whose name matches the pattern (by name order), or null.
        /// </summary>
        public static FileInfo FindApplicationFile(string folder, string pattern)
        {
            var dir = new DirectoryInfo(folder);
            if (!dir.Exists) return null;
            return dir.GetFiles(pattern).OrderBy(f => f.Name).FirstOrDefault();
        }

        /// <summary>
        /// A backup copy Revit keeps of a project or family file: name.0001.rvt, name.0012.rfa.
        /// </summary>
        public static bool IsBackupFile(string path) => Regex.IsMatch(Path.GetFileName(path), @"\.\d{4}\.(rvt|rfa|rte|rft)$", RegexOptions.IgnoreCase);
    }
}
