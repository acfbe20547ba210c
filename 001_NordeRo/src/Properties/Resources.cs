using System.Drawing;

namespace NordeRo.Acad.Properties
{
    /// <summary>
    /// The images the add-in's windows name. The first commit ships none: each is a blank 16x16 placeholder.
    /// </summary>
    internal class Resources
    {
        internal static Bitmap Viewport { get { return Blank(); } }
        internal static Bitmap NewView { get { return Blank(); } }
        internal static Bitmap NewSection { get { return Blank(); } }

        private static Bitmap Blank() { return new Bitmap(16, 16); }
    }
}
