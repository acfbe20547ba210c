using System;
using System.Drawing;
using System.Windows.Forms;

namespace melrorio
{
    public static class xx_WinFormUtil
    {
        /// <summary>
        /// Moves the form inside the working area of the screen it is (mostly) on, so a position
        /// saved on a screen that is gone or smaller does not leave it out of sight.
        /// </summary>
        public static void MoveFormOnScreen(Form form)
        {
            Rectangle area = Screen.FromRectangle(form.Bounds).WorkingArea;
            int x = Math.Max(area.Left, Math.Min(form.Left, area.Right - form.Width));
            int y = Math.Max(area.Top, Math.Min(form.Top, area.Bottom - form.Height));
            if (x != form.Left || y != form.Top)
            {
                form.Location = new Point(x, y);
            }
        }
    }
}
