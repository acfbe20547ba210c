using System.Drawing;

namespace melrorio
{
    /// <summary>
    /// Localised texts and images of the core library. Texts come through xx_Resource from
    /// melrorio.Resources; the images are blank placeholders.
    /// </summary>
    public class xx_Translate
    {
        static xx_Translate()
        {
            xx_Resource.Init(typeof(xx_Translate).Assembly, "melrorio.Resources");
        }

        private static string Text(string key)
        {
            return xx_Resource.GetString(key, typeof(xx_Translate).Assembly);
        }

        public static string Error { get { return Text("Error"); } }
        public static string ExcelFileExists_AskOverwrite { get { return Text("ExcelFileExists_AskOverwrite"); } }
        public static string ExcelWorksheetExists_AskOverwrite { get { return Text("ExcelWorksheetExists_AskOverwrite"); } }

        public static Image ImageDwg16x16 { get { return new Bitmap(16, 16); } }

        public static Icon IconTs { get { return Icon.FromHandle(new Bitmap(16, 16).GetHicon()); } }

        public class Images
        {
            public static Image BulletRed16x16 { get { return new Bitmap(16, 16); } }
        }
    }
}
