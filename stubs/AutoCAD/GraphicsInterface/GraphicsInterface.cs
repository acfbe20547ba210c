// Stand-in for AutoCAD's graphics interface (Autodesk.AutoCAD.GraphicsInterface) and font
// utilities (Autodesk.AutoCAD.PAL.FontUtils), not the real AutoCAD: drawing contexts draw
// nothing; a text style carries its font description.
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.GraphicsInterface
{
    /// <summary>The context an entity draws itself into for all viewports.</summary>
    public abstract class WorldDraw : RXObject { }

    /// <summary>The context an entity draws itself into for one viewport.</summary>
    public abstract class ViewportDraw : RXObject { }

    public struct FontDescriptor
    {
        public string TypeFace { get; }
        public bool Bold { get; }
        public bool Italic { get; }
        public int CharacterSet { get; }
        public int PitchAndFamily { get; }
    }

    public class TextStyle : RXObject
    {
        public FontDescriptor Font { get; }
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
