using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace Altavan.Library
{
    /// <summary>
    /// Wraps a raw window handle so that Windows Forms can use it as an owner window.
    /// </summary>
    public class WindowHandle : IWin32Window
    {
        readonly IntPtr _hwnd;

        public WindowHandle(IntPtr h)
        {
            _hwnd = h;
        }

        public IntPtr Handle => _hwnd;

        public static implicit operator IntPtr(WindowHandle window) => window._hwnd;

        /// <summary>
        /// A form laid out at 96 dpi and not scaled by Windows Forms itself is scaled to the screen's dpi.
        /// </summary>
        public static void FixDisplayScaling(Form form)
        {
            if (form.AutoScaleMode != AutoScaleMode.None) return;
            float dpi;
            using (var g = form.CreateGraphics()) dpi = g.DpiX;
            if (dpi > 96f)
                form.Scale(new SizeF(dpi / 96f, dpi / 96f));
        }
    }

    public static class ProcessFocus
    {
        /// <summary>
        /// The main window of the running process, as an owner for dialogs.
        /// </summary>
        public static WindowHandle GetCurrentProcessHandle()
        {
            return new WindowHandle(Process.GetCurrentProcess().MainWindowHandle);
        }

        /// <summary>
        /// The window's screen rectangle as left, top, right, bottom; zeros for a window this process does not draw.
        /// </summary>
        public static int[] GetRectangle(IntPtr hwnd)
        {
            var control = Control.FromHandle(hwnd);
            var r = control == null ? Rectangle.Empty : control.RectangleToScreen(control.ClientRectangle);
            return new[] { r.Left, r.Top, r.Right, r.Bottom };
        }
    }
}
