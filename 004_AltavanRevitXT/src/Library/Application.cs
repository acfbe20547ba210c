using System;
using System.IO;
using System.Reflection;

namespace Altavan.RevitXT.Library
{
    /// <summary>
    /// Where the add-in is installed and where its files are. BaseAssembly must be set first.
    /// </summary>
    public static class Application
    {
        public const string LANGUAGE_FILE = "Altavan.RevitXT.Language.xml";
        public const string LICENSE_FILE = "Altavan.RevitXT.lic";

        /// <summary>
        /// Groups of the add-in's parameters in the shared parameter file.
        /// </summary>
        public const string AltavanParameterGroup = "ALTAVAN";
        public const string BimexParameterGroup = "BIMEX";

        public static Assembly BaseAssembly { get; set; }

        /// <summary>
        /// The add-in's folder, ending with a separator.
        /// </summary>
        public static string ApplicationPath => Path.GetDirectoryName(ApplicationFullName) + Path.DirectorySeparatorChar;

        public static string ApplicationFullName => (BaseAssembly ?? typeof(Application).Assembly).Location;

        public static Version ApplicationVersion => (BaseAssembly ?? typeof(Application).Assembly).GetName().Version;

        /// <summary>
        /// The user's roaming application data folder, ending with a separator.
        /// </summary>
        public static string CurrentUserFolder => Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + Path.DirectorySeparatorChar;

        public static string LogFilename => Path.Combine(CurrentUserFolder, "Fabrikam", "Revit Tools", "Altavan.RevitXT.log");

        /// <summary>
        /// The family library shared by the users of the machine, ending with a separator.
        /// </summary>
        public static string DefaultFamilyPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Fabrikam", "Revit Tools", "Families") + Path.DirectorySeparatorChar;

        public static string LanguageFile() => ApplicationPath + LANGUAGE_FILE;

        public static string LicenseFile() => ApplicationPath + LICENSE_FILE;
    }
}
