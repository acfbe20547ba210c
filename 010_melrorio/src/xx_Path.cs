using System;
using System.IO;

namespace melrorio
{
    public static class xx_Path
    {
        /// <summary>
        /// Finds a file. An existing file gives its full path. Otherwise the file name is searched
        /// for in the folder the name gives (or, for a bare name, the current folder and the
        /// application folder), with or without their subfolders. On success the name is replaced
        /// by the full path found; otherwise it is left as it was.
        /// </summary>
        public static bool FindFile(ref string fileName, SearchOption searchOption)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }
            try
            {
                if (File.Exists(fileName))
                {
                    fileName = Path.GetFullPath(fileName);
                    return true;
                }

                string name = Path.GetFileName(fileName);
                string folder = Path.GetDirectoryName(fileName);
                string[] folders = string.IsNullOrEmpty(folder)
                    ? new string[] { Environment.CurrentDirectory, AppDomain.CurrentDomain.BaseDirectory }
                    : new string[] { folder };

                foreach (string dir in folders)
                {
                    if (!string.IsNullOrEmpty(name) && Directory.Exists(dir))
                    {
                        string[] found = Directory.GetFiles(dir, name, searchOption);
                        if (found.Length > 0)
                        {
                            fileName = Path.GetFullPath(found[0]);
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                xx_Debug.Fail("Unable to find file '{0}'", 1101, ex, fileName);
            }
            return false;
        }
    }
}
