// Stand-in for AutoCAD's graphics interface (Autodesk.AutoCAD.GraphicsInterface) and font
// utilities (Autodesk.AutoCAD.PAL.FontUtils), not the real AutoCAD: drawing contexts are
// abstract, the program that draws (here 008's preview control) supplies them; a text style
// carries its size and font description.
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.GraphicsInterface
{
    /// <summary>The context an entity draws itself into for all viewports.</summary>
    public abstract class WorldDraw : CommonDraw
    {
        public abstract WorldGeometry Geometry { get; }
    }

    /// <summary>The context an entity draws itself into for one viewport.</summary>
    public abstract class ViewportDraw : CommonDraw
    {
        public abstract ViewportGeometry Geometry { get; }
        public abstract Viewport Viewport { get; }
    }

    public struct FontDescriptor
    {
        public FontDescriptor(string typeFace, bool bold, bool italic, int characterSet, int pitchAndFamily)
        {
            TypeFace = typeFace; Bold = bold; Italic = italic; CharacterSet = characterSet; PitchAndFamily = pitchAndFamily;
        }
        public string TypeFace { get; }
        public bool Bold { get; }
        public bool Italic { get; }
        public int CharacterSet { get; }
        public int PitchAndFamily { get; }
    }

    public class TextStyle : RXObject
    {
        public FontDescriptor Font { get; }
        public string FileName { get; }
        public double TextSize { get; set; }
        public double XScale { get; set; } = 1.0;

        /// <summary>A plain measure, no font is read: each character is as wide as the text is high, times XScale.</summary>
        public Extents2d ExtentsBox(string text, bool ignoreLengthForSpaces, bool raw, WorldDraw worldDraw)
        {
            return new Extents2d(0, 0, text.Length * TextSize * XScale, TextSize);
        }
    }
}

namespace Autodesk.AutoCAD.PAL.FontUtils
{
    /// <summary>Pitch: the low two bits of a pitch-and-family byte.</summary>
    public enum FontPitch { }

    /// <summary>Family: the high four bits of a pitch-and-family byte.</summary>
    public enum FontFamily { }

    public enum Charset { }
}
