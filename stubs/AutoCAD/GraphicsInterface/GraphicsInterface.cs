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
        public FontDescriptor Font { get; set; }
    }
}

namespace Autodesk.AutoCAD.PAL.FontUtils
{
    /// <summary>Pitch: the low two bits of a pitch-and-family byte.</summary>
    public enum FontPitch { Default = 0, Fixed = 1, Variable = 2 }

    /// <summary>Family: the high four bits of a pitch-and-family byte.</summary>
    public enum FontFamily { DoNotCare = 0, Roman = 16, Swiss = 32, Modern = 48, Script = 64, Decorative = 80 }

    public enum Charset { Ansi = 0, Default = 1, Symbol = 2, ShiftJis = 128, Hangul = 129, Gb2312 = 134, ChineseBig5 = 136, Greek = 161, Turkish = 162, Hebrew = 177, Arabic = 178, Baltic = 186, Russian = 204, Thai = 222, EastEurope = 238, Oem = 255 }
}
