using System.ComponentModel;
using System.Reflection;
using Autodesk.Revit.DB;
using Altavan.Library;

namespace Altavan.RevitXT.Library.Data
{
    /// <summary>
    /// A viewport or schedule placed on a sheet, as ViewSheetData lists it: the view it shows and the top-left
    /// corner of its box on the sheet (AlignX, AlignY, in project length units), with the sheet it sits on.
    /// </summary>
    [Obfuscation(Feature = "renaming", ApplyToMembers = false)]
    public class ViewportData
    {
        public ViewportData(Element viewport)
        {
            ViewName = viewport is Viewport vp ? viewport.Document.GetElement(vp.ViewId)?.Name : viewport.Name;
        }

        [ReadOnly(true), LocalizedDisplayName("View Name Column")]
        public string ViewName { get; }

        [ReadOnly(true), LocalizedDisplayName("Align X Column")]
        public string AlignX { get; set; }

        [ReadOnly(true), LocalizedDisplayName("Align Y Column")]
        public string AlignY { get; set; }

        [Browsable(false)]
        public string SheetNumber { get; set; }

        [Browsable(false)]
        public string SheetName { get; set; }

        [Browsable(false)]
        public ViewSheet ParentSheetObj { get; set; }

        public override string ToString() => ViewName;
    }
}
