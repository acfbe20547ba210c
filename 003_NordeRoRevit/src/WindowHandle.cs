/*
 * Wraps a raw window handle as an IWin32Window so that WinForms can use it as an owner window.
 */
using System;

namespace NordeRo.Revit
{
    using System.Windows.Forms;

    public class WindowHandle : IWin32Window
    {
        IntPtr _hwnd;
        public WindowHandle(IntPtr h)
        {
            _hwnd = h;
        }

        public IntPtr Handle
        {
            get { return _hwnd; }
        }
    }
}
