using System.IO;
using System.Linq;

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
    }
}
