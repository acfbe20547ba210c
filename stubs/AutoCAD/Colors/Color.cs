// Stand-in for AutoCAD's Autodesk.AutoCAD.Colors: colours by index only. Not the real AutoCAD.
namespace Autodesk.AutoCAD.Colors
{
    public enum ColorMethod { ByLayer = 192, ByBlock = 193, ByAci = 195, None = 200 }

    public sealed class Color
    {
        private Color(ColorMethod method, short index) { ColorMethod = method; ColorIndex = index; }

        public ColorMethod ColorMethod { get; }
        /// <summary>0 ByBlock, 1..255 the index, 256 ByLayer, 257 none.</summary>
        public short ColorIndex { get; }

        public static Color FromColorIndex(ColorMethod method, short index) { return new Color(method, index); }

        public override bool Equals(object obj) { var c = obj as Color; return c != null && c.ColorMethod == ColorMethod && c.ColorIndex == ColorIndex; }
        public override int GetHashCode() { return (int)ColorMethod * 1000 + ColorIndex; }
        public override string ToString() { return ColorMethod + ":" + ColorIndex; }
    }
}
