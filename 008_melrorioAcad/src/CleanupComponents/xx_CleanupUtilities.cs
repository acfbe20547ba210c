using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;

namespace melrorio.Acad.CleanupComponents
{
    /// <summary>
    /// Helpers of the cleanup tool: entity type names, the default settings file, the abort key.
    /// </summary>
    public static class xx_CleanupUtilities
    {
        /// <summary>
        /// The entity's class name, as the type filter and the type list use it ("BlockReference").
        /// </summary>
        public static string GetEntityName(Entity ent)
        {
            return ent.GetType().Name;
        }

        /// <summary>
        /// Writes the default settings file with its folder. Its first key is the file info, which
        /// the wizard skips when it lists the presets; then the section of each function that reads
        /// settings ("Cleanup/" + its key without spaces and slashes), with the tolerance and the
        /// Trim/Extend margins in drawing units. Returns false when the file cannot be written.
        /// </summary>
        public static bool CreateDefaultINI(string fileName)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                File.WriteAllText(fileName, "[Cleanup/Presets]\r\nFileInfo=Drawing cleanup presets\r\n"
                    + "[Cleanup/JoinPseudoNodes]\r\nPrecision=0.0001\r\n"
                    + "[Cleanup/RemoveDoubleVertices]\r\nPrecision=0.0001\r\n"
                    + "[Cleanup/TrimExtend]\r\nPrecision=0.0001\r\nUndershootMarge=1\r\nOvershootMarge=1\r\n");
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        [DllImport("user32.dll")]
        private static extern short GetAsyncKeyState(int key);

        /// <summary>
        /// True while the key is held down. Where the system has no user32 (not Windows), false.
        /// </summary>
        public static bool IsKeyPushedDown(Keys key)
        {
            try
            {
                return (GetAsyncKeyState((int)key) & 0x8000) != 0;
            }
            catch (DllNotFoundException)
            {
                return false;
            }
            catch (EntryPointNotFoundException)
            {
                return false;
            }
        }
    }
}
