// Stand-in for AutoCAD's Autodesk.AutoCAD.Colors: colours by index only. Not the real AutoCAD.
namespace Autodesk.AutoCAD.Colors
{
    public enum ColorMethod { ByLayer = 192, ByBlock = 193, ByAci = 195 }

    public sealed class Color
    {
        public Color() { }
        private Color(short index) { ColorIndex = index; }

        /// <summary>0 ByBlock, 1..255 the index, 256 ByLayer, 257 none: the index tells the method too.</summary>
        public short ColorIndex { get; }

        public static Color FromColorIndex(ColorMethod method, short index) { return new Color(index); }
    }

    /// <summary>An entity's colour by its index, as Color: 0 ByBlock, 256 ByLayer.</summary>
    public struct EntityColor
    {
        public EntityColor(ColorMethod method) { ColorIndex = (short)(method == ColorMethod.ByLayer ? 256 : 0); }
        public EntityColor(ColorMethod method, short index) { ColorIndex = index; }
        public short ColorIndex { get; }
    }

    /// <summary>How opaque a drawing is; the preview paints everything opaque, so nothing reads it.</summary>
    public struct Transparency
    {
        public Transparency(byte alpha) { }
    }
}
