// Stand-in for AutoCAD's Autodesk.AutoCAD.Colors: colours by index only. Not the real AutoCAD.
namespace Autodesk.AutoCAD.Colors
{
    public enum ColorMethod { ByAci = 195 }

    public sealed class Color
    {
        private Color(short index) { ColorIndex = index; }

        /// <summary>0 ByBlock, 1..255 the index, 256 ByLayer, 257 none: the index tells the method too.</summary>
        public short ColorIndex { get; }

        public static Color FromColorIndex(ColorMethod method, short index) { return new Color(index); }
    }
}
