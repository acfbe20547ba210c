using System.Windows.Forms;

namespace Altavan.RevitXT.Library
{
    /// <summary>
    /// Zooming the view the user works in.
    /// </summary>
    public static class Zoom
    {
        /// <summary>
        /// Types Revit's zoom-to-fit shortcut (ZF). The keys are queued: a dialog that closes after the call leaves
        /// them to the view window that gets the focus back.
        /// </summary>
        public static void ToFit()
        {
            SendKeys.Send("ZF");
        }
    }
}
